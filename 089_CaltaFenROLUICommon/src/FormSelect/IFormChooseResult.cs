/*
 * Exposes the IDs of the forms resulting from a form choice.
 */
namespace CaltaFen.ROL.UI.Common.FormSelect
{
    /// <summary>
    /// 表格选择结果
    /// </summary>
    public interface IFormChooseResult
    {
        int[] FormResultIds { get; }
    }
}
