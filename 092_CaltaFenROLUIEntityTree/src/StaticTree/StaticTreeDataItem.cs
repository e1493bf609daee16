namespace CaltaFen.ROL.UI.EntityTree.StaticTree
{
    /// <summary>
    /// 静态树控件的数据项
    /// </summary>
    public class StaticTreeDataItem
    {
        /// <summary>
        /// 构造一个新的数据项
        /// </summary>
        /// <param name="code">数据项代码</param>
        /// <param name="title">数据项显示名称</param>
        public StaticTreeDataItem(string code, string title)
        {
            this.Code = code;
            this.Title = title;
        }

        /// <summary>
        /// The parameterless constructor leaves Code and Title null, to be set later.
        /// </summary>
        public StaticTreeDataItem() { }

        #region 数据项属性
        /// <summary>
        /// 数据代码
        /// </summary>
        public virtual string Code
        {
            get;
            set;
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        public virtual string Title
        {
            get;
            set;
        }
        #endregion
    }
}
