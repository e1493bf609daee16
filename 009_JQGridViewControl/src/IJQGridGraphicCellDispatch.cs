namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Members of JQGridGraphicCell that the callers use and that the dual interface IJQGridGraphicCell does not declare. The
    /// dual interface's vtable slots and DispIds come from the control's type library, which is not
    /// at hand, so these are not added there: this interface carries IDispatch's own IID (every
    /// object of the control answers the cast) and no DispIds, so the runtime calls each member
    /// late-bound by its name (IDispatch::GetIDsOfNames, then Invoke). The coclass interface JQGridGraphicCell
    /// extends it, so callers reach the members as the control's own.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00020400-0000-0000-C000-000000000046")]
    public interface IJQGridGraphicCellDispatch
    {
        /// <summary>Whether the picture is shown from the file Reference names rather than held in the cell.</summary>
        bool IsReference { get; }

        /// <summary>Path of the picture file the cell shows.</summary>
        string Reference { get; set; }
    }
}
