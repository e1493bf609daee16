/*
 * Getting and setting use the same cell address (GridData, row, column) and an attribute name,
 * normally one listed by AttributeNames.
 */
namespace com.miletra.grid
{
    /// <summary>
    /// 为表格的每个单元格（TD）提供附加属性的名称与取值。
    /// </summary>
    public interface ITDAttributeAdapter
    {
        string[] AttributeNames { get; }

        string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName);

        void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue);
    }
}
