/*
 * Declares a managed view of a COM grid component. .NET code can call it through a runtime
 * callable wrapper, and the runtime supplies every InternalCall body by forwarding to the COM
 * object. The GuidAttribute value is the interface ID used by QueryInterface. Casting a COM object
 * that does not answer to it throws InvalidCastException. Because no InterfaceTypeAttribute is
 * given, the interface is treated as dual. Early-bound calls use vtable slots in declaration
 * order, and late-bound calls use the DispIdAttribute numbers, so members must not be reordered,
 * inserted or removed. Without PreserveSig, a failing HRESULT becomes a managed exception.
 */
namespace JQGridViewControl
{
    
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("4ACE9BA8-6A6B-4B63-A6BA-0FA444DA103F")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public partial interface IJQGridView
    {
        
        /// <summary>
        /// Getter of the Font property. All three Font accessors share one dispatch ID, which is
        /// how late-bound callers see them as one property with get, put and put-by-reference
        /// forms. SpecialNameAttribute marks them as accessors, but C# still calls them as plain
        /// methods. The result arrives as a wrapper around a COM font dispatch interface, not as a
        /// System.Drawing.Font. Converting between the two takes a separate step outside this
        /// interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(-512)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")]
        stdole.IFontDisp get_Font();
        
        /// <summary>
        /// Property-put form of Font, which assigns by value. The interface pointer goes in only,
        /// and nothing is written back to the caller's variable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(-512)]
        void let_Font([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")] stdole.IFontDisp Value);
        
        /// <summary>
        /// Property-put-by-reference form of Font. It is why the parameter is declared ref while
        /// marked In only. Both let_Font and set_Font occupy vtable slots, so dropping one would
        /// shift every later slot and send early-bound calls to the wrong methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(-512)]
        void set_Font([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")] ref stdole.IFontDisp Value);
        
        /// <summary>
        /// Maps an X/Y offset to a column and row. ColNum and RowNum are passed by reference and
        /// marked In and Out, so the caller passes initialized variables and reads the results back
        /// from them. For example, declare c = 0 and r = 0, then call CalcHitInfo(x, y, ref c, ref
        /// r), then read c and r. The bool result, marshaled as a VARIANT_BOOL by COM interop
        /// default, is returned separately from the two numbers.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(241)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CalcHitInfo([System.Runtime.InteropServices.InAttribute()] int XOffset, [System.Runtime.InteropServices.InAttribute()] int YOffset, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref int ColNum, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref int RowNum);
        
        /// <summary>
        /// ToGridOffset and ToShowOffset are a pair of single-int conversions. The interface does
        /// no arithmetic of its own, and the component computes the returned value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(242)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int ToGridOffset([System.Runtime.InteropServices.InAttribute()] int Offset);
        
        /// <summary>
        /// Counterpart of ToGridOffset. It also takes one int and returns one int, computed
        /// entirely by the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(243)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int ToShowOffset([System.Runtime.InteropServices.InAttribute()] int Offset);
        
        /// <summary>
        /// ZoomGridToWidth, ZoomGridToHeight and ZoomGridToClient take no arguments and return
        /// nothing. Their only effect is inside the control, and any failure shows up as an
        /// exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(244)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ZoomGridToWidth();
        
        /// <summary>
        /// Takes no arguments. It sits between the width and client variants with consecutive
        /// dispatch IDs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(245)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ZoomGridToHeight();
        
        /// <summary>
        /// Takes no arguments and returns nothing, like the other two zoom calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(246)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ZoomGridToClient();
        
        /// <summary>
        /// No arguments and no result. The dispatch ID jumps here, so IDs are not contiguous and
        /// must be copied exactly as declared, not renumbered.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(249)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearPlugins();
        
        /// <summary>
        /// Reads one cell's text by column then row, the same argument order as SetEditData. The
        /// component returns a BSTR. The marshaler copies it into a managed string and frees the
        /// BSTR, so the caller owns only the managed copy.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(250)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetEditData([System.Runtime.InteropServices.InAttribute()] int ColNum, [System.Runtime.InteropServices.InAttribute()] int RowNum);
        
        /// <summary>
        /// Writes one cell's text. Value is converted to a BSTR for the duration of the call and
        /// released afterwards. EditDone is a separate bool flag passed alongside the text. It is
        /// marshaled as a VARIANT_BOOL, so only its true or false value crosses the boundary.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(251)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetEditData([System.Runtime.InteropServices.InAttribute()] int ColNum, [System.Runtime.InteropServices.InAttribute()] int RowNum, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value, [System.Runtime.InteropServices.InAttribute()] bool EditDone);
        
        /// <summary>
        /// No arguments and no result. It is one of the bare-command methods in this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(252)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ChangeEditView();
        
        /// <summary>
        /// BeginUpdate and EndUpdate take no arguments, so any pairing or nesting count lives
        /// inside the component. Failing COM calls throw, so putting EndUpdate in a finally block
        /// keeps it from being skipped when a call between the two fails.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(255)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void BeginUpdate();
        
        /// <summary>
        /// Closing half of the BeginUpdate pair. It carries no argument saying which BeginUpdate it
        /// matches.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(256)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void EndUpdate();
        
        /// <summary>
        /// UpdateCol, UpdateCols and UpdateFromCol differ only in how the columns are named.
        /// UpdateCol takes one number, UpdateCols takes a From and To pair, and UpdateFromCol takes
        /// a single starting number.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(257)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateCol([System.Runtime.InteropServices.InAttribute()] int ColNum);
        
        /// <summary>
        /// Column range given as FromCol then ToCol. The interface does not check the order or
        /// range, and the component decides what a reversed pair means.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(258)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateCols([System.Runtime.InteropServices.InAttribute()] int FromCol, [System.Runtime.InteropServices.InAttribute()] int ToCol);
        
        /// <summary>
        /// Takes only a starting column, with no end bound passed.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(259)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateFromCol([System.Runtime.InteropServices.InAttribute()] int FromCol);
        
        /// <summary>
        /// Row counterpart of UpdateCol. It takes one row number.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(260)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateRow([System.Runtime.InteropServices.InAttribute()] int RowNum);
        
        /// <summary>
        /// Row counterpart of UpdateCols, with FromRow then ToRow.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(261)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateRows([System.Runtime.InteropServices.InAttribute()] int FromRow, [System.Runtime.InteropServices.InAttribute()] int ToRow);
        
        /// <summary>
        /// Row counterpart of UpdateFromCol. It takes only the starting row.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(262)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateFromRow([System.Runtime.InteropServices.InAttribute()] int FromRow);
        
        /// <summary>
        /// Single-cell form, which takes the column number before the row number. The rectangle
        /// forms below follow the same horizontal-then-vertical order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(263)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateCell([System.Runtime.InteropServices.InAttribute()] int ColNum, [System.Runtime.InteropServices.InAttribute()] int RowNum);
        
        /// <summary>
        /// Rectangle form, given as Left, Top, Right, Bottom. It is the four-int layout shared by
        /// SelectField, SetEditorMode, SetEditor, GetCellRectEx and GetShowRectEx.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(264)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateCells([System.Runtime.InteropServices.InAttribute()] int Left, [System.Runtime.InteropServices.InAttribute()] int Top, [System.Runtime.InteropServices.InAttribute()] int Right, [System.Runtime.InteropServices.InAttribute()] int Bottom);
        
        /// <summary>
        /// Same four-int rectangle layout as UpdateCells, under its own dispatch ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(265)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateConjCells([System.Runtime.InteropServices.InAttribute()] int Left, [System.Runtime.InteropServices.InAttribute()] int Top, [System.Runtime.InteropServices.InAttribute()] int Right, [System.Runtime.InteropServices.InAttribute()] int Bottom);
        
        /// <summary>
        /// No arguments. The target is whatever the component holds as current, set through
        /// SetCurrent or ResetCurrent.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(266)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateCurrent();
        
        /// <summary>
        /// No arguments. It works on the component's own selection state, changed by SelectAll,
        /// SelectNone and SelectField.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(267)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateSelection();
        
        /// <summary>
        /// Bare command with no arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(268)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CancelMode();
        
        /// <summary>
        /// Takes column then row, in the same order as UpdateCell and SetCurrent.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(269)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ScrollInView([System.Runtime.InteropServices.InAttribute()] int ColNum, [System.Runtime.InteropServices.InAttribute()] int RowNum);
        
        /// <summary>
        /// Returns a bool marshaled as a VARIANT_BOOL. It reads the same state that SetCurrent and
        /// ResetCurrent change.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(270)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool HasCurrent();
        
        /// <summary>
        /// SelectAll and SelectNone take no arguments. SelectField sets a rectangle using the
        /// shared Left, Top, Right, Bottom layout.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(271)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SelectAll();
        
        /// <summary>
        /// No arguments. It is the counterpart of SelectAll.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(272)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SelectNone();
        
        /// <summary>
        /// No arguments. After it, HasCurrent is the call that reads the resulting state.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(273)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCurrent();
        
        /// <summary>
        /// Sets the current cell by column then row. The interface passes the numbers through
        /// unchanged, so the component handles any numbers outside the grid.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(274)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCurrent([System.Runtime.InteropServices.InAttribute()] int ColNum, [System.Runtime.InteropServices.InAttribute()] int RowNum);
        
        /// <summary>
        /// Selection rectangle, given in the same four-int layout as UpdateCells.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(275)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SelectField([System.Runtime.InteropServices.InAttribute()] int Left, [System.Runtime.InteropServices.InAttribute()] int Top, [System.Runtime.InteropServices.InAttribute()] int Right, [System.Runtime.InteropServices.InAttribute()] int Bottom);
        
        /// <summary>
        /// MoveUp, MoveDown, MoveLeft, MoveRight, MoveNext and MovePrior have consecutive dispatch
        /// IDs and one identical bool parameter. EditMove is the only input, and the component
        /// decides the target from its own current-cell state.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(276)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MoveUp([System.Runtime.InteropServices.InAttribute()] bool EditMove);
        
        /// <summary>
        /// Same signature as MoveUp, with EditMove passed as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(277)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MoveDown([System.Runtime.InteropServices.InAttribute()] bool EditMove);
        
        /// <summary>
        /// Same signature as MoveUp, with the next dispatch ID in the run.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(278)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MoveLeft([System.Runtime.InteropServices.InAttribute()] bool EditMove);
        
        /// <summary>
        /// Same signature as MoveUp, with the next dispatch ID in the run.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(279)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MoveRight([System.Runtime.InteropServices.InAttribute()] bool EditMove);
        
        /// <summary>
        /// Same signature as MoveUp. It moves by sequence rather than by direction name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(280)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MoveNext([System.Runtime.InteropServices.InAttribute()] bool EditMove);
        
        /// <summary>
        /// Last of the six move calls. Its dispatch ID is followed by a gap before the delete
        /// calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(281)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MovePrior([System.Runtime.InteropServices.InAttribute()] bool EditMove);
        
        /// <summary>
        /// No arguments. Which columns are affected comes from the component's selection state, so
        /// the selection must be set first.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(288)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteSelectionCols();
        
        /// <summary>
        /// Row counterpart of DeleteSelectionCols. It also reads the current selection.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(289)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteSelectionRows();
        
        /// <summary>
        /// The four clipboard and clear calls share one bool parameter, DoProp, and act on the
        /// current selection.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(290)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CutToClipboard([System.Runtime.InteropServices.InAttribute()] bool DoProp);
        
        /// <summary>
        /// The method name uses a capital B in ClipBoard, unlike its neighbours. C# is
        /// case-sensitive, so managed callers must use exactly CopyToClipBoard.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(291)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CopyToClipBoard([System.Runtime.InteropServices.InAttribute()] bool DoProp);
        
        /// <summary>
        /// Same DoProp flag as the cut and copy calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(292)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PasteFromClipboard([System.Runtime.InteropServices.InAttribute()] bool DoProp);
        
        /// <summary>
        /// Same DoProp flag. It acts on the current selection rather than on a given range.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(293)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearSelection([System.Runtime.InteropServices.InAttribute()] bool DoProp);
        
        /// <summary>
        /// Undo and Redo take no arguments, so any history is kept inside the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(294)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Undo();
        
        /// <summary>
        /// Counterpart of Undo, with the next dispatch ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(295)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Redo();
        
        /// <summary>
        /// FileName is passed as a BSTR, and the component opens the file itself. If it reports
        /// failure through its HRESULT, the call throws instead of returning.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(296)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LoadFromFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Counterpart of LoadFromFile, with FileName also passed as a BSTR. A failure reported
        /// through the HRESULT likewise becomes an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(297)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SaveToFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Returns an int of flags computed by the component. The interface gives no meaning to
        /// individual bits.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(301)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int DrawTextBiDiModeFlagsReadingOnly();
        
        /// <summary>
        /// Bare command with no arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(302)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void InitiateAction();
        
        /// <summary>
        /// IsRightToLeft, UseRightToLeftReading and UseRightToLeftScrollBar each return one bool
        /// marshaled as a VARIANT_BOOL, and none takes arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(303)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsRightToLeft();
        
        /// <summary>
        /// Same shape as IsRightToLeft.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(304)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool UseRightToLeftReading();
        
        /// <summary>
        /// Same shape as IsRightToLeft.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(305)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool UseRightToLeftScrollBar();
        
        /// <summary>
        /// Single bool input marshaled as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(307)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetSubComponent([System.Runtime.InteropServices.InAttribute()] bool IsSubComponent);
        
        /// <summary>
        /// The Call-prefixed methods without arguments return nothing. Any user choice they gather
        /// stays inside the component, except for CallPropertyDialog, which returns a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(309)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallPageSetup();
        
        /// <summary>
        /// No arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(310)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallPrintPreview();
        
        /// <summary>
        /// No arguments and no result. The template-taking variant is CallPrintEx.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(311)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallPrint();
        
        /// <summary>
        /// FileName is passed as a BSTR. CallExportToExcelEx is the variant that also takes a sheet
        /// name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(312)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallExportToExcel([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Unlike the other Call-prefixed commands, it returns a bool marshaled as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(313)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CallPropertyDialog();
        
        /// <summary>
        /// Gives the bound for walking the selection with GetSelectedField or
        /// GetSelectedFieldByInt. The declarations do not say whether the index starts at 0 or 1.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(314)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetSelectedFieldCount();
        
        /// <summary>
        /// Returns a GridField for one selected entry, chosen by FieldIndex. Take the count from
        /// GetSelectedFieldCount first, because the index is passed through unchecked.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(315)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        JQGridViewControl.GridField GetSelectedField([System.Runtime.InteropServices.InAttribute()] int FieldIndex);
        
        /// <summary>
        /// FileName is passed as a BSTR, in the same way as the export calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(316)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallImportFromExcel([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// get_RowVisible and set_RowVisible share one dispatch ID, forming an indexed property for
        /// late-bound callers. C# calls them as plain methods. This pair sits before dispatch IDs
        /// 318 and 320, and the declaration order, not the ID order, fixes the vtable slots, so the
        /// members must not be sorted.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(321)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool get_RowVisible([System.Runtime.InteropServices.InAttribute()] int Index);
        
        /// <summary>
        /// Setter of the indexed RowVisible property, taking the index first and then the bool
        /// value. SetColRowVisible with isCol false is a separate entry point with its own dispatch
        /// ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(321)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_RowVisible([System.Runtime.InteropServices.InAttribute()] int Index, [System.Runtime.InteropServices.InAttribute()] bool Value);
        
        /// <summary>
        /// No arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(318)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallExportToText();
        
        /// <summary>
        /// No arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(320)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallImportFromText();
        
        /// <summary>
        /// No arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(322)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallChartWise();
        
        /// <summary>
        /// No arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(323)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallRestColRow();
        
        /// <summary>
        /// No arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(324)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallSetHeads();
        
        /// <summary>
        /// Takes a column number then a row number, the same order as LockTail.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(325)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LockHead([System.Runtime.InteropServices.InAttribute()] int ColNumber, [System.Runtime.InteropServices.InAttribute()] int RowNumber);
        
        /// <summary>
        /// Same argument order as LockHead, under the next dispatch ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(326)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LockTail([System.Runtime.InteropServices.InAttribute()] int ColNumber, [System.Runtime.InteropServices.InAttribute()] int RowNumber);
        
        /// <summary>
        /// No arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(327)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallSetProportion();
        
        /// <summary>
        /// Accepts a whole string as a BSTR. GetWebGrid is the reading counterpart, and
        /// SetWebGridFromStartPos is the variant with a start position.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(328)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetWebGrid([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Str);
        
        /// <summary>
        /// The returned BSTR is copied into a managed string and freed by the marshaler.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(329)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetWebGrid();
        
        /// <summary>
        /// No arguments and no result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(330)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallPrintDesign();
        
        /// <summary>
        /// The method name is spelled GetEitor. Its result is marshaled as IDispatch, so it arrives
        /// as a plain object. To reach it through a typed interface, pass it to Editor2TreeEditor
        /// or Editor2ListEditor.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(334)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object GetEitor([System.Runtime.InteropServices.InAttribute()] int ColNumber, [System.Runtime.InteropServices.InAttribute()] int RowNumber);
        
        /// <summary>
        /// Applies a TxEditMode to a rectangle given in the shared Left, Top, Right, Bottom layout.
        /// The enum crosses the boundary as its underlying integer value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(335)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetEditorMode([System.Runtime.InteropServices.InAttribute()] int Left, [System.Runtime.InteropServices.InAttribute()] int Top, [System.Runtime.InteropServices.InAttribute()] int Right, [System.Runtime.InteropServices.InAttribute()] int Bottom, [System.Runtime.InteropServices.InAttribute()] JQGridViewControl.TxEditMode Mode);
        
        /// <summary>
        /// The method has the same name as its return type. It takes no arguments and returns a
        /// wrapper around the component's interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(331)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        JQGridViewControl.PrintInfo PrintInfo();
        
        /// <summary>
        /// TempletData is marshaled as a VARIANT, because UnmanagedType.Struct on an object means
        /// VARIANT. Any VARIANT-compatible value can be passed, and a null reference arrives as an
        /// empty VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(332)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallPrintPreviewEx([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object TempletData);
        
        /// <summary>
        /// Same VARIANT marshaling of TempletData as CallPrintPreviewEx.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(333)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallPrintEx([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object TempletData);
        
        /// <summary>
        /// Unlike the rectangle methods, it takes Top before Left, so swapping the two arguments
        /// would place the data at the wrong position. It returns an unsigned int, unlike the other
        /// int-returning members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(337)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        uint SetWebGridFromStartPos([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Str, [System.Runtime.InteropServices.InAttribute()] int Top, [System.Runtime.InteropServices.InAttribute()] int Left);
        
        /// <summary>
        /// isCol selects columns when true and rows when false. Index is then read in that
        /// dimension, and Visible is the value to apply.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(339)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetColRowVisible([System.Runtime.InteropServices.InAttribute()] bool isCol, [System.Runtime.InteropServices.InAttribute()] int Index, [System.Runtime.InteropServices.InAttribute()] bool Visible);
        
        /// <summary>
        /// Same isCol and Index convention as SetColRowVisible, but it returns a bool under a
        /// different dispatch ID from GetColRowVisible.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(340)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetColRowState([System.Runtime.InteropServices.InAttribute()] bool isCol, [System.Runtime.InteropServices.InAttribute()] int Index);
        
        /// <summary>
        /// Takes an index and a second int named it, and returns an int. Like GetSelectedField, the
        /// index walks the selection counted by GetSelectedFieldCount.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(341)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetSelectedFieldByInt([System.Runtime.InteropServices.InAttribute()] int Index, [System.Runtime.InteropServices.InAttribute()] int it);
        
        /// <summary>
        /// Read counterpart of SetColRowVisible. isCol chooses between columns and rows, and idx is
        /// the position in that dimension.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(342)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetColRowVisible([System.Runtime.InteropServices.InAttribute()] bool isCol, [System.Runtime.InteropServices.InAttribute()] int idx);
        
        /// <summary>
        /// Takes the IDispatch object returned by GetEitor or CreateEditor and returns it as an
        /// ITreeEditor interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(343)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        JQGridViewControl.ITreeEditor Editor2TreeEditor([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Editor);
        
        /// <summary>
        /// Same input as Editor2TreeEditor, but it returns a ListEditor interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(344)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        JQGridViewControl.ListEditor Editor2ListEditor([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Editor);
        
        /// <summary>
        /// Assigns an editor to a rectangle in the shared four-int layout. Editor is marshaled as a
        /// VARIANT, so the object returned by CreateEditor can be passed straight in.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(346)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetEditor([System.Runtime.InteropServices.InAttribute()] int Left, [System.Runtime.InteropServices.InAttribute()] int Top, [System.Runtime.InteropServices.InAttribute()] int Right, [System.Runtime.InteropServices.InAttribute()] int Bottom, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Editor);
        
        /// <summary>
        /// Returns an IDispatch object for the given TxEditMode. Pass that object to SetEditor to
        /// attach it to cells, or convert it with Editor2TreeEditor or Editor2ListEditor.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(347)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object CreateEditor([System.Runtime.InteropServices.InAttribute()] JQGridViewControl.TxEditMode Mode);
        
        /// <summary>
        /// Returns a GridField for one cell given by column then row. ExpandIfMerged is a bool flag
        /// passed along to the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(348)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        JQGridViewControl.GridField GetCellRect([System.Runtime.InteropServices.InAttribute()] int ColNum, [System.Runtime.InteropServices.InAttribute()] int RowNum, [System.Runtime.InteropServices.InAttribute()] bool ExpandIfMerged);
        
        /// <summary>
        /// Rectangle form of GetCellRect, taking the four-int layout and no merge flag.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(349)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        JQGridViewControl.GridField GetCellRectEx([System.Runtime.InteropServices.InAttribute()] int Left, [System.Runtime.InteropServices.InAttribute()] int Top, [System.Runtime.InteropServices.InAttribute()] int Right, [System.Runtime.InteropServices.InAttribute()] int Bottom);
        
        /// <summary>
        /// Same parameters as GetCellRect, under a separate dispatch ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(350)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        JQGridViewControl.GridField GetShowRect([System.Runtime.InteropServices.InAttribute()] int ColNum, [System.Runtime.InteropServices.InAttribute()] int RowNum, [System.Runtime.InteropServices.InAttribute()] bool ExpandIfMerged);
        
        /// <summary>
        /// Same four-int parameters as GetCellRectEx, under a separate dispatch ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(351)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        JQGridViewControl.GridField GetShowRectEx([System.Runtime.InteropServices.InAttribute()] int Left, [System.Runtime.InteropServices.InAttribute()] int Top, [System.Runtime.InteropServices.InAttribute()] int Right, [System.Runtime.InteropServices.InAttribute()] int Bottom);
        
        /// <summary>
        /// Extends CallExportToExcel with a SheetName. Both strings are passed as BSTRs, converted
        /// for the call and released afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(352)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CallExportToExcelEx([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string SheetName);
        
        /// <summary>
        /// Takes a cell, by column then row, and an X/Y point, and returns an int computed by the
        /// component. The meaning of that int is not defined by the declaration.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(353)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetCellTextIndex([System.Runtime.InteropServices.InAttribute()] int ColNum, [System.Runtime.InteropServices.InAttribute()] int RowNum, [System.Runtime.InteropServices.InAttribute()] int X, [System.Runtime.InteropServices.InAttribute()] int Y);
    }
}
