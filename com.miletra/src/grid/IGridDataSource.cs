/*
 * Every lookup receives the GridData explicitly, usually the one LoadGridData returned, along with
 * a row and a column, so each answer is about a single cell. AttributeNames and IsPermillage are
 * the only other state the contract exposes.
 */
namespace com.miletra.grid
{
    /// <summary>
    /// 表格的数据来源：装载表格，并按行列回答单元格所属的区域、数据链接与浮动区域。
    /// </summary>
    public interface IGridDataSource
    {
        string[] AttributeNames { get; }

        /// <summary>数值按万分位（千分位分组）显示</summary>
        bool IsPermillage { get; set; }

        GridData LoadGridData();

        string GetRegionKind(GridData gridData, int rowNum, int colNum);

        string GetRegionId(GridData gridData, int rowNum, int colNum);

        string GetDataLinkId(GridData gridData, int rowNum, int colNum);

        string GetFloadRegionId(GridData gridData, int rowNum, int colNum);
    }
}
