/*
 * A label that holds one record item and shows that item's TopicList joined by spaces, so topics
 * "A" and "B" display as "A B".
 */
using System;
using System.Windows.Forms;

namespace BodyNaviCtrl
{
    /// <summary>
    /// 显示一条病历目录的自定义Label
    /// </summary>
    public class BodyNaviItemCtrl : Label
    {
        private BodyNaviItem m_BNI;

        /// <summary>
        /// 病历目录，设置时以病历名称（日期时间、医院、医院别名、主题）作为显示文字
        /// </summary>
        public BodyNaviItem BNI
        {
            get
            {
                return m_BNI;
            }
            set
            {
                m_BNI = value;
                // The value must not be null, because the field is stored first and TopicList is
                // read from it next.
                Text = string.Join( " ", m_BNI.TopicList );
            }
        }
    }
}
