/*
 * Declares the managed proxy for a COM grid control: creating a JQGridViewClass asks COM to make
 * the coclass named by the Guid attribute, and every member is an extern InternalCall stub, so the
 * runtime forwards each call to the native object and converts arguments as the marshaling
 * attributes say. ClassInterfaceType.None means no class interface is generated for it; the
 * members serve the IJQGridView and JQGridView interfaces, and events arrive through
 * IJQGridViewEvents via IJQGridViewEvents_Event. State such as the current cell, selection, editor
 * and update batching lives in the native control, so any rule about call order is kept there and
 * nothing in this class checks it.
 */
namespace JQGridViewControl {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    ///JQGridViewClass
    ///</summary>
    [System.Runtime.InteropServices.GuidAttribute("7CA5368E-34D7-4D3E-B6E4-55C33A6DBDDB")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(34)))]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("JQGridViewControl.IJQGridViewEvents\0\0")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public partial class JQGridViewClass : IJQGridView, JQGridView, IJQGridViewEvents_Event {
        
        /// <summary>
        /// Returns the font as a stdole IFontDisp interface; MarshalAs Interface gives the caller a
        /// runtime callable wrapper around the native pointer rather than a managed font, so
        /// property changes made through it act on the control's own font object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(((int)(-512)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern stdole.IFontDisp get_Font();
        
        /// <summary>
        /// Shares dispatch ID -512 with get_Font and set_Font, so the three are accessors of one
        /// dispatch property; this by-value form matches the COM property-put accessor, while
        /// set_Font matches property-putref.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(((int)(-512)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void let_Font([System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")] [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] stdole.IFontDisp Value);
        
        /// <summary>
        /// The ref here exists only to match the putref signature; the In attribute tells the
        /// marshaler to treat the interface pointer as input, so the caller should not rely on the
        /// variable being changed by the call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(((int)(-512)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_Font([System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")] [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref stdole.IFontDisp Value);
        
        /// <summary>
        /// XOffset and YOffset go in by value, while ColNum and RowNum are In/Out references: the
        /// caller's starting values are sent and then replaced by whatever the control writes back.
        /// The bool result crosses as a VARIANT_BOOL, the default for bool in COM interop, and
        /// arrives as true or false.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(241)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool CalcHitInfo([System.Runtime.InteropServices.In()] int XOffset, [System.Runtime.InteropServices.In()] int YOffset, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int ColNum, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int RowNum);
        
        /// <summary>
        /// Plain 32-bit int in and out with no conversion, so an offset outside int range cannot be
        /// expressed; ToGridOffset and ToShowOffset are told apart only by their dispatch IDs 242
        /// and 243.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(242)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int ToGridOffset([System.Runtime.InteropServices.In()] int Offset);
        
        [System.Runtime.InteropServices.DispIdAttribute(243)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int ToShowOffset([System.Runtime.InteropServices.In()] int Offset);
        
        /// <summary>
        /// Parameterless and void, like the two zoom methods after it; a failing HRESULT from the
        /// native call surfaces as a COMException, since these stubs keep the default signature
        /// handling.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(244)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ZoomGridToWidth();
        
        [System.Runtime.InteropServices.DispIdAttribute(245)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ZoomGridToHeight();
        
        [System.Runtime.InteropServices.DispIdAttribute(246)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ZoomGridToClient();
        
        /// <summary>
        /// Dispatch IDs jump from 246 to 249 here; late-bound callers resolve members by these
        /// numbers, not by their order in this class, so gaps are harmless but changing any ID
        /// would route calls to a different member.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(249)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClearPlugins();
        
        /// <summary>
        /// The native side returns a BSTR; the marshaler copies it into a managed string and frees
        /// the BSTR, so the caller holds only the managed copy. ColNum and RowNum are passed as raw
        /// ints with no bounds check on this side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(250)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetEditData([System.Runtime.InteropServices.In()] int ColNum, [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Value is marshaled as a BSTR built for the call and released afterwards; a null string
        /// goes across as a null BSTR. EditDone crosses as a VARIANT_BOOL alongside the cell
        /// coordinates.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(251)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetEditData([System.Runtime.InteropServices.In()] int ColNum, [System.Runtime.InteropServices.In()] int RowNum, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value, [System.Runtime.InteropServices.In()] bool EditDone);
        
        [System.Runtime.InteropServices.DispIdAttribute(252)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ChangeEditView();
        
        /// <summary>
        /// BeginUpdate and EndUpdate carry no arguments and no managed counter; nothing here pairs
        /// or balances them, so any nesting or pairing rule is kept by the native control alone.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(255)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BeginUpdate();
        
        [System.Runtime.InteropServices.DispIdAttribute(256)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EndUpdate();
        
        /// <summary>
        /// UpdateCol and the update methods that follow pass column, row or rectangle numbers
        /// straight through as ints; no managed code orders or bounds them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(257)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateCol([System.Runtime.InteropServices.In()] int ColNum);
        
        /// <summary>
        /// No managed check enforces FromCol &lt;= ToCol or non-negative values; for example
        /// UpdateCols(5, 2) reaches the control exactly as given.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(258)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateCols([System.Runtime.InteropServices.In()] int FromCol, [System.Runtime.InteropServices.In()] int ToCol);
        
        [System.Runtime.InteropServices.DispIdAttribute(259)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateFromCol([System.Runtime.InteropServices.In()] int FromCol);
        
        [System.Runtime.InteropServices.DispIdAttribute(260)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateRow([System.Runtime.InteropServices.In()] int RowNum);
        
        [System.Runtime.InteropServices.DispIdAttribute(261)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateRows([System.Runtime.InteropServices.In()] int FromRow, [System.Runtime.InteropServices.In()] int ToRow);
        
        [System.Runtime.InteropServices.DispIdAttribute(262)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateFromRow([System.Runtime.InteropServices.In()] int FromRow);
        
        [System.Runtime.InteropServices.DispIdAttribute(263)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateCell([System.Runtime.InteropServices.In()] int ColNum, [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Left, Top, Right and Bottom travel as four separate ints in that order, the same
        /// rectangle layout used by UpdateConjCells, SelectField, SetEditorMode, SetEditor,
        /// GetCellRectEx and GetShowRectEx.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(264)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateCells([System.Runtime.InteropServices.In()] int Left, [System.Runtime.InteropServices.In()] int Top, [System.Runtime.InteropServices.In()] int Right, [System.Runtime.InteropServices.In()] int Bottom);
        
        /// <summary>
        /// Same four-int signature as UpdateCells; only dispatch ID 265 versus 264 separates the
        /// two, so swapping them by mistake still compiles and runs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(265)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateConjCells([System.Runtime.InteropServices.In()] int Left, [System.Runtime.InteropServices.In()] int Top, [System.Runtime.InteropServices.In()] int Right, [System.Runtime.InteropServices.In()] int Bottom);
        
        [System.Runtime.InteropServices.DispIdAttribute(266)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateCurrent();
        
        [System.Runtime.InteropServices.DispIdAttribute(267)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateSelection();
        
        [System.Runtime.InteropServices.DispIdAttribute(268)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CancelMode();
        
        /// <summary>
        /// Column comes before row here, matching SetCurrent, GetEditData and the other cell
        /// methods; SetWebGridFromStartPos below is the exception, taking Top before Left.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(269)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ScrollInView([System.Runtime.InteropServices.In()] int ColNum, [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Returns a VARIANT_BOOL converted to bool; the managed side keeps no cached copy of the
        /// current cell, so each call asks the native control again.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(270)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool HasCurrent();
        
        [System.Runtime.InteropServices.DispIdAttribute(271)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SelectAll();
        
        [System.Runtime.InteropServices.DispIdAttribute(272)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SelectNone();
        
        [System.Runtime.InteropServices.DispIdAttribute(273)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ResetCurrent();
        
        /// <summary>
        /// Column and row pass as ints with no range check here; out-of-range values are handled,
        /// or rejected with a failing HRESULT, by the native control.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(274)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetCurrent([System.Runtime.InteropServices.In()] int ColNum, [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// Takes a rectangle as Left, Top, Right, Bottom; the count and contents of the resulting
        /// selection are read back through GetSelectedFieldCount and GetSelectedField.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(275)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SelectField([System.Runtime.InteropServices.In()] int Left, [System.Runtime.InteropServices.In()] int Top, [System.Runtime.InteropServices.In()] int Right, [System.Runtime.InteropServices.In()] int Bottom);
        
        /// <summary>
        /// MoveUp and the five move methods after it, dispatch IDs 276 to 281, share one signature:
        /// a single EditMove flag marshaled as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(276)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MoveUp([System.Runtime.InteropServices.In()] bool EditMove);
        
        [System.Runtime.InteropServices.DispIdAttribute(277)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MoveDown([System.Runtime.InteropServices.In()] bool EditMove);
        
        [System.Runtime.InteropServices.DispIdAttribute(278)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MoveLeft([System.Runtime.InteropServices.In()] bool EditMove);
        
        [System.Runtime.InteropServices.DispIdAttribute(279)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MoveRight([System.Runtime.InteropServices.In()] bool EditMove);
        
        [System.Runtime.InteropServices.DispIdAttribute(280)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MoveNext([System.Runtime.InteropServices.In()] bool EditMove);
        
        [System.Runtime.InteropServices.DispIdAttribute(281)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MovePrior([System.Runtime.InteropServices.In()] bool EditMove);
        
        /// <summary>
        /// Dispatch IDs skip from 281 to 288 here; as elsewhere, only the numbers matter to
        /// late-bound callers, not the gap.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(288)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteSelectionCols();
        
        [System.Runtime.InteropServices.DispIdAttribute(289)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteSelectionRows();
        
        /// <summary>
        /// The four clipboard and clear methods, CutToClipboard, CopyToClipBoard,
        /// PasteFromClipboard and ClearSelection, each take one DoProp flag passed as a
        /// VARIANT_BOOL, and all act on the native control's own selection state.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(290)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CutToClipboard([System.Runtime.InteropServices.In()] bool DoProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(291)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CopyToClipBoard([System.Runtime.InteropServices.In()] bool DoProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(292)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PasteFromClipboard([System.Runtime.InteropServices.In()] bool DoProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(293)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClearSelection([System.Runtime.InteropServices.In()] bool DoProp);
        
        /// <summary>
        /// Undo and Redo take no arguments and return nothing, so a caller cannot tell from the
        /// return value whether anything was undone; failures show only as exceptions.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(294)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Undo();
        
        [System.Runtime.InteropServices.DispIdAttribute(295)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Redo();
        
        /// <summary>
        /// FileName is marshaled as a BSTR; the path is interpreted by the native control, which
        /// resolves relative paths by its own rules.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(296)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LoadFromFile([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Counterpart of LoadFromFile with the same single BSTR parameter; like it, returns void,
        /// so success is known only by the absence of a COMException.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(297)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SaveToFile([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Returns a raw int with no managed enum around it, so callers must interpret the bits
        /// themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(301)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int DrawTextBiDiModeFlagsReadingOnly();
        
        [System.Runtime.InteropServices.DispIdAttribute(302)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InitiateAction();
        
        /// <summary>
        /// IsRightToLeft and the two UseRightToLeft methods each return a VARIANT_BOOL converted to
        /// bool and take no arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(303)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool IsRightToLeft();
        
        [System.Runtime.InteropServices.DispIdAttribute(304)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool UseRightToLeftReading();
        
        [System.Runtime.InteropServices.DispIdAttribute(305)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool UseRightToLeftScrollBar();
        
        /// <summary>
        /// IsSubComponent crosses as a VARIANT_BOOL; nothing on the managed side records the value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(307)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetSubComponent([System.Runtime.InteropServices.In()] bool IsSubComponent);
        
        /// <summary>
        /// CallPageSetup, CallPrintPreview and CallPrint take no arguments; any printing settings
        /// they use come from state held inside the native control, such as the object returned by
        /// PrintInfo.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(309)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallPageSetup();
        
        [System.Runtime.InteropServices.DispIdAttribute(310)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallPrintPreview();
        
        [System.Runtime.InteropServices.DispIdAttribute(311)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallPrint();
        
        /// <summary>
        /// FileName is passed as a BSTR; CallExportToExcelEx adds a sheet name as a second BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(312)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallExportToExcel([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Returns a VARIANT_BOOL converted to bool; the control's dialog decides its meaning.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(313)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool CallPropertyDialog();
        
        /// <summary>
        /// Used with GetSelectedField: the count bounds the FieldIndex values a caller iterates
        /// over, though nothing here enforces that bound.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(314)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetSelectedFieldCount();
        
        /// <summary>
        /// GridField comes back with no MarshalAs, so the default marshaling for that type applies;
        /// FieldIndex is passed unchecked as an int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(315)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern GridField GetSelectedField([System.Runtime.InteropServices.In()] int FieldIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(316)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallImportFromExcel([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// get_RowVisible and set_RowVisible share dispatch ID 321, making them the get and put
        /// accessors of one indexed property keyed by Index.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(321)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool get_RowVisible([System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Index and Value both travel by value; Value crosses as a VARIANT_BOOL. SetColRowVisible
        /// offers the same change for rows or columns through its isCol flag.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(321)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_RowVisible([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] bool Value);
        
        /// <summary>
        /// Declared after dispatch ID 321 though numbered 318; declaration order has no effect on
        /// dispatch.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(318)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallExportToText();
        
        /// <summary>
        /// Like CallExportToText, takes no file name, so any file choice is made by the native
        /// control.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(320)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallImportFromText();
        
        [System.Runtime.InteropServices.DispIdAttribute(322)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallChartWise();
        
        [System.Runtime.InteropServices.DispIdAttribute(323)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallRestColRow();
        
        [System.Runtime.InteropServices.DispIdAttribute(324)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallSetHeads();
        
        /// <summary>
        /// LockHead and LockTail take a column number then a row number as plain ints, unvalidated
        /// here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(325)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LockHead([System.Runtime.InteropServices.In()] int ColNumber, [System.Runtime.InteropServices.In()] int RowNumber);
        
        [System.Runtime.InteropServices.DispIdAttribute(326)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LockTail([System.Runtime.InteropServices.In()] int ColNumber, [System.Runtime.InteropServices.In()] int RowNumber);
        
        [System.Runtime.InteropServices.DispIdAttribute(327)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallSetProportion();
        
        /// <summary>
        /// Str is marshaled as a BSTR; GetWebGrid returns a BSTR of the same kind, so a grid string
        /// can be read with GetWebGrid and passed back later to SetWebGrid or
        /// SetWebGridFromStartPos.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(328)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetWebGrid([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Str);
        
        /// <summary>
        /// The returned BSTR is copied into a managed string and freed by the marshaler.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(329)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetWebGrid();
        
        [System.Runtime.InteropServices.DispIdAttribute(330)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallPrintDesign();
        
        /// <summary>
        /// Returns the editor at a cell as a raw IDispatch wrapped in object; that object is what
        /// Editor2TreeEditor and Editor2ListEditor expect as input.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(334)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object GetEitor([System.Runtime.InteropServices.In()] int ColNumber, [System.Runtime.InteropServices.In()] int RowNumber);
        
        /// <summary>
        /// Mode is a TxEditMode enum value passed as its underlying integer, together with the
        /// usual four-int rectangle.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(335)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetEditorMode([System.Runtime.InteropServices.In()] int Left, [System.Runtime.InteropServices.In()] int Top, [System.Runtime.InteropServices.In()] int Right, [System.Runtime.InteropServices.In()] int Bottom, [System.Runtime.InteropServices.In()] TxEditMode Mode);
        
        /// <summary>
        /// The method shares its name with the PrintInfo interface type it returns; MarshalAs
        /// Interface yields a runtime callable wrapper over the native object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(331)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern PrintInfo PrintInfo();
        
        /// <summary>
        /// TempletData is an object marshaled as UnmanagedType.Struct, which for object means a COM
        /// VARIANT; the managed value's type decides the VARIANT type sent, for example a string
        /// becomes VT_BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(332)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallPrintPreviewEx([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object TempletData);
        
        /// <summary>
        /// Same VARIANT marshaling of TempletData as CallPrintPreviewEx.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(333)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallPrintEx([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object TempletData);
        
        /// <summary>
        /// Takes Top before Left, unlike the Left-first rectangle methods; for example
        /// SetWebGridFromStartPos(s, 3, 1) places row 3, column 1. The result is an unsigned 32-bit
        /// value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(337)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern uint SetWebGridFromStartPos([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Str, [System.Runtime.InteropServices.In()] int Top, [System.Runtime.InteropServices.In()] int Left);
        
        /// <summary>
        /// isCol selects column versus row for Index, and Visible crosses as a VARIANT_BOOL; with
        /// isCol false this overlaps set_RowVisible.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(339)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetColRowVisible([System.Runtime.InteropServices.In()] bool isCol, [System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] bool Visible);
        
        /// <summary>
        /// Takes the same isCol and Index pair as SetColRowVisible and GetColRowVisible but has its
        /// own dispatch ID, 340, so the two getters are separate native members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(340)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool GetColRowState([System.Runtime.InteropServices.In()] bool isCol, [System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Index and it are both plain ints passed by value; the int result comes back unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(341)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetSelectedFieldByInt([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] int it);
        
        /// <summary>
        /// Read counterpart of SetColRowVisible; with isCol false it reads the same row setting as
        /// get_RowVisible.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(342)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool GetColRowVisible([System.Runtime.InteropServices.In()] bool isCol, [System.Runtime.InteropServices.In()] int idx);
        
        /// <summary>
        /// Editor is marshaled as IDispatch, so an object returned by GetEitor or CreateEditor
        /// passes through as the same native pointer; the result is wrapped as an ITreeEditor
        /// interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(343)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ITreeEditor Editor2TreeEditor([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Editor);
        
        /// <summary>
        /// Same IDispatch input as Editor2TreeEditor but yields a ListEditor interface wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(344)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ListEditor Editor2ListEditor([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Editor);
        
        /// <summary>
        /// Unlike Editor2TreeEditor and Editor2ListEditor, Editor here is marshaled as a VARIANT,
        /// so an IDispatch object from CreateEditor is sent wrapped as VT_DISPATCH.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(346)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetEditor([System.Runtime.InteropServices.In()] int Left, [System.Runtime.InteropServices.In()] int Top, [System.Runtime.InteropServices.In()] int Right, [System.Runtime.InteropServices.In()] int Bottom, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Editor);
        
        /// <summary>
        /// Mode crosses as the enum's underlying integer; the returned IDispatch object is the kind
        /// SetEditor accepts for a rectangle of cells.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(347)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object CreateEditor([System.Runtime.InteropServices.In()] TxEditMode Mode);
        
        /// <summary>
        /// ExpandIfMerged is a VARIANT_BOOL flag; GetShowRect takes the same three arguments under
        /// its own dispatch ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(348)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern GridField GetCellRect([System.Runtime.InteropServices.In()] int ColNum, [System.Runtime.InteropServices.In()] int RowNum, [System.Runtime.InteropServices.In()] bool ExpandIfMerged);
        
        /// <summary>
        /// The rectangle form of GetCellRect, taking Left, Top, Right, Bottom; GetShowRectEx
        /// mirrors it for the show variant.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(349)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern GridField GetCellRectEx([System.Runtime.InteropServices.In()] int Left, [System.Runtime.InteropServices.In()] int Top, [System.Runtime.InteropServices.In()] int Right, [System.Runtime.InteropServices.In()] int Bottom);
        
        [System.Runtime.InteropServices.DispIdAttribute(350)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern GridField GetShowRect([System.Runtime.InteropServices.In()] int ColNum, [System.Runtime.InteropServices.In()] int RowNum, [System.Runtime.InteropServices.In()] bool ExpandIfMerged);
        
        [System.Runtime.InteropServices.DispIdAttribute(351)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern GridField GetShowRectEx([System.Runtime.InteropServices.In()] int Left, [System.Runtime.InteropServices.In()] int Top, [System.Runtime.InteropServices.In()] int Right, [System.Runtime.InteropServices.In()] int Bottom);
        
        /// <summary>
        /// Both FileName and SheetName are marshaled as BSTRs; a null SheetName goes across as a
        /// null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(352)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CallExportToExcelEx([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SheetName);
        
        /// <summary>
        /// Takes a cell as column then row plus an X and Y point, all plain ints, and returns an
        /// int chosen by the native control.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(353)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetCellTextIndex([System.Runtime.InteropServices.In()] int ColNum, [System.Runtime.InteropServices.In()] int RowNum, [System.Runtime.InteropServices.In()] int X, [System.Runtime.InteropServices.In()] int Y);
    }
}
