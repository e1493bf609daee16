namespace CaltaFen.ROL.Client.Query.QuerySetting
{
    /// <summary>
    /// 项格式选择委托
    /// </summary>
    /// <param name="str">代表格式的字符串</param>
    public delegate void SelectItem(string str);
}
