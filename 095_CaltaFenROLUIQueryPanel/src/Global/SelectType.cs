/*
 * Three link kinds numbered from 0, so Indicator is the enum's default value.
 */
namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    /// <summary>
    /// 指标设置时可选的链接类型：指标、公式、系统指标
    /// </summary>
    public enum SelectType
    {
        Indicator = 0,
        Formular = 1,
        SystemIndicator = 2
    }
}
