// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): the events of
// IJQGridViewEvents, under their own names, and the members of IJQGridView that no caller uses,
// which throw NotSupportedException.
namespace JQGridViewControl
{
    public partial class JQGridViewStandIn
    {
        // raised where the callers rely on them (JQGridViewStandIn.cs); the rest are declared only
#pragma warning disable 67
        public event IJQGridViewEvents_OnDblClickEventHandler OnDblClick;
        public new event IJQGridViewEvents_OnKeyPressEventHandler OnKeyPress;
        public new event IJQGridViewEvents_OnResizeEventHandler OnResize;
        public event IJQGridViewEvents_OnColHeadChangeEventHandler OnColHeadChange;
        public event IJQGridViewEvents_OnColTailChangeEventHandler OnColTailChange;
        public event IJQGridViewEvents_OnRowHeadChangeEventHandler OnRowHeadChange;
        public event IJQGridViewEvents_OnRowTailChangeEventHandler OnRowTailChange;
        public event IJQGridViewEvents_OnEditorButtonClickEventHandler OnEditorButtonClick;
        public event IJQGridViewEvents_OnGetEditDataEventHandler OnGetEditData;
        public event IJQGridViewEvents_OnSetEditDataEventHandler OnSetEditData;
        public event IJQGridViewEvents_AfterColScrollEventHandler AfterColScroll;
        public event IJQGridViewEvents_BeforeColScrollEventHandler BeforeColScroll;
        public event IJQGridViewEvents_AfterRowScrollEventHandler AfterRowScroll;
        public event IJQGridViewEvents_BeforeRowScrollEventHandler BeforeRowScroll;
        public event IJQGridViewEvents_AfterSelectCellEventHandler AfterSelectCell;
        public event IJQGridViewEvents_BeforeSelectCellEventHandler BeforeSelectCell;
        public event IJQGridViewEvents_AfterSelectFieldEventHandler AfterSelectField;
        public event IJQGridViewEvents_BeforeSelectFieldEventHandler BeforeSelectField;
        public new event IJQGridViewEvents_OnMouseUpEventHandler OnMouseUp;
        public new event IJQGridViewEvents_OnMouseDownEventHandler OnMouseDown;
        public new event IJQGridViewEvents_OnMouseMoveEventHandler OnMouseMove;
        public new event IJQGridViewEvents_OnKeyUpEventHandler OnKeyUp;
        public new event IJQGridViewEvents_OnKeyDownEventHandler OnKeyDown;
        public event IJQGridViewEvents_OnCellClickEventHandler OnCellClick;
        public event IJQGridViewEvents_BeforeDataChangeEventHandler BeforeDataChange;
        public event IJQGridViewEvents_AfterDataChangeEventHandler AfterDataChange;
        public event IJQGridViewEvents_AfterColDeleteEventHandler AfterColDelete;
        public event IJQGridViewEvents_AfterRowDeleteEventHandler AfterRowDelete;
        public event IJQGridViewEvents_AfterColInsertEventHandler AfterColInsert;
        public event IJQGridViewEvents_AfterRowInsertEventHandler AfterRowInsert;
        public event IJQGridViewEvents_OnGetCellEditorEventHandler OnGetCellEditor;
        public event IJQGridViewEvents_OnConvertShowTextEventHandler OnConvertShowText;
        public event IJQGridViewEvents_OnConvertShowText4jsEventHandler OnConvertShowText4js;
        public event IJQGridViewEvents_OnGetCellEditor4jsEventHandler OnGetCellEditor4js;
        public event IJQGridViewEvents_OnExpandingNode4jsEventHandler OnExpandingNode4js;
        public event IJQGridViewEvents_BeforeDrawCellEventHandler BeforeDrawCell;
        public event IJQGridViewEvents_BeforeDataChange4jsEventHandler BeforeDataChange4js;
        public event IJQGridViewEvents_OnGetCellDataEventHandler OnGetCellData;
        public event IJQGridViewEvents_OnSetCellDataEventHandler OnSetCellData;
        public event IJQGridViewEvents_BeforeCopyEventHandler BeforeCopy;
        public event IJQGridViewEvents_AfterCopyEventHandler AfterCopy;
        public event IJQGridViewEvents_BeforePasteEventHandler BeforePaste;
        public event IJQGridViewEvents_AfterPasteEventHandler AfterPaste;
        public event IJQGridViewEvents_BeforeClearEventHandler BeforeClear;
        public event IJQGridViewEvents_AfterClearEventHandler AfterClear;
#pragma warning restore 67

        /// <summary>
        /// Getters throw here just as setters do, so even reading one of these properties fails
        /// with NotSupportedException, where the grid control itself returns the property's current
        /// value.
        /// </summary>
        TxBevelCut IJQGridView.BevelInner
        {
            get { throw Unsupported("BevelInner"); }
            set { throw Unsupported("BevelInner"); }
        }

        TxBevelCut IJQGridView.BevelOuter
        {
            get { throw Unsupported("BevelOuter"); }
            set { throw Unsupported("BevelOuter"); }
        }

        TxBevelKind IJQGridView.BevelKind
        {
            get { throw Unsupported("BevelKind"); }
            set { throw Unsupported("BevelKind"); }
        }

        bool IJQGridView.Ctl3D
        {
            get { throw Unsupported("Ctl3D"); }
            set { throw Unsupported("Ctl3D"); }
        }

        short IJQGridView.DragCursor
        {
            get { throw Unsupported("DragCursor"); }
            set { throw Unsupported("DragCursor"); }
        }

        TxDragMode IJQGridView.DragMode
        {
            get { throw Unsupported("DragMode"); }
            set { throw Unsupported("DragMode"); }
        }

        bool IJQGridView.ParentColor
        {
            get { throw Unsupported("ParentColor"); }
            set { throw Unsupported("ParentColor"); }
        }

        stdole.IPictureDisp IJQGridView.FillPicture
        {
            get { throw Unsupported("FillPicture"); }
            set { throw Unsupported("FillPicture"); }
        }

        uint IJQGridView.GradientColor1
        {
            get { throw Unsupported("GradientColor1"); }
            set { throw Unsupported("GradientColor1"); }
        }

        uint IJQGridView.GradientColor2
        {
            get { throw Unsupported("GradientColor2"); }
            set { throw Unsupported("GradientColor2"); }
        }

        bool IJQGridView.GradientHorz
        {
            get { throw Unsupported("GradientHorz"); }
            set { throw Unsupported("GradientHorz"); }
        }

        bool IJQGridView.GradientHalf
        {
            get { throw Unsupported("GradientHalf"); }
            set { throw Unsupported("GradientHalf"); }
        }

        TxCellEdgeStyle IJQGridView.HorzBorder
        {
            get { throw Unsupported("HorzBorder"); }
            set { throw Unsupported("HorzBorder"); }
        }

        uint IJQGridView.HorzBorderColor
        {
            get { throw Unsupported("HorzBorderColor"); }
            set { throw Unsupported("HorzBorderColor"); }
        }

        TxCellEdgeStyle IJQGridView.HorzEdge
        {
            get { throw Unsupported("HorzEdge"); }
            set { throw Unsupported("HorzEdge"); }
        }

        uint IJQGridView.HorzEdgeColor
        {
            get { throw Unsupported("HorzEdgeColor"); }
            set { throw Unsupported("HorzEdgeColor"); }
        }

        TxCellEdgeStyle IJQGridView.VertBorder
        {
            get { throw Unsupported("VertBorder"); }
            set { throw Unsupported("VertBorder"); }
        }

        uint IJQGridView.VertBorderColor
        {
            get { throw Unsupported("VertBorderColor"); }
            set { throw Unsupported("VertBorderColor"); }
        }

        TxCellEdgeStyle IJQGridView.VertEdge
        {
            get { throw Unsupported("VertEdge"); }
            set { throw Unsupported("VertEdge"); }
        }

        uint IJQGridView.VertEdgeColor
        {
            get { throw Unsupported("VertEdgeColor"); }
            set { throw Unsupported("VertEdgeColor"); }
        }

        int IJQGridView.HorzOffset
        {
            get { throw Unsupported("HorzOffset"); }
            set { throw Unsupported("HorzOffset"); }
        }

        int IJQGridView.VertOffset
        {
            get { throw Unsupported("VertOffset"); }
            set { throw Unsupported("VertOffset"); }
        }

        bool IJQGridView.HorzCenter
        {
            get { throw Unsupported("HorzCenter"); }
            set { throw Unsupported("HorzCenter"); }
        }

        bool IJQGridView.VertCenter
        {
            get { throw Unsupported("VertCenter"); }
            set { throw Unsupported("VertCenter"); }
        }

        uint IJQGridView.ActiveColor
        {
            get { throw Unsupported("ActiveColor"); }
            set { throw Unsupported("ActiveColor"); }
        }

        uint IJQGridView.InactiveColor
        {
            get { throw Unsupported("InactiveColor"); }
            set { throw Unsupported("InactiveColor"); }
        }

        uint IJQGridView.SelectionColor
        {
            get { throw Unsupported("SelectionColor"); }
            set { throw Unsupported("SelectionColor"); }
        }

        bool IJQGridView.ZebraicRows
        {
            get { throw Unsupported("ZebraicRows"); }
            set { throw Unsupported("ZebraicRows"); }
        }

        bool IJQGridView.ActualView
        {
            get { throw Unsupported("ActualView"); }
            set { throw Unsupported("ActualView"); }
        }

        float IJQGridView.ShowProportion
        {
            get { throw Unsupported("ShowProportion"); }
            set { throw Unsupported("ShowProportion"); }
        }

        int IJQGridView.LeftCol
        {
            get { throw Unsupported("LeftCol"); }
            set { throw Unsupported("LeftCol"); }
        }

        int IJQGridView.TopRow
        {
            get { throw Unsupported("TopRow"); }
            set { throw Unsupported("TopRow"); }
        }

        TxSplitViewMode IJQGridView.SplitViewMode
        {
            get { throw Unsupported("SplitViewMode"); }
            set { throw Unsupported("SplitViewMode"); }
        }

        int IJQGridView.LastHitCol
        {
            get { throw Unsupported("LastHitCol"); }
        }

        int IJQGridView.LastHitRow
        {
            get { throw Unsupported("LastHitRow"); }
        }

        TxGridActState IJQGridView.GridState
        {
            get { throw Unsupported("GridState"); }
        }

        int IJQGridView.VisibleDockClientCount
        {
            get { throw Unsupported("VisibleDockClientCount"); }
        }

        bool IJQGridView.TraceState
        {
            get { throw Unsupported("TraceState"); }
            set { throw Unsupported("TraceState"); }
        }

        bool IJQGridView.AlignDisabled
        {
            get { throw Unsupported("AlignDisabled"); }
        }

        TCallBackDataObject IJQGridView.CbkDataObject
        {
            get { throw Unsupported("CbkDataObject"); }
            set { throw Unsupported("CbkDataObject"); }
        }

        stdole.IFontDisp IJQGridView.get_Font()
        {
            throw Unsupported("get_Font");
        }

        void IJQGridView.let_Font(stdole.IFontDisp Value)
        {
            throw Unsupported("let_Font");
        }

        void IJQGridView.set_Font(ref stdole.IFontDisp Value)
        {
            throw Unsupported("set_Font");
        }

        bool IJQGridView.CalcHitInfo(int XOffset, int YOffset, ref int ColNum, ref int RowNum)
        {
            throw Unsupported("CalcHitInfo");
        }

        int IJQGridView.ToGridOffset(int Offset)
        {
            throw Unsupported("ToGridOffset");
        }

        int IJQGridView.ToShowOffset(int Offset)
        {
            throw Unsupported("ToShowOffset");
        }

        void IJQGridView.ZoomGridToWidth()
        {
            throw Unsupported("ZoomGridToWidth");
        }

        void IJQGridView.ZoomGridToHeight()
        {
            throw Unsupported("ZoomGridToHeight");
        }

        void IJQGridView.ZoomGridToClient()
        {
            throw Unsupported("ZoomGridToClient");
        }

        void IJQGridView.ClearPlugins()
        {
            throw Unsupported("ClearPlugins");
        }

        void IJQGridView.ChangeEditView()
        {
            throw Unsupported("ChangeEditView");
        }

        void IJQGridView.UpdateCol(int ColNum)
        {
            throw Unsupported("UpdateCol");
        }

        void IJQGridView.UpdateCols(int FromCol, int ToCol)
        {
            throw Unsupported("UpdateCols");
        }

        void IJQGridView.UpdateFromCol(int FromCol)
        {
            throw Unsupported("UpdateFromCol");
        }

        void IJQGridView.UpdateRow(int RowNum)
        {
            throw Unsupported("UpdateRow");
        }

        void IJQGridView.UpdateRows(int FromRow, int ToRow)
        {
            throw Unsupported("UpdateRows");
        }

        void IJQGridView.UpdateFromRow(int FromRow)
        {
            throw Unsupported("UpdateFromRow");
        }

        void IJQGridView.UpdateCells(int Left, int Top, int Right, int Bottom)
        {
            throw Unsupported("UpdateCells");
        }

        void IJQGridView.UpdateConjCells(int Left, int Top, int Right, int Bottom)
        {
            throw Unsupported("UpdateConjCells");
        }

        void IJQGridView.UpdateCurrent()
        {
            throw Unsupported("UpdateCurrent");
        }

        void IJQGridView.UpdateSelection()
        {
            throw Unsupported("UpdateSelection");
        }

        void IJQGridView.CancelMode()
        {
            throw Unsupported("CancelMode");
        }

        void IJQGridView.ScrollInView(int ColNum, int RowNum)
        {
            throw Unsupported("ScrollInView");
        }

        void IJQGridView.SelectAll()
        {
            throw Unsupported("SelectAll");
        }

        void IJQGridView.ResetCurrent()
        {
            throw Unsupported("ResetCurrent");
        }

        void IJQGridView.MoveUp(bool EditMove)
        {
            throw Unsupported("MoveUp");
        }

        void IJQGridView.MoveDown(bool EditMove)
        {
            throw Unsupported("MoveDown");
        }

        void IJQGridView.MoveLeft(bool EditMove)
        {
            throw Unsupported("MoveLeft");
        }

        void IJQGridView.MoveRight(bool EditMove)
        {
            throw Unsupported("MoveRight");
        }

        void IJQGridView.MoveNext(bool EditMove)
        {
            throw Unsupported("MoveNext");
        }

        void IJQGridView.MovePrior(bool EditMove)
        {
            throw Unsupported("MovePrior");
        }

        void IJQGridView.ClearSelection(bool DoProp)
        {
            throw Unsupported("ClearSelection");
        }

        void IJQGridView.Undo()
        {
            throw Unsupported("Undo");
        }

        void IJQGridView.Redo()
        {
            throw Unsupported("Redo");
        }

        int IJQGridView.DrawTextBiDiModeFlagsReadingOnly()
        {
            throw Unsupported("DrawTextBiDiModeFlagsReadingOnly");
        }

        void IJQGridView.InitiateAction()
        {
            throw Unsupported("InitiateAction");
        }

        bool IJQGridView.IsRightToLeft()
        {
            throw Unsupported("IsRightToLeft");
        }

        bool IJQGridView.UseRightToLeftReading()
        {
            throw Unsupported("UseRightToLeftReading");
        }

        bool IJQGridView.UseRightToLeftScrollBar()
        {
            throw Unsupported("UseRightToLeftScrollBar");
        }

        void IJQGridView.SetSubComponent(bool IsSubComponent)
        {
            throw Unsupported("SetSubComponent");
        }

        void IJQGridView.CallPageSetup()
        {
            throw Unsupported("CallPageSetup");
        }

        void IJQGridView.CallPrintPreview()
        {
            throw Unsupported("CallPrintPreview");
        }

        void IJQGridView.CallPrint()
        {
            throw Unsupported("CallPrint");
        }

        void IJQGridView.CallExportToExcel(string FileName)
        {
            throw Unsupported("CallExportToExcel");
        }

        bool IJQGridView.CallPropertyDialog()
        {
            throw Unsupported("CallPropertyDialog");
        }

        void IJQGridView.CallImportFromExcel(string FileName)
        {
            throw Unsupported("CallImportFromExcel");
        }

        void IJQGridView.CallExportToText()
        {
            throw Unsupported("CallExportToText");
        }

        void IJQGridView.CallImportFromText()
        {
            throw Unsupported("CallImportFromText");
        }

        void IJQGridView.CallChartWise()
        {
            throw Unsupported("CallChartWise");
        }

        void IJQGridView.CallRestColRow()
        {
            throw Unsupported("CallRestColRow");
        }

        void IJQGridView.CallSetHeads()
        {
            throw Unsupported("CallSetHeads");
        }

        void IJQGridView.CallSetProportion()
        {
            throw Unsupported("CallSetProportion");
        }

        void IJQGridView.CallPrintDesign()
        {
            throw Unsupported("CallPrintDesign");
        }

        PrintInfo IJQGridView.PrintInfo()
        {
            throw Unsupported("PrintInfo");
        }

        void IJQGridView.CallPrintPreviewEx(object TempletData)
        {
            throw Unsupported("CallPrintPreviewEx");
        }

        void IJQGridView.CallPrintEx(object TempletData)
        {
            throw Unsupported("CallPrintEx");
        }

        uint IJQGridView.SetWebGridFromStartPos(string Str, int Top, int Left)
        {
            throw Unsupported("SetWebGridFromStartPos");
        }

        void IJQGridView.SetColRowVisible(bool isCol, int Index, bool Visible)
        {
            throw Unsupported("SetColRowVisible");
        }

        bool IJQGridView.GetColRowState(bool isCol, int Index)
        {
            throw Unsupported("GetColRowState");
        }

        int IJQGridView.GetSelectedFieldByInt(int Index, int it)
        {
            throw Unsupported("GetSelectedFieldByInt");
        }

        bool IJQGridView.GetColRowVisible(bool isCol, int idx)
        {
            throw Unsupported("GetColRowVisible");
        }

        ITreeEditor IJQGridView.Editor2TreeEditor(object Editor)
        {
            throw Unsupported("Editor2TreeEditor");
        }

        ListEditor IJQGridView.Editor2ListEditor(object Editor)
        {
            throw Unsupported("Editor2ListEditor");
        }

        object IJQGridView.CreateEditor(TxEditMode Mode)
        {
            throw Unsupported("CreateEditor");
        }

        GridField IJQGridView.GetCellRect(int ColNum, int RowNum, bool ExpandIfMerged)
        {
            throw Unsupported("GetCellRect");
        }

        GridField IJQGridView.GetCellRectEx(int Left, int Top, int Right, int Bottom)
        {
            throw Unsupported("GetCellRectEx");
        }

        GridField IJQGridView.GetShowRect(int ColNum, int RowNum, bool ExpandIfMerged)
        {
            throw Unsupported("GetShowRect");
        }

        GridField IJQGridView.GetShowRectEx(int Left, int Top, int Right, int Bottom)
        {
            throw Unsupported("GetShowRectEx");
        }

        void IJQGridView.CallExportToExcelEx(string FileName, string SheetName)
        {
            throw Unsupported("CallExportToExcelEx");
        }

        int IJQGridView.GetCellTextIndex(int ColNum, int RowNum, int X, int Y)
        {
            throw Unsupported("GetCellTextIndex");
        }
    }
}
