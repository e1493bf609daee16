namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Members of JQGridData that the callers use and that the dual interface IJQGridData does not declare. The
    /// dual interface's vtable slots and DispIds come from the control's type library, which is not
    /// at hand, so these are not added there: this interface carries IDispatch's own IID (every
    /// object of the control answers the cast) and no DispIds, so the runtime calls each member
    /// late-bound by its name (IDispatch::GetIDsOfNames, then Invoke). The coclass interface JQGridData
    /// extends it, so callers reach the members as the control's own.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00020400-0000-0000-C000-000000000046")]
    public interface IJQGridDataDispatch
    {
        /// <summary>Height of rows that have none of their own.</summary>
        int DftRowHeight { get; set; }

        /// <summary>Width of columns that have none of their own.</summary>
        int DftColWidth { get; set; }

        /// <summary>Whether edits are recorded for Undo.</summary>
        bool UndoActive { get; set; }

        /// <summary>Whether the data has changed since it was loaded or last marked unmodified.</summary>
        bool Modified { get; set; }
    }
}
