#pragma warning disable 1591

namespace JQGridViewControl
{

    /// <summary>
    /// Sink object for the grid data events. FHidden keeps it out of type-library browsing, and
    /// ClassInterfaceType.None means COM sees only the event interface it implements, not a
    /// generated class interface.
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(((System.Int16)(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)))]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class IJQGridDataEvents_SinkHelper : IJQGridDataEvents
    {

        /// <summary>
        /// Public so that code holding the sink can store an int for it. It starts at 0.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Internal, so only code in this assembly can create a sink.
        /// </summary>
        internal IJQGridDataEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }

    internal sealed partial class IJQGridDataEvents_EventProvider : IJQGridDataEvents_Event, global::System.IDisposable
    {
        /// <summary>
        /// Set only by the constructor. Init reads it, so Init fails with a NullReferenceException
        /// if the constructor was given null.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Untyped list that Init creates. Its entries are not type-checked, so any code that adds
        /// to it decides what it holds.
        /// </summary>
        private global::System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Filled by Init from the container's lookup. It stays null until Init has run.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Must run after the constructor because it uses m_ConnectionPointContainer. Each call
        /// repeats the lookup and replaces both the connection point and the sink list, discarding
        /// anything the old list held.
        /// </summary>
        private void Init()
        {
            global::System.Runtime.InteropServices.ComTypes.IConnectionPoint tmpConnectionPoint = null;
            // These 16 bytes form the interface ID that the container is asked for. Changing any
            // byte asks for a different connection point.
            global::System.Guid tmpGuid = new global::System.Guid(new byte[] {
                        242,
                        83,
                        193,
                        14,
                        148,
                        38,
                        215,
                        69,
                        132,
                        145,
                        232,
                        42,
                        27,
                        23,
                        32,
                        45});
            // ComTypes.IConnectionPointContainer declares this method as void, so a failing
            // HRESULT, for example when the container has no point for this ID, is thrown as an
            // exception and the fields below are not assigned.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tmpConnectionPoint);
            // The out value already has the IConnectionPoint type, so this cast cannot fail. It
            // only copies the reference into the field.
            m_ConnectionPoint = ((global::System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tmpConnectionPoint));
            // Created after the lookup, so a failed lookup leaves the previous list, or null, in
            // place.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Takes an untyped object and keeps it as a container. The event wiring itself is done by
        /// Init.
        /// </summary>
        public IJQGridDataEvents_EventProvider(object container)
        {
            // A direct cast, so an object that does not implement IConnectionPointContainer throws
            // InvalidCastException here rather than later.
            m_ConnectionPointContainer = ((global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }

        /// <summary>
        /// Calls the type's non-public instance Finalize method through reflection, then suppresses
        /// finalization so the runtime does not run it a second time on this object.
        /// </summary>
        public void Dispose()
        {
            // GetMethod with NonPublic | Instance also finds an inherited protected Finalize, and
            // Invoke with null passes no arguments.
            GetType().GetMethod("Finalize", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            global::System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// ComImport coclass. FCanCreate means `new` creates the COM object registered under this class
    /// GUID. Its members are extern, so the runtime maps each call to the matching member of the
    /// COM object.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.Guid("3DEF574A-534B-4CAF-82BD-5246616E64AB")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class CheckTreeEditorClass : global::JQGridViewControl.ITreeEditor, CheckTreeEditor, ITreeEditorEvents
    {

        /// <summary>
        /// BeginUpdate and EndUpdate are a pair under DispIds 201 and 202. The wrapper itself does
        /// not check that they are called in matching order.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(201)]
        public virtual extern void BeginUpdate();


        [global::System.Runtime.InteropServices.DispId(202)]
        public virtual extern void EndUpdate();


        /// <summary>
        /// Parent is passed as an int and Text as a BSTR. The int result is produced by the COM
        /// object, not by managed code.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(203)]
        public virtual extern int Add([global::System.Runtime.InteropServices.In()] int Parent, [global::System.Runtime.InteropServices.In()][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);


        /// <summary>
        /// The node value is passed through unchanged. Whether it is valid is decided only by the
        /// COM object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(204)]
        public virtual extern void Delete([global::System.Runtime.InteropServices.In()] int node);


        [global::System.Runtime.InteropServices.DispId(205)]
        public virtual extern void Clear();


        /// <summary>
        /// Together with GetNodeChild this allows a walk over children: read the count for a node,
        /// then request each child by Index. The valid range of Index is decided by the COM object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(214)]
        public virtual extern int GetNodeChildCount([global::System.Runtime.InteropServices.In()] int node);


        [global::System.Runtime.InteropServices.DispId(215)]
        public virtual extern int GetNodeChild([global::System.Runtime.InteropServices.In()] int node, [global::System.Runtime.InteropServices.In()] int Index);


        /// <summary>
        /// The result is marshaled back from a BSTR into a managed string.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(217)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetNodeText([global::System.Runtime.InteropServices.In()] int node);


        /// <summary>
        /// Takes the same arguments as Add but has its own DispId, 219, so the COM object handles
        /// it as a different call.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(219)]
        public virtual extern int AddAsHasChild([global::System.Runtime.InteropServices.In()] int Parent, [global::System.Runtime.InteropServices.In()][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);


        /// <summary>
        /// Carries neither a DispId nor a MethodImpl attribute, unlike the property accessors
        /// below.
        /// </summary>
        public virtual extern void OnClick();


        /// <summary>
        /// nodeText is sent as a BSTR together with the int node.
        /// </summary>
        public virtual extern void OnExpanding([global::System.Runtime.InteropServices.In()] int node, [global::System.Runtime.InteropServices.In()][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string nodeText);
        // Members of ITreeEditorDispatch: no DispId, so they are called by name (see there).

        public virtual extern int TotalCount
        {
            // Read-only. InternalCall with MethodCodeType.Runtime tells the CLR to supply the
            // accessor, which forwards the call to the COM object.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
        }

        public virtual extern bool TreeLeafOnly
        {
            // The getter and the setter both use the runtime-supplied forwarding, so a set goes
            // straight to the COM object with no managed check.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern bool MultiSelect
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern int ShowLineCount
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
    }

    /// <summary>
    /// The values are powers of two, so styles combine with |. For example, Bold | Underline is 1 +
    /// 4 = 5. There is no [Flags] attribute, so ToString on a combined value prints the number,
    /// here "5".
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("53A91664-6378-4C08-99F5-073BE1F5C801")]
    public enum FontStyle
    {

        Bold = 1,

        Italic = 2,

        Underline = 4,
        /// <summary>
        /// Regular: the value GridBlockCtrl.GetFont and SegmentReportUserControl.SetCellWidths use.
        /// </summary>
        Regular = 8,
        /// <summary>
        /// Strikeout: the value GridBlockCtrl.GetFont uses.
        /// </summary>
        Strikeout = 16,
    }

    /// <summary>
    /// Sequential layout with Pack = 4 keeps the four ints in declaration order at offsets 0, 4, 8
    /// and 12, 16 bytes in total. Reordering the fields changes the native layout.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    [global::System.Runtime.InteropServices.Guid("5E2A5459-2123-4A1B-BF48-5D0BA8E17350")]
    public struct GridField
    {
        /// <summary>
        /// Left is at offset 0. A native side that reads this struct depends on that position.
        /// </summary>
        public int Left;

        public int Top;

        public int Right;

        public int Bottom;
    }

    /// <summary>
    /// Each option is a distinct power of two from 1 to 131072, which is 2^0 to 2^17, so options
    /// are combined with | and tested with &amp;. For example, gaoRangeSelect | gaoMultiRange = 8 +
    /// 16 = 24.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("C1EED02D-F77A-4076-A2F1-07678572CC7F")]
    public enum GridOptions
    {

        gaoThumbTrack = 1,

        gaoTabWander = 2,

        gaoHeadCanSelect = 4,

        gaoRangeSelect = 8,

        gaoMultiRange = 16,

        gaoColSelect = 32,

        gaoRowSelect = 64,

        gaoRowRange = 128,

        gaoDataEdit = 256,

        gaoTextMode = 512,

        gaoPropEdit = 1024,

        gaoColReSize = 2048,

        gaoRowReSize = 4096,

        gaoSelectionExpand = 8192,

        gaoCurrentDrag = 16384,

        gaoColInsDel = 32768,

        gaoRowInsDel = 65536,

        /// <summary>
        /// This is the highest bit, 2^17. A new option would need the next power of two, 262144, so
        /// that it does not overlap an existing one.
        /// </summary>
        gaoRightClick = 131072
    }

    /// <summary>
    /// Creatable coclass for the grid's titles collection. Its three extern methods carry the same
    /// DispIds, 201 to 203, as the interface they implement.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.Guid("79427D2C-887F-4D46-9F0A-72F5AAB2E0F6")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class GridTitlesClass : global::JQGridViewControl.IGridTitles, GridTitles
    {

        /// <summary>
        /// The return value is marshaled as an interface pointer and exposed as the GridTitle type.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(201)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern global::JQGridViewControl.GridTitle Add();


        [global::System.Runtime.InteropServices.DispId(202)]
        public virtual extern void Delete([global::System.Runtime.InteropServices.In()] int Index);


        [global::System.Runtime.InteropServices.DispId(203)]
        public virtual extern int count();
    }

    /// <summary>
    /// A ComImport interface with no InterfaceType attribute defaults to dual. Its vtable slots
    /// follow declaration order, so reordering members breaks early-bound calls even when the
    /// DispIds stay the same.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("9C33AD9A-9A75-46B6-A7EC-84D7DC1928A4")]
    [global::System.Runtime.InteropServices.TypeLibType(((System.Int16)(4160)))]
    [global::System.Runtime.InteropServices.ComImport()]
    public interface IGridTitles
    {

        /// <summary>
        /// Add takes no arguments and returns the created title object rather than an index.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(201)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        global::JQGridViewControl.GridTitle Add();


        [global::System.Runtime.InteropServices.DispId(202)]
        void Delete([global::System.Runtime.InteropServices.In()] int Index);


        [global::System.Runtime.InteropServices.DispId(203)]
        int count();
    }

    /// <summary>
    /// Integer list interface. Add and IndexOf take a value, while Delete takes an Index, so the
    /// two kinds of int must not be mixed up.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("AF936400-884B-415E-8C8E-9B041A7105AC")]
    [global::System.Runtime.InteropServices.TypeLibType(((System.Int16)(4160)))]
    [global::System.Runtime.InteropServices.ComImport()]
    public interface IIntList
    {

        /// <summary>
        /// The COM object produces the returned int. Nothing on the managed side stops duplicate
        /// values from being added.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(201)]
        int Add([global::System.Runtime.InteropServices.In()] int Value);


        [global::System.Runtime.InteropServices.DispId(202)]
        void Delete([global::System.Runtime.InteropServices.In()] int Index);


        [global::System.Runtime.InteropServices.DispId(203)]
        void Clear();


        [global::System.Runtime.InteropServices.DispId(204)]
        int count();


        /// <summary>
        /// The value is passed in unchanged. What comes back when the value is absent is decided by
        /// the COM object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(206)]
        int IndexOf([global::System.Runtime.InteropServices.In()] int Value);
    }

    /// <summary>
    /// Single-cell interface. Its methods and properties use DispIds from 201 to 272, and its
    /// vtable order is the declaration order, in which SetToCell and OffsetCoordinate come after
    /// the properties even though their DispIds are 244 and 245.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("68EAE19C-8D19-4D68-98AD-739DFFB994E1")]
    [global::System.Runtime.InteropServices.TypeLibType(((System.Int16)(4160)))]
    [global::System.Runtime.InteropServices.ComImport()]
    public interface IJQGridCell
    {

        [global::System.Runtime.InteropServices.DispId(201)]
        void Clear();


        [global::System.Runtime.InteropServices.DispId(202)]
        void BeginUpdate();


        [global::System.Runtime.InteropServices.DispId(203)]
        void EndUpdate();


        [global::System.Runtime.InteropServices.DispId(204)]
        void CancelUpdate();


        /// <summary>
        /// In and Out on a ref parameter mean the caller's IFontDisp is sent to the object and the
        /// reference the object returns replaces it.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(205)]
        void GetFont([global::System.Runtime.InteropServices.In()][global::System.Runtime.InteropServices.Out()][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)][global::System.Runtime.InteropServices.ComAliasName("stdole.IFontDisp")] ref stdole.IFontDisp AFont);


        /// <summary>
        /// In only, so the font reference goes one way and the caller's variable is never replaced.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(206)]
        void ApplyFont([global::System.Runtime.InteropServices.In()][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)][global::System.Runtime.InteropServices.ComAliasName("stdole.IFontDisp")] stdole.IFontDisp AFont);
        // Cell properties: DispIds 207-243 and 246-266 fill the gaps the methods leave.

        [global::System.Runtime.InteropServices.DispId(207)]
        int ColNum { get; }

        /// <summary>
        /// Read-only, like ColNum, ColSpan and RowSpan. Only the COM object sets these.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(208)]
        int RowNum { get; }

        [global::System.Runtime.InteropServices.DispId(209)]
        int ColSpan { get; }

        [global::System.Runtime.InteropServices.DispId(210)]
        int RowSpan { get; }

        /// <summary>
        /// CellData, CellScript, Text, ShowText and EditText are separate string properties with
        /// consecutive DispIds, 211 to 215. Writing one has no effect on the others on the managed
        /// side.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(211)]
        string CellData { get; set; }

        [global::System.Runtime.InteropServices.DispId(212)]
        string CellScript { get; set; }

        [global::System.Runtime.InteropServices.DispId(213)]
        string Text { get; set; }

        [global::System.Runtime.InteropServices.DispId(214)]
        string ShowText { get; set; }

        [global::System.Runtime.InteropServices.DispId(215)]
        string EditText { get; set; }

        /// <summary>
        /// Typed with a TxCellDataType enum, so the int value the COM object holds crosses as that
        /// enum.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(216)]
        global::JQGridViewControl.TxCellDataType DataType { get; set; }

        [global::System.Runtime.InteropServices.DispId(217)]
        global::JQGridViewControl.TxCellEditMode EditMode { get; set; }

        [global::System.Runtime.InteropServices.DispId(218)]
        global::JQGridViewControl.TxCellImeMode ImeMode { get; set; }

        /// <summary>
        /// The Can... flags each have their own DispId, 219 to 223, and each is read and written
        /// independently.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(219)]
        bool CanRead { get; set; }

        [global::System.Runtime.InteropServices.DispId(220)]
        bool CanWrite { get; set; }

        [global::System.Runtime.InteropServices.DispId(221)]
        bool CanModify { get; set; }

        [global::System.Runtime.InteropServices.DispId(222)]
        bool CanInput { get; set; }

        [global::System.Runtime.InteropServices.DispId(223)]
        bool CanSelect { get; set; }

        [global::System.Runtime.InteropServices.DispId(224)]
        bool EmptyCell { get; set; }

        [global::System.Runtime.InteropServices.DispId(225)]
        bool MultiLine { get; set; }

        [global::System.Runtime.InteropServices.DispId(226)]
        bool WrapLine { get; set; }

        [global::System.Runtime.InteropServices.DispId(227)]
        bool VertText { get; set; }

        [global::System.Runtime.InteropServices.DispId(228)]
        bool FitFontSize { get; set; }

        [global::System.Runtime.InteropServices.DispId(229)]
        bool SilverHead { get; set; }

        [global::System.Runtime.InteropServices.DispId(230)]
        bool EditFullJump { get; set; }

        [global::System.Runtime.InteropServices.DispId(231)]
        global::JQGridViewControl.TxCellTextAlign HorzAlign { get; set; }

        [global::System.Runtime.InteropServices.DispId(232)]
        global::JQGridViewControl.TxCellTextAlign VertAlign { get; set; }

        [global::System.Runtime.InteropServices.DispId(233)]
        int Indent { get; set; }

        [global::System.Runtime.InteropServices.DispId(234)]
        string FontName { get; set; }

        [global::System.Runtime.InteropServices.DispId(235)]
        int FontSize { get; set; }

        [global::System.Runtime.InteropServices.DispId(236)]
        int FontHeight { get; set; }

        /// <summary>
        /// Colors are exchanged as uint with no conversion, so the caller must use the integer
        /// encoding the COM object expects.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(237)]
        uint FontColor { get; set; }

        [global::System.Runtime.InteropServices.DispId(238)]
        bool FontBold { get; set; }

        [global::System.Runtime.InteropServices.DispId(239)]
        bool FontItalic { get; set; }

        [global::System.Runtime.InteropServices.DispId(240)]
        bool FontUnderLine { get; set; }

        [global::System.Runtime.InteropServices.DispId(241)]
        bool FontStrikeOut { get; set; }

        /// <summary>
        /// Also a raw uint, like FontColor and the four edge colors.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(242)]
        uint BackColor { get; set; }

        [global::System.Runtime.InteropServices.DispId(243)]
        global::JQGridViewControl.TxCellBGStyle BackStyle { get; set; }

        /// <summary>
        /// Edge styles and colors are set per side, left, top, right and bottom, with DispIds 246
        /// to 253.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(246)]
        global::JQGridViewControl.TxCellEdgeStyle LEdgeStyle { get; set; }

        [global::System.Runtime.InteropServices.DispId(247)]
        global::JQGridViewControl.TxCellEdgeStyle TEdgeStyle { get; set; }

        [global::System.Runtime.InteropServices.DispId(248)]
        global::JQGridViewControl.TxCellEdgeStyle REdgeStyle { get; set; }

        [global::System.Runtime.InteropServices.DispId(249)]
        global::JQGridViewControl.TxCellEdgeStyle BEdgeStyle { get; set; }

        [global::System.Runtime.InteropServices.DispId(250)]
        uint LEdgeColor { get; set; }

        [global::System.Runtime.InteropServices.DispId(251)]
        uint TEdgeColor { get; set; }

        [global::System.Runtime.InteropServices.DispId(252)]
        uint REdgeColor { get; set; }

        [global::System.Runtime.InteropServices.DispId(253)]
        uint BEdgeColor { get; set; }


        /// <summary>
        /// Takes absolute column and row numbers. OffsetCoordinate below takes relative offsets
        /// instead.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(244)]
        void SetToCell([global::System.Runtime.InteropServices.In()] int ColNum, [global::System.Runtime.InteropServices.In()] int RowNum);


        /// <summary>
        /// Both offsets are passed as signed ints, so negative values can be sent.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(245)]
        void OffsetCoordinate([global::System.Runtime.InteropServices.In()] int ColOffset, [global::System.Runtime.InteropServices.In()] int RowOffset);


        /// <summary>
        /// The ConvertTo methods, DispIds 267 to 272, each return a differently typed cell
        /// interface marshaled as an interface pointer.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(267)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        global::JQGridViewControl.JQGridTextCell ConvertToText();


        [global::System.Runtime.InteropServices.DispId(268)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        global::JQGridViewControl.JQGridNumberCell ConvertToNumber();


        [global::System.Runtime.InteropServices.DispId(269)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        global::JQGridViewControl.JQGridCurrencyCell ConvertToCurrency();


        [global::System.Runtime.InteropServices.DispId(270)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        global::JQGridViewControl.JQGridGraphicCell ConvertToGraphic();


        [global::System.Runtime.InteropServices.DispId(271)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        global::JQGridViewControl.JQGridHotLinkCell ConvertToHotLink();


        [global::System.Runtime.InteropServices.DispId(272)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        global::JQGridViewControl.JQControlCell ConvertToControlCell();
    }

    /// <summary>
    /// Range interface that reuses the single-cell DispIds 201 to 206 for its methods, so the same
    /// dispatch numbers reach the range variants.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("41D02B49-86B4-42F0-92AC-00465239BE3C")]
    [global::System.Runtime.InteropServices.TypeLibType(((System.Int16)(4160)))]
    [global::System.Runtime.InteropServices.ComImport()]
    public interface IJQGridCells
    {

        /// <summary>
        /// The same DispId as IJQGridCell.Clear, 201, but it is called through this interface's own
        /// vtable.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(201)]
        void Clear();


        [global::System.Runtime.InteropServices.DispId(202)]
        void BeginUpdate();


        [global::System.Runtime.InteropServices.DispId(203)]
        void EndUpdate();


        [global::System.Runtime.InteropServices.DispId(204)]
        void CancelUpdate();


        /// <summary>
        /// The same ref In/Out font exchange as on the single cell.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(205)]
        void GetFont([global::System.Runtime.InteropServices.In()][global::System.Runtime.InteropServices.Out()][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)][global::System.Runtime.InteropServices.ComAliasName("stdole.IFontDisp")] ref stdole.IFontDisp AFont);


        [global::System.Runtime.InteropServices.DispId(206)]
        void ApplyFont([global::System.Runtime.InteropServices.In()][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)][global::System.Runtime.InteropServices.ComAliasName("stdole.IFontDisp")] stdole.IFontDisp AFont);

        /// <summary>
        /// Writable state of every cell of the range, under the single cell's DispId (220).
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(220)]
        bool CanWrite { get; set; }

        /// <summary>
        /// Grey heading look of every cell of the range, under the single cell's DispId (229).
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(229)]
        bool SilverHead { get; set; }
    }
}
