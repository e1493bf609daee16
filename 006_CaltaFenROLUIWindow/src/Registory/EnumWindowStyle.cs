#region

using CaltaFen.Framework.Asm;

#endregion

namespace CaltaFen.ROL.UI.Window.Registory
{
    /// <summary>
    /// Declares how a registered window is shown.
    /// </summary>
    public enum EnumWindowStyle
    {
        ModalDialog,
        NonModelDialog,
        Embed,
        InnerChild,
        /// <summary>
        /// A plain window: neither a dialog nor embedded in the main form.
        /// </summary>
        Normal,
        /// <summary>
        /// Editer: the style CsEntitySelectBase's designer sets on its entity tree.
        /// </summary>
        Editer,
        /// <summary>
        /// Popup: the style EntityGroupFrm's designer sets.
        /// </summary>
        Popup,
        /// <summary>
        /// None: the style DWVersionEditor's designer sets on its entity tree (no window style of its own).
        /// </summary>
        None, // value chosen here: the next after Popup
        /// <summary>
        /// MainForm: the style EnumDataManageForm's designer sets on its entity tree.
        /// </summary>
        MainForm, // value chosen here: next member
        /// <summary>
        /// Default: the style CalcMainForm's designer sets on its hosted CFS user controls.
        /// </summary>
        Default, // value chosen here: next member
    }
}
