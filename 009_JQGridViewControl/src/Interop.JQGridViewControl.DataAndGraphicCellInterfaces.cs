/*
 * Declares two COM-imported interfaces that managed code uses to drive an unmanaged grid
 * component. The first covers the grid's data, merging, layout, editing, undo and clipboard work,
 * and the second loads, saves and exchanges a cell's picture. No member has a managed body: each
 * is InternalCall, so the runtime sends every call through the COM wrapper of the object the
 * caller holds, after a QueryInterface for the interface's GUID. The interfaces are dual and
 * imported, so their member order must match the unmanaged vtable and each DispId must match the
 * type library, or early-bound and late-bound calls reach the wrong member. A failing HRESULT from
 * the component surfaces as a COMException instead of a return value.
 */
namespace JQGridViewControl
{
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>IJQGridData Interface</summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("674E3A3D-1A9B-4D31-B4A3-38D098C54E18")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IJQGridData
    {
        /// <summary>
        /// Passes the four bounds to the component and returns the bool it reports. On a COM
        /// interface, bool marshals as VARIANT_BOOL by default, and any failure throws rather than
        /// coming back as false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        bool Merge(        [System.Runtime.InteropServices.In()] int Left,         [System.Runtime.InteropServices.In()] int Top,         [System.Runtime.InteropServices.In()] int Right,         [System.Runtime.InteropServices.In()] int Bottom);
        
        /// <summary>
        /// Addresses one cell with the column before the row. Every cell-addressing member here
        /// uses that order, so swapping the two ints still compiles and silently addresses a
        /// different cell.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        bool UnMerge(        [System.Runtime.InteropServices.In()] int ColNum,         [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Takes the same four bounds, in the same Left, Top, Right, Bottom order as Merge, and
        /// returns the component's bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        bool CellsMerged(        [System.Runtime.InteropServices.In()] int Left,         [System.Runtime.InteropServices.In()] int Top,         [System.Runtime.InteropServices.In()] int Right,         [System.Runtime.InteropServices.In()] int Bottom);
        
        /// <summary>
        /// First of four per-side queries, with TopConj, RightConj and BottomConj. Each takes a
        /// column then a row and returns a bool, and each keeps its own DispId from 204 to 207.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        bool LeftConj(        [System.Runtime.InteropServices.In()] int ColNum,         [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Same column-then-row address as LeftConj; DispId 205 must stay as declared for
        /// late-bound callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(205)]
        bool TopConj(        [System.Runtime.InteropServices.In()] int ColNum,         [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Same column-then-row address as LeftConj, under DispId 206.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        bool RightConj(        [System.Runtime.InteropServices.In()] int ColNum,         [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Same column-then-row address as LeftConj, under DispId 207.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(207)]
        bool BottomConj(        [System.Runtime.InteropServices.In()] int ColNum,         [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Takes the same column-then-row pair as the four side queries above and returns the
        /// component's bool. The name is kept exactly as declared.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(208)]
        bool HasConjection(        [System.Runtime.InteropServices.In()] int ColNum,         [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// All four bounds are ref with In and Out, so their values go to the component and
        /// whatever it writes back replaces the caller's variables. For example, a caller that
        /// passes Left = 2 and Top = 3 must read both variables again after the call, along with
        /// the bool result, because they may no longer hold 2 and 3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(209)]
        bool ExpandGridField(        [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref int Left,         [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref int Top,         [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref int Right,         [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Out()] ref int Bottom);
        
        /// <summary>
        /// Takes the new column count before the new row count, the same order in which ColCount
        /// and RowCount are declared below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(210)]
        void Reset(        [System.Runtime.InteropServices.In()] int NewColCount,         [System.Runtime.InteropServices.In()] int NewRowCount);
        
        /// <summary>
        /// The font arrives as a stdole IFontDisp interface pointer, not as managed font data, so a
        /// managed font must first be wrapped as an OLE font object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(211)]
        void FontChanged(        [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.ComAliasName("stdole.IFontDisp")] stdole.IFontDisp NewFont);
        
        /// <summary>
        /// The color is an OLE_COLOR carried as a 32-bit unsigned value and passed through
        /// unchanged. A managed Color must first be converted, for example with
        /// ColorTranslator.ToOle, which returns int and needs a cast to uint.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(212)]
        void BackColorChanged(        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasName("stdole.OLE_COLOR")] uint NewColor);
        
        /// <summary>
        /// Takes a column index and returns the int width the component computes; the managed side
        /// adds no range check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(213)]
        int CalcBestColWidth(        [System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Row counterpart of CalcBestColWidth: takes a row index and returns the int height the
        /// component computes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(214)]
        int CalcBestRowHeight(        [System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Inserts at one index. InsertMultiCol further down takes an index and a count for the
        /// same kind of change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(215)]
        void InsertCol(        [System.Runtime.InteropServices.In()] int InsIndex);
        
        /// <summary>
        /// Single-row insert; InsertMultiRow takes an index plus a count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(216)]
        void InsertRow(        [System.Runtime.InteropServices.In()] int InsIndex);
        
        /// <summary>
        /// Single-column delete by index; DeleteMultiCol takes an index plus a count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(217)]
        void DeleteCol(        [System.Runtime.InteropServices.In()] int DelIndex);
        
        /// <summary>
        /// Single-row delete by index; DeleteMultiRow takes an index plus a count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(218)]
        void DeleteRow(        [System.Runtime.InteropServices.In()] int DelIndex);
        
        /// <summary>
        /// Four plain ints in a fixed order: source index, source count, copy count, insertion
        /// index. A swapped pair compiles and reaches the component unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(219)]
        void DuplicateCol(        [System.Runtime.InteropServices.In()] int SrcIndex,         [System.Runtime.InteropServices.In()] int SrcCount,         [System.Runtime.InteropServices.In()] int CopyCount,         [System.Runtime.InteropServices.In()] int InsIndex);
        
        /// <summary>
        /// Takes the same four arguments in the same order as DuplicateCol, applied to rows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(220)]
        void DuplicateRow(        [System.Runtime.InteropServices.In()] int SrcIndex,         [System.Runtime.InteropServices.In()] int SrcCount,         [System.Runtime.InteropServices.In()] int CopyCount,         [System.Runtime.InteropServices.In()] int InsIndex);
        
        /// <summary>
        /// Takes the source index first and the destination index second.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(221)]
        void MoveCol(        [System.Runtime.InteropServices.In()] int FromIndex,         [System.Runtime.InteropServices.In()] int ToIndex);
        
        /// <summary>
        /// Row counterpart of MoveCol, with the same from-then-to order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(222)]
        void MoveRow(        [System.Runtime.InteropServices.In()] int FromIndex,         [System.Runtime.InteropServices.In()] int ToIndex);
        
        /// <summary>
        /// Takes two column indexes and forwards them as given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(223)]
        void ExchangeCol(        [System.Runtime.InteropServices.In()] int Index1,         [System.Runtime.InteropServices.In()] int Index2);
        
        /// <summary>
        /// Row counterpart of ExchangeCol, taking two row indexes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(224)]
        void ExchangeRow(        [System.Runtime.InteropServices.In()] int Index1,         [System.Runtime.InteropServices.In()] int Index2);
        
        /// <summary>
        /// Addresses the cell as column then row. The text goes as a BSTR that the marshaler
        /// allocates for the call and frees afterwards, and the trailing PropConcern flag is
        /// forwarded unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(225)]
        void EditChangeData(        [System.Runtime.InteropServices.In()] int ColNum,         [System.Runtime.InteropServices.In()] int RowNum,         [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value,         [System.Runtime.InteropServices.In()] bool PropConcern);
        
        /// <summary>
        /// First of three parameterless calls, for columns, rows and cells. Each has its own DispId
        /// and vtable slot, so the three cannot be reordered here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(226)]
        void ClearColPtrs();
        
        /// <summary>
        /// Row member of the three parameterless calls, under DispId 227.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(227)]
        void ClearRowPtrs();
        
        /// <summary>
        /// Cell member of the three parameterless calls, under DispId 228.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(228)]
        void ClearCellPtrs();
        
        /// <summary>
        /// The returned StdVCL.IStrings pointer is wrapped in a runtime callable wrapper. The
        /// underlying COM reference is held until that wrapper is collected or released with
        /// Marshal.ReleaseComObject.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(229)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        StdVCL.IStrings GetColStrings(
            [System.Runtime.InteropServices.In()] int ColNum);
        
        /// <summary>
        /// Row counterpart of GetColStrings, with the same wrapping of the returned interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(230)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        StdVCL.IStrings GetRowStrings(
            [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Has the same managed shape as GetColStrings but a separate DispId, 231, so it is a
        /// distinct member on the component.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(231)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        StdVCL.IStrings CreateColStrings(
            [System.Runtime.InteropServices.In()] int ColNum);
        
        /// <summary>
        /// Has the same managed shape as GetRowStrings but its own DispId, 232.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(232)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        StdVCL.IStrings CreateRowStrings(
            [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Named as a pair with EndUpdate, but nothing in the interface ties the two calls
        /// together. Wrapping the work in try/finally keeps an exception from skipping EndUpdate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(233)]
        void BeginUpdate();
        
        /// <summary>
        /// Closing half of the pair opened by BeginUpdate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(234)]
        void EndUpdate();
        
        /// <summary>
        /// A second Begin/End pair, separate from BeginUpdate, with DispIds 235 and 236. The same
        /// try/finally pattern keeps EndIgnoreUpdate from being skipped.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(235)]
        void BeginIgnoreUpdate();
        
        /// <summary>
        /// Closing half of the pair opened by BeginIgnoreUpdate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(236)]
        void EndIgnoreUpdate();
        
        /// <summary>
        /// Returns the component's VARIANT_BOOL as a managed bool. It is the one undo-side
        /// availability query, so check it before calling Undo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(237)]
        bool CanUndo();
        
        /// <summary>
        /// Redo-side counterpart of CanUndo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(238)]
        bool CanRedo();
        
        /// <summary>
        /// The returned BSTR is copied into a managed string and then freed by the marshaler, so
        /// the caller owns only the managed string. A null BSTR comes back as null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(239)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetUndoTitle();
        
        /// <summary>
        /// Same BSTR-to-string handling as GetUndoTitle.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(240)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetRedoTitle();
        
        /// <summary>
        /// The step count is a plain int forwarded unchanged; the managed declaration applies no
        /// range check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(241)]
        void Undo(        [System.Runtime.InteropServices.In()] int Step);
        
        /// <summary>
        /// Redo counterpart of Undo, taking its step count the same way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(242)]
        void Redo(        [System.Runtime.InteropServices.In()] int Step);
        
        /// <summary>
        /// The title goes as a BSTR. Named as a pair with EndGroupUndo, so try/finally keeps an
        /// exception from skipping the closing call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(243)]
        void BeginGroupUndo(        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string UndoTitle);
        
        /// <summary>
        /// Closing half of the group opened by BeginGroupUndo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(244)]
        void EndGroupUndo();
        
        /// <summary>
        /// Clear, ClearData and ClearProp share this exact signature of four bounds plus
        /// ClearReadOnly. Only the method chosen, and so DispId 245, 246 or 247, decides which one
        /// the component runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(245)]
        void Clear(        [System.Runtime.InteropServices.In()] int Left,         [System.Runtime.InteropServices.In()] int Top,         [System.Runtime.InteropServices.In()] int Right,         [System.Runtime.InteropServices.In()] int Bottom,         [System.Runtime.InteropServices.In()] bool ClearReadOnly);
        
        /// <summary>
        /// Same arguments as Clear, dispatched under DispId 246.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(246)]
        void ClearData(        [System.Runtime.InteropServices.In()] int Left,         [System.Runtime.InteropServices.In()] int Top,         [System.Runtime.InteropServices.In()] int Right,         [System.Runtime.InteropServices.In()] int Bottom,         [System.Runtime.InteropServices.In()] bool ClearReadOnly);
        
        /// <summary>
        /// Same arguments as Clear, dispatched under DispId 247.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(247)]
        void ClearProp(        [System.Runtime.InteropServices.In()] int Left,         [System.Runtime.InteropServices.In()] int Top,         [System.Runtime.InteropServices.In()] int Right,         [System.Runtime.InteropServices.In()] int Bottom,         [System.Runtime.InteropServices.In()] bool ClearReadOnly);
        
        /// <summary>
        /// Takes the same four-bound rectangle as Clear, without a read-only flag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(248)]
        void CopyToClipBoard(        [System.Runtime.InteropServices.In()] int Left,         [System.Runtime.InteropServices.In()] int Top,         [System.Runtime.InteropServices.In()] int Right,         [System.Runtime.InteropServices.In()] int Bottom);
        
        /// <summary>
        /// Passes only a corner (Left, Top) and the DoProp flag. No extent is passed in, so the
        /// size of the pasted area is left to the component.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(249)]
        void PasteFromClipboard(        [System.Runtime.InteropServices.In()] int Left,         [System.Runtime.InteropServices.In()] int Top,         [System.Runtime.InteropServices.In()] bool DoProp);
        
        /// <summary>
        /// Column then row. The returned interface pointer is wrapped by the runtime and exposed as
        /// JQGridCell.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(261)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        JQGridCell GetCell(        [System.Runtime.InteropServices.In()] int ColNum,         [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Takes the same four bounds as Merge and returns the wrapped interface as JQGridCells.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(263)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        JQGridCells GetCells(        [System.Runtime.InteropServices.In()] int Left,         [System.Runtime.InteropServices.In()] int Top,         [System.Runtime.InteropServices.In()] int Right,         [System.Runtime.InteropServices.In()] int Bottom);
        
        /// <summary>
        /// C# has no named indexed properties, so this COM property is exposed as get_ and set_
        /// methods marked SpecialName that share DispId 264. Call them directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(264)]
        bool get_ColAutoSize(
            [System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Setter half of DispId 264. The index comes first and the value last, as in every setter
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(264)]
        void set_ColAutoSize(
            [System.Runtime.InteropServices.In()] int Index, 
            [System.Runtime.InteropServices.In()] bool Value);
        
        /// <summary>
        /// Getter of the indexed property at DispId 265, returning an int for a row index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(265)]
        int get_RowHeights(
            [System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Setter of DispId 265, taking the row index and then the new int value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(265)]
        void set_RowHeights(
            [System.Runtime.InteropServices.In()] int Index, 
            [System.Runtime.InteropServices.In()] int Value);
        
        /// <summary>
        /// Getter of the indexed property at DispId 266, returning an int for a column index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(266)]
        int get_ColWidths(
            [System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Setter of DispId 266, taking the column index and then the new int value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(266)]
        void set_ColWidths(
            [System.Runtime.InteropServices.In()] int Index, 
            [System.Runtime.InteropServices.In()] int Value);
        
        /// <summary>
        /// Indexed by two arguments, column then row, under DispId 267. The returned BSTR is copied
        /// into a managed string and freed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(267)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_CellData(
            [System.Runtime.InteropServices.In()] int ColNum, 
            [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Setter of DispId 267, with the BSTR value after the column and row. EditChangeData is a
        /// separate member that also takes a PropConcern flag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(267)]
        void set_CellData(
            [System.Runtime.InteropServices.In()] int ColNum, 
            [System.Runtime.InteropServices.In()] int RowNum, 
            [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value);
        
        /// <summary>
        /// Takes an index and then a count. Unlike the single-item members, these four declare rows
        /// before columns, and that order fixes their vtable slots.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(268)]
        void InsertMultiRow(        [System.Runtime.InteropServices.In()] int idx,         [System.Runtime.InteropServices.In()] int cnt);
        
        /// <summary>
        /// Column counterpart of InsertMultiRow, taking an index and then a count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(269)]
        void InsertMultiCol(        [System.Runtime.InteropServices.In()] int idx,         [System.Runtime.InteropServices.In()] int cnt);
        
        /// <summary>
        /// Takes an index and then a count, passed unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(270)]
        void DeleteMultiRow(        [System.Runtime.InteropServices.In()] int idx,         [System.Runtime.InteropServices.In()] int cnt);
        
        /// <summary>
        /// Column counterpart of DeleteMultiRow, taking an index and then a count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(271)]
        void DeleteMultiCol(        [System.Runtime.InteropServices.In()] int idx,         [System.Runtime.InteropServices.In()] int cnt);
        
        /// <summary>
        /// Takes no index, so it is an ordinary property with InternalCall on each accessor.
        /// Reading and writing both go to DispId 272.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(272)]
        int ColCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Same shape as ColCount, with both accessors on DispId 273.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(273)]
        int RowCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Whether the row's height follows its content; written as the setter of an indexed property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(274)]
        void set_RowAutoSize([System.Runtime.InteropServices.In()] int RowNum, [System.Runtime.InteropServices.In()] bool Value);
    }
    
    /// <summary>IJQGridGraphicCell Interface</summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("5146538D-2D0D-4DD3-9EEE-8D49DA73FDDC")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IJQGridGraphicCell
    {
        /// <summary>
        /// Sends the file name as a BSTR and returns the component's bool. This interface's DispIds
        /// also start at 201, which is allowed because DispIds are scoped to each interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        bool LoadGraphic(        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Returns nothing, so a failure can only show up as an exception from a failing HRESULT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        void SaveGraphic(        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Takes the picture as a stdole IPictureDisp pointer, so a managed image must first be
        /// wrapped as an OLE picture. The extension string goes as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(205)]
        void ApplyGraphic(        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.ComAliasName("stdole.IPictureDisp")] stdole.IPictureDisp Graphic,         [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.DefaultParameterValue("")] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileExtension);
        
        /// <summary>
        /// The ref parameter is both In and Out: the caller's current reference is sent to the
        /// component, and whatever it writes back replaces the variable. Read the variable after
        /// the call, together with the bool result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        bool GetGraphic(        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.ComAliasName("stdole.IPictureDisp")] ref stdole.IPictureDisp Graphic);
    }
}
