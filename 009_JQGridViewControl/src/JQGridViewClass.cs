/*
 * Declares the managed face of a COM grid control's properties: every accessor is extern and
 * marked InternalCall, so no IL body runs and the runtime hands each get or set straight to the
 * underlying COM object. DispIdAttribute gives each member the dispatch ID that late-bound
 * IDispatch callers use, so the number, not the name or the order of declaration, ties a member to
 * the control. Values cross as int, short, float, bool, uint for OLE_COLOR, and enum or COM
 * interface types. A member with only a getter is read-only from managed code, and the one indexed
 * property is split into get_ and set_ methods that share DispId 320.
 */
namespace JQGridViewControl
{
    /// <summary>
    /// The properties of IJQGridView on the ComImport class; like the methods in
    /// Interop.JQGridViewControl.dll.cs they have no managed body.
    /// </summary>
    public partial class JQGridViewClass
    {
        /// <summary>
        /// Starts an unbroken run of DispIds that rises by one from 0xc9 (201) to 0xf0 (240), forty
        /// members in all. Each number must match the member the COM object exposes, because a
        /// changed or reused ID sends the call to a different dispatch slot of the control,
        /// whatever the C# name says.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xc9)]
        public virtual extern TxBevelCut BevelInner { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// BevelOuter takes the next ID, 0xca, and shares the TxBevelCut type with BevelInner, so
        /// the same enum values are valid for either property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xca)]
        public virtual extern TxBevelCut BevelOuter { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// BevelKind, at 0xcb, uses its own enum, TxBevelKind, and not TxBevelCut.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xcb)]
        public virtual extern TxBevelKind BevelKind { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// Under the interop marshaler's default for COM interfaces, a bool crosses as
        /// VARIANT_BOOL, so true travels as -1 and false as 0, not as a one-byte C# bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xcc)]
        public virtual extern bool Ctl3D { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// The negative DispId falls in the range OLE reserves for stock properties, so Color sits
        /// outside the 0xc9 run. The uint is read as an OLE_COLOR: the low three bytes hold red,
        /// green and blue, starting at the least significant end, so 0x000000FF is pure red and
        /// 0x0000FF00 pure green. A value with the high bit set, such as 0x80000005, names a system
        /// color by index and not an RGB triple.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-501)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint Color { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// DragCursor is a 16-bit short, so only values from -32768 to 32767 can be passed. An int
        /// cast to short outside an unchecked context that overflows wraps, for example 40000
        /// becomes -25536.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xcd)]
        public virtual extern short DragCursor { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// DragMode continues the run at 0xce, between DragCursor at 0xcd and ParentColor at 0xcf.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xce)]
        public virtual extern TxDragMode DragMode { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// Like Color, Enabled takes a negative DispId from the reserved stock range, so the next
        /// custom ID, 0xcf, follows straight on from DragMode at 0xce.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-514)]
        public virtual extern bool Enabled { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// ParentColor is a plain bool at 0xcf. This declaration links it to the Color property
        /// only by name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xcf)]
        public virtual extern bool ParentColor { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// BorderStyle at 0xd0 is typed TxBorderStyle, which is separate from the TxCellEdgeStyle
        /// used by the cell border properties further down.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd0)]
        public virtual extern TxBorderStyle BorderStyle { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// ScrollBars takes 0xd1, and the next ID is written in decimal.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd1)]
        public virtual extern TxScrollStyle ScrollBars { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// 210 is 0xd2, so the run is unbroken even though this ID is written in decimal.
        /// FillPicture is typed as the stdole IPictureDisp COM interface, so the getter returns a
        /// runtime callable wrapper and not a value type as the neighbouring properties do.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(210)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IPictureDisp")]
        public virtual extern stdole.IPictureDisp FillPicture { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// GradientColor1 uses the same OLE_COLOR encoding as Color and holds ID 0xd3.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd3)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint GradientColor1 { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// GradientColor2 holds 0xd4, next to GradientColor1. The two colours are separate
        /// properties and are set one at a time.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd4)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint GradientColor2 { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// GradientHorz, at 0xd5, is a bool and carries no colour data of its own.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd5)]
        public virtual extern bool GradientHorz { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// GradientHalf is at 0xd6.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd6)]
        public virtual extern bool GradientHalf { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// Transparent, at 0xd7, is the last member before the count properties begin at 0xd8.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd7)]
        public virtual extern bool Transparent { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// With no managed body there is no range check here. A negative or very large int reaches
        /// the COM object unchanged, and any rejection comes back as a COM error from the control.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd8)]
        public virtual extern int ColCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// RowCount, at 0xd9, follows ColCount. Both are 32-bit signed ints.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd9)]
        public virtual extern int RowCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// HeadColCount and TailColCount take 0xda and 0xdb. These declarations state no relation
        /// between them and ColCount.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xda)]
        public virtual extern int HeadColCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// TailColCount is at 0xdb, just before the ID that is written in decimal.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xdb)]
        public virtual extern int TailColCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// 220 is 0xdc, so HeadRowCount continues the hex run directly after TailColCount.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(220)]
        public virtual extern int HeadRowCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// TailRowCount closes the four head and tail counts at 0xdd.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xdd)]
        public virtual extern int TailRowCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// From 0xde to 0xe5 the IDs alternate between a TxCellEdgeStyle and its OLE_COLOR:
        /// HorzBorder and HorzBorderColor, HorzEdge and HorzEdgeColor, then the same two pairs for
        /// Vert.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xde)]
        public virtual extern TxCellEdgeStyle HorzBorder { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// HorzBorderColor, at 0xdf, follows its style property HorzBorder at 0xde and uses the
        /// OLE_COLOR encoding described at Color.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xdf)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint HorzBorderColor { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// HorzEdge is at 0xe0 and has the same TxCellEdgeStyle type as HorzBorder.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xe0)]
        public virtual extern TxCellEdgeStyle HorzEdge { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// HorzEdgeColor, at 0xe1, completes the horizontal pairs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xe1)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint HorzEdgeColor { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// VertBorder, at 0xe2, begins the vertical pairs, which mirror the horizontal ones in
        /// order and type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xe2)]
        public virtual extern TxCellEdgeStyle VertBorder { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// VertBorderColor is at 0xe3.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xe3)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint VertBorderColor { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// VertEdge is at 0xe4.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xe4)]
        public virtual extern TxCellEdgeStyle VertEdge { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// VertEdgeColor, at 0xe5, ends the alternating style and colour block.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xe5)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint VertEdgeColor { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// 230 is 0xe6, again written in decimal inside the hex run. HorzOffset and VertOffset are
        /// signed ints, so negative values can be passed.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(230)]
        public virtual extern int HorzOffset { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// VertOffset is at 0xe7, next to HorzOffset.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xe7)]
        public virtual extern int VertOffset { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// HorzCenter and VertCenter are bools at 0xe8 and 0xe9 and are separate from the offset
        /// ints above them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xe8)]
        public virtual extern bool HorzCenter { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// VertCenter is at 0xe9.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xe9)]
        public virtual extern bool VertCenter { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// ActiveColor, InactiveColor and SelectionColor take 0xea, 0xeb and 0xec, and all use the
        /// OLE_COLOR encoding.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xea)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint ActiveColor { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// InactiveColor is at 0xeb.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xeb)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint InactiveColor { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// SelectionColor is at 0xec.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xec)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        public virtual extern uint SelectionColor { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// ZebraicRows is a bool at 0xed.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xed)]
        public virtual extern bool ZebraicRows { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// ActualView is at 0xee.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xee)]
        public virtual extern bool ActualView { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// ShowProportion is the only float here. It crosses as a 4-byte single-precision value, so
        /// a double such as 0.1 is rounded to the nearest float when it is assigned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xef)]
        public virtual extern float ShowProportion { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// 240 is 0xf0, the last ID of the unbroken run that began at 0xc9 with BevelInner.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(240)]
        public virtual extern TxNextDirection NextDirection { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// The numbering jumps from 0xf0 to 0xf7, so the IDs are not dense and a member's ID cannot
        /// be worked out from the IDs of its neighbours.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xf7)]
        public virtual extern int LeftCol { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// TopRow is at 0xf8, next to LeftCol. Both are signed ints with getters and setters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xf8)]
        public virtual extern int TopRow { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// The IDs skip again, to 0xfd. Editing can be both read and assigned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xfd)]
        public virtual extern bool Editing { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// SplitViewMode is at 0xfe.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xfe)]
        public virtual extern TxSplitViewMode SplitViewMode { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// CurCol and CurRow jump to 0x11a and 0x11b and, unlike the last-hit pair that follows,
        /// can be assigned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x11a)]
        public virtual extern int CurCol { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// CurRow is at 0x11b.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x11b)]
        public virtual extern int CurRow { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// LastHitCol has only a getter, so assigning it from managed code does not compile and its
        /// value can only come from the COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x11c)]
        public virtual extern int LastHitCol { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// LastHitRow is read-only like LastHitCol and is at 0x11d.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x11d)]
        public virtual extern int LastHitRow { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// GridState is read-only at 0x11f. AutoHeadLock, declared further down, fills 0x11e
        /// between this and LastHitRow, which shows that the order of declaration does not follow
        /// the order of IDs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x11f)]
        public virtual extern TxGridActState GridState { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// 300 is 0x12c, one above AlignDisabled at 0x12b, which is declared later. The count is
        /// read-only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(300)]
        public virtual extern int VisibleDockClientCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// Visible is at 0x132 and can be both read and assigned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x132)]
        public virtual extern bool Visible { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// ActOptions is a plain int at 0x13d, not an enum, so no compile-time check limits which
        /// values can be assigned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x13d)]
        public virtual extern int ActOptions { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// TraceState has the highest ID among the plain properties, 0x152.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x152)]
        public virtual extern bool TraceState { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// AutoHeadLock's 0x11e sits in the 0x11a to 0x11f block with CurCol and GridState, though
        /// it is declared here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x11e)]
        public virtual extern bool AutoHeadLock { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// DoubleBuffered is at 0x12a, and AlignDisabled and VisibleDockClientCount follow it at
        /// 0x12b and 0x12c.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x12a)]
        public virtual extern bool DoubleBuffered { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// AlignDisabled has only a getter, so managed code can read it but not set it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x12b)]
        public virtual extern bool AlignDisabled { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// GridData is read-only and returns a JQGridData object, so callers cannot replace that
        /// object through this property. They only get a reference to it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x134)]
        public virtual extern JQGridData GridData { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// SelfObject is read-only at 0x150 and returns the control typed as JQGridView.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x150)]
        public virtual extern JQGridView SelfObject { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// CbkDataObject, at 0x159, has both a getter and a setter, so unlike GridData the object
        /// it holds can be replaced through this property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x159)]
        public virtual extern TCallBackDataObject CbkDataObject { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// C# cannot declare a named property with an argument, so the indexed ColVisible(Index)
        /// appears as a get_ and set_ method pair. Both carry DispId 320 (0x140), and IDispatch
        /// tells the read from the write by the property-get or property-put invoke flag, not by
        /// the ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(320)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool get_ColVisible([System.Runtime.InteropServices.In()] int Index);

        /// <summary>
        /// The new value comes after Index, which matches the COM rule that a property put passes
        /// its value as the last argument. Calling set_ColVisible(2, false) and get_ColVisible(2)
        /// reach the same dispatch ID with the same index.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(320)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_ColVisible([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] bool Value);
    }
}
