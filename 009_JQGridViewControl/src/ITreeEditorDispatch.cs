namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Members of TreeEditor that the callers use and that the dual interface ITreeEditor does not declare. The
    /// dual interface's vtable slots and DispIds come from the control's type library, which is not
    /// at hand, so these are not added there: this interface carries IDispatch's own IID (every
    /// object of the control answers the cast) and no DispIds, so the runtime calls each member
    /// late-bound by its name (IDispatch::GetIDsOfNames, then Invoke). The coclass interface TreeEditor
    /// extends it, so callers reach the members as the control's own.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00020400-0000-0000-C000-000000000046")]
    public interface ITreeEditorDispatch
    {
        /// <summary>Number of nodes in the tree.</summary>
        int TotalCount { get; }

        /// <summary>Whether only leaf nodes can be chosen.</summary>
        bool TreeLeafOnly { get; set; }

        /// <summary>Whether several nodes can be chosen.</summary>
        bool MultiSelect { get; set; }

        /// <summary>Number of lines the drop-down shows.</summary>
        int ShowLineCount { get; set; }
    }
}
