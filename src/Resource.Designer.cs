namespace BodyNaviCtrl
{
    /// <summary>
    /// 强类型资源类（Resource.resx）
    /// </summary>
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// 返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ( object.ReferenceEquals( resourceMan, null ) )
                {
                    resourceMan = new global::System.Resources.ResourceManager( "BodyNaviCtrl.Resource", typeof( Resource ).Assembly );
                }
                return resourceMan;
            }
        }
    }
}
