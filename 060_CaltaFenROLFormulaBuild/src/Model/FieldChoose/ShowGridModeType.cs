/*
 * Member names are the stored text, so renaming one changes ShowGridMode.
 */
namespace CaltaFen.ROL.FormulaBuild.Model.FieldChoose
{
    /// <summary>
    /// 调查表的显示模式（IFieldPanelProvider.ShowGridMode 取其名称）：列表或表格。
    /// </summary>
    public enum ShowGridModeType
    {
        List,
        Grid
    }
}
