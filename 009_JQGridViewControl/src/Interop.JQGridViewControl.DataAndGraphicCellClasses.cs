/*
 * Declares two COM-imported classes through which managed code creates and drives a native grid
 * component: one for grid data and one for graphic cells. Each class is marked ComImport with a
 * CLSID, so `new` on it asks COM to create the registered server object. Every member is an extern
 * InternalCall stub whose body the runtime supplies by forwarding the call to that object and
 * marshalling arguments and results. Getter and setter pairs of one indexed property share a
 * DispId and appear as get_ and set_ methods, because C# cannot declare named indexed properties.
 * JQGridDataClass names IJQGridDataEvents as its event source, so handlers added through
 * IJQGridDataEvents_Event are hooked to the server's connection point; JQGridGraphicCellClass
 * names no event source.
 */
namespace JQGridViewControl
{
    // JQGridViewControl.JQGridDataClass
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType((short)2)]
    [System.Runtime.InteropServices.Guid("0324E72D-6EB9-4312-87AF-C5FEB9095D48")]
    [System.Runtime.InteropServices.ComSourceInterfaces("JQGridViewControl.IJQGridDataEvents\0\0")]
    [System.Runtime.InteropServices.ClassInterface((short)0)]
    public class JQGridDataClass : IJQGridData, JQGridData, IJQGridDataEvents_Event
    {
        /// <summary>
        /// Both arguments go to the server by value as 32-bit integers, index first and count
        /// second; since both are int, InsertMultiRow(5, 2) and InsertMultiRow(2, 5) both compile
        /// but send different requests, so argument order must be checked by hand. DispIds 268 to
        /// 271 cover this group of multi-row and multi-column calls.
        /// </summary>
        [System.Runtime.InteropServices.DispId(268)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InsertMultiRow([System.Runtime.InteropServices.In] int idx, [System.Runtime.InteropServices.In] int cnt);
        
        /// <summary>
        /// Same index-then-count shape as InsertMultiRow; only DispId 269 and the name separate the
        /// column form from the row form.
        /// </summary>
        [System.Runtime.InteropServices.DispId(269)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InsertMultiCol([System.Runtime.InteropServices.In] int idx, [System.Runtime.InteropServices.In] int cnt);
        
        /// <summary>
        /// Index first, count second, as in the insert forms; the wrapper checks neither value, so
        /// any range rule is enforced, if at all, by the server.
        /// </summary>
        [System.Runtime.InteropServices.DispId(270)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteMultiRow([System.Runtime.InteropServices.In] int idx, [System.Runtime.InteropServices.In] int cnt);
        
        /// <summary>
        /// Column counterpart of DeleteMultiRow under DispId 271, with the same unchecked
        /// index-then-count pair.
        /// </summary>
        [System.Runtime.InteropServices.DispId(271)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteMultiCol([System.Runtime.InteropServices.In] int idx, [System.Runtime.InteropServices.In] int cnt);
        
        /// <summary>
        /// Takes nothing and returns nothing, so there is no result to test; a failing HRESULT from
        /// the server reaches managed code only as an exception raised by the interop layer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(227)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClearRowPtrs();
        
        /// <summary>
        /// DispId 226 is lower than ClearRowPtrs' 227, so dispatch numbers do not follow
        /// declaration order; a late-bound caller must use the number given here, not a position.
        /// </summary>
        [System.Runtime.InteropServices.DispId(226)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClearColPtrs();
        
        /// <summary>
        /// Same no-argument, no-result shape as the other two Clear...Ptrs calls, under DispId 228.
        /// </summary>
        [System.Runtime.InteropServices.DispId(228)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClearCellPtrs();
        
        /// <summary>
        /// Column comes before row here and in the other cell-addressed members of this class;
        /// GetCell(3, 7) asks for column 3, row 7. The result is marshalled as an interface pointer
        /// and handed back as a runtime callable wrapper typed JQGridCell.
        /// </summary>
        [System.Runtime.InteropServices.DispId(261)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern JQGridCell GetCell([System.Runtime.InteropServices.In] int ColNum, [System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// Declared apart from EndUpdate (DispId 234); whether calls must be balanced or may nest
        /// is decided by the COM object, not by this wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispId(233)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BeginUpdate();
        
        /// <summary>
        /// The rectangle is passed as column, row, column, row: GetCells(1, 2, 4, 6) sends Left 1,
        /// Top 2, Right 4, Bottom 6. The four ints are independent, so nothing here keeps Left
        /// below Right or Top below Bottom. The result comes back as a JQGridCells interface
        /// wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispId(263)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern JQGridCells GetCells([System.Runtime.InteropServices.In] int Left, [System.Runtime.InteropServices.In] int Top, [System.Runtime.InteropServices.In] int Right, [System.Runtime.InteropServices.In] int Bottom);
        
        /// <summary>
        /// Closing call for BeginUpdate under its own DispId; it has no arguments, so it cannot say
        /// which Begin call it matches.
        /// </summary>
        [System.Runtime.InteropServices.DispId(234)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EndUpdate();
        
        /// <summary>
        /// DispId 235 pairs by name with EndIgnoreUpdate at 236; the two are sent as independent
        /// calls.
        /// </summary>
        [System.Runtime.InteropServices.DispId(235)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BeginIgnoreUpdate();
        
        /// <summary>
        /// Getter half of the ColAutoSize indexed property; it shares DispId 264 with
        /// set_ColAutoSize, and SpecialName marks it as an accessor rather than a plain method.
        /// </summary>
        [System.Runtime.InteropServices.DispId(264)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        public virtual extern bool get_ColAutoSize([System.Runtime.InteropServices.In] int Index);
        
        /// <summary>
        /// In a COM property put the new value is the last parameter, so the column index comes
        /// first and the flag second, as in set_ColAutoSize(2, true).
        /// </summary>
        [System.Runtime.InteropServices.DispId(264)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        public virtual extern void set_ColAutoSize([System.Runtime.InteropServices.In] int Index, [System.Runtime.InteropServices.In] bool Value);
        
        /// <summary>
        /// Ends what BeginIgnoreUpdate starts, by name only; the wrapper keeps no counter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(236)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EndIgnoreUpdate();
        
        /// <summary>
        /// Getter of the RowHeights indexed property under DispId 265; the row index selects the
        /// entry, and the height comes back as a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(265)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        public virtual extern int get_RowHeights([System.Runtime.InteropServices.In] int Index);
        
        /// <summary>
        /// Setter sharing DispId 265: set_RowHeights(4, 30) sends index 4 and value 30 in that
        /// order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(265)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        public virtual extern void set_RowHeights([System.Runtime.InteropServices.In] int Index, [System.Runtime.InteropServices.In] int Value);
        
        /// <summary>
        /// The bool result is the server's answer, passed back unchanged; the wrapper keeps no undo
        /// state of its own.
        /// </summary>
        [System.Runtime.InteropServices.DispId(237)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool CanUndo();
        
        /// <summary>
        /// Getter of ColWidths under DispId 266, with the same index-then-value layout as
        /// RowHeights.
        /// </summary>
        [System.Runtime.InteropServices.DispId(266)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        public virtual extern int get_ColWidths([System.Runtime.InteropServices.In] int Index);
        
        /// <summary>
        /// Setter of ColWidths; the index comes first and the new width last, following the
        /// property-put convention.
        /// </summary>
        [System.Runtime.InteropServices.DispId(266)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        public virtual extern void set_ColWidths([System.Runtime.InteropServices.In] int Index, [System.Runtime.InteropServices.In] int Value);
        
        /// <summary>
        /// Counterpart of CanUndo under DispId 238; the value is read fresh from the server on each
        /// call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(238)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool CanRedo();
        
        /// <summary>
        /// The cell text comes back as a BSTR that the marshaller converts to a managed string and
        /// then frees, so the caller owns only the managed copy. Column comes before row.
        /// </summary>
        [System.Runtime.InteropServices.DispId(267)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string get_CellData([System.Runtime.InteropServices.In] int ColNum, [System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// Shares DispId 267 with get_CellData; the order is column, row, then the text, which is
        /// copied into a BSTR for the duration of the call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(267)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        public virtual extern void set_CellData([System.Runtime.InteropServices.In] int ColNum, [System.Runtime.InteropServices.In] int RowNum, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value);
        
        /// <summary>
        /// Returns a BSTR converted to a managed string; a null or empty result is whatever the
        /// server sends.
        /// </summary>
        [System.Runtime.InteropServices.DispId(239)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetUndoTitle();
        
        /// <summary>
        /// Same marshalling as GetUndoTitle under DispId 240.
        /// </summary>
        [System.Runtime.InteropServices.DispId(240)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetRedoTitle();
        
        /// <summary>
        /// The step count is passed as-is; the wrapper does not compare it with CanUndo.
        /// </summary>
        [System.Runtime.InteropServices.DispId(241)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Undo([System.Runtime.InteropServices.In] int Step);
        
        /// <summary>
        /// Mirrors Undo with the same single int argument under DispId 242.
        /// </summary>
        [System.Runtime.InteropServices.DispId(242)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Redo([System.Runtime.InteropServices.In] int Step);
        
        /// <summary>
        /// The title is marshalled as a BSTR copy that lives only for this call, so the managed
        /// string may change afterwards without affecting the server.
        /// </summary>
        [System.Runtime.InteropServices.DispId(243)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BeginGroupUndo([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string UndoTitle);
        
        /// <summary>
        /// Takes no title; it is tied to BeginGroupUndo only by the order in which the caller
        /// issues them.
        /// </summary>
        [System.Runtime.InteropServices.DispId(244)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EndGroupUndo();
        
        /// <summary>
        /// The rectangle follows the same column, row, column, row order as GetCells, followed by a
        /// flag that is passed through unchanged; Clear, ClearData and ClearProp share this
        /// five-parameter shape and differ only in DispId (245 to 247).
        /// </summary>
        [System.Runtime.InteropServices.DispId(245)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Clear([System.Runtime.InteropServices.In] int Left, [System.Runtime.InteropServices.In] int Top, [System.Runtime.InteropServices.In] int Right, [System.Runtime.InteropServices.In] int Bottom, [System.Runtime.InteropServices.In] bool ClearReadOnly);
        
        /// <summary>
        /// Same argument layout as Clear under DispId 246; transposing Left and Top still compiles
        /// because all four are int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(246)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClearData([System.Runtime.InteropServices.In] int Left, [System.Runtime.InteropServices.In] int Top, [System.Runtime.InteropServices.In] int Right, [System.Runtime.InteropServices.In] int Bottom, [System.Runtime.InteropServices.In] bool ClearReadOnly);
        
        /// <summary>
        /// Third member of the Clear family under DispId 247, with identical parameters.
        /// </summary>
        [System.Runtime.InteropServices.DispId(247)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClearProp([System.Runtime.InteropServices.In] int Left, [System.Runtime.InteropServices.In] int Top, [System.Runtime.InteropServices.In] int Right, [System.Runtime.InteropServices.In] int Bottom, [System.Runtime.InteropServices.In] bool ClearReadOnly);
        
        /// <summary>
        /// Takes a full rectangle, whereas PasteFromClipboard takes only a top-left anchor. The
        /// names differ in capitalisation (ClipBoard versus Clipboard), and C# matches them
        /// exactly.
        /// </summary>
        [System.Runtime.InteropServices.DispId(248)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CopyToClipBoard([System.Runtime.InteropServices.In] int Left, [System.Runtime.InteropServices.In] int Top, [System.Runtime.InteropServices.In] int Right, [System.Runtime.InteropServices.In] int Bottom);
        
        /// <summary>
        /// Only the target's left column and top row are given, plus a flag passed through as
        /// DoProp; the extent of the paste is left to the server.
        /// </summary>
        [System.Runtime.InteropServices.DispId(249)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PasteFromClipboard([System.Runtime.InteropServices.In] int Left, [System.Runtime.InteropServices.In] int Top, [System.Runtime.InteropServices.In] bool DoProp);
        
        /// <summary>
        /// The font is passed as an IFontDisp interface pointer; ComAliasName records the type
        /// library's alias and does not change how it is marshalled.
        /// </summary>
        [System.Runtime.InteropServices.DispId(211)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FontChanged([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), System.Runtime.InteropServices.ComAliasName("stdole.IFontDisp")] stdole.IFontDisp NewFont);
        
        /// <summary>
        /// The colour travels as a 32-bit unsigned OLE_COLOR value, with the alias recorded by
        /// ComAliasName.
        /// </summary>
        [System.Runtime.InteropServices.DispId(212)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BackColorChanged([System.Runtime.InteropServices.In, System.Runtime.InteropServices.ComAliasName("stdole.OLE_COLOR")] uint NewColor);
        
        /// <summary>
        /// Returns an int computed by the server for the given column index; the wrapper applies it
        /// nowhere, so the caller must pass it to set_ColWidths to use it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(213)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int CalcBestColWidth([System.Runtime.InteropServices.In] int Index);
        
        /// <summary>
        /// Row counterpart of CalcBestColWidth; set_RowHeights is the matching setter for the
        /// result.
        /// </summary>
        [System.Runtime.InteropServices.DispId(214)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int CalcBestRowHeight([System.Runtime.InteropServices.In] int Index);
        
        /// <summary>
        /// Single-index insert under DispId 215, next to the multi-row and multi-column forms at
        /// 268 and 269.
        /// </summary>
        [System.Runtime.InteropServices.DispId(215)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InsertCol([System.Runtime.InteropServices.In] int InsIndex);
        
        /// <summary>
        /// Single-index row insert; one int, passed by value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(216)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InsertRow([System.Runtime.InteropServices.In] int InsIndex);
        
        /// <summary>
        /// Single-index delete under DispId 217; no count is passed, unlike DeleteMultiCol.
        /// </summary>
        [System.Runtime.InteropServices.DispId(217)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteCol([System.Runtime.InteropServices.In] int DelIndex);
        
        /// <summary>
        /// Row counterpart of DeleteCol with the same single int argument.
        /// </summary>
        [System.Runtime.InteropServices.DispId(218)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteRow([System.Runtime.InteropServices.In] int DelIndex);
        
        /// <summary>
        /// Four positional ints: DuplicateCol(2, 3, 2, 7) sends SrcIndex 2, SrcCount 3, CopyCount 2
        /// and InsIndex 7. A swapped pair still compiles, so call sites should be read against this
        /// order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(219)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DuplicateCol([System.Runtime.InteropServices.In] int SrcIndex, [System.Runtime.InteropServices.In] int SrcCount, [System.Runtime.InteropServices.In] int CopyCount, [System.Runtime.InteropServices.In] int InsIndex);
        
        /// <summary>
        /// Same four-int layout as DuplicateCol, applied under DispId 220.
        /// </summary>
        [System.Runtime.InteropServices.DispId(220)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DuplicateRow([System.Runtime.InteropServices.In] int SrcIndex, [System.Runtime.InteropServices.In] int SrcCount, [System.Runtime.InteropServices.In] int CopyCount, [System.Runtime.InteropServices.In] int InsIndex);
        
        /// <summary>
        /// From index first, to index second, both by value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(221)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MoveCol([System.Runtime.InteropServices.In] int FromIndex, [System.Runtime.InteropServices.In] int ToIndex);
        
        /// <summary>
        /// Row form of MoveCol, with the same from-then-to order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(222)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MoveRow([System.Runtime.InteropServices.In] int FromIndex, [System.Runtime.InteropServices.In] int ToIndex);
        
        /// <summary>
        /// Two indexes passed by value; ExchangeCol(1, 4) and ExchangeCol(4, 1) send the same pair
        /// in opposite order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(223)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ExchangeCol([System.Runtime.InteropServices.In] int Index1, [System.Runtime.InteropServices.In] int Index2);
        
        /// <summary>
        /// Row form of ExchangeCol under DispId 224.
        /// </summary>
        [System.Runtime.InteropServices.DispId(224)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ExchangeRow([System.Runtime.InteropServices.In] int Index1, [System.Runtime.InteropServices.In] int Index2);
        
        /// <summary>
        /// Column, row, text, then a flag: the text is marshalled as a BSTR and the flag is passed
        /// as PropConcern unchanged. This is a separate entry point from set_CellData, with its own
        /// DispId 225.
        /// </summary>
        [System.Runtime.InteropServices.DispId(225)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EditChangeData(
			[System.Runtime.InteropServices.In] int ColNum, 
			[System.Runtime.InteropServices.In] int RowNum, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value, 
			[System.Runtime.InteropServices.In] bool PropConcern);
        
        /// <summary>
        /// Takes the same column, row, column, row rectangle as GetCells and returns the server's
        /// bool result without further checks.
        /// </summary>
        [System.Runtime.InteropServices.DispId(201)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool Merge([System.Runtime.InteropServices.In] int Left, [System.Runtime.InteropServices.In] int Top, [System.Runtime.InteropServices.In] int Right, [System.Runtime.InteropServices.In] int Bottom);
        
        /// <summary>
        /// Addressed by a single cell, column first, rather than by a rectangle as Merge is.
        /// </summary>
        [System.Runtime.InteropServices.DispId(202)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool UnMerge([System.Runtime.InteropServices.In] int ColNum, [System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// Rectangle query with Merge's layout; the bool result is returned as the server gives it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(203)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool CellsMerged([System.Runtime.InteropServices.In] int Left, [System.Runtime.InteropServices.In] int Top, [System.Runtime.InteropServices.In] int Right, [System.Runtime.InteropServices.In] int Bottom);
        
        /// <summary>
        /// LeftConj, TopConj, RightConj and BottomConj (DispIds 204 to 207) share one shape: a
        /// column and a row in, a bool out.
        /// </summary>
        [System.Runtime.InteropServices.DispId(204)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool LeftConj([System.Runtime.InteropServices.In] int ColNum, [System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// Same column-then-row query shape as LeftConj, under DispId 205.
        /// </summary>
        [System.Runtime.InteropServices.DispId(205)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool TopConj([System.Runtime.InteropServices.In] int ColNum, [System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// Same shape under DispId 206.
        /// </summary>
        [System.Runtime.InteropServices.DispId(206)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool RightConj([System.Runtime.InteropServices.In] int ColNum, [System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// Same shape under DispId 207.
        /// </summary>
        [System.Runtime.InteropServices.DispId(207)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool BottomConj([System.Runtime.InteropServices.In] int ColNum, [System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// The name is spelled HasConjection and must be called exactly so; it takes a column and a
        /// row and returns a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispId(208)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool HasConjection([System.Runtime.InteropServices.In] int ColNum, [System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// All four bounds are ref and marked In and Out, so the caller's values go to the server
        /// and whatever it writes back replaces them. After `int l = 2, t = 3, r = 4, b = 5;` the
        /// four variables hold the server's values, which may equal the inputs. The bool result
        /// comes separately.
        /// </summary>
        [System.Runtime.InteropServices.DispId(209)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool ExpandGridField(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref int Left, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref int Top, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref int Right, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref int Bottom);
        
        /// <summary>
        /// Column count comes before row count, matching the column-first order used throughout
        /// this class.
        /// </summary>
        [System.Runtime.InteropServices.DispId(210)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Reset([System.Runtime.InteropServices.In] int NewColCount, [System.Runtime.InteropServices.In] int NewRowCount);
        
        /// <summary>
        /// Returns a StdVCL.IStrings interface wrapped in a runtime callable wrapper; the
        /// underlying COM object is released when that wrapper is released.
        /// </summary>
        [System.Runtime.InteropServices.DispId(229)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern StdVCL.IStrings GetColStrings([System.Runtime.InteropServices.In] int ColNum);
        
        /// <summary>
        /// Row counterpart of GetColStrings with the same interface return.
        /// </summary>
        [System.Runtime.InteropServices.DispId(230)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern StdVCL.IStrings GetRowStrings([System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// Same signature as GetColStrings but a separate entry point with its own DispId 231.
        /// </summary>
        [System.Runtime.InteropServices.DispId(231)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern StdVCL.IStrings CreateColStrings([System.Runtime.InteropServices.In] int ColNum);
        
        /// <summary>
        /// Row counterpart of CreateColStrings under DispId 232.
        /// </summary>
        [System.Runtime.InteropServices.DispId(232)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern StdVCL.IStrings CreateRowStrings([System.Runtime.InteropServices.In] int RowNum);
        
        /// <summary>
        /// Ordinary property under DispId 272, so C# property syntax works; each read or write is a
        /// separate call to the server.
        /// </summary>
        [System.Runtime.InteropServices.DispId(272)]
        public virtual extern int ColCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Row counterpart of ColCount under DispId 273.
        /// </summary>
        [System.Runtime.InteropServices.DispId(273)]
        public virtual extern int RowCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Row number first and flag last, following the property-put order used by
        /// set_ColAutoSize.
        /// </summary>
        [System.Runtime.InteropServices.DispId(274)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_RowAutoSize([System.Runtime.InteropServices.In] int RowNum, [System.Runtime.InteropServices.In] bool Value);
        // Members of IJQGridDataDispatch: no DispId, so they are called by name (see there).

        public virtual extern int DftRowHeight
        {
            // MethodCodeType.Runtime together with InternalCall marks the accessor body as
            // supplied by the runtime.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            // The setter is a separate stub, so a read and a write are two independent calls into
            // the server.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// Same accessor layout as DftRowHeight, holding an int.
        /// </summary>
        public virtual extern int DftColWidth
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// Read and write accessors are separate runtime-supplied stubs, as with DftRowHeight.
        /// </summary>
        public virtual extern bool UndoActive
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// A bool property whose getter and setter each make their own call; the wrapper caches
        /// nothing between them.
        /// </summary>
        public virtual extern bool Modified
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
    }
    
    // JQGridViewControl.JQGridGraphicCellClass
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType((short)2)]
    [System.Runtime.InteropServices.Guid("9D16FEA7-434D-4647-9DF0-606FBD4BE837")]
    [System.Runtime.InteropServices.ClassInterface((short)0)]
    public class JQGridGraphicCellClass : IJQGridGraphicCell, JQGridGraphicCell
    {
        /// <summary>
        /// The file name is marshalled as a BSTR; there is no return value, so a failure can
        /// surface only as an exception from the interop layer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(202)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SaveGraphic([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Takes the same BSTR file name as SaveGraphic but returns a bool that the caller must
        /// check itself.
        /// </summary>
        [System.Runtime.InteropServices.DispId(201)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool LoadGraphic([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// The picture goes to the server as an IPictureDisp interface pointer, and the extension
        /// as a BSTR whose metadata carries a default value for callers that honour
        /// DefaultParameterValue.
        /// </summary>
        [System.Runtime.InteropServices.DispId(205)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ApplyGraphic([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), System.Runtime.InteropServices.ComAliasName("stdole.IPictureDisp")] stdole.IPictureDisp Graphic, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue(""), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileExtension);
        
        /// <summary>
        /// The picture reference is In and Out, so the caller's variable is sent and then
        /// overwritten with whatever the server returns; the bool result is reported separately.
        /// </summary>
        [System.Runtime.InteropServices.DispId(206)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool GetGraphic([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), System.Runtime.InteropServices.ComAliasName("stdole.IPictureDisp")] ref stdole.IPictureDisp Graphic);
        // Members of IJQGridGraphicCellDispatch: no DispId, so they are called by name (see there).

        public virtual extern bool IsReference
        {
            // Get-only: there is no setter, so the value can only be read.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// String property with separate get and set stubs; the value is marshalled as a string on
        /// each call.
        /// </summary>
        public virtual extern string Reference
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
    }
}
