/*
 * Receives calls from a COM event source on the IJQGridViewEvents interface and hands each one to
 * a matching .NET delegate field. Each interface method checks its own field and, when it is set,
 * invokes it with the same arguments in the same order. Ref parameters go through by reference, so
 * values a handler writes return to the COM caller. With no delegate set, void methods do nothing
 * and the two value-returning methods return null. m_dwCookie holds the connection cookie needed
 * to unadvise this sink.
 */
using System.Runtime.InteropServices;

namespace JQGridViewControl
{
    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented IJQGridViewEvents to COM, with no
    /// generated class interface, and FHidden marks the type as hidden in the type library.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class IJQGridViewEvents_SinkHelper : IJQGridViewEvents
    {
        /// <summary>
        /// There is one public delegate field per event method, 45 in all, so the code that advises
        /// this sink can fill in just the handler it wants; any field left null turns its method
        /// into a no-op.
        /// </summary>
        public IJQGridViewEvents_OnConvertShowText4jsEventHandler m_OnConvertShowText4jsDelegate;
        public IJQGridViewEvents_OnGetCellEditor4jsEventHandler m_OnGetCellEditor4jsDelegate;
        public IJQGridViewEvents_OnExpandingNode4jsEventHandler m_OnExpandingNode4jsDelegate;
        public IJQGridViewEvents_BeforeDrawCellEventHandler m_BeforeDrawCellDelegate;
        public IJQGridViewEvents_BeforeDataChange4jsEventHandler m_BeforeDataChange4jsDelegate;
        public IJQGridViewEvents_OnGetCellDataEventHandler m_OnGetCellDataDelegate;
        public IJQGridViewEvents_OnSetCellDataEventHandler m_OnSetCellDataDelegate;
        public IJQGridViewEvents_BeforeCopyEventHandler m_BeforeCopyDelegate;
        public IJQGridViewEvents_AfterCopyEventHandler m_AfterCopyDelegate;
        public IJQGridViewEvents_BeforePasteEventHandler m_BeforePasteDelegate;
        public IJQGridViewEvents_AfterPasteEventHandler m_AfterPasteDelegate;
        public IJQGridViewEvents_BeforeClearEventHandler m_BeforeClearDelegate;
        public IJQGridViewEvents_AfterClearEventHandler m_AfterClearDelegate;
        public IJQGridViewEvents_OnDblClickEventHandler m_OnDblClickDelegate;
        public IJQGridViewEvents_OnKeyPressEventHandler m_OnKeyPressDelegate;
        public IJQGridViewEvents_OnResizeEventHandler m_OnResizeDelegate;
        public IJQGridViewEvents_OnColHeadChangeEventHandler m_OnColHeadChangeDelegate;
        public IJQGridViewEvents_OnColTailChangeEventHandler m_OnColTailChangeDelegate;
        public IJQGridViewEvents_OnRowHeadChangeEventHandler m_OnRowHeadChangeDelegate;
        public IJQGridViewEvents_OnRowTailChangeEventHandler m_OnRowTailChangeDelegate;
        public IJQGridViewEvents_OnEditorButtonClickEventHandler m_OnEditorButtonClickDelegate;
        public IJQGridViewEvents_OnGetEditDataEventHandler m_OnGetEditDataDelegate;
        public IJQGridViewEvents_OnSetEditDataEventHandler m_OnSetEditDataDelegate;
        public IJQGridViewEvents_AfterColScrollEventHandler m_AfterColScrollDelegate;
        public IJQGridViewEvents_BeforeColScrollEventHandler m_BeforeColScrollDelegate;
        public IJQGridViewEvents_AfterRowScrollEventHandler m_AfterRowScrollDelegate;
        public IJQGridViewEvents_BeforeRowScrollEventHandler m_BeforeRowScrollDelegate;
        public IJQGridViewEvents_AfterSelectCellEventHandler m_AfterSelectCellDelegate;
        public IJQGridViewEvents_BeforeSelectCellEventHandler m_BeforeSelectCellDelegate;
        public IJQGridViewEvents_AfterSelectFieldEventHandler m_AfterSelectFieldDelegate;
        public IJQGridViewEvents_BeforeSelectFieldEventHandler m_BeforeSelectFieldDelegate;
        public IJQGridViewEvents_OnMouseUpEventHandler m_OnMouseUpDelegate;
        public IJQGridViewEvents_OnMouseDownEventHandler m_OnMouseDownDelegate;
        public IJQGridViewEvents_OnMouseMoveEventHandler m_OnMouseMoveDelegate;
        public IJQGridViewEvents_OnKeyUpEventHandler m_OnKeyUpDelegate;
        public IJQGridViewEvents_OnKeyDownEventHandler m_OnKeyDownDelegate;
        public IJQGridViewEvents_OnCellClickEventHandler m_OnCellClickDelegate;
        public IJQGridViewEvents_BeforeDataChangeEventHandler m_BeforeDataChangeDelegate;
        public IJQGridViewEvents_AfterDataChangeEventHandler m_AfterDataChangeDelegate;
        public IJQGridViewEvents_AfterColDeleteEventHandler m_AfterColDeleteDelegate;
        public IJQGridViewEvents_AfterRowDeleteEventHandler m_AfterRowDeleteDelegate;
        public IJQGridViewEvents_AfterColInsertEventHandler m_AfterColInsertDelegate;
        public IJQGridViewEvents_AfterRowInsertEventHandler m_AfterRowInsertDelegate;
        public IJQGridViewEvents_OnGetCellEditorEventHandler m_OnGetCellEditorDelegate;
        public IJQGridViewEvents_OnConvertShowTextEventHandler m_OnConvertShowTextDelegate;

        /// <summary>
        /// Cookie for this sink's connection, which must be handed to Unadvise to disconnect it; it
        /// is 0 until assigned.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// The null check comes first, so with no handler attached the call is silently dropped;
        /// every method below follows the same rule.
        /// </summary>
        public void
        OnConvertShowText4js(int Col, int Row, string TextIn, TCallBackDataObject DataObj)
        {
            if (m_OnConvertShowText4jsDelegate != null)
                m_OnConvertShowText4jsDelegate(Col, Row, TextIn, DataObj);
        }
        /// <summary>
        /// Forwards Col, Row and DataObj; no value goes back to the COM caller.
        /// </summary>
        public void
        OnGetCellEditor4js(int Col, int Row, TCallBackDataObject DataObj)
        {
            if (m_OnGetCellEditor4jsDelegate != null)
                m_OnGetCellEditor4jsDelegate(Col, Row, DataObj);
        }
        /// <summary>
        /// Editor is passed on as received, so the handler gets the same ITreeEditor reference the
        /// source supplied.
        /// </summary>
        public void
        OnExpandingNode4js(ITreeEditor Editor, int ValueListIndex, string CellValue)
        {
            if (m_OnExpandingNode4jsDelegate != null)
                m_OnExpandingNode4jsDelegate(Editor, ValueListIndex, CellValue);
        }
        /// <summary>
        /// Single-argument forwarder; the JQGridCell reference reaches the handler unchanged.
        /// </summary>
        public void
        BeforeDrawCell(JQGridCell Cell)
        {
            if (m_BeforeDrawCellDelegate != null)
                m_BeforeDrawCellDelegate(Cell);
        }
        /// <summary>
        /// Same shape as OnGetCellEditor4js: column, row and callback data object, with no result.
        /// </summary>
        public void
        BeforeDataChange4js(int Col, int Row, TCallBackDataObject DataObj)
        {
            if (m_BeforeDataChange4jsDelegate != null)
                m_BeforeDataChange4jsDelegate(Col, Row, DataObj);
        }
        /// <summary>
        /// First of two methods with a return value. With no handler it returns null and leaves
        /// Handled as the caller passed it. With a handler, both the string and any write to
        /// Handled go back; for example, returning "x" after setting Handled to true gives the
        /// caller "x" and true. A null result can come from either case.
        /// </summary>
        public string
        OnGetCellData(int Col, int Row, ref bool Handled)
        {
            if (m_OnGetCellDataDelegate != null)
                return m_OnGetCellDataDelegate(Col, Row, ref Handled);
            else
                return null;
        }
        /// <summary>
        /// Handled is by ref, so a handler that sets it to true has that value seen by the caller;
        /// CellData only travels toward the handler.
        /// </summary>
        public void
        OnSetCellData(int Col, int Row, ref bool Handled, string CellData)
        {
            if (m_OnSetCellDataDelegate != null)
                m_OnSetCellDataDelegate(Col, Row, ref Handled, CellData);
        }
        /// <summary>
        /// Both flags are ref, so the source reads whatever CopyHeadFlag and Cancel the handler
        /// leaves; with no handler, both keep the caller's values.
        /// </summary>
        public void
        BeforeCopy(ref bool CopyHeadFlag, ref bool Cancel)
        {
            if (m_BeforeCopyDelegate != null)
                m_BeforeCopyDelegate(ref CopyHeadFlag, ref Cancel);
        }
        /// <summary>
        /// CopyHeadFlag arrives by value here, so changing it in the handler has no effect on the
        /// source.
        /// </summary>
        public void
        AfterCopy(bool CopyHeadFlag)
        {
            if (m_AfterCopyDelegate != null)
                m_AfterCopyDelegate(CopyHeadFlag);
        }
        /// <summary>
        /// As in BeforeCopy, RowEffect and Cancel are by reference and any change flows back to the
        /// caller.
        /// </summary>
        public void
        BeforePaste(ref bool RowEffect, ref bool Cancel)
        {
            if (m_BeforePasteDelegate != null)
                m_BeforePasteDelegate(ref RowEffect, ref Cancel);
        }
        /// <summary>
        /// By-value counterpart of BeforePaste, with no output.
        /// </summary>
        public void
        AfterPaste(bool RowEffect)
        {
            if (m_AfterPasteDelegate != null)
                m_AfterPasteDelegate(RowEffect);
        }
        /// <summary>
        /// Another ref pair: the caller gets RowEffect and Cancel back as the handler left them.
        /// </summary>
        public void
        BeforeClear(ref bool RowEffect, ref bool Cancel)
        {
            if (m_BeforeClearDelegate != null)
                m_BeforeClearDelegate(ref RowEffect, ref Cancel);
        }
        public void
        AfterClear(bool RowEffect)
        {
            if (m_AfterClearDelegate != null)
                m_AfterClearDelegate(RowEffect);
        }
        /// <summary>
        /// No arguments and no result; the sink only relays that the call happened.
        /// </summary>
        public void
        OnDblClick()
        {
            if (m_OnDblClickDelegate != null)
                m_OnDblClickDelegate();
        }
        /// <summary>
        /// KeyAscii is a ref short, so a handler can replace the key value, for example with 0, and
        /// the source reads the new value.
        /// </summary>
        public void
        OnKeyPress(ref short KeyAscii)
        {
            if (m_OnKeyPressDelegate != null)
                m_OnKeyPressDelegate(ref KeyAscii);
        }
        public void
        OnResize()
        {
            if (m_OnResizeDelegate != null)
                m_OnResizeDelegate();
        }
        /// <summary>
        /// This and the next three methods take no arguments and differ only in which delegate
        /// field they test and call.
        /// </summary>
        public void
        OnColHeadChange()
        {
            if (m_OnColHeadChangeDelegate != null)
                m_OnColHeadChangeDelegate();
        }
        public void
        OnColTailChange()
        {
            if (m_OnColTailChangeDelegate != null)
                m_OnColTailChangeDelegate();
        }
        public void
        OnRowHeadChange()
        {
            if (m_OnRowHeadChangeDelegate != null)
                m_OnRowHeadChangeDelegate();
        }
        public void
        OnRowTailChange()
        {
            if (m_OnRowTailChangeDelegate != null)
                m_OnRowTailChangeDelegate();
        }
        /// <summary>
        /// Column and row are passed by value; nothing comes back.
        /// </summary>
        public void
        OnEditorButtonClick(int Col, int Row)
        {
            if (m_OnEditorButtonClickDelegate != null)
                m_OnEditorButtonClickDelegate(Col, Row);
        }
        /// <summary>
        /// Value is ref, so the source gets back the handler's string, or its own string unchanged
        /// when no handler is set.
        /// </summary>
        public void
        OnGetEditData(int Col, int Row, ref string Value)
        {
            if (m_OnGetEditDataDelegate != null)
                m_OnGetEditDataDelegate(Col, Row, ref Value);
        }
        /// <summary>
        /// Directions are mixed here: Value and Cancel return to the caller, while ExecuteEvent
        /// only goes to the handler.
        /// </summary>
        public void
        OnSetEditData(int Col, int Row, ref string Value, bool ExecuteEvent, ref bool Cancel)
        {
            if (m_OnSetEditDataDelegate != null)
                m_OnSetEditDataDelegate(Col, Row, ref Value, ExecuteEvent, ref Cancel);
        }
        /// <summary>
        /// The After scroll methods get the target by value, while the Before methods below get it
        /// by ref.
        /// </summary>
        public void
        AfterColScroll(int TargetCol)
        {
            if (m_AfterColScrollDelegate != null)
                m_AfterColScrollDelegate(TargetCol);
        }
        /// <summary>
        /// TargetCol is ref, so a handler can redirect the target as well as set Cancel; for
        /// example, if the caller passes 5 and the handler writes 3, the caller reads 3.
        /// </summary>
        public void
        BeforeColScroll(ref int TargetCol, ref bool Cancel)
        {
            if (m_BeforeColScrollDelegate != null)
                m_BeforeColScrollDelegate(ref TargetCol, ref Cancel);
        }
        public void
        AfterRowScroll(int TargetRow)
        {
            if (m_AfterRowScrollDelegate != null)
                m_AfterRowScrollDelegate(TargetRow);
        }
        /// <summary>
        /// Row counterpart of BeforeColScroll, with the same ref rules.
        /// </summary>
        public void
        BeforeRowScroll(ref int TargetRow, ref bool Cancel)
        {
            if (m_BeforeRowScrollDelegate != null)
                m_BeforeRowScrollDelegate(ref TargetRow, ref Cancel);
        }
        public void
        AfterSelectCell(int StartCol, int StartRow)
        {
            if (m_AfterSelectCellDelegate != null)
                m_AfterSelectCellDelegate(StartCol, StartRow);
        }
        /// <summary>
        /// Only Cancel is by reference; SelCol and SelRow cannot be changed for the caller.
        /// </summary>
        public void
        BeforeSelectCell(int SelCol, int SelRow, ref bool Cancel)
        {
            if (m_BeforeSelectCellDelegate != null)
                m_BeforeSelectCellDelegate(SelCol, SelRow, ref Cancel);
        }
        /// <summary>
        /// Four by-value coordinates, passed on in the order the source gave them.
        /// </summary>
        public void
        AfterSelectField(int NewCol, int NewRow, int AnchorCol, int AnchorRow)
        {
            if (m_AfterSelectFieldDelegate != null)
                m_AfterSelectFieldDelegate(NewCol, NewRow, AnchorCol, AnchorRow);
        }
        /// <summary>
        /// Same four coordinates as AfterSelectField, plus a ref Cancel.
        /// </summary>
        public void
        BeforeSelectField(int NewCol, int NewRow, int AnchorCol, int AnchorRow, ref bool Cancel)
        {
            if (m_BeforeSelectFieldDelegate != null)
                m_BeforeSelectFieldDelegate(NewCol, NewRow, AnchorCol, AnchorRow, ref Cancel);
        }
        /// <summary>
        /// Button and Shift keep their enum values, because the sink does no conversion.
        /// </summary>
        public void
        OnMouseUp(TxMouseButton Button, TxShiftState Shift, int Col, int Row)
        {
            if (m_OnMouseUpDelegate != null)
                m_OnMouseUpDelegate(Button, Shift, Col, Row);
        }
        /// <summary>
        /// Same argument list and order as OnMouseUp.
        /// </summary>
        public void
        OnMouseDown(TxMouseButton Button, TxShiftState Shift, int Col, int Row)
        {
            if (m_OnMouseDownDelegate != null)
                m_OnMouseDownDelegate(Button, Shift, Col, Row);
        }
        /// <summary>
        /// Takes X and Y rather than Col and Row, unlike the other two mouse methods.
        /// </summary>
        public void
        OnMouseMove(TxShiftState Shift, int X, int Y)
        {
            if (m_OnMouseMoveDelegate != null)
                m_OnMouseMoveDelegate(Shift, X, Y);
        }
        /// <summary>
        /// KeyCode is a ref ushort, so a replacement written by the handler goes back to the
        /// caller; Shift is by value.
        /// </summary>
        public void
        OnKeyUp(ref ushort KeyCode, TxShiftState Shift)
        {
            if (m_OnKeyUpDelegate != null)
                m_OnKeyUpDelegate(ref KeyCode, Shift);
        }
        /// <summary>
        /// Same signature and ref rule as OnKeyUp.
        /// </summary>
        public void
        OnKeyDown(ref ushort KeyCode, TxShiftState Shift)
        {
            if (m_OnKeyDownDelegate != null)
                m_OnKeyDownDelegate(ref KeyCode, Shift);
        }
        /// <summary>
        /// Cancel is by ref; Col and Row are by value.
        /// </summary>
        public void
        OnCellClick(int Col, int Row, ref bool Cancel)
        {
            if (m_OnCellClickDelegate != null)
                m_OnCellClickDelegate(Col, Row, ref Cancel);
        }
        /// <summary>
        /// Value and Cancel are both by ref, so a handler can rewrite the incoming string, for
        /// example from "a" to "A", and can also cancel.
        /// </summary>
        public void
        BeforeDataChange(int Col, int Row, ref string Value, ref bool Cancel)
        {
            if (m_BeforeDataChangeDelegate != null)
                m_BeforeDataChangeDelegate(Col, Row, ref Value, ref Cancel);
        }
        /// <summary>
        /// Notification carrying only the column and row.
        /// </summary>
        public void
        AfterDataChange(int Col, int Row)
        {
            if (m_AfterDataChangeDelegate != null)
                m_AfterDataChangeDelegate(Col, Row);
        }
        /// <summary>
        /// Col and NumOfCol are passed as received, with no range check by the sink.
        /// </summary>
        public void
        AfterColDelete(int Col, int NumOfCol)
        {
            if (m_AfterColDeleteDelegate != null)
                m_AfterColDeleteDelegate(Col, NumOfCol);
        }
        /// <summary>
        /// The row-delete and both insert methods follow the same by-value pattern.
        /// </summary>
        public void
        AfterRowDelete(int Row, int NumOfRow)
        {
            if (m_AfterRowDeleteDelegate != null)
                m_AfterRowDeleteDelegate(Row, NumOfRow);
        }
        public void
        AfterColInsert(int Col, int NumOfCol)
        {
            if (m_AfterColInsertDelegate != null)
                m_AfterColInsertDelegate(Col, NumOfCol);
        }
        public void
        AfterRowInsert(int Row, int NumOfRow)
        {
            if (m_AfterRowInsertDelegate != null)
                m_AfterRowInsertDelegate(Row, NumOfRow);
        }
        /// <summary>
        /// Second value-returning method: it returns the handler's object, or null when no handler
        /// is set, so a null result does not show which case occurred.
        /// </summary>
        public object
        OnGetCellEditor(int Col, int Row)
        {
            if (m_OnGetCellEditorDelegate != null)
                return m_OnGetCellEditorDelegate(Col, Row);
            else
                return null;
        }
        /// <summary>
        /// ShowText is ref, so the caller reads back the handler's text, or its own text unchanged
        /// when no handler exists; Text is one-way.
        /// </summary>
        public void
        OnConvertShowText(int Col, int Row, string Text, ref string ShowText)
        {
            if (m_OnConvertShowTextDelegate != null)
                m_OnConvertShowTextDelegate(Col, Row, Text, ref ShowText);
        }

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create the sink. The
        /// cookie and all 45 delegates start at 0 and null, the same as the runtime defaults, so
        /// each method stays inert until its field is assigned.
        /// </summary>
        internal IJQGridViewEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnConvertShowText4jsDelegate = null;
            this.m_OnGetCellEditor4jsDelegate = null;
            this.m_OnExpandingNode4jsDelegate = null;
            this.m_BeforeDrawCellDelegate = null;
            this.m_BeforeDataChange4jsDelegate = null;
            this.m_OnGetCellDataDelegate = null;
            this.m_OnSetCellDataDelegate = null;
            this.m_BeforeCopyDelegate = null;
            this.m_AfterCopyDelegate = null;
            this.m_BeforePasteDelegate = null;
            this.m_AfterPasteDelegate = null;
            this.m_BeforeClearDelegate = null;
            this.m_AfterClearDelegate = null;
            this.m_OnDblClickDelegate = null;
            this.m_OnKeyPressDelegate = null;
            this.m_OnResizeDelegate = null;
            this.m_OnColHeadChangeDelegate = null;
            this.m_OnColTailChangeDelegate = null;
            this.m_OnRowHeadChangeDelegate = null;
            this.m_OnRowTailChangeDelegate = null;
            this.m_OnEditorButtonClickDelegate = null;
            this.m_OnGetEditDataDelegate = null;
            this.m_OnSetEditDataDelegate = null;
            this.m_AfterColScrollDelegate = null;
            this.m_BeforeColScrollDelegate = null;
            this.m_AfterRowScrollDelegate = null;
            this.m_BeforeRowScrollDelegate = null;
            this.m_AfterSelectCellDelegate = null;
            this.m_BeforeSelectCellDelegate = null;
            this.m_AfterSelectFieldDelegate = null;
            this.m_BeforeSelectFieldDelegate = null;
            this.m_OnMouseUpDelegate = null;
            this.m_OnMouseDownDelegate = null;
            this.m_OnMouseMoveDelegate = null;
            this.m_OnKeyUpDelegate = null;
            this.m_OnKeyDownDelegate = null;
            this.m_OnCellClickDelegate = null;
            this.m_BeforeDataChangeDelegate = null;
            this.m_AfterDataChangeDelegate = null;
            this.m_AfterColDeleteDelegate = null;
            this.m_AfterRowDeleteDelegate = null;
            this.m_AfterColInsertDelegate = null;
            this.m_AfterRowInsertDelegate = null;
            this.m_OnGetCellEditorDelegate = null;
            this.m_OnConvertShowTextDelegate = null;
        }
    }
}
