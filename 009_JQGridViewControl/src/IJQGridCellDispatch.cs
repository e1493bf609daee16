namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Members of JQGridCell that the callers use and that the dual interface IJQGridCell does not declare. The
    /// dual interface's vtable slots and DispIds come from the control's type library, which is not
    /// at hand, so these are not added there: this interface carries IDispatch's own IID (every
    /// object of the control answers the cast) and no DispIds, so the runtime calls each member
    /// late-bound by its name (IDispatch::GetIDsOfNames, then Invoke). The coclass interface JQGridCell
    /// extends it, so callers reach the members as the control's own.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00020400-0000-0000-C000-000000000046")]
    public interface IJQGridCellDispatch
    {
        /// <summary>Row of the top left cell of the merged field the cell lies in (its own row when not merged).</summary>
        int CellTop { get; }

        /// <summary>Column of the top left cell of the merged field the cell lies in (its own column when not merged).</summary>
        int CellLeft { get; }

        /// <summary>Height of the cell's row.</summary>
        int RowHeight { get; set; }

        /// <summary>Name of the cell's class.</summary>
        string CellClass { get; set; }

        /// <summary>An object the caller hangs on the cell.</summary>
        object Obj { get; set; }
    }
}
