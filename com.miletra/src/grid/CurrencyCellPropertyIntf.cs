/*
 * Adds the currency unit index to the number cell settings interface.
 */
namespace com.miletra.grid
{
    /// <summary>
    /// 金额单元格的属性：数值的设置外加金额单位。
    /// </summary>
    public interface CurrencyCellPropertyIntf : NumberCellPropertyIntf
    {
        int UnitIndex { get; set; }
    }
}
