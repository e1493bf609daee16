#pragma warning disable 1591

namespace JQGridViewControl
{
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Dual interface: the order of the members below fixes the vtable slots that early-bound
    /// callers use. Inserting, removing or reordering a member shifts every later slot, even though
    /// the DispIds stay the same.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("87A79082-3906-4941-A2E7-41A779822F5A")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    public interface IListEditor
    {
        
        /// <summary>
        /// DispIds 201 to 206 are what late-bound callers use. They must match the control's type
        /// library, not the member names.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        void BeginUpdate();
        
        /// <summary>
        /// EndUpdate takes no arguments. Its HRESULT is checked by the runtime because no member
        /// uses PreserveSig, so a failure is thrown rather than returned, and the call either
        /// completes or raises an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        void EndUpdate();
        
        /// <summary>
        /// DispId 203 names Clear only within IListEditor. Ids are looked up per interface, so on
        /// JQGridCellClass the same 203 reaches EndUpdate, and Clear sits at 201 there.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        void Clear();
        
        /// <summary>
        /// The string is marshaled as a BSTR, so a managed null reaches the control as a null BSTR,
        /// not as a string object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        int Add([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Str);
        
        /// <summary>
        /// Index is an [In] int passed by value and never copied back. If the control answers an
        /// index with a failing HRESULT, the caller sees an exception, not a status result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(205)]
        void Delete([System.Runtime.InteropServices.InAttribute()] int Index);
        
        /// <summary>
        /// The name is spelled in lower case, so early-bound C# code must write count() exactly,
        /// while a late-bound call by DispId 206 does not depend on the spelling at all.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        int count();
    }
    
    /// <summary>
    /// Dispatch-only event source: the control raises these by DispId through IDispatch::Invoke.
    /// Here only the DispId and the signature matter, not the member order.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("1DDB74AF-D7CB-407C-8146-A8F2D8882225")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IListEditorEvents
    {
        
        /// <summary>
        /// OnClick passes no arguments, so a handler learns only that the event fired.
        /// IListEditorEvents_OnClickEventHandler below keeps the same empty signature for managed
        /// subscribers.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        void OnClick();
    }
    
    /// <summary>
    /// Dual interface whose two methods each return an interface pointer. The runtime wraps each
    /// returned COM object in a runtime callable wrapper, which holds a reference until the wrapper
    /// is released or collected.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9FF2D8CD-8725-490C-92AE-E1743E14527C")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    public interface IPrintAxisInfo
    {
        
        /// <summary>
        /// Both members return the coclass interface IntList rather than IIntList. Callers get the
        /// same Add, Delete, Clear, count and IndexOf members that IntListClass exposes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IntList Heads();
        
        /// <summary>
        /// PrintArea is a method, not a property, so callers write PrintArea() with parentheses,
        /// just as for Heads. Late-bound code tells the two apart only by their ids, 201 and 202.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IntList PrintArea();
    }
    
    /// <summary>
    /// Each of the first five methods returns another coclass interface, so one IPrintInfo leads to
    /// the column and row axis objects, the titles, the page object and the splitter. Reset alone
    /// returns nothing.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("00AEDBC3-2698-45A7-B663-F21537B10A73")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IPrintInfo
    {
        
        /// <summary>
        /// ColInfo and RowInfo share the return type PrintAxisInfo, so both hand back an object
        /// with Heads and PrintArea. Only the method called decides which axis that object
        /// describes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PrintAxisInfo ColInfo();
        
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PrintAxisInfo RowInfo();
        
        /// <summary>
        /// The MarshalAs Interface on the return tells the runtime to expect a plain interface
        /// pointer, not a VARIANT, and to wrap it as the GridTitles coclass interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GridTitles Titles();
        
        /// <summary>
        /// The method shares its name with its return type PageInfo. C# allows this because the
        /// return position is resolved as a type, and callers invoke the method as PageInfo().
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PageInfo PageInfo();
        
        /// <summary>
        /// DispIds jump from 204 to 212. The gap is deliberate numbering from the type library and
        /// must not be closed up.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(212)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        xSplitter Splitter();
        
        /// <summary>
        /// Reset returns void, so only its HRESULT comes back, and the runtime raises an exception
        /// only when that HRESULT reports failure.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(213)]
        void Reset();
    }
    
    /// <summary>
    /// Dual interface with indexed properties declared as get_/set_ method pairs. Keep each pair
    /// adjacent and in this order, because the vtable has a separate slot for the getter and for
    /// the setter.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("B341CF71-17B2-4EFB-ABEF-0E317496A698")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    public interface ISplitter
    {
        
        /// <summary>
        /// bool results in this interface use the default COM marshaling, a VARIANT_BOOL, where
        /// true travels as -1 and false as 0. The runtime converts it to a managed bool on return.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        bool IsEmpty();
        
        /// <summary>
        /// Clear takes no axis argument, while the insert, delete and find calls below come in
        /// separate column and row versions.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        void Clear();
        
        /// <summary>
        /// Parameter names differ across the column calls: ColNumber here and in FindColSplitter,
        /// ColIndex in DeleteColSplitter. FindColSplitter is the only member that turns a ColNumber
        /// into an Index.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        void InsertColSplitter([System.Runtime.InteropServices.In()] int ColNumber);
        
        /// <summary>
        /// The argument is an [In] int, so its value goes to the control and nothing is written
        /// back into the caller's variable.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        void DeleteColSplitter([System.Runtime.InteropServices.In()] int ColIndex);
        
        /// <summary>
        /// The row calls mirror the column ones and alternate with them by id: InsertColSplitter
        /// 203, DeleteColSplitter 204, InsertRowSplitter 205, DeleteRowSplitter 206.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(205)]
        void InsertRowSplitter([System.Runtime.InteropServices.In()] int RowNumber);
        
        /// <summary>
        /// Takes RowIndex, the same name FindRowSplitter gives its out value, while
        /// InsertRowSplitter takes RowNumber.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        void DeleteRowSplitter([System.Runtime.InteropServices.In()] int RowIndex);
        
        /// <summary>
        /// The result reports whether a splitter exists for the given column number. Index is an
        /// out parameter, so callers must assign it from the call rather than pass a prepared
        /// value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(207)]
        bool FindColSplitter([System.Runtime.InteropServices.In()] int ColNumber, out int Index);
        
        /// <summary>
        /// Row form of FindColSplitter. An out parameter is marshaled only from the control back to
        /// the caller, so whatever the caller's variable held before the call is replaced.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(208)]
        bool FindRowSplitter([System.Runtime.InteropServices.In()] int RowNumber, out int Index);
        
        /// <summary>
        /// TxDivOrientation selects which axis is recalculated. Its values come from the type
        /// library enum, so they must not be renumbered.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(209)]
        void CalcSplitterPos([System.Runtime.InteropServices.In()] TxDivOrientation Orientation);
        
        /// <summary>
        /// Getter and setter share DispId 212. Through IDispatch they are one indexed property,
        /// reached with DISPATCH_PROPERTYGET or DISPATCH_PROPERTYPUT. Giving them different ids
        /// would break late-bound property access.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(212)]
        bool get_ColSplitterFixed([System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// The Index argument comes before Value, matching the COM property-put convention where
        /// the new value is the last parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(212)]
        void set_ColSplitterFixed([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] bool Value);
        
        /// <summary>
        /// ColSplitterCount at 213 sits between the indexed properties at 212 and 214. It is a
        /// method, so each call asks the control afresh.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(213)]
        int ColSplitterCount();
        
        /// <summary>
        /// Shares DispId 214 with set_RowSplitter, which forms one indexed integer property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(214)]
        int get_RowSplitter([System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// This is the put half of DispId 214, with Index first and Value second, both [In] ints.
        /// So set_RowSplitter(0, 40) sends 0 as Index and 40 as the new value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(214)]
        void set_RowSplitter([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] int Value);
        
        /// <summary>
        /// Shares DispId 215 with set_RowSplitterFixed, which forms one indexed Boolean property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(215)]
        bool get_RowSplitterFixed([System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// This is the put half of DispId 215. Value is a bool and crosses as a VARIANT_BOOL, like
        /// the other bool members of this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(215)]
        void set_RowSplitterFixed([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] bool Value);
        
        /// <summary>
        /// RowSplitterCount at 216 follows the row properties, as ColSplitterCount follows the
        /// column ones, and both return a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(216)]
        int RowSplitterCount();
    }
    
    /// <summary>
    /// The members are identified by node handles of type int, which Add and AddAsHasChild return
    /// and the other members accept. The DispIds skip from 205 to 214 to match the type library.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("51E2DB85-F296-405F-B50F-D8EC2DB698D7")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    public interface ITreeEditor
    {
        
        /// <summary>
        /// ITreeEditor reuses 201 and 202 for BeginUpdate and EndUpdate, as IListEditor does, but
        /// puts Clear at 205 instead of 203, because each interface numbers its own members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        void BeginUpdate();
        
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        void EndUpdate();
        
        /// <summary>
        /// Parent takes a node handle of the same int kind that Add returns, so a subtree is built
        /// by feeding a returned handle back in. Text crosses as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        int Add([System.Runtime.InteropServices.In()] int Parent, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);
        
        /// <summary>
        /// The argument is a node handle, unlike IListEditor.Delete, which takes an Index into the
        /// list.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        void Delete([System.Runtime.InteropServices.In()] int node);
        
        [System.Runtime.InteropServices.DispIdAttribute(205)]
        void Clear();
        
        /// <summary>
        /// Paired with GetNodeChild: read the child count for a node, then request each child by
        /// Index. Every result is a handle that the other node members accept.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(214)]
        int GetNodeChildCount([System.Runtime.InteropServices.In()] int node);
        
        /// <summary>
        /// Returns a handle, so the result can go straight into GetNodeText, GetNodeChildCount,
        /// GetNodeChild or Delete.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(215)]
        int GetNodeChild([System.Runtime.InteropServices.In()] int node, [System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// The BSTR result becomes a managed string. A null BSTR arrives as null, so callers should
        /// not assume the text is non-null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(217)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetNodeText([System.Runtime.InteropServices.In()] int node);
        
        /// <summary>
        /// Same arguments as Add, but uses its own DispId (219). The two calls are separate entry
        /// points and must not be merged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(219)]
        int AddAsHasChild([System.Runtime.InteropServices.In()] int Parent, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);
    }
    
    /// <summary>
    /// Dispatch-only event source. OnExpanding passes the node handle and its text, both of which
    /// arrive by value.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("A3E7242E-D08E-4E53-A5F9-FA39915267D2")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITreeEditorEvents
    {
        
        /// <summary>
        /// Same id and empty signature as IListEditorEvents.OnClick, but it belongs to a different
        /// event interface with its own IID and its own managed delegate.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        void OnClick();
        
        /// <summary>
        /// Id 202 follows OnClick. The control passes node before nodeText, and
        /// ITreeEditorEvents_OnExpandingEventHandler keeps that order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        void OnExpanding([System.Runtime.InteropServices.In()] int node, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string nodeText);
    }
    
    /// <summary>
    /// ComVisible(false) keeps these helper delegates out of any type library export. They exist
    /// only so managed code can subscribe to the events.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void IListEditorEvents_OnClickEventHandler();
    
    /// <summary>
    /// Same empty shape as IListEditorEvents_OnClickEventHandler, yet a separate delegate type, so
    /// a variable of one cannot hold an instance of the other without wrapping it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void ITreeEditorEvents_OnClickEventHandler();
    
    /// <summary>
    /// The delegate's parameters must match ITreeEditorEvents.OnExpanding exactly, including BSTR
    /// marshaling, or the event sink cannot forward the call.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void ITreeEditorEvents_OnExpandingEventHandler([System.Runtime.InteropServices.In()] int node, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string nodeText);
    

    /// <summary>
    /// A ComImport class. new IntListClass() creates the COM object registered under this CLSID,
    /// and the attribute-only body means there is no managed implementation.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("22EC1E6E-622F-4831-B631-9C5BFF122449")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class IntListClass : IIntList, IntList
    {
        
        /// <summary>
        /// extern with InternalCall and MethodCodeType.Runtime: the runtime routes each call to the
        /// underlying COM object. These bodies must stay empty and extern.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        public virtual extern int Add([System.Runtime.InteropServices.In()] int Value);
        
        /// <summary>
        /// DispId 202 is also the id of PrintArea and RowInfo on other interfaces in this file; an
        /// id carries meaning only inside the interface it belongs to.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        public virtual extern void Delete([System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Calling any extern member after the wrapper has been freed with Marshal.ReleaseComObject
        /// throws InvalidComObjectException, because the wrapper no longer holds the COM object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        public virtual extern void Clear();
        
        /// <summary>
        /// Uses the same lower-case count as IListEditor, but here its id is 204 rather than 206.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        public virtual extern int count();
        
        /// <summary>
        /// DispId 205 is skipped here, so IndexOf keeps 206 to match the type library.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        public virtual extern int IndexOf([System.Runtime.InteropServices.In()] int Value);
    }

    /// <summary>
    /// The ComSourceInterfaces string is a list of names separated by null characters. The trailing
    /// "\0\0" ends the list, and dropping it breaks event hookup through IJQGridCellEvents_Event.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("JQGridViewControl.IJQGridCellEvents\0\0")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("F037E8B9-7511-4FA2-B990-53F1B8E501FC")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class JQGridCellClass : IJQGridCell, JQGridCell, IJQGridCellEvents_Event
    {
        
        /// <summary>
        /// Clear is 201 on the cell class, while 201 is BeginUpdate on IListEditor and ITreeEditor.
        /// The numbers do not clash because each interface has its own id space.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        public virtual extern void Clear();
        
        /// <summary>
        /// BeginUpdate, EndUpdate and CancelUpdate take ids 202 to 204 in a row, and CancelUpdate
        /// has no counterpart on the editor interfaces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        public virtual extern void BeginUpdate();
        
        /// <summary>
        /// EndUpdate is 203 here but 202 on IListEditor and ITreeEditor, so code that calls by id
        /// must use the number of the interface it holds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        public virtual extern void EndUpdate();
        
        /// <summary>
        /// CancelUpdate takes no arguments. Like the other void externs, its only output is the
        /// HRESULT, which becomes an exception on failure.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        public virtual extern void CancelUpdate();
        
        /// <summary>
        /// AFont is passed by reference in both directions. The caller's font object may be
        /// replaced by the one the control returns, so callers should read the variable again after
        /// the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(205)]
        public virtual extern void GetFont([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")] ref stdole.IFontDisp AFont);
        
        /// <summary>
        /// ApplyFont takes the font as input only and passes it as an IFontDisp interface pointer,
        /// as declared by its stdole alias.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        public virtual extern void ApplyFont([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")] stdole.IFontDisp AFont);
        
        // Cell properties, with the DispIds of IJQGridCell.
        
        [System.Runtime.InteropServices.DispIdAttribute(207)]
        public virtual extern int ColNum
        {
            // MethodImpl sits on each accessor rather than on the property because the attribute
            // applies to methods, and each get or set is a method of its own.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// Like ColNum, RowNum has only a getter, so the row is not assigned here; SetToCell and
        /// OffsetCoordinate take it as a parameter instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(208)]
        public virtual extern int RowNum
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// ColSpan and RowSpan, at 209 and 210, are get-only too, so a span cannot be changed
        /// through this class.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(209)]
        public virtual extern int ColSpan
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(210)]
        public virtual extern int RowSpan
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// The [return:] target puts the BStr rule on the getter's result, and the [param:] target
        /// puts it on the setter's value. A string property needs both so the marshaling applies in
        /// each direction.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(211)]
        public virtual extern string CellData
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set;
        }
        
        /// <summary>
        /// A null assigned here goes to the control as a null BSTR, and a null BSTR read back
        /// becomes null, so CellScript can be null as well as empty.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(212)]
        public virtual extern string CellScript
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set;
        }
        
        /// <summary>
        /// Text, ShowText and EditText are three separate properties with ids 213 to 215, each read
        /// and written by its own call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(213)]
        public virtual extern string Text
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(214)]
        public virtual extern string ShowText
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(215)]
        public virtual extern string EditText
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set;
        }
        
        /// <summary>
        /// TxCellDataType crosses as its underlying integer. A value not declared in the enum still
        /// passes, so the control, not the marshaler, decides what it accepts.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(216)]
        public virtual extern TxCellDataType DataType
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// EditMode and ImeMode use the distinct enums TxCellEditMode and TxCellImeMode, so a value
        /// of one cannot be assigned to the other without a cast.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(217)]
        public virtual extern TxCellEditMode EditMode
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(218)]
        public virtual extern TxCellImeMode ImeMode
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// CanRead through CanSelect, ids 219 to 223, are five independent bool properties, and
        /// each crosses as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(219)]
        public virtual extern bool CanRead
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(220)]
        public virtual extern bool CanWrite
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(221)]
        public virtual extern bool CanModify
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(222)]
        public virtual extern bool CanInput
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(223)]
        public virtual extern bool CanSelect
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// EmptyCell at 224 is a settable bool, read and written exactly like the Can flags before
        /// it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(224)]
        public virtual extern bool EmptyCell
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// MultiLine, WrapLine, VertText and FitFontSize, ids 225 to 228, are separate bool
        /// properties. Assigning one sends a single call that touches no other member of this
        /// class.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(225)]
        public virtual extern bool MultiLine
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(226)]
        public virtual extern bool WrapLine
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(227)]
        public virtual extern bool VertText
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(228)]
        public virtual extern bool FitFontSize
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// SilverHead keeps id 229 here, and JQGridCellsClass gives its SilverHead the same number,
        /// so a late-bound caller can use 229 on either class.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(229)]
        public virtual extern bool SilverHead
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// EditFullJump at 230 is the last of the bool run that began at 219.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(230)]
        public virtual extern bool EditFullJump
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// HorzAlign and VertAlign share the enum TxCellTextAlign, so the same value type serves
        /// both properties.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(231)]
        public virtual extern TxCellTextAlign HorzAlign
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(232)]
        public virtual extern TxCellTextAlign VertAlign
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// Indent is a plain int with no enum, so the range it accepts is for the control to check.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(233)]
        public virtual extern int Indent
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// FontName through FontStrikeOut, ids 234 to 241, expose font attributes as separate plain
        /// values, while GetFont and ApplyFont move a whole IFontDisp at once.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(234)]
        public virtual extern string FontName
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set;
        }
        
        /// <summary>
        /// FontSize and FontHeight are separate ints at 235 and 236, and any relation between them
        /// lies with the control.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(235)]
        public virtual extern int FontSize
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(236)]
        public virtual extern int FontHeight
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// FontColor is a bare uint with no OLE_COLOR alias, so a System.Drawing.Color must be
        /// converted first, for example with ColorTranslator.ToOle, whose int result is then cast
        /// to uint.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(237)]
        public virtual extern uint FontColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// FontBold, FontItalic, FontUnderLine and FontStrikeOut, ids 238 to 241, are four
        /// independent bools, each sent in its own call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(238)]
        public virtual extern bool FontBold
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(239)]
        public virtual extern bool FontItalic
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(240)]
        public virtual extern bool FontUnderLine
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(241)]
        public virtual extern bool FontStrikeOut
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// BackColor has the same bare uint form as FontColor, so the same conversion from
        /// System.Drawing.Color applies.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(242)]
        public virtual extern uint BackColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// BackStyle at 243 is the last id before the jump to 246. Ids 244 and 245 belong to
        /// SetToCell and OffsetCoordinate, which are declared after the edge members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(243)]
        public virtual extern TxCellBGStyle BackStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// The edge members come in L, T, R and B variants: styles at 246 to 249, typed
        /// TxCellEdgeStyle, and colours at 250 to 253, typed uint.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(246)]
        public virtual extern TxCellEdgeStyle LEdgeStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(247)]
        public virtual extern TxCellEdgeStyle TEdgeStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(248)]
        public virtual extern TxCellEdgeStyle REdgeStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(249)]
        public virtual extern TxCellEdgeStyle BEdgeStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// Edge colours are bare uints like FontColor. Each of the four is written by its own call,
        /// so setting all four edges takes four assignments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(250)]
        public virtual extern uint LEdgeColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(251)]
        public virtual extern uint TEdgeColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(252)]
        public virtual extern uint REdgeColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// 253 is the highest id among the cell properties. The methods after it use 244, 245 and
        /// then 267 to 272.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(253)]
        public virtual extern uint BEdgeColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        /// <summary>
        /// DispIds 244 and 245 follow directly after 206 for SetToCell and OffsetCoordinate. The
        /// numbering matches the type library, not the declaration order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(244)]
        public virtual extern void SetToCell([System.Runtime.InteropServices.In()] int ColNum, [System.Runtime.InteropServices.In()] int RowNum);
        
        /// <summary>
        /// The offsets are relative to the current cell coordinate, unlike SetToCell, which takes
        /// absolute column and row numbers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(245)]
        public virtual extern void OffsetCoordinate([System.Runtime.InteropServices.In()] int ColOffset, [System.Runtime.InteropServices.In()] int RowOffset);
        
        /// <summary>
        /// Each Convert member returns a different cell coclass interface with its own DispId, from
        /// 267 to 272. The return is marshaled as an interface pointer, so the result is a separate
        /// COM wrapper from this cell object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(267)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern JQGridTextCell ConvertToText();
        
        /// <summary>
        /// Returns the JQGridNumberCell interface at 268. If the control returns a null pointer
        /// together with success, the caller gets null rather than an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(268)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern JQGridNumberCell ConvertToNumber();
        
        /// <summary>
        /// The return type is fixed per method, so the currency cell kind is chosen by calling
        /// ConvertToCurrency, not by passing a kind argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(269)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern JQGridCurrencyCell ConvertToCurrency();
        
        /// <summary>
        /// ConvertToGraphic at 270 follows the same pattern and returns the JQGridGraphicCell
        /// interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(270)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern JQGridGraphicCell ConvertToGraphic();
        
        /// <summary>
        /// ConvertToHotLink at 271 returns JQGridHotLinkCell through the same interface-pointer
        /// marshaling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(271)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern JQGridHotLinkCell ConvertToHotLink();
        
        /// <summary>
        /// JQControlCell is written without the Grid part that the other cell types carry, so use
        /// the name as it stands.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(272)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern JQControlCell ConvertToControlCell();
        // Members of IJQGridCellDispatch: no DispId, so they are called by name (see there).

        public virtual extern int CellTop
        {
            // CellTop and CellLeft have only getters, so the cell's position can be read here but
            // not assigned.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
        }

        public virtual extern int CellLeft
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// RowHeight can be set as well as read, unlike CellTop and CellLeft above it.
        /// </summary>
        public virtual extern int RowHeight
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// CellClass has no MarshalAs, so its string uses the default COM string marshaling, a
        /// BSTR, the same form the other string properties name explicitly.
        /// </summary>
        public virtual extern string CellClass
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// object crosses as a VARIANT: a managed int goes as VT_I4, a string as VT_BSTR and null
        /// as VT_EMPTY. A value read back is converted from whatever VARIANT the control holds.
        /// </summary>
        public virtual extern object Obj
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
    }

    /// <summary>
    /// Declared the same way as JQGridCellClass, but it sources IJQGridCellsEvents. The
    /// null-terminated name list follows the same "\0\0" rule.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("JQGridViewControl.IJQGridCellsEvents\0\0")]
    [System.Runtime.InteropServices.GuidAttribute("A9B1657E-9AF4-44F3-A2AC-E96D2B60AD36")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class JQGridCellsClass : IJQGridCells, JQGridCells, IJQGridCellsEvents_Event
    {
        
        /// <summary>
        /// Ids 201 to 206 repeat those of JQGridCellClass for the same six members, so late-bound
        /// code can use one set of numbers on either class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        public virtual extern void Clear();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        public virtual extern void BeginUpdate();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        public virtual extern void EndUpdate();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        public virtual extern void CancelUpdate();
        
        /// <summary>
        /// Same by-reference font contract as JQGridCellClass.GetFont. The font variable may be
        /// replaced on return.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(205)]
        public virtual extern void GetFont([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")] ref stdole.IFontDisp AFont);
        
        /// <summary>
        /// Under COM rules for an [in] interface pointer, the caller keeps its own reference to
        /// AFont, and the control must add its own reference if it keeps the font.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        public virtual extern void ApplyFont([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IFontDisp")] stdole.IFontDisp AFont);
        
        /// <summary>
        /// CanWrite at 220 and SilverHead at 229 carry the same DispIds as on JQGridCellClass.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(220)]
        public virtual extern bool CanWrite
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(229)]
        public virtual extern bool SilverHead
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
        // Members of IJQGridCellsDispatch: no DispId, so they are called by name (see there).

        public virtual extern TxCellDataType DataType
        {
            // From DataType to BEdgeColor the names and types mirror JQGridCellClass, so code
            // written against one cell's properties reads the same against this class.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// CanModify and CanInput sit next to CanWrite, as on the single cell, with the same bool
        /// type and VARIANT_BOOL marshaling.
        /// </summary>
        public virtual extern bool CanModify
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern bool CanInput
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// HorzAlign takes the same TxCellTextAlign enum as on the single cell.
        /// </summary>
        public virtual extern TxCellTextAlign HorzAlign
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// FontSize keeps the int type of JQGridCellClass.FontSize, so a value read from a single
        /// cell can be assigned here directly.
        /// </summary>
        public virtual extern int FontSize
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern bool FontBold
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern bool FontItalic
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern bool FontUnderLine
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern bool FontStrikeOut
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// BackColor is a bare uint as on the single cell, so the same ColorTranslator conversion
        /// applies.
        /// </summary>
        public virtual extern uint BackColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern TxCellBGStyle BackStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// The four edge styles and four edge colours follow the same L, T, R and B layout as on
        /// JQGridCellClass.
        /// </summary>
        public virtual extern TxCellEdgeStyle LEdgeStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern TxCellEdgeStyle TEdgeStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern TxCellEdgeStyle REdgeStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern TxCellEdgeStyle BEdgeStyle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern uint LEdgeColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern uint TEdgeColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern uint REdgeColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// As everywhere in this file, both accessors are extern and each carries its own
        /// MethodImpl, so a property added here needs the attribute on every accessor.
        /// </summary>
        public virtual extern uint BEdgeColor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
    }
}
#pragma warning restore 1591
