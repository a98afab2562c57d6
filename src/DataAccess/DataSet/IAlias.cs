namespace BodyNaviCtrl.DataAccess.DataSet
{
    /// <summary>
    /// 表在SQL语句中的别名
    /// </summary>
    public interface IAlias
    {
        /// <summary>
        /// 别名
        /// </summary>
        string Alias { get; set; }
    }
}
