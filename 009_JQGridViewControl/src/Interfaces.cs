/*
 * Declares the managed form of a COM dispatch event interface for a grid control, plus one
 * delegate type per event. IJQGridViewEvents is imported rather than defined here, so its GUID and
 * the DispId on each method must match the COM component's type library. Calls arrive through
 * IDispatch and are matched by DispId, not by method name or declaration order. Each delegate
 * takes the same parameter types, and returns the same type, as the interface method whose name
 * follows the IJQGridViewEvents_ prefix, so a handler of that delegate can be called with the
 * arguments the interface method receives.
 */
namespace JQGridViewControl
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Marked invisible to COM so the delegate stays a managed-only type and is not exported into a
    /// type library; the same holds for every delegate below.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnDblClickEventHandler();

    /// <summary>
    /// With [In, Out] ref, Key is marshaled in both directions, so a handler can overwrite it and
    /// the caller sees the new value. It is a signed 16-bit value here, while OnKeyUp and OnKeyDown
    /// use an unsigned 16-bit ushort.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnKeyPressEventHandler([In, Out] ref short Key);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnResizeEventHandler();

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnColHeadChangeEventHandler();

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnColTailChangeEventHandler();

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnRowHeadChangeEventHandler();

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnRowTailChangeEventHandler();

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnEditorButtonClickEventHandler([In] int ColNum, [In] int RowNum);

    /// <summary>
    /// Data travels as a BSTR in both directions, so the handler receives the current string and
    /// may assign a different one to be marshaled back.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnGetEditDataEventHandler([In] int ColNum, [In] int RowNum, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Data);

    /// <summary>
    /// ColNum, RowNum and EditDone carry no [In] attribute but are still passed by value, one way
    /// only. Data and CanChange are ref and so are copied back, matching the interface's explicit
    /// [In, Out].
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnSetEditDataEventHandler(int ColNum, int RowNum, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Data, bool EditDone, ref bool CanChange);

    /// <summary>
    /// Receives only the previous top position, by value, so the handler cannot change anything
    /// through it.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterColScrollEventHandler([In] int OldTop);

    /// <summary>
    /// Both NewTop and CanScroll are ref, so a handler can rewrite the target position as well as
    /// the flag before the values return to the caller.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforeColScrollEventHandler([In, Out] ref int NewTop, [In, Out] ref bool CanScroll);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterRowScrollEventHandler([In] int OldTop);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforeRowScrollEventHandler([In, Out] ref int NewTop, [In, Out] ref bool CanScroll);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterSelectCellEventHandler([In] int ColNum, [In] int RowNum);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforeSelectCellEventHandler([In] int ColNum, [In] int RowNum, [In, Out] ref bool CanSelect);

    /// <summary>
    /// The four ints describe a rectangular range by its edges and are passed by value.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterSelectFieldEventHandler([In] int Left, [In] int Top, [In] int Right, [In] int Bottom);

    /// <summary>
    /// Takes the same four edges as the After form, plus a ref CanSelect flag that the handler may
    /// rewrite.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforeSelectFieldEventHandler([In] int Left, [In] int Top, [In] int Right, [In] int Bottom, [In, Out] ref bool CanSelect);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnMouseUpEventHandler([In] TxMouseButton Button, [In] TxShiftState Shift, [In] int X, [In] int Y);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnMouseDownEventHandler([In] TxMouseButton Button, [In] TxShiftState Shift, [In] int X, [In] int Y);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnMouseMoveEventHandler([In] TxShiftState Shift, [In] int X, [In] int Y);

    /// <summary>
    /// Key is an unsigned 16-bit value passed by ref, so a handler can replace the key code; Shift
    /// is read-only.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnKeyUpEventHandler([In, Out] ref ushort Key, [In] TxShiftState Shift);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnKeyDownEventHandler([In, Out] ref ushort Key, [In] TxShiftState Shift);

    /// <summary>
    /// DoDefaultAction is ref, so the handler's assignment to it is what the caller receives back.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnCellClickEventHandler([In] int ColNum, [In] int RowNum, [In, Out] ref bool DoDefaultAction);

    /// <summary>
    /// newData is a ref BSTR and CanChange a ref bool, so a handler can both replace the proposed
    /// string and rewrite the flag.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforeDataChangeEventHandler([In] int col, [In] int row, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string newData, [In, Out] ref bool CanChange);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterDataChangeEventHandler([In] int col, [In] int row);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterColDeleteEventHandler([In] int Index, [In] int count);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterRowDeleteEventHandler([In] int Index, [In] int count);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterColInsertEventHandler([In] int Index, [In] int count);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterRowInsertEventHandler([In] int Index, [In] int count);

    /// <summary>
    /// An object return marshaled as UnmanagedType.Struct crosses COM as a VARIANT, so the handler
    /// may return any value a VARIANT can hold.
    /// </summary>
    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public delegate object IJQGridViewEvents_OnGetCellEditorEventHandler([In] int col, [In] int row);

    /// <summary>
    /// Data is an in-only BSTR, while show is ref and carries the handler's replacement text back.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnConvertShowTextEventHandler([In] int col, [In] int row, [In, MarshalAs(UnmanagedType.BStr)] string Data, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string show);

    /// <summary>
    /// The 4js form passes a TCallBackDataObject as a COM interface pointer instead of a ref
    /// string, so any result goes through that object rather than through a ref parameter.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnConvertShowText4jsEventHandler([In] int col, [In] int row, [In, MarshalAs(UnmanagedType.BStr)] string Data, [In, MarshalAs(UnmanagedType.Interface)] TCallBackDataObject Obj);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnGetCellEditor4jsEventHandler([In] int col, [In] int row, [In, MarshalAs(UnmanagedType.Interface)] TCallBackDataObject Obj);

    /// <summary>
    /// Editor is passed as a COM interface pointer, and node and nodeText by value.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnExpandingNode4jsEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITreeEditor Editor, [In] int node, [In, MarshalAs(UnmanagedType.BStr)] string nodeText);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforeDrawCellEventHandler([In, MarshalAs(UnmanagedType.Interface)] JQGridCell cell);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforeDataChange4jsEventHandler([In] int col, [In] int row, [In, MarshalAs(UnmanagedType.Interface)] TCallBackDataObject Obj);

    /// <summary>
    /// Returns its string as a BSTR and also takes a ref Handled flag, so the handler supplies both
    /// a value and the flag.
    /// </summary>
    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public delegate string IJQGridViewEvents_OnGetCellDataEventHandler([In] int ColNum, [In] int RowNum, [In, Out] ref bool Handled);

    /// <summary>
    /// Handled is ref and comes before the in-only Data string. Argument order must match the
    /// interface method exactly, because COM binds by position within the call.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_OnSetCellDataEventHandler(int ColNum, int RowNum, [In, Out] ref bool Handled, [In, MarshalAs(UnmanagedType.BStr)] string Data);

    /// <summary>
    /// DoFieldProp is ref here but by value in AfterCopy, so only the Before call lets a handler
    /// alter it; the same split holds for Paste and Clear.
    /// </summary>
    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforeCopyEventHandler([In, Out] ref bool DoFieldProp, [In, Out] ref bool CanChange);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterCopyEventHandler([In] bool DoFieldProp);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforePasteEventHandler([In, Out] ref bool DoFieldProp, [In, Out] ref bool CanChange);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterPasteEventHandler([In] bool DoFieldProp);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_BeforeClearEventHandler([In, Out] ref bool DoFieldProp, [In, Out] ref bool CanChange);

    [ComVisible(false)]
    public delegate void IJQGridViewEvents_AfterClearEventHandler([In] bool DoFieldProp);

    /// <summary>
    /// ComImport with this Guid binds the interface to the COM definition. InterfaceType 2 is
    /// InterfaceIsIDispatch, so calls go through IDispatch::Invoke, and TypeLibType 0x1000 is the
    /// FDispatchable flag. The methods have no bodies; the runtime routes calls to the COM object.
    /// </summary>
    [ComImport, Guid("F50D88F4-AE40-4680-83F6-972410F7AA0B"), InterfaceType((short) 2), TypeLibType((short) 0x1000)]
    public interface IJQGridViewEvents
    {
        /// <summary>
        /// DispIds start at 0xc9 (201) and rise by one per method, ending at 0xf5 (245).
        /// Renumbering or reusing one would send Invoke calls to the wrong method.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xc9)]
        void OnDblClick();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xca)]
        void OnKeyPress([In, Out] ref short Key);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xcb)]
        void OnResize();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xcc)]
        void OnColHeadChange();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xcd)]
        void OnColTailChange();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xce)]
        void OnRowHeadChange();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xcf)]
        void OnRowTailChange();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xd0)]
        void OnEditorButtonClick([In] int ColNum, [In] int RowNum);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xd1)]
        void OnGetEditData([In] int ColNum, [In] int RowNum, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Data);
        /// <summary>
        /// Written in decimal but part of the same run: 0xd1 is 209, this is 210, and the next is
        /// 0xd3, 211. The same holds for 220, 230 and 240 below.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(210)]
        void OnSetEditData([In] int ColNum, [In] int RowNum, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Data, [In] bool EditDone, [In, Out] ref bool CanChange);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xd3)]
        void AfterColScroll([In] int OldTop);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xd4)]
        void BeforeColScroll([In, Out] ref int NewTop, [In, Out] ref bool CanScroll);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xd5)]
        void AfterRowScroll([In] int OldTop);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xd6)]
        void BeforeRowScroll([In, Out] ref int NewTop, [In, Out] ref bool CanScroll);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xd7)]
        void AfterSelectCell([In] int ColNum, [In] int RowNum);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xd8)]
        void BeforeSelectCell([In] int ColNum, [In] int RowNum, [In, Out] ref bool CanSelect);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xd9)]
        void AfterSelectField([In] int Left, [In] int Top, [In] int Right, [In] int Bottom);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xda)]
        void BeforeSelectField([In] int Left, [In] int Top, [In] int Right, [In] int Bottom, [In, Out] ref bool CanSelect);
        /// <summary>
        /// From this method to the end of the interface, PreserveSig is not applied; only
        /// InternalCall remains.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xdb)]
        void OnMouseUp([In] TxMouseButton Button, [In] TxShiftState Shift, [In] int X, [In] int Y);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(220)]
        void OnMouseDown([In] TxMouseButton Button, [In] TxShiftState Shift, [In] int X, [In] int Y);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xdd)]
        void OnMouseMove([In] TxShiftState Shift, [In] int X, [In] int Y);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xde)]
        void OnKeyUp([In, Out] ref ushort Key, [In] TxShiftState Shift);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xdf)]
        void OnKeyDown([In, Out] ref ushort Key, [In] TxShiftState Shift);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe0)]
        void OnCellClick([In] int ColNum, [In] int RowNum, [In, Out] ref bool DoDefaultAction);
        /// <summary>
        /// The ref newData and ref CanChange parameters mirror the delegate, so the values the COM
        /// caller gets back are those the managed side left in them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe1)]
        void BeforeDataChange([In] int col, [In] int row, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string newData, [In, Out] ref bool CanChange);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe2)]
        void AfterDataChange([In] int col, [In] int row);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe3)]
        void AfterColDelete([In] int Index, [In] int count);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe4)]
        void AfterRowDelete([In] int Index, [In] int count);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe5)]
        void AfterColInsert([In] int Index, [In] int count);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(230)]
        void AfterRowInsert([In] int Index, [In] int count);
        /// <summary>
        /// The VARIANT return must stay marshaled as UnmanagedType.Struct, matching the delegate's
        /// return attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe7)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object OnGetCellEditor([In] int col, [In] int row);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe8)]
        void OnConvertShowText([In] int col, [In] int row, [In, MarshalAs(UnmanagedType.BStr)] string Data, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string show);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe9)]
        void OnConvertShowText4js([In] int col, [In] int row, [In, MarshalAs(UnmanagedType.BStr)] string Data, [In, MarshalAs(UnmanagedType.Interface)] TCallBackDataObject Obj);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xea)]
        void OnGetCellEditor4js([In] int col, [In] int row, [In, MarshalAs(UnmanagedType.Interface)] TCallBackDataObject Obj);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xeb)]
        void OnExpandingNode4js([In, MarshalAs(UnmanagedType.Interface)] ITreeEditor Editor, [In] int node, [In, MarshalAs(UnmanagedType.BStr)] string nodeText);
        /// <summary>
        /// The cell is passed as a COM interface pointer and is the method's only argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xec)]
        void BeforeDrawCell([In, MarshalAs(UnmanagedType.Interface)] JQGridCell cell);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xed)]
        void BeforeDataChange4js([In] int col, [In] int row, [In, MarshalAs(UnmanagedType.Interface)] TCallBackDataObject Obj);
        /// <summary>
        /// Returns a BSTR while Handled is marshaled both ways, so a caller gets two results from
        /// one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xee)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string OnGetCellData([In] int ColNum, [In] int RowNum, [In, Out] ref bool Handled);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xef)]
        void OnSetCellData([In] int ColNum, [In] int RowNum, [In, Out] ref bool Handled, [In, MarshalAs(UnmanagedType.BStr)] string Data);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(240)]
        void BeforeCopy([In, Out] ref bool DoFieldProp, [In, Out] ref bool CanChange);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xf1)]
        void AfterCopy([In] bool DoFieldProp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xf2)]
        void BeforePaste([In, Out] ref bool DoFieldProp, [In, Out] ref bool CanChange);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xf3)]
        void AfterPaste([In] bool DoFieldProp);
        /// <summary>
        /// Follows the same ref DoFieldProp and CanChange pattern as BeforeCopy and BeforePaste.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xf4)]
        void BeforeClear([In, Out] ref bool DoFieldProp, [In, Out] ref bool CanChange);
        /// <summary>
        /// This is the last DispId in the run, 0xf5. An added event needs a number that matches the
        /// COM type library rather than just the next free value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xf5)]
        void AfterClear([In] bool DoFieldProp);
    }
}
