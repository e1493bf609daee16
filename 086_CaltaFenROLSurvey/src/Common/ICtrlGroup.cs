/*
 * Declares a keyed, titled item that owns a collection of controls.
 */
namespace CaltaFen.ROL.Survey.Common
{
    /// <summary>
    /// 控件行
    /// </summary>
    public interface ICtrlGroup : ICtrl
    {
        IControlCollection Controlls { get; }
    }
}
