namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 列表框、下拉框中的一项：Name 为标识（如编号的文本），Text 为显示的文字。
    /// </summary>
    public class ListBoxItem
    {
        public ListBoxItem(string name, string text)
        {
            Name = name;
            Text = text;
        }

        /// <summary>
        /// 标识
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 显示的文字
        /// </summary>
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
