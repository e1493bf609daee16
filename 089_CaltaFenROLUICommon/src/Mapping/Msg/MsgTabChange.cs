namespace CaltaFen.ROL.UI.Common.Mapping.Msg
{
    /// <summary>
    /// 切换左下角控件时发出的消息
    /// </summary>
    public class MsgTabChange
    {
        /// <summary>
        /// 指定入口的索引号
        /// </summary>
        public int SelectIndex { get; private set; }

        /// <summary>
        /// 指定入口的名称
        /// </summary>
        public string SelectName { get; private set; }

        /// <summary>
        /// 构造MsgTabChange
        /// </summary>
        /// <param name="selectIndex">指定入口的索引号</param>
        /// <param name="selectName">指定入口的名称</param>
        public MsgTabChange(int selectIndex, string selectName)
        {
            // Values are set once here; both setters are private, so a message never changes after
            // it is sent.
            SelectIndex = selectIndex;
            SelectName = selectName;
        }
    }
}
