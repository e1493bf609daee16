/*
 * Cell is 0, InsertRowData 1 and DeleteRowData 2; RowAdd and RowDelete are aliases with equal
 * values.
 */
namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 页面送回的一项增量改动的种类：单元格的值、插入浮动行、删除浮动行。
    /// </summary>
    public enum ChangeInfoType
    {
        Cell,
        InsertRowData,
        DeleteRowData,
        RowAdd = InsertRowData,
        RowDelete = DeleteRowData
    }
}
