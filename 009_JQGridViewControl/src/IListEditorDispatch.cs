namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Members of ListEditor that the callers use and that the dual interface IListEditor does not declare. The
    /// dual interface's vtable slots and DispIds come from the control's type library, which is not
    /// at hand, so these are not added there: this interface carries IDispatch's own IID (every
    /// object of the control answers the cast) and no DispIds, so the runtime calls each member
    /// late-bound by its name (IDispatch::GetIDsOfNames, then Invoke). The coclass interface ListEditor
    /// extends it, so callers reach the members as the control's own.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00020400-0000-0000-C000-000000000046")]
    public interface IListEditorDispatch
    {
        /// <summary>Whether the list's text can only be chosen, not typed.</summary>
        bool ReadOnly { get; set; }
    }
}
