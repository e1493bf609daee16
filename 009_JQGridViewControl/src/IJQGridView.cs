/*
 * Declares the grid's settable and read-only properties for COM, each bound to the control by the
 * id in its DispId attribute. They cover appearance (bevels, borders, gradients, colours), column
 * and row counts, scroll and cell position, and runtime state. Get-only members have no setter, so
 * assigning them is a compile error. Per-column visibility is an indexed property written as a
 * get_/set_ method pair.
 */
namespace JQGridViewControl
{
    /// <summary>
    /// The properties of the grid's default interface, with the DispIds that AxJQGridView gives
    /// them; the methods (and the Font accessors) are in Interop.JQGridViewControl.IJQGridViewMethods.cs. Colors
    /// cross as OLE_COLOR values, the fill picture as a stdole interface.
    /// </summary>
    public partial interface IJQGridView
    {
        /// <summary>
        /// The ids mix hexadecimal and decimal literals that form one run. For example, 0xc9 is
        /// 201, and the decimal 210 on FillPicture sits exactly between 0xd1 and 0xd3.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xc9)]
        TxBevelCut BevelInner { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xca)]
        TxBevelCut BevelOuter { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xcb)]
        TxBevelKind BevelKind { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xcc)]
        bool Ctl3D { get; set; }

        /// <summary>
        /// A negative DispId lies in the range COM reserves for standard properties, so Color and
        /// Enabled carry such ids instead of one from the control's own run.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-501)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint Color { get; set; }

        /// <summary>
        /// DragCursor is the only 16-bit short here, so values outside -32768 to 32767 cannot be
        /// passed.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xcd)]
        short DragCursor { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xce)]
        TxDragMode DragMode { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(-514)]
        bool Enabled { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xcf)]
        bool ParentColor { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xd0)]
        TxBorderStyle BorderStyle { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xd1)]
        TxScrollStyle ScrollBars { get; set; }

        /// <summary>
        /// FillPicture is the only member typed as a stdole interface, and assigning null passes a
        /// null interface pointer to the control.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(210)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IPictureDisp")]
        stdole.IPictureDisp FillPicture { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xd3)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint GradientColor1 { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xd4)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint GradientColor2 { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xd5)]
        bool GradientHorz { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xd6)]
        bool GradientHalf { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xd7)]
        bool Transparent { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xd8)]
        int ColCount { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xd9)]
        int RowCount { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xda)]
        int HeadColCount { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xdb)]
        int TailColCount { get; set; }

        /// <summary>
        /// 220 is 0xdc, so HeadRowCount keeps its place between TailColCount (0xdb) and
        /// TailRowCount (0xdd).
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(220)]
        int HeadRowCount { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xdd)]
        int TailRowCount { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xde)]
        TxCellEdgeStyle HorzBorder { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xdf)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint HorzBorderColor { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xe0)]
        TxCellEdgeStyle HorzEdge { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xe1)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint HorzEdgeColor { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xe2)]
        TxCellEdgeStyle VertBorder { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xe3)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint VertBorderColor { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xe4)]
        TxCellEdgeStyle VertEdge { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xe5)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint VertEdgeColor { get; set; }

        /// <summary>
        /// 230 is 0xe6, which continues the run after VertEdgeColor at 0xe5.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(230)]
        int HorzOffset { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xe7)]
        int VertOffset { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xe8)]
        bool HorzCenter { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xe9)]
        bool VertCenter { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xea)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint ActiveColor { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xeb)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint InactiveColor { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xec)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint SelectionColor { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xed)]
        bool ZebraicRows { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xee)]
        bool ActualView { get; set; }

        /// <summary>
        /// ShowProportion is the only float here and crosses as a four-byte real.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xef)]
        float ShowProportion { get; set; }

        /// <summary>
        /// 240 is 0xf0, and the next id, on LeftCol, is 0xf7.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(240)]
        TxNextDirection NextDirection { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xf7)]
        int LeftCol { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xf8)]
        int TopRow { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xfd)]
        bool Editing { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0xfe)]
        TxSplitViewMode SplitViewMode { get; set; }

        /// <summary>
        /// CurCol and CurRow can be set as well as read, unlike LastHitCol and LastHitRow below,
        /// which have only getters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x11a)]
        int CurCol { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0x11b)]
        int CurRow { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0x11c)]
        int LastHitCol { get; }

        [System.Runtime.InteropServices.DispIdAttribute(0x11d)]
        int LastHitRow { get; }

        [System.Runtime.InteropServices.DispIdAttribute(0x11f)]
        TxGridActState GridState { get; }

        /// <summary>
        /// 300 is 0x12c, which falls between AlignDisabled (0x12b) and Visible (0x132), although
        /// the declarations here are not in id order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(300)]
        int VisibleDockClientCount { get; }

        [System.Runtime.InteropServices.DispIdAttribute(0x132)]
        bool Visible { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0x13d)]
        int ActOptions { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0x152)]
        bool TraceState { get; set; }

        /// <summary>
        /// AutoHeadLock (0x11e) follows TraceState (0x152), and DoubleBuffered (0x12a) comes after
        /// both, so the ids are not ascending. Each id must stay with its own property whatever
        /// position the property takes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x11e)]
        bool AutoHeadLock { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0x12a)]
        bool DoubleBuffered { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(0x12b)]
        bool AlignDisabled { get; }

        /// <summary>
        /// GridData gives read-only access to the JQGridData object. It has no setter, so the data
        /// object cannot be replaced through this property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x134)]
        JQGridData GridData { get; }

        /// <summary>
        /// SelfObject is typed as the JQGridView coclass interface rather than IJQGridView, and it
        /// is get-only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x150)]
        JQGridView SelfObject { get; }

        /// <summary>
        /// Unlike GridData and SelfObject, CbkDataObject can be assigned, so a caller can hand a
        /// TCallBackDataObject to the control.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x159)]
        TCallBackDataObject CbkDataObject { get; set; }

        /// <summary>
        /// C# cannot declare a named indexed property, so ColVisible appears as get_ and set_
        /// methods that share DispId 320 (0x140). Through IDispatch they form one property, read
        /// with DISPATCH_PROPERTYGET and written with DISPATCH_PROPERTYPUT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(320)]
        bool get_ColVisible([System.Runtime.InteropServices.In()] int Index);

        /// <summary>
        /// set_ColVisible(3, false) sends 3 as Index and false as Value, so the new value comes
        /// last, as it does in every property put.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(320)]
        void set_ColVisible([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] bool Value);
    }
}
