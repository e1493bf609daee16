namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Members of JQGridCells that the callers use and that the dual interface IJQGridCells does not declare. The
    /// dual interface's vtable slots and DispIds come from the control's type library, which is not
    /// at hand, so these are not added there: this interface carries IDispatch's own IID (every
    /// object of the control answers the cast) and no DispIds, so the runtime calls each member
    /// late-bound by its name (IDispatch::GetIDsOfNames, then Invoke). The coclass interface JQGridCells
    /// extends it, so callers reach the members as the control's own.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00020400-0000-0000-C000-000000000046")]
    public interface IJQGridCellsDispatch
    {
        TxCellDataType DataType { get; set; }

        bool CanModify { get; set; }

        bool CanInput { get; set; }

        TxCellTextAlign HorzAlign { get; set; }

        int FontSize { get; set; }

        bool FontBold { get; set; }

        bool FontItalic { get; set; }

        bool FontUnderLine { get; set; }

        bool FontStrikeOut { get; set; }

        uint BackColor { get; set; }

        TxCellBGStyle BackStyle { get; set; }

        TxCellEdgeStyle LEdgeStyle { get; set; }

        TxCellEdgeStyle TEdgeStyle { get; set; }

        TxCellEdgeStyle REdgeStyle { get; set; }

        TxCellEdgeStyle BEdgeStyle { get; set; }

        uint LEdgeColor { get; set; }

        uint TEdgeColor { get; set; }

        uint REdgeColor { get; set; }

        uint BEdgeColor { get; set; }
    }
}
