// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): the
// members of IJQGridData that no caller uses, which throw NotSupportedException.
namespace JQGridViewControl
{
    public partial class JQGridDataStandIn
    {
        bool IJQGridData.CellsMerged(int Left, int Top, int Right, int Bottom)
        {
            throw Unsupported("CellsMerged");
        }

        bool IJQGridData.LeftConj(int ColNum, int RowNum)
        {
            throw Unsupported("LeftConj");
        }

        bool IJQGridData.TopConj(int ColNum, int RowNum)
        {
            throw Unsupported("TopConj");
        }

        bool IJQGridData.RightConj(int ColNum, int RowNum)
        {
            throw Unsupported("RightConj");
        }

        bool IJQGridData.BottomConj(int ColNum, int RowNum)
        {
            throw Unsupported("BottomConj");
        }

        bool IJQGridData.HasConjection(int ColNum, int RowNum)
        {
            throw Unsupported("HasConjection");
        }

        bool IJQGridData.ExpandGridField(ref int Left, ref int Top, ref int Right, ref int Bottom)
        {
            throw Unsupported("ExpandGridField");
        }

        void IJQGridData.FontChanged(stdole.IFontDisp NewFont)
        {
            throw Unsupported("FontChanged");
        }

        void IJQGridData.BackColorChanged(uint NewColor)
        {
            throw Unsupported("BackColorChanged");
        }

        int IJQGridData.CalcBestColWidth(int Index)
        {
            throw Unsupported("CalcBestColWidth");
        }

        int IJQGridData.CalcBestRowHeight(int Index)
        {
            throw Unsupported("CalcBestRowHeight");
        }

        void IJQGridData.DuplicateCol(int SrcIndex, int SrcCount, int CopyCount, int InsIndex)
        {
            throw Unsupported("DuplicateCol");
        }

        void IJQGridData.MoveCol(int FromIndex, int ToIndex)
        {
            throw Unsupported("MoveCol");
        }

        void IJQGridData.MoveRow(int FromIndex, int ToIndex)
        {
            throw Unsupported("MoveRow");
        }

        void IJQGridData.ExchangeCol(int Index1, int Index2)
        {
            throw Unsupported("ExchangeCol");
        }

        void IJQGridData.EditChangeData(int ColNum, int RowNum, string Value, bool PropConcern)
        {
            throw Unsupported("EditChangeData");
        }

        void IJQGridData.ClearColPtrs()
        {
            throw Unsupported("ClearColPtrs");
        }

        void IJQGridData.ClearRowPtrs()
        {
            throw Unsupported("ClearRowPtrs");
        }

        void IJQGridData.ClearCellPtrs()
        {
            throw Unsupported("ClearCellPtrs");
        }

        StdVCL.IStrings IJQGridData.GetColStrings(int ColNum)
        {
            throw Unsupported("GetColStrings");
        }

        StdVCL.IStrings IJQGridData.GetRowStrings(int RowNum)
        {
            throw Unsupported("GetRowStrings");
        }

        StdVCL.IStrings IJQGridData.CreateColStrings(int ColNum)
        {
            throw Unsupported("CreateColStrings");
        }

        StdVCL.IStrings IJQGridData.CreateRowStrings(int RowNum)
        {
            throw Unsupported("CreateRowStrings");
        }

        void IJQGridData.BeginIgnoreUpdate()
        {
            throw Unsupported("BeginIgnoreUpdate");
        }

        void IJQGridData.EndIgnoreUpdate()
        {
            throw Unsupported("EndIgnoreUpdate");
        }

        bool IJQGridData.CanUndo()
        {
            throw Unsupported("CanUndo");
        }

        bool IJQGridData.CanRedo()
        {
            throw Unsupported("CanRedo");
        }

        string IJQGridData.GetUndoTitle()
        {
            throw Unsupported("GetUndoTitle");
        }

        string IJQGridData.GetRedoTitle()
        {
            throw Unsupported("GetRedoTitle");
        }

        void IJQGridData.Undo(int Step)
        {
            throw Unsupported("Undo");
        }

        void IJQGridData.Redo(int Step)
        {
            throw Unsupported("Redo");
        }

        void IJQGridData.BeginGroupUndo(string UndoTitle)
        {
            throw Unsupported("BeginGroupUndo");
        }

        void IJQGridData.EndGroupUndo()
        {
            throw Unsupported("EndGroupUndo");
        }

        void IJQGridData.ClearProp(int Left, int Top, int Right, int Bottom, bool ClearReadOnly)
        {
            throw Unsupported("ClearProp");
        }
    }
}
