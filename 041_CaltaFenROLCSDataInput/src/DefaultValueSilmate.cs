/*
 * Declares the delegate signatures and small enums shared across the data-input code. They cover
 * callbacks for the attachment button, form selection, starting, jumping to and hiding forms,
 * style changes, closing information viewers and finishing the information load, plus the handler
 * types for form edit operations.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.Grid.DatePickers;
using CaltaFen.ROL.UI.DataInput.InformationViewer;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using System.Collections.Generic;

namespace CaltaFen.ROL.CS.DataInput
{
    public delegate void OnClickAttachedFilesButtonHandler(int linkId, bool isFixed, string rowKeyData,
        Client.GridEditor.IRecInfo cellInfo, bool isLinkReadOnly);


    public delegate void OnFormSelect(int newFormId, int oldFormId);


    //开始窗体
    public delegate void StarTheForm(Dictionary<int, bool> dictionary);
    //跳转窗体
    public delegate void GoTheForm(int formGroupId, int formId, FormShowStyle showStyle);
    //隐藏窗体
    public delegate void HidenForm(bool IsNull, Dictionary<int, bool> dictionary, bool cancel);
    public delegate void ChangeStyle(FormShowStyle showStyle);//切换样式

    public delegate void DelegateCloseInformationViewer(List<string> closeViews);

    public delegate void DelegateLoadInformationsEnd(List<Information> informations, CheckKindName checkKindName);

    /// <summary>
    /// Each of the five operations has a before/after handler pair on IFormEditorCtrlBase: load,
    /// save, export, import and clear.
    /// </summary>
    public enum FormEditType
    {
        et_Load,
        et_Save,
        et_Export,
        et_Import,
        et_Clear
    }

    public enum FormSelectorInitStyle
    {
        Init,
        ChangeStatus,
        None
    }

    public delegate void EventFormEditHandler(object sender, FormEditEvent e);

    /// <summary>
    /// The before-operation slots use this type and the after-operation slots use
    /// EventFormEditHandler.
    /// </summary>
    public delegate void EventFormEditCancelHandler(object sender, FormEditCancelEvent e);
}
