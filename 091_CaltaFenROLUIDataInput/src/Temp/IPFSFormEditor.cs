/*
 * Editor for one form. LoadForm takes a form id, while LoadData, SaveData, ClearData, PrintView
 * and Print each act on the record chosen by a master key set, and every one of these calls
 * receives the caller's context. Cells are addressed by data link id for focusing, coloring and
 * the string indexer. Events cover data load and save as well as cell edit, drop-down, popup,
 * focus and shell actions.
 */
using System;
using CaltaFen.Nep;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public interface IPFSFormEditor : IPFSUIModel
    {
        void LoadForm(IContext context, int formId);

        void LoadData(IContext context, NameValueSet masterKeys);

        void SaveData(IContext context, NameValueSet masterKeys);

        void ClearData(IContext context, NameValueSet masterKeys);

        void PrintView(IContext context, NameValueSet masterKeys);

        void Print(IContext context, NameValueSet masterKeys);

        void FocusDataLink(int dataLinkId);

        void FocusDataLinks(int[] dataLinkIds);

        void ChangeDataLinkColor(int dataLinkId, string fontColor, string backColor);

        Boolean DataWritable { get; set; }

        Boolean DataModified { get; set; }

        String this[int dataLinkId] { get; set; }

        Object MesureShiftInfo { get; set; }

        PriorityEvent<FormDataNotify> AfterDataLoad { get; }

        PriorityEvent<FormDataNotify> BeforeDataSave { get; }

        PriorityEvent<FormDataNotify> AfterDataSave { get; }

        /// <summary>
        /// Uses CellDataCheck, so a subscriber can replace the incoming value through its ref
        /// parameter.
        /// </summary>
        PriorityEvent<CellDataCheck> BeforeCellEdit { get; }

        PriorityEvent<CellDataPost> AfterCellEdit { get; }

        PriorityEvent<DataLinkNotify> OnCellDropDown { get; }

        PriorityEvent<DataLinkNotify> OnCellPopup { get; }

        PriorityEvent<DataLinkNotify> OnCellFocus { get; }

        PriorityEvent<DataLinkNotify> OnCellShell { get; }
    }
}
