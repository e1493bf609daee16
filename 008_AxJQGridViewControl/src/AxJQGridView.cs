/*
 * Wraps a COM grid control so a Windows Forms form can host it, by deriving from AxHost and
 * forwarding each property, method and event to the COM object. AxHost first calls
 * CreateInstanceCore to build the object, and AttachInterfaces then casts it to IJQGridView and
 * stores it in ocx. CreateSink hooks an AxJQGridViewEventMulticaster to the object's
 * IJQGridViewEvents connection point. When the COM object fires, the multicaster calls the
 * internal RaiseOn* methods, which raise the public .NET events. Nearly every wrapper checks ocx
 * and throws InvalidActiveXStateException while it is null; Font and Enabled fall back to the base
 * Control values instead. DetachSink breaks the event connection through the cookie that
 * CreateSink saved.
 */
namespace AxJQGridViewControl
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using JQGridViewControl;

    [AxHost.ClsidAttribute("{7ca5368e-34d7-4d3e-b6e4-55c33a6dbddb}"), DesignTimeVisible(true)]
    public partial class AxJQGridView : AxHost
    {
        /// <summary>
        /// Typed handle on the created COM object, and the one piece of state every wrapper reads.
        /// It stays null until AttachInterfaces succeeds, and it also stays null when that cast
        /// fails. While it is null, all wrappers except Font and Enabled throw instead of returning
        /// a default.
        /// </summary>
        private IJQGridView ocx;
        /// <summary>
        /// Receives the COM events once CreateSink has connected it. It is built with a reference
        /// to this control so that it can call the internal RaiseOn* methods. Each CreateSink call
        /// replaces it with a new instance, even when the connection step that follows then fails.
        /// </summary>
        private AxJQGridViewEventMulticaster eventMulticaster;
        /// <summary>
        /// Handle for the event connection made in CreateSink, which DetachSink uses to disconnect.
        /// It keeps its earlier value, null at first, when the ConnectionPointCookie constructor
        /// throws, because the assignment never takes place.
        /// </summary>
        private ConnectionPointCookie cookie;

        /// <summary>
        /// The class id string passed to AxHost must be the same id as in the ClsidAttribute on the
        /// class. AxHost turns this string into the Guid that it later passes to
        /// CreateInstanceCore, so both places must change together.
        /// </summary>
        public AxJQGridView() :
            base("7ca5368e-34d7-4d3e-b6e4-55c33a6dbddb")
        {
        }

        /// <summary>
        /// Passes the enum value through unchanged in both directions, and no copy is kept on the
        /// managed side. Reading or writing before the COM object is attached therefore throws,
        /// because there is no value to fall back on. Hidden serialization means the designer
        /// writes no code for this property.
        /// </summary>
        [DispId(0xc9), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxBevelCut BevelInner
        {
            get
            {
                // PropertyGet tells the exception that a read failed, and the setter below passes
                // PropertySet for a write. The same pair of checks guards every forwarded property
                // in this class.
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BevelInner", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.BevelInner;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BevelInner", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // The value goes to the COM object as it is, so this wrapper checks no range or
                // enum membership. Any such check is up to the control.
                this.ocx.BevelInner = value;
            }
        }

        /// <summary>
        /// Enum value forwarded unchanged, with the same attach check as BevelInner. The two bevel
        /// properties are independent calls on the COM object, so setting one never changes the
        /// other here.
        /// </summary>
        [DispId(0xca), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxBevelCut BevelOuter
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BevelOuter", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.BevelOuter;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BevelOuter", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.BevelOuter = value;
            }
        }

        /// <summary>
        /// Enum forwarded both ways without conversion. If the COM object is not yet attached, the
        /// getter and the setter both throw InvalidActiveXStateException.
        /// </summary>
        [DispId(0xcb), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxBevelKind BevelKind
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BevelKind", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.BevelKind;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BevelKind", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.BevelKind = value;
            }
        }

        /// <summary>
        /// Plain bool forwarded to the COM object. Unlike Enabled, it has no managed fallback, so
        /// reading it before attachment throws.
        /// </summary>
        [DispId(0xcc), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Ctl3D
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Ctl3D", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Ctl3D;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Ctl3D", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Ctl3D = value;
            }
        }

        /// <summary>
        /// Bridges the managed Font and the COM IFontDisp. Unlike most properties here, it never
        /// throws for a missing COM object: the getter falls back to base.Font, and the setter
        /// always updates base.Font.
        /// </summary>
        [DispId(-512), ComAliasName("stdole.IFontDisp"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(true)]
        public override System.Drawing.Font Font
        {
            get
            {
                // Both conditions must hold before the COM object is asked: it is attached, and
                // AxHost's PropsValid check passes. Otherwise the getter returns the managed font
                // that the setter last stored.
                if ((this.ocx != null) && base.PropsValid())
                {
                    // get_Font is the COM property-get form. GetFontFromIFont builds a
                    // System.Drawing.Font from the returned IFontDisp, so each read creates the
                    // managed font object through that conversion.
                    return AxHost.GetFontFromIFont(this.ocx.get_Font());
                }
                return base.Font;
            }
            set
            {
                // The conversion runs before any assignment. If GetIFontFromFont throws, neither
                // base.Font nor the COM font changes.
                stdole.IFontDisp fontDisp = (stdole.IFontDisp) AxHost.GetIFontFromFont(value);
                // base.Font is set even when no COM object is attached. That keeps the value the
                // getter falls back on in line with the last value set.
                base.Font = value;
                if (this.ocx != null)
                {
                    // let_Font is the COM property-put form and takes the IFontDisp built above.
                    // It is skipped while ocx is null, and no code here replays a font stored
                    // before attachment.
                    this.ocx.let_Font(fontDisp);
                }
            }
        }

        /// <summary>
        /// The COM side holds a 32-bit OLE color, as ComAliasName notes, and the value is converted
        /// in both directions. For example, Color.FromArgb(0x12, 0x34, 0x56) becomes 0x00563412
        /// with red in the low byte and the alpha channel dropped. A system color such as
        /// SystemColors.Window becomes a value with the high bit set and the system color index in
        /// the low bits.
        /// </summary>
        [DispId(-501), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color Color
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Color", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // GetColorFromOleColor reverses the conversion. Because alpha is lost on the way
                // in, a color set with partial transparency reads back as fully opaque.
                return AxHost.GetColorFromOleColor(this.ocx.Color);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Color", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // The conversion runs only after the attach check, so a missing COM object throws
                // before any color is converted.
                this.ocx.Color = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// A 16-bit value forwarded unchanged. The short type on the wrapper matches the COM
        /// signature, so callers must cast larger integers themselves.
        /// </summary>
        [DispId(0xcd), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short DragCursor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DragCursor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DragCursor;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DragCursor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DragCursor = value;
            }
        }

        /// <summary>
        /// Enum forwarded unchanged with the usual attach check. It is a separate property from any
        /// drag setting on the managed Control.
        /// </summary>
        [DispId(0xce), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxDragMode DragMode
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DragMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DragMode;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DragMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DragMode = value;
            }
        }

        /// <summary>
        /// Like Font, this property never throws for a missing COM object. It overrides
        /// Control.Enabled so that the host window and the COM object are both updated.
        /// </summary>
        [DispId(-514), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(true)]
        public override bool Enabled
        {
            get
            {
                // The COM object's value wins whenever it is attached and PropsValid passes.
                // Otherwise the managed Enabled value is returned.
                if ((this.ocx != null) && base.PropsValid())
                {
                    return this.ocx.Enabled;
                }
                return base.Enabled;
            }
            set
            {
                // base.Enabled is set before the COM call, so the managed window state changes
                // even while no COM object exists. The getter's fallback then reflects the new
                // value.
                base.Enabled = value;
                if (this.ocx != null)
                {
                    // Skipped while ocx is null. The COM object only picks up later calls, not a
                    // value that was set before it was attached.
                    this.ocx.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Bool forwarded with the usual attach check. Reading or writing it does not touch the
        /// Color property on the managed side.
        /// </summary>
        [DispId(0xcf), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ParentColor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ParentColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ParentColor;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ParentColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ParentColor = value;
            }
        }

        /// <summary>
        /// Enum forwarded unchanged. It is the COM object's own border setting, and Control itself
        /// has no BorderStyle property that this could hide.
        /// </summary>
        [DispId(0xd0), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxBorderStyle BorderStyle
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BorderStyle", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.BorderStyle;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BorderStyle", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.BorderStyle = value;
            }
        }

        /// <summary>
        /// Enum forwarded unchanged with the usual attach check. Both directions throw
        /// InvalidActiveXStateException before attachment.
        /// </summary>
        [DispId(0xd1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxScrollStyle ScrollBars
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ScrollBars", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ScrollBars;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ScrollBars", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ScrollBars = value;
            }
        }

        /// <summary>
        /// Converts between a managed Image and the COM IPictureDisp, as ComAliasName records. The
        /// getter wraps the COM picture through GetPictureFromIPicture, so each read produces its
        /// Image through that conversion.
        /// </summary>
        [DispId(210), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("stdole.IPictureDisp")]
        public virtual System.Drawing.Image FillPicture
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("FillPicture", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetPictureFromIPicture(this.ocx.FillPicture);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("FillPicture", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // GetIPictureFromPicture returns a general object, which is cast to IPictureDisp
                // because the COM property takes that dispatch form. The cast happens before the
                // call to the COM object.
                this.ocx.FillPicture = (stdole.IPictureDisp) AxHost.GetIPictureFromPicture(value);
            }
        }

        /// <summary>
        /// Same OLE color conversion as Color: Color.FromArgb(0x12, 0x34, 0x56) is sent as
        /// 0x00563412. Alpha is dropped on the way in, so reads come back opaque.
        /// </summary>
        [DispId(0xd3), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color GradientColor1
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GradientColor1", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetColorFromOleColor(this.ocx.GradientColor1);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GradientColor1", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.GradientColor1 = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Converted like GradientColor1 and stored separately on the COM object. Setting one of
        /// the two gradient colors leaves the other as it was.
        /// </summary>
        [DispId(0xd4), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color GradientColor2
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GradientColor2", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetColorFromOleColor(this.ocx.GradientColor2);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GradientColor2", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.GradientColor2 = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Bool forwarded without conversion, with the usual attach check on both the read and the
        /// write.
        /// </summary>
        [DispId(0xd5), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool GradientHorz
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GradientHorz", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GradientHorz;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GradientHorz", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.GradientHorz = value;
            }
        }

        /// <summary>
        /// Bool forwarded unchanged. The wrapper keeps no relation between this value and the
        /// gradient colors or GradientHorz.
        /// </summary>
        [DispId(0xd6), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool GradientHalf
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GradientHalf", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GradientHalf;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GradientHalf", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.GradientHalf = value;
            }
        }

        /// <summary>
        /// Bool forwarded to the COM object's own Transparent value. It is not the managed
        /// Control's transparency support, which stays untouched.
        /// </summary>
        [DispId(0xd7), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Transparent
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Transparent", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Transparent;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Transparent", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Transparent = value;
            }
        }

        /// <summary>
        /// Integer count forwarded unchanged. This wrapper checks no sign or upper bound, so
        /// whether a negative or zero count is rejected depends on the COM object.
        /// </summary>
        [DispId(0xd8), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ColCount
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ColCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ColCount;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ColCount", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ColCount = value;
            }
        }

        /// <summary>
        /// Forwarded like ColCount, with no range check on this side. The value set is passed
        /// exactly as given.
        /// </summary>
        [DispId(0xd9), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int RowCount
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("RowCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.RowCount;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("RowCount", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.RowCount = value;
            }
        }

        /// <summary>
        /// Integer forwarded unchanged. The wrapper does not compare it with ColCount, so any limit
        /// between the two is enforced only by the COM object.
        /// </summary>
        [DispId(0xda), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int HeadColCount
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HeadColCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HeadColCount;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HeadColCount", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HeadColCount = value;
            }
        }

        /// <summary>
        /// Forwarded like HeadColCount with no cross-check on this side. Reading before attachment
        /// throws.
        /// </summary>
        [DispId(0xdb), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TailColCount
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TailColCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TailColCount;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TailColCount", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TailColCount = value;
            }
        }

        /// <summary>
        /// Integer forwarded unchanged. No check here ties it to RowCount or TailRowCount.
        /// </summary>
        [DispId(220), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int HeadRowCount
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HeadRowCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HeadRowCount;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HeadRowCount", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HeadRowCount = value;
            }
        }

        /// <summary>
        /// Forwarded like HeadRowCount, with the usual attach check on both accessors.
        /// </summary>
        [DispId(0xdd), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TailRowCount
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TailRowCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TailRowCount;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TailRowCount", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TailRowCount = value;
            }
        }

        /// <summary>
        /// Enum forwarded unchanged. It pairs by name with HorzBorderColor, but the two are
        /// separate calls, and setting one never sets the other.
        /// </summary>
        [DispId(0xde), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxCellEdgeStyle HorzBorder
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzBorder", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HorzBorder;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzBorder", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HorzBorder = value;
            }
        }

        /// <summary>
        /// OLE color conversion as for Color; for example, pure blue, Color.FromArgb(0, 0, 255), is
        /// sent as 0x00FF0000. Alpha is not kept.
        /// </summary>
        [DispId(0xdf), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color HorzBorderColor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzBorderColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetColorFromOleColor(this.ocx.HorzBorderColor);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzBorderColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HorzBorderColor = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Enum forwarded unchanged with the usual attach check.
        /// </summary>
        [DispId(0xe0), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxCellEdgeStyle HorzEdge
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzEdge", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HorzEdge;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzEdge", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HorzEdge = value;
            }
        }

        /// <summary>
        /// Same OLE color conversion as the other color properties, done in both directions on each
        /// access.
        /// </summary>
        [DispId(0xe1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color HorzEdgeColor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzEdgeColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetColorFromOleColor(this.ocx.HorzEdgeColor);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzEdgeColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HorzEdgeColor = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Enum forwarded unchanged. It is independent of HorzBorder as far as this wrapper is
        /// concerned.
        /// </summary>
        [DispId(0xe2), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxCellEdgeStyle VertBorder
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertBorder", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VertBorder;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertBorder", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VertBorder = value;
            }
        }

        /// <summary>
        /// Converted to and from OLE color like HorzBorderColor. Pure red, Color.FromArgb(255, 0,
        /// 0), travels as 0x000000FF.
        /// </summary>
        [DispId(0xe3), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color VertBorderColor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertBorderColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetColorFromOleColor(this.ocx.VertBorderColor);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertBorderColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VertBorderColor = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Enum forwarded unchanged with the usual attach check on read and write.
        /// </summary>
        [DispId(0xe4), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxCellEdgeStyle VertEdge
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertEdge", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VertEdge;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertEdge", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VertEdge = value;
            }
        }

        /// <summary>
        /// OLE color conversion in both directions. System colors keep their high-bit form rather
        /// than a fixed RGB value.
        /// </summary>
        [DispId(0xe5), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color VertEdgeColor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertEdgeColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetColorFromOleColor(this.ocx.VertEdgeColor);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertEdgeColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VertEdgeColor = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Integer forwarded unchanged, with no clamping here. Negative values reach the COM object
        /// as given.
        /// </summary>
        [DispId(230), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int HorzOffset
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzOffset", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HorzOffset;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzOffset", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HorzOffset = value;
            }
        }

        /// <summary>
        /// Forwarded like HorzOffset, with no range handling on this side.
        /// </summary>
        [DispId(0xe7), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VertOffset
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertOffset", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VertOffset;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertOffset", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VertOffset = value;
            }
        }

        /// <summary>
        /// Bool forwarded unchanged. The wrapper does not combine it with HorzOffset.
        /// </summary>
        [DispId(0xe8), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool HorzCenter
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzCenter", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HorzCenter;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HorzCenter", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HorzCenter = value;
            }
        }

        /// <summary>
        /// Bool forwarded unchanged, with the usual attach check.
        /// </summary>
        [DispId(0xe9), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool VertCenter
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertCenter", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VertCenter;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VertCenter", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VertCenter = value;
            }
        }

        /// <summary>
        /// Color converted to OLE form both ways; for example, Color.FromArgb(0x10, 0x20, 0x30) is
        /// sent as 0x00302010.
        /// </summary>
        [DispId(0xea), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color ActiveColor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ActiveColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetColorFromOleColor(this.ocx.ActiveColor);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ActiveColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ActiveColor = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Same conversion as ActiveColor and stored separately on the COM object.
        /// </summary>
        [DispId(0xeb), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color InactiveColor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("InactiveColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetColorFromOleColor(this.ocx.InactiveColor);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("InactiveColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.InactiveColor = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// OLE color conversion both ways. Reading it back gives an opaque Color even when a
        /// transparent one was set.
        /// </summary>
        [DispId(0xec), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color SelectionColor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SelectionColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return AxHost.GetColorFromOleColor(this.ocx.SelectionColor);
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SelectionColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.SelectionColor = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Bool forwarded unchanged, with the usual attach check.
        /// </summary>
        [DispId(0xed), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ZebraicRows
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ZebraicRows", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ZebraicRows;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ZebraicRows", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ZebraicRows = value;
            }
        }

        /// <summary>
        /// Bool forwarded unchanged. This wrapper links it to no other property, including
        /// ShowProportion.
        /// </summary>
        [DispId(0xee), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ActualView
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ActualView", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ActualView;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ActualView", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ActualView = value;
            }
        }

        /// <summary>
        /// A single-precision float forwarded as it is, so NaN, infinity, zero and negative values
        /// all reach the COM object unchecked.
        /// </summary>
        [DispId(0xef), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual float ShowProportion
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ShowProportion", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ShowProportion;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ShowProportion", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ShowProportion = value;
            }
        }

        /// <summary>
        /// Enum forwarded unchanged. The MoveNext and MovePrior methods further down are separate
        /// calls, and this wrapper passes them nothing from this value.
        /// </summary>
        [DispId(240), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TxNextDirection NextDirection
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("NextDirection", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.NextDirection;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("NextDirection", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.NextDirection = value;
            }
        }

        /// <summary>
        /// Browsable(false) hides it from the property grid, and hidden serialization keeps it out
        /// of designer code, so it is set only at run time. The integer is forwarded unchanged
        /// without a range check.
        /// </summary>
        [DispId(0xf7), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual int LeftCol
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LeftCol", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.LeftCol;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LeftCol", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.LeftCol = value;
            }
        }

        /// <summary>
        /// Run-time only like LeftCol, with the value forwarded as given.
        /// </summary>
        [DispId(0xf8), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual int TopRow
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TopRow", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TopRow;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TopRow", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TopRow = value;
            }
        }

        /// <summary>
        /// Hidden from the designer and forwarded unchanged. Writing it is a direct COM property
        /// put, separate from the ChangeEditView and SetEditData calls.
        /// </summary>
        [DispId(0xfd), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual bool Editing
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Editing", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Editing;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Editing", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Editing = value;
            }
        }

        /// <summary>
        /// Enum forwarded unchanged, and run-time only because of Browsable(false).
        /// </summary>
        [DispId(0xfe), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual TxSplitViewMode SplitViewMode
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SplitViewMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SplitViewMode;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SplitViewMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.SplitViewMode = value;
            }
        }

        /// <summary>
        /// Run-time only and forwarded unchanged. SetCurrent sets column and row in a single call,
        /// while this property and CurRow set them one at a time.
        /// </summary>
        [DispId(0x11a), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual int CurCol
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CurCol", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CurCol;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CurCol", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.CurCol = value;
            }
        }

        /// <summary>
        /// Forwarded like CurCol. Setting CurCol and CurRow in turn is two separate COM calls.
        /// </summary>
        [DispId(0x11b), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual int CurRow
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CurRow", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CurRow;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CurRow", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.CurRow = value;
            }
        }

        /// <summary>
        /// Read-only: there is no setter, so the value can only be read from the COM object.
        /// </summary>
        [DispId(0x11c), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual int LastHitCol
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LastHitCol", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.LastHitCol;
            }
        }

        /// <summary>
        /// Read-only counterpart of LastHitCol, with the same attach check.
        /// </summary>
        [DispId(0x11d), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual int LastHitRow
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LastHitRow", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.LastHitRow;
            }
        }

        /// <summary>
        /// Bool forwarded unchanged and run-time only. The LockHead method takes explicit counts,
        /// and this wrapper does not tie it to this flag.
        /// </summary>
        [Browsable(false), DispId(0x11e), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool AutoHeadLock
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("AutoHeadLock", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AutoHeadLock;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("AutoHeadLock", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AutoHeadLock = value;
            }
        }

        /// <summary>
        /// Read-only enum from the COM object, with no setter on this side.
        /// </summary>
        [DispId(0x11f), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual TxGridActState GridState
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GridState", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GridState;
            }
        }

        /// <summary>
        /// Reads and writes only the COM object's own value. The property shares its name with the
        /// managed Control.DoubleBuffered but leaves the host window's setting untouched.
        /// </summary>
        [Browsable(false), DispId(0x12a), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool DoubleBuffered
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DoubleBuffered", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DoubleBuffered;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DoubleBuffered", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DoubleBuffered = value;
            }
        }

        /// <summary>
        /// Read-only bool from the COM object. No setter exists here.
        /// </summary>
        [Browsable(false), DispId(0x12b), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool AlignDisabled
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("AlignDisabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AlignDisabled;
            }
        }

        /// <summary>
        /// Read-only integer from the COM object, passed back unchanged.
        /// </summary>
        [DispId(300), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VisibleDockClientCount
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VisibleDockClientCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VisibleDockClientCount;
            }
        }

        /// <summary>
        /// Named CtlVisible rather than Visible so that it does not hide Control.Visible, which
        /// governs the host window. This property reads and writes the COM object's own Visible
        /// value.
        /// </summary>
        [DispId(0x132), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool CtlVisible
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CtlVisible", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Visible;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CtlVisible", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Visible = value;
            }
        }

        /// <summary>
        /// Read-only, returning the COM data object itself. The get_CellData method below reaches
        /// into this same object.
        /// </summary>
        [Browsable(false), DispId(0x134), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual JQGridViewControl.JQGridData GridData
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GridData", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GridData;
            }
        }

        /// <summary>
        /// Integer forwarded unchanged. The wrapper does not decode or check it, so any bit meaning
        /// stays with the COM object.
        /// </summary>
        [DispId(0x13d), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ActOptions
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ActOptions", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ActOptions;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ActOptions", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ActOptions = value;
            }
        }

        /// <summary>
        /// Read-only, and returns the object typed as JQGridViewControl.JQGridView rather than this
        /// AxHost wrapper.
        /// </summary>
        [Browsable(false), DispId(0x150), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual JQGridViewControl.JQGridView SelfObject
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SelfObject", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SelfObject;
            }
        }

        /// <summary>
        /// Bool forwarded unchanged, with the usual attach check.
        /// </summary>
        [DispId(0x152), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool TraceState
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TraceState", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TraceState;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TraceState", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TraceState = value;
            }
        }

        /// <summary>
        /// The object reference is passed both ways as it is. Setting null sends null to the COM
        /// object, because this wrapper does not test the value.
        /// </summary>
        [Browsable(false), DispId(0x159), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual JQGridViewControl.TCallBackDataObject CbkDataObject
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CbkDataObject", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CbkDataObject;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CbkDataObject", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.CbkDataObject = value;
            }
        }

        /// <summary>
        /// Each public event is raised only through its matching internal RaiseOn* method below,
        /// which the event multicaster calls when the COM object fires. An event with no handlers
        /// is skipped without error.
        /// </summary>
        public event IJQGridViewEvents_OnConvertShowText4jsEventHandler OnConvertShowText4js;
        public event IJQGridViewEvents_OnGetCellEditor4jsEventHandler OnGetCellEditor4js;
        public event IJQGridViewEvents_OnExpandingNode4jsEventHandler OnExpandingNode4js;
        public event IJQGridViewEvents_BeforeDrawCellEventHandler BeforeDrawCell;
        public event IJQGridViewEvents_BeforeDataChange4jsEventHandler BeforeDataChange4js;
        /// <summary>
        /// Its delegate returns a string, so the value returned by a handler flows back through
        /// RaiseOnOnGetCellData to the caller.
        /// </summary>
        public event IJQGridViewEvents_OnGetCellDataEventHandler OnGetCellData;
        public event IJQGridViewEvents_OnSetCellDataEventHandler OnSetCellData;
        public event IJQGridViewEvents_BeforeCopyEventHandler BeforeCopy;
        public event IJQGridViewEvents_AfterCopyEventHandler AfterCopy;
        public event IJQGridViewEvents_BeforePasteEventHandler BeforePaste;
        public event IJQGridViewEvents_AfterPasteEventHandler AfterPaste;
        public event IJQGridViewEvents_BeforeClearEventHandler BeforeClear;
        public event IJQGridViewEvents_AfterClearEventHandler AfterClear;
        /// <summary>
        /// The events typed as plain EventHandler carry only EventArgs, with no event-specific
        /// data.
        /// </summary>
        public event EventHandler OnDblClick;
        public event IJQGridViewEvents_OnKeyPressEventHandler OnKeyPress;
        public event EventHandler OnResize;
        public event EventHandler OnColHeadChange;
        public event EventHandler OnColTailChange;
        public event EventHandler OnRowHeadChange;
        public event EventHandler OnRowTailChange;
        public event IJQGridViewEvents_OnEditorButtonClickEventHandler OnEditorButtonClick;
        public event IJQGridViewEvents_OnGetEditDataEventHandler OnGetEditData;
        public event IJQGridViewEvents_OnSetEditDataEventHandler OnSetEditData;
        public event IJQGridViewEvents_AfterColScrollEventHandler AfterColScroll;
        public event IJQGridViewEvents_BeforeColScrollEventHandler BeforeColScroll;
        public event IJQGridViewEvents_AfterRowScrollEventHandler AfterRowScroll;
        public event IJQGridViewEvents_BeforeRowScrollEventHandler BeforeRowScroll;
        public event IJQGridViewEvents_AfterSelectCellEventHandler AfterSelectCell;
        public event IJQGridViewEvents_BeforeSelectCellEventHandler BeforeSelectCell;
        public event IJQGridViewEvents_AfterSelectFieldEventHandler AfterSelectField;
        public event IJQGridViewEvents_BeforeSelectFieldEventHandler BeforeSelectField;
        public event IJQGridViewEvents_OnMouseUpEventHandler OnMouseUp;
        public event IJQGridViewEvents_OnMouseDownEventHandler OnMouseDown;
        public event IJQGridViewEvents_OnMouseMoveEventHandler OnMouseMove;
        public event IJQGridViewEvents_OnKeyUpEventHandler OnKeyUp;
        public event IJQGridViewEvents_OnKeyDownEventHandler OnKeyDown;
        public event IJQGridViewEvents_OnCellClickEventHandler OnCellClick;
        public event IJQGridViewEvents_BeforeDataChangeEventHandler BeforeDataChange;
        public event IJQGridViewEvents_AfterDataChangeEventHandler AfterDataChange;
        public event IJQGridViewEvents_AfterColDeleteEventHandler AfterColDelete;
        public event IJQGridViewEvents_AfterRowDeleteEventHandler AfterRowDelete;
        public event IJQGridViewEvents_AfterColInsertEventHandler AfterColInsert;
        public event IJQGridViewEvents_AfterRowInsertEventHandler AfterRowInsert;
        /// <summary>
        /// Its delegate returns an object, which RaiseOnOnGetCellEditor passes back, giving null
        /// when no handler is attached.
        /// </summary>
        public event IJQGridViewEvents_OnGetCellEditorEventHandler OnGetCellEditor;
        public event IJQGridViewEvents_OnConvertShowTextEventHandler OnConvertShowText;

        /// <summary>
        /// Passes the object argument through as it is, with no type check here. CallPrintPreview
        /// below is the form that takes no argument.
        /// </summary>
        public virtual void CallPrintPreviewEx(object templetData)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallPrintPreviewEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallPrintPreviewEx(templetData);
        }

        /// <summary>
        /// Same passing pattern as CallPrintPreviewEx, with the argument handed over untouched.
        /// </summary>
        public virtual void CallPrintEx(object templetData)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallPrintEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallPrintEx(templetData);
        }

        /// <summary>
        /// Returns the COM object's unsigned result unchanged. Note the parameter order top before
        /// left, the reverse of the left-first order the other coordinate methods in this class
        /// use.
        /// </summary>
        public virtual uint SetWebGridFromStartPos(string str, int top, int left)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetWebGridFromStartPos", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetWebGridFromStartPos(str, top, left);
        }

        /// <summary>
        /// One call covers both axes: the isCol flag is forwarded with index and visible.
        /// get_ColVisible and set_RowVisible further down are separate entry points on the COM
        /// object.
        /// </summary>
        public virtual void SetColRowVisible(bool isCol, int index, bool visible)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetColRowVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetColRowVisible(isCol, index, visible);
        }

        /// <summary>
        /// Takes the same flag and index pair as SetColRowVisible and returns the bool from the COM
        /// object.
        /// </summary>
        public virtual bool GetColRowState(bool isCol, int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetColRowState", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetColRowState(isCol, index);
        }

        /// <summary>
        /// Both integers go through unchanged. Valid index values would come from
        /// GetSelectedFieldCount, but nothing here checks the bounds.
        /// </summary>
        public virtual int GetSelectedFieldByInt(int index, int it)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetSelectedFieldByInt", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetSelectedFieldByInt(index, it);
        }

        /// <summary>
        /// Same flag and index pair as GetColRowState but a different COM method. The two are not
        /// aliases on this side.
        /// </summary>
        public virtual bool GetColRowVisible(bool isCol, int idx)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetColRowVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetColRowVisible(isCol, idx);
        }

        /// <summary>
        /// Takes an untyped editor object, such as one returned by CreateEditor or GetEitor, and
        /// returns the COM object's typed view of it. No cast is done in this wrapper.
        /// </summary>
        public virtual ITreeEditor Editor2TreeEditor(object editor)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Editor2TreeEditor", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Editor2TreeEditor(editor);
        }

        /// <summary>
        /// Companion to Editor2TreeEditor for the list view of an editor object. The argument is
        /// passed through as it is.
        /// </summary>
        public virtual ListEditor Editor2ListEditor(object editor)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Editor2ListEditor", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Editor2ListEditor(editor);
        }

        /// <summary>
        /// The range comes in the order left, top, right, bottom, followed by the editor object.
        /// None of the four bounds is checked or reordered here.
        /// </summary>
        public virtual void SetEditor(int left, int top, int right, int bottom, object editor)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetEditor", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetEditor(left, top, right, bottom, editor);
        }

        /// <summary>
        /// Returns an untyped object. Editor2TreeEditor or Editor2ListEditor turn it into a typed
        /// interface when needed.
        /// </summary>
        public virtual object CreateEditor(TxEditMode mode)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CreateEditor", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CreateEditor(mode);
        }

        /// <summary>
        /// A single cell given column first, then row. The expandIfMerged flag is forwarded as it
        /// is, and the result is the COM object's GridField.
        /// </summary>
        public virtual GridField GetCellRect(int colNum, int rowNum, bool expandIfMerged)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetCellRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetCellRect(colNum, rowNum, expandIfMerged);
        }

        /// <summary>
        /// Range form of GetCellRect, with bounds in the order left, top, right, bottom and passed
        /// without reordering.
        /// </summary>
        public virtual GridField GetCellRectEx(int left, int top, int right, int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetCellRectEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetCellRectEx(left, top, right, bottom);
        }

        /// <summary>
        /// Same argument shape as GetCellRect but a different COM method. The two results are not
        /// derived from each other here.
        /// </summary>
        public virtual GridField GetShowRect(int colNum, int rowNum, bool expandIfMerged)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetShowRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetShowRect(colNum, rowNum, expandIfMerged);
        }

        /// <summary>
        /// Range form of GetShowRect, following the same left, top, right, bottom order.
        /// </summary>
        public virtual GridField GetShowRectEx(int left, int top, int right, int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetShowRectEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetShowRectEx(left, top, right, bottom);
        }

        /// <summary>
        /// Both strings are passed unchanged. No path or sheet name is checked in this wrapper.
        /// </summary>
        public virtual void CallExportToExcelEx(string fileName, string sheetName)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallExportToExcelEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallExportToExcelEx(fileName, sheetName);
        }

        /// <summary>
        /// The data of one cell, column first, as the grid's data gives it (GridData.get_CellData).
        /// </summary>
        public virtual string get_CellData(int colNum, int rowNum)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_CellData", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Unlike the other methods, this one makes two COM calls: one to fetch GridData and
            // one to read the cell from it.
            return this.ocx.GridData.get_CellData(colNum, rowNum);
        }

        /// <summary>
        /// Forwards the cell position and the x and y values unchanged, then returns the COM
        /// object's integer result.
        /// </summary>
        public virtual int GetCellTextIndex(int colNum, int rowNum, int x, int y)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetCellTextIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetCellTextIndex(colNum, rowNum, x, y);
        }

        /// <summary>
        /// Bool forwarded as it is, with the usual attach check.
        /// </summary>
        public virtual void SetSubComponent(bool isSubComponent)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetSubComponent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSubComponent(isSubComponent);
        }

        /// <summary>
        /// No arguments and no result. Any dialog or output comes entirely from the COM object.
        /// </summary>
        public virtual void CallPageSetup()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallPageSetup", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallPageSetup();
        }

        /// <summary>
        /// The form of CallPrintPreviewEx that takes no argument.
        /// </summary>
        public virtual void CallPrintPreview()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallPrintPreview", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallPrintPreview();
        }

        /// <summary>
        /// The form of CallPrintEx that takes no argument.
        /// </summary>
        public virtual void CallPrint()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallPrint", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallPrint();
        }

        /// <summary>
        /// The file name goes through unchanged. CallExportToExcelEx is the form that also takes a
        /// sheet name.
        /// </summary>
        public virtual void CallExportToExcel(string fileName)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallExportToExcel", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallExportToExcel(fileName);
        }

        /// <summary>
        /// Returns the COM object's bool result unchanged.
        /// </summary>
        public virtual bool CallPropertyDialog()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallPropertyDialog", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CallPropertyDialog();
        }

        /// <summary>
        /// Its result serves as the count for GetSelectedField and GetSelectedFieldByInt. Those
        /// methods do not check against it here.
        /// </summary>
        public virtual int GetSelectedFieldCount()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetSelectedFieldCount", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetSelectedFieldCount();
        }

        /// <summary>
        /// The index is forwarded unchecked. A value outside what GetSelectedFieldCount reported is
        /// left to the COM object.
        /// </summary>
        public virtual GridField GetSelectedField(int fieldIndex)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetSelectedField", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetSelectedField(fieldIndex);
        }

        /// <summary>
        /// The file name is passed as it is. The wrapper neither opens nor checks the file.
        /// </summary>
        public virtual void CallImportFromExcel(string fileName)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallImportFromExcel", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallImportFromExcel(fileName);
        }

        /// <summary>
        /// An indexed COM property shown as a get method, because C# has no named indexed
        /// properties. set_ColVisible is its write half.
        /// </summary>
        public virtual bool get_ColVisible(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ColVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.get_ColVisible(index);
        }

        /// <summary>
        /// Write half of the ColVisible indexed property. The index goes through unchecked.
        /// </summary>
        public virtual void set_ColVisible(int index, bool value)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("set_ColVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.set_ColVisible(index, value);
        }

        /// <summary>
        /// Read half of the RowVisible indexed property, shown the same way as get_ColVisible.
        /// </summary>
        public virtual bool get_RowVisible(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_RowVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.get_RowVisible(index);
        }

        /// <summary>
        /// Write half of RowVisible, with the index and value forwarded unchanged.
        /// </summary>
        public virtual void set_RowVisible(int index, bool value)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("set_RowVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.set_RowVisible(index, value);
        }

        /// <summary>
        /// Takes no file name, unlike CallExportToExcel, so any file choice is handled by the COM
        /// object.
        /// </summary>
        public virtual void CallExportToText()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallExportToText", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallExportToText();
        }

        /// <summary>
        /// Counterpart to CallExportToText and likewise takes no argument.
        /// </summary>
        public virtual void CallImportFromText()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallImportFromText", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallImportFromText();
        }

        /// <summary>
        /// Argument-free call forwarded to the COM object, with the usual attach check.
        /// </summary>
        public virtual void CallChartWise()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallChartWise", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallChartWise();
        }

        /// <summary>
        /// Argument-free call forwarded to the COM object, with the usual attach check.
        /// </summary>
        public virtual void CallRestColRow()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallRestColRow", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallRestColRow();
        }

        /// <summary>
        /// Argument-free call forwarded to the COM object. The explicit-count form is LockHead.
        /// </summary>
        public virtual void CallSetHeads()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallSetHeads", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallSetHeads();
        }

        /// <summary>
        /// Forwards a column count and a row count together. HeadColCount and HeadRowCount can be
        /// set one at a time instead.
        /// </summary>
        public virtual void LockHead(int colNumber, int rowNumber)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("LockHead", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.LockHead(colNumber, rowNumber);
        }

        /// <summary>
        /// Counterpart to LockHead, with both numbers forwarded unchanged.
        /// </summary>
        public virtual void LockTail(int colNumber, int rowNumber)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("LockTail", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.LockTail(colNumber, rowNumber);
        }

        /// <summary>
        /// Argument-free call. The ShowProportion property is read and written separately.
        /// </summary>
        public virtual void CallSetProportion()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallSetProportion", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallSetProportion();
        }

        /// <summary>
        /// Takes the whole content as one string. GetWebGrid returns a string from the same COM
        /// object, and SetWebGridFromStartPos adds a start position.
        /// </summary>
        public virtual void SetWebGrid(string str)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetWebGrid", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetWebGrid(str);
        }

        /// <summary>
        /// Returns the COM object's string unchanged. This wrapper does not parse it.
        /// </summary>
        public virtual string GetWebGrid()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetWebGrid", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetWebGrid();
        }

        /// <summary>
        /// Argument-free call forwarded to the COM object.
        /// </summary>
        public virtual void CallPrintDesign()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CallPrintDesign", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CallPrintDesign();
        }

        /// <summary>
        /// The method name is kept as spelled. It returns an untyped editor object for a cell given
        /// column first, then row.
        /// </summary>
        public virtual object GetEitor(int colNumber, int rowNumber)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetEitor", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetEitor(colNumber, rowNumber);
        }

        /// <summary>
        /// The range comes in the order left, top, right, bottom, followed by an edit mode.
        /// SetEditor takes an editor object instead of a mode.
        /// </summary>
        public virtual void SetEditorMode(int left, int top, int right, int bottom, TxEditMode mode)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetEditorMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetEditorMode(left, top, right, bottom, mode);
        }

        /// <summary>
        /// The return type is fully qualified because this method shares its name with the type.
        /// Inside the class, the bare name PrintInfo would find the method first.
        /// </summary>
        public virtual JQGridViewControl.PrintInfo PrintInfo()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("PrintInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.PrintInfo();
        }

        /// <summary>
        /// The editMove flag is forwarded unchanged. The same flag appears on MoveRight, MoveNext,
        /// MovePrior, MoveUp and MoveDown.
        /// </summary>
        public virtual void MoveLeft(bool editMove)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("MoveLeft", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MoveLeft(editMove);
        }

        /// <summary>
        /// Forwarded like MoveLeft with the editMove flag as given.
        /// </summary>
        public virtual void MoveRight(bool editMove)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("MoveRight", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MoveRight(editMove);
        }

        /// <summary>
        /// Forwarded with the editMove flag as given. The NextDirection property is not read here.
        /// </summary>
        public virtual void MoveNext(bool editMove)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("MoveNext", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MoveNext(editMove);
        }

        /// <summary>
        /// Forwarded like MoveNext, with the same flag.
        /// </summary>
        public virtual void MovePrior(bool editMove)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("MovePrior", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MovePrior(editMove);
        }

        /// <summary>
        /// Acts on the COM object's current selection; the columns to delete are not passed from
        /// here. AfterColDelete is raised only if the COM object fires it.
        /// </summary>
        public virtual void DeleteSelectionCols()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DeleteSelectionCols", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeleteSelectionCols();
        }

        /// <summary>
        /// Row counterpart of DeleteSelectionCols, taking no arguments.
        /// </summary>
        public virtual void DeleteSelectionRows()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DeleteSelectionRows", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeleteSelectionRows();
        }

        /// <summary>
        /// The doProp flag is forwarded unchanged and is shared with CopyToClipBoard,
        /// PasteFromClipboard and ClearSelection.
        /// </summary>
        public virtual void CutToClipboard(bool doProp)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CutToClipboard", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CutToClipboard(doProp);
        }

        /// <summary>
        /// The method name is kept with its capital B. The flag goes through as it is.
        /// </summary>
        public virtual void CopyToClipBoard(bool doProp)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CopyToClipBoard", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CopyToClipBoard(doProp);
        }

        /// <summary>
        /// Flag forwarded unchanged. BeforePaste and AfterPaste are raised only if the COM object
        /// fires them.
        /// </summary>
        public virtual void PasteFromClipboard(bool doProp)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("PasteFromClipboard", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PasteFromClipboard(doProp);
        }

        /// <summary>
        /// Flag forwarded unchanged. BeforeClear and AfterClear are raised only if the COM object
        /// fires them.
        /// </summary>
        public virtual void ClearSelection(bool doProp)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ClearSelection", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ClearSelection(doProp);
        }

        /// <summary>
        /// No undo history is kept on the managed side. Both Undo and Redo rely entirely on the COM
        /// object.
        /// </summary>
        public virtual void Undo()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Undo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Undo();
        }

        /// <summary>
        /// Argument-free call, the counterpart of Undo.
        /// </summary>
        public virtual void Redo()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Redo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Redo();
        }

        /// <summary>
        /// The file name is passed as it is, with no check here for a path or an existing file.
        /// SaveToFile is its counterpart.
        /// </summary>
        public virtual void LoadFromFile(string fileName)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("LoadFromFile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.LoadFromFile(fileName);
        }

        /// <summary>
        /// Forwards the file name unchanged. This wrapper does not create folders or check for
        /// overwrites.
        /// </summary>
        public virtual void SaveToFile(string fileName)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SaveToFile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SaveToFile(fileName);
        }

        /// <summary>
        /// Returns the COM object's integer flags unchanged, without decoding them.
        /// </summary>
        public virtual int DrawTextBiDiModeFlagsReadingOnly()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DrawTextBiDiModeFlagsReadingOnly", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DrawTextBiDiModeFlagsReadingOnly();
        }

        /// <summary>
        /// Argument-free call forwarded to the COM object.
        /// </summary>
        public virtual void InitiateAction()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("InitiateAction", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.InitiateAction();
        }

        /// <summary>
        /// Returns the COM object's bool, which is separate from the managed Control's RightToLeft
        /// property.
        /// </summary>
        public virtual bool IsRightToLeft()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsRightToLeft", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.IsRightToLeft();
        }

        /// <summary>
        /// Returns the COM object's bool result, with the usual attach check.
        /// </summary>
        public virtual bool UseRightToLeftReading()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UseRightToLeftReading", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.UseRightToLeftReading();
        }

        /// <summary>
        /// Returns the COM object's bool result, with the usual attach check.
        /// </summary>
        public virtual bool UseRightToLeftScrollBar()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UseRightToLeftScrollBar", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.UseRightToLeftScrollBar();
        }

        /// <summary>
        /// Argument-free call forwarded to the COM object.
        /// </summary>
        public virtual void ClearPlugins()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ClearPlugins", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ClearPlugins();
        }

        /// <summary>
        /// The cell comes column first, then row. Its result is separate from get_CellData, which
        /// reads through GridData instead.
        /// </summary>
        public virtual string GetEditData(int colNum, int rowNum)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetEditData", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetEditData(colNum, rowNum);
        }

        /// <summary>
        /// Takes column, row, text and the editDone flag, all forwarded unchanged. The
        /// OnSetEditData event is raised only if the COM object fires it.
        /// </summary>
        public virtual void SetEditData(int colNum, int rowNum, string value, bool editDone)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetEditData", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetEditData(colNum, rowNum, value, editDone);
        }

        /// <summary>
        /// Argument-free call. The Editing property is read and written separately.
        /// </summary>
        public virtual void ChangeEditView()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeEditView", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ChangeEditView();
        }

        /// <summary>
        /// Must be paired with EndUpdate. This wrapper keeps no nesting count, so callers pair the
        /// two themselves, often with try/finally.
        /// </summary>
        public virtual void BeginUpdate()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("BeginUpdate", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.BeginUpdate();
        }

        /// <summary>
        /// Closes a BeginUpdate. Calling it without a matching BeginUpdate is passed straight to
        /// the COM object.
        /// </summary>
        public virtual void EndUpdate()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("EndUpdate", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.EndUpdate();
        }

        /// <summary>
        /// Single-column form. UpdateCols takes a range, and UpdateFromCol takes only a start.
        /// </summary>
        public virtual void UpdateCol(int colNum)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateCol", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateCol(colNum);
        }

        /// <summary>
        /// Both column bounds are forwarded in the order given, with no swap if fromCol is greater
        /// than toCol.
        /// </summary>
        public virtual void UpdateCols(int fromCol, int toCol)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateCols", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateCols(fromCol, toCol);
        }

        /// <summary>
        /// Forwards only the start column. Where the range ends is decided by the COM object.
        /// </summary>
        public virtual void UpdateFromCol(int fromCol)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateFromCol", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateFromCol(fromCol);
        }

        /// <summary>
        /// Single-row form. UpdateRows and UpdateFromRow take ranges.
        /// </summary>
        public virtual void UpdateRow(int rowNum)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateRow", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateRow(rowNum);
        }

        /// <summary>
        /// Both row bounds are forwarded without reordering.
        /// </summary>
        public virtual void UpdateRows(int fromRow, int toRow)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateRows", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateRows(fromRow, toRow);
        }

        /// <summary>
        /// Only the start row is passed, mirroring UpdateFromCol.
        /// </summary>
        public virtual void UpdateFromRow(int fromRow)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateFromRow", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateFromRow(fromRow);
        }

        /// <summary>
        /// A single cell, column first, then row. UpdateCells takes a rectangle.
        /// </summary>
        public virtual void UpdateCell(int colNum, int rowNum)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateCell", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateCell(colNum, rowNum);
        }

        /// <summary>
        /// Rectangle in the order left, top, right, bottom, forwarded without any bound check.
        /// </summary>
        public virtual void UpdateCells(int left, int top, int right, int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateCells", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateCells(left, top, right, bottom);
        }

        /// <summary>
        /// Same four-bound shape as UpdateCells but a different COM method, so the two are not
        /// interchangeable here.
        /// </summary>
        public virtual void UpdateConjCells(int left, int top, int right, int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateConjCells", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateConjCells(left, top, right, bottom);
        }

        /// <summary>
        /// Argument-free call. The cell it refers to is not passed from this side.
        /// </summary>
        public virtual void UpdateCurrent()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateCurrent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateCurrent();
        }

        /// <summary>
        /// Argument-free call covering the COM object's current selection.
        /// </summary>
        public virtual void UpdateSelection()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("UpdateSelection", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateSelection();
        }

        /// <summary>
        /// Argument-free call forwarded to the COM object.
        /// </summary>
        public virtual void CancelMode()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CancelMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.CancelMode();
        }

        /// <summary>
        /// Column first, then row, both forwarded unchanged.
        /// </summary>
        public virtual void ScrollInView(int colNum, int rowNum)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ScrollInView", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ScrollInView(colNum, rowNum);
        }

        /// <summary>
        /// Returns the COM object's bool. The CurCol and CurRow values are read separately.
        /// </summary>
        public virtual bool HasCurrent()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HasCurrent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.HasCurrent();
        }

        /// <summary>
        /// Argument-free call. Selection events are raised only if the COM object fires them.
        /// </summary>
        public virtual void SelectAll()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectAll", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SelectAll();
        }

        /// <summary>
        /// Counterpart of SelectAll, taking no arguments.
        /// </summary>
        public virtual void SelectNone()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectNone", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SelectNone();
        }

        /// <summary>
        /// Argument-free call. SetCurrent is the form that takes a position.
        /// </summary>
        public virtual void ResetCurrent()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ResetCurrent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ResetCurrent();
        }

        /// <summary>
        /// Sets column and row in one call, where the CurCol and CurRow properties set them
        /// separately.
        /// </summary>
        public virtual void SetCurrent(int colNum, int rowNum)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetCurrent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetCurrent(colNum, rowNum);
        }

        /// <summary>
        /// Rectangle in the order left, top, right, bottom. GetSelectedFieldCount and
        /// GetSelectedField read selections back.
        /// </summary>
        public virtual void SelectField(int left, int top, int right, int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectField", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SelectField(left, top, right, bottom);
        }

        /// <summary>
        /// Vertical counterpart of MoveLeft, with the editMove flag forwarded.
        /// </summary>
        public virtual void MoveUp(bool editMove)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("MoveUp", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MoveUp(editMove);
        }

        /// <summary>
        /// Forwarded like MoveUp, with the same flag.
        /// </summary>
        public virtual void MoveDown(bool editMove)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("MoveDown", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MoveDown(editMove);
        }

        /// <summary>
        /// colNum and rowNum are ref, so the COM object can write the hit cell back into the
        /// caller's variables. Their values are also sent in. The bool result comes back unchanged.
        /// </summary>
        public virtual bool CalcHitInfo(int xOffset, int yOffset, ref int colNum, ref int rowNum)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CalcHitInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CalcHitInfo(xOffset, yOffset, ref colNum, ref rowNum);
        }

        /// <summary>
        /// Converts one integer offset through the COM object. ToShowOffset is the other direction
        /// by name, but nothing here checks that the two round-trip.
        /// </summary>
        public virtual int ToGridOffset(int offset)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ToGridOffset", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.ToGridOffset(offset);
        }

        /// <summary>
        /// Single-integer conversion forwarded unchanged.
        /// </summary>
        public virtual int ToShowOffset(int offset)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ToShowOffset", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.ToShowOffset(offset);
        }

        /// <summary>
        /// Argument-free call. The ZoomGridTo family all forward with no size passed from this
        /// side.
        /// </summary>
        public virtual void ZoomGridToWidth()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomGridToWidth", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ZoomGridToWidth();
        }

        /// <summary>
        /// Same pattern as ZoomGridToWidth.
        /// </summary>
        public virtual void ZoomGridToHeight()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomGridToHeight", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ZoomGridToHeight();
        }

        /// <summary>
        /// Same pattern as ZoomGridToWidth.
        /// </summary>
        public virtual void ZoomGridToClient()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomGridToClient", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ZoomGridToClient();
        }

        /// <summary>
        /// Connects the managed event sink to the COM object. It reads ocx, so it relies on
        /// AttachInterfaces having run first. Any failure is caught, so creating the control does
        /// not stop here.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                // The multicaster is created before the connection attempt, so the field holds a
                // new instance even if the next line throws.
                this.eventMulticaster = new AxJQGridViewEventMulticaster(this);
                // ConnectionPointCookie finds the connection point for IJQGridViewEvents on ocx
                // and advises the multicaster. With ocx null, no connection is made and the catch
                // path runs.
                this.cookie = new ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(IJQGridViewEvents));
            }
            catch (Exception)
            {
                // Any exception from either step ends up here instead of propagating, and
                // JoinStandInEvents is called in its place.
                this.JoinStandInEvents();
            }
        }

        /// <summary>
        /// Breaks the event link made in CreateSink. Every exception is swallowed, including the
        /// one raised when cookie is still null because the connection never succeeded.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                this.cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Where the grid's COM class is not registered, its stand-in (stubs/JQGridViewControl,
        /// CaltaFen.ROL.GridStandIn.dll beside the program) is created in its place.
        /// </summary>
        protected override object CreateInstanceCore(Guid clsid)
        {
            try
            {
                // Normal path: AxHost creates the COM class registered under clsid.
                return base.CreateInstanceCore(clsid);
            }
            catch (Exception)
            {
                // With an assembly-qualified name, Type.GetType returns null when the type cannot
                // be found. The check below depends on that.
                Type standIn = Type.GetType("JQGridViewControl.JQGridViewStandIn, CaltaFen.ROL.GridStandIn");
                // The bare throw rethrows the original creation exception with its stack trace, so
                // the caller sees why the COM class failed rather than a lookup error.
                if (standIn == null)
                    throw;
                // Activator.CreateInstance needs a public parameterless constructor. The object it
                // returns must also pass the IJQGridView cast in AttachInterfaces, or ocx stays
                // null.
                return Activator.CreateInstance(standIn);
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the object that CreateInstanceCore produced. If the cast fails,
                // the exception is swallowed and ocx stays null. Every forwarding wrapper then
                // throws InvalidActiveXStateException, and Font and Enabled fall back to their
                // base values.
                this.ocx = (IJQGridView) this.GetOcx();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called by the event multicaster when the COM object fires. It is a no-op when nobody has
        /// subscribed, so an event with no handlers never throws a NullReferenceException.
        /// </summary>
        internal void RaiseOnOnConvertShowText4js(object sender, IJQGridViewEvents_OnConvertShowText4jsEvent e)
        {
            if (this.OnConvertShowText4js != null)
            {
                this.OnConvertShowText4js(sender, e);
            }
        }

        internal void RaiseOnOnGetCellEditor4js(object sender, IJQGridViewEvents_OnGetCellEditor4jsEvent e)
        {
            if (this.OnGetCellEditor4js != null)
            {
                this.OnGetCellEditor4js(sender, e);
            }
        }

        /// <summary>
        /// Same null-check-then-invoke pattern as the other RaiseOn* methods. The sender and event
        /// object are passed on unchanged.
        /// </summary>
        internal void RaiseOnOnExpandingNode4js(object sender, IJQGridViewEvents_OnExpandingNode4jsEvent e)
        {
            if (this.OnExpandingNode4js != null)
            {
                this.OnExpandingNode4js(sender, e);
            }
        }

        /// <summary>
        /// Handlers get the multicaster's event object as it is, so any field a handler writes is
        /// visible to the code that raised it.
        /// </summary>
        internal void RaiseOnBeforeDrawCell(object sender, IJQGridViewEvents_BeforeDrawCellEvent e)
        {
            if (this.BeforeDrawCell != null)
            {
                this.BeforeDrawCell(sender, e);
            }
        }

        internal void RaiseOnBeforeDataChange4js(object sender, IJQGridViewEvents_BeforeDataChange4jsEvent e)
        {
            if (this.BeforeDataChange4js != null)
            {
                this.BeforeDataChange4js(sender, e);
            }
        }

        /// <summary>
        /// Returns the handler's string. With several handlers, a multicast delegate returns only
        /// the last one's value. With none, the result is null.
        /// </summary>
        internal string RaiseOnOnGetCellData(object sender, IJQGridViewEvents_OnGetCellDataEvent e)
        {
            if (this.OnGetCellData != null)
            {
                return this.OnGetCellData(sender, e);
            }
            return null;
        }

        /// <summary>
        /// Same pattern as the other RaiseOn* methods, with no value returned. Compare
        /// RaiseOnOnGetCellData above.
        /// </summary>
        internal void RaiseOnOnSetCellData(object sender, IJQGridViewEvents_OnSetCellDataEvent e)
        {
            if (this.OnSetCellData != null)
            {
                this.OnSetCellData(sender, e);
            }
        }

        internal void RaiseOnBeforeCopy(object sender, IJQGridViewEvents_BeforeCopyEvent e)
        {
            if (this.BeforeCopy != null)
            {
                this.BeforeCopy(sender, e);
            }
        }

        internal void RaiseOnAfterCopy(object sender, IJQGridViewEvents_AfterCopyEvent e)
        {
            if (this.AfterCopy != null)
            {
                this.AfterCopy(sender, e);
            }
        }

        internal void RaiseOnBeforePaste(object sender, IJQGridViewEvents_BeforePasteEvent e)
        {
            if (this.BeforePaste != null)
            {
                this.BeforePaste(sender, e);
            }
        }

        internal void RaiseOnAfterPaste(object sender, IJQGridViewEvents_AfterPasteEvent e)
        {
            if (this.AfterPaste != null)
            {
                this.AfterPaste(sender, e);
            }
        }

        internal void RaiseOnBeforeClear(object sender, IJQGridViewEvents_BeforeClearEvent e)
        {
            if (this.BeforeClear != null)
            {
                this.BeforeClear(sender, e);
            }
        }

        internal void RaiseOnAfterClear(object sender, IJQGridViewEvents_AfterClearEvent e)
        {
            if (this.AfterClear != null)
            {
                this.AfterClear(sender, e);
            }
        }

        /// <summary>
        /// The plain EventHandler events pass EventArgs through as they are, with no data of their
        /// own.
        /// </summary>
        internal void RaiseOnOnDblClick(object sender, EventArgs e)
        {
            if (this.OnDblClick != null)
            {
                this.OnDblClick(sender, e);
            }
        }

        internal void RaiseOnOnKeyPress(object sender, IJQGridViewEvents_OnKeyPressEvent e)
        {
            if (this.OnKeyPress != null)
            {
                this.OnKeyPress(sender, e);
            }
        }

        internal void RaiseOnOnResize(object sender, EventArgs e)
        {
            if (this.OnResize != null)
            {
                this.OnResize(sender, e);
            }
        }

        internal void RaiseOnOnColHeadChange(object sender, EventArgs e)
        {
            if (this.OnColHeadChange != null)
            {
                this.OnColHeadChange(sender, e);
            }
        }

        internal void RaiseOnOnColTailChange(object sender, EventArgs e)
        {
            if (this.OnColTailChange != null)
            {
                this.OnColTailChange(sender, e);
            }
        }

        internal void RaiseOnOnRowHeadChange(object sender, EventArgs e)
        {
            if (this.OnRowHeadChange != null)
            {
                this.OnRowHeadChange(sender, e);
            }
        }

        internal void RaiseOnOnRowTailChange(object sender, EventArgs e)
        {
            if (this.OnRowTailChange != null)
            {
                this.OnRowTailChange(sender, e);
            }
        }

        internal void RaiseOnOnEditorButtonClick(object sender, IJQGridViewEvents_OnEditorButtonClickEvent e)
        {
            if (this.OnEditorButtonClick != null)
            {
                this.OnEditorButtonClick(sender, e);
            }
        }

        /// <summary>
        /// Raises OnGetEditData with the multicaster's event object. Whatever a handler writes into
        /// it is left for the caller to read afterwards.
        /// </summary>
        internal void RaiseOnOnGetEditData(object sender, IJQGridViewEvents_OnGetEditDataEvent e)
        {
            if (this.OnGetEditData != null)
            {
                this.OnGetEditData(sender, e);
            }
        }

        /// <summary>
        /// Same pattern as RaiseOnOnGetEditData, for the set direction.
        /// </summary>
        internal void RaiseOnOnSetEditData(object sender, IJQGridViewEvents_OnSetEditDataEvent e)
        {
            if (this.OnSetEditData != null)
            {
                this.OnSetEditData(sender, e);
            }
        }

        internal void RaiseOnAfterColScroll(object sender, IJQGridViewEvents_AfterColScrollEvent e)
        {
            if (this.AfterColScroll != null)
            {
                this.AfterColScroll(sender, e);
            }
        }

        internal void RaiseOnBeforeColScroll(object sender, IJQGridViewEvents_BeforeColScrollEvent e)
        {
            if (this.BeforeColScroll != null)
            {
                this.BeforeColScroll(sender, e);
            }
        }

        internal void RaiseOnAfterRowScroll(object sender, IJQGridViewEvents_AfterRowScrollEvent e)
        {
            if (this.AfterRowScroll != null)
            {
                this.AfterRowScroll(sender, e);
            }
        }

        internal void RaiseOnBeforeRowScroll(object sender, IJQGridViewEvents_BeforeRowScrollEvent e)
        {
            if (this.BeforeRowScroll != null)
            {
                this.BeforeRowScroll(sender, e);
            }
        }

        internal void RaiseOnAfterSelectCell(object sender, IJQGridViewEvents_AfterSelectCellEvent e)
        {
            if (this.AfterSelectCell != null)
            {
                this.AfterSelectCell(sender, e);
            }
        }

        internal void RaiseOnBeforeSelectCell(object sender, IJQGridViewEvents_BeforeSelectCellEvent e)
        {
            if (this.BeforeSelectCell != null)
            {
                this.BeforeSelectCell(sender, e);
            }
        }

        internal void RaiseOnAfterSelectField(object sender, IJQGridViewEvents_AfterSelectFieldEvent e)
        {
            if (this.AfterSelectField != null)
            {
                this.AfterSelectField(sender, e);
            }
        }

        internal void RaiseOnBeforeSelectField(object sender, IJQGridViewEvents_BeforeSelectFieldEvent e)
        {
            if (this.BeforeSelectField != null)
            {
                this.BeforeSelectField(sender, e);
            }
        }

        internal void RaiseOnOnMouseUp(object sender, IJQGridViewEvents_OnMouseUpEvent e)
        {
            if (this.OnMouseUp != null)
            {
                this.OnMouseUp(sender, e);
            }
        }

        internal void RaiseOnOnMouseDown(object sender, IJQGridViewEvents_OnMouseDownEvent e)
        {
            if (this.OnMouseDown != null)
            {
                this.OnMouseDown(sender, e);
            }
        }

        internal void RaiseOnOnMouseMove(object sender, IJQGridViewEvents_OnMouseMoveEvent e)
        {
            if (this.OnMouseMove != null)
            {
                this.OnMouseMove(sender, e);
            }
        }

        internal void RaiseOnOnKeyUp(object sender, IJQGridViewEvents_OnKeyUpEvent e)
        {
            if (this.OnKeyUp != null)
            {
                this.OnKeyUp(sender, e);
            }
        }

        internal void RaiseOnOnKeyDown(object sender, IJQGridViewEvents_OnKeyDownEvent e)
        {
            if (this.OnKeyDown != null)
            {
                this.OnKeyDown(sender, e);
            }
        }

        /// <summary>
        /// Forwards the cell-click event object unchanged to every subscribed handler, in the order
        /// they subscribed.
        /// </summary>
        internal void RaiseOnOnCellClick(object sender, IJQGridViewEvents_OnCellClickEvent e)
        {
            if (this.OnCellClick != null)
            {
                this.OnCellClick(sender, e);
            }
        }

        /// <summary>
        /// Only raises the event. Whether a handler's changes to the event object affect the data
        /// change is up to the code that reads the object after this returns.
        /// </summary>
        internal void RaiseOnBeforeDataChange(object sender, IJQGridViewEvents_BeforeDataChangeEvent e)
        {
            if (this.BeforeDataChange != null)
            {
                this.BeforeDataChange(sender, e);
            }
        }

        internal void RaiseOnAfterDataChange(object sender, IJQGridViewEvents_AfterDataChangeEvent e)
        {
            if (this.AfterDataChange != null)
            {
                this.AfterDataChange(sender, e);
            }
        }

        internal void RaiseOnAfterColDelete(object sender, IJQGridViewEvents_AfterColDeleteEvent e)
        {
            if (this.AfterColDelete != null)
            {
                this.AfterColDelete(sender, e);
            }
        }

        internal void RaiseOnAfterRowDelete(object sender, IJQGridViewEvents_AfterRowDeleteEvent e)
        {
            if (this.AfterRowDelete != null)
            {
                this.AfterRowDelete(sender, e);
            }
        }

        internal void RaiseOnAfterColInsert(object sender, IJQGridViewEvents_AfterColInsertEvent e)
        {
            if (this.AfterColInsert != null)
            {
                this.AfterColInsert(sender, e);
            }
        }

        internal void RaiseOnAfterRowInsert(object sender, IJQGridViewEvents_AfterRowInsertEvent e)
        {
            if (this.AfterRowInsert != null)
            {
                this.AfterRowInsert(sender, e);
            }
        }

        /// <summary>
        /// Returns the object from the last handler when several are attached, and null when none
        /// are. A null result is passed back unchanged to the multicaster.
        /// </summary>
        internal object RaiseOnOnGetCellEditor(object sender, IJQGridViewEvents_OnGetCellEditorEvent e)
        {
            if (this.OnGetCellEditor != null)
            {
                return this.OnGetCellEditor(sender, e);
            }
            return null;
        }

        /// <summary>
        /// Last of the RaiseOn* methods, using the same null check and pass-through of sender and
        /// event object.
        /// </summary>
        internal void RaiseOnOnConvertShowText(object sender, IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            if (this.OnConvertShowText != null)
            {
                this.OnConvertShowText(sender, e);
            }
        }
    }
}
