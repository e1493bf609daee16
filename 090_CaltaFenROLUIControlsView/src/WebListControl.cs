/*
 * Renders a list or drop-down widget as a div whose client-side behaviour is carried by a shared
 * options store, and also sizes and places nested border-layout regions. Most properties read and
 * write that store directly. RenderBeginTag copies the remaining flags into the store and then
 * writes its string form into the div's opt attribute, next to the client model name in entry. The
 * second partial half implements IBorderLayoutDiv. LayOut sorts child regions into left, top,
 * center, right and bottom slots, and LayOutView fills in their sizes through getLeftWidth and
 * getTopHeight and then their offsets. Each region then lays out its own children, and when
 * IsLayout is true, rendering writes the stored sizes and offsets as an absolute-position style.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CaltaFen.ROL.UI.Model.Util;
using System.Web.UI;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.UI.Model;


namespace CaltaFen.ROL.UI.Controls.View
{
    [ToolboxData("<{0}:WebListControl runat=server></{0}:WebListControl>")]
    [ParseChildren(false)]
    [PersistChildren(true)]
    public partial class WebListControl : WebControl , IBorderLayoutDiv
    {
        public WebListControl()
        {
            // Assigning ProviderType runs the override below, which ignores this empty string and
            // stores the IWebListProvider type name.
            ProviderType = "";
            // The client model name is the IWebList full type name with Model appended, so it is
            // non-null unless changed later.
            ClientModelDefine = typeof(IWebList).FullName + "Model";
        }
        /// <summary>
        /// (下拉控件)OPT_BINDS
        /// </summary>
        public const string OPT_BINDS = "binds";
        /// <summary>
        /// Kept in the shared options under the binds key; the setter converts the assigned string
        /// to a JsonObject before storing it.
        /// </summary>
        [Browsable(true)]
        public string Binds
        {
            get
            {
                return Options[OPT_BINDS] as string;
            }
            set
            {
                Options[OPT_BINDS] = (JsonObject)value;
            }
        }
        /// <summary>
        /// Grid行列宽度自动调整
        /// </summary>
        [Browsable(true)]
        public bool AutoWidth
        {
            // Write-only: the value reaches the client only through the AutoWidth option.
            set
            {
                _options["AutoWidth"] = value;
            }
        }
        /// <summary>
        /// 列表框自动赋值编号
        /// </summary>
        [Browsable(true)]
        public int GenerateSize
        {
            get
            {
                // Falls back to 20 when the option was never set; a stored value must be a boxed
                // int, or the unboxing cast throws.
                if (Options.ContainsKey("generateSize"))
                {
                    return (int)Options["generateSize"];
                }
                else
                {
                    return 20;
                }
            }
            set
            {
                _options["generateSize"] = value;
            }
        }
        /// <summary>
        /// Not stored in the options directly; RenderBeginTag copies it in, so a change made after
        /// the begin tag renders is not sent.
        /// </summary>
        public int DDMaxLeight
        {
            get;
            set;
        }
        /// <summary>
        /// 监听列表的SelectIndex值
        /// </summary>
        [Browsable(true)]
        public int ListenSelectIndex
        {
            get
            {
                // Convert.ToInt32 accepts any convertible stored value, such as a numeric string;
                // 0 when unset.
                if (((Dictionary<string, object>)_options).ContainsKey("ListenSelectIndex"))
                {
                    return Convert.ToInt32(Options["ListenSelectIndex"]);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                Options["ListenSelectIndex"] = value;
            }
        }

        /// <summary>
        /// Like DDMaxLeight, copied into the options only when the begin tag renders.
        /// </summary>
        public bool IsPostBackItems
        {
            get;
            set;
        }

        public bool IsCheckUnique
        {
            get;
            set;
        }


        [Browsable(true)]
        public SelectMode Mode
        {
            get
            {
                // The setter stores the numeric value as text, for example MultiSelectedMode
                // becomes "4", and Enum.Parse accepts that numeric text back. With no stored mode
                // the control is a plain drop-down.
                if (((Dictionary<string, object>)_options).ContainsKey("selectMode"))
                {
                    return (SelectMode)Enum.Parse(typeof(SelectMode), _options["selectMode"].ToString());
                }
                else
                {
                    return SelectMode.DropDownMode;
                }
            }
            set
            {
                _options["selectMode"] = ((int)value).ToString();
            }
        }
        /// <summary>
        /// The numbers 1 to 4 are what reach the client, since Mode stores the number rather than
        /// the name.
        /// </summary>
        public enum SelectMode
        {
            /// <summary>
            /// 下拉
            /// </summary>
            DropDownMode = 1,
            /// <summary>
            /// 只读下拉
            /// </summary>
            ReadOnlyDropDownMode = 2,
            /// <summary>
            /// 单选列表
            /// </summary>
            SingleSelectedMode = 3,
            /// <summary>
            /// 多选列表
            /// </summary>
            MultiSelectedMode = 4
        }
        /// <summary>
        /// Any assignment, including the constructor's empty string, stores the IWebListProvider
        /// type name in the base property; the assigned value itself is not used.
        /// </summary>
        public override string ProviderType
        {
            set
            {
                base.ProviderType = TypeUtil.GetTypeName(typeof(IWebListProvider));

            }
        }

        /// <summary>
        /// Flags held in plain auto-properties are copied into the options first, so the serialized
        /// options include them. Then attributes, options and layout style are queued on the
        /// writer, which applies queued attributes to the next tag it opens.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            this._options["enabled"] = this.Enabled;
            this._options["DDMaxLeight"] = this.DDMaxLeight;
            this._options["IsPostBackItems"] = this.IsPostBackItems;
            this._options["IsCheckUnique"] = this.IsCheckUnique;
            // Every entry of the Attributes collection is passed through unchanged onto the div.
            foreach (var key in Attributes.Keys)
            {
                writer.AddAttribute(key.ToString(), Attributes[key.ToString()]);

            }
            // Runs after the flags above and before the options are turned into text, so anything
            // it adds is part of the opt attribute.
            DefaultOptions();
            if (ClientModelDefine != null)
            {
                // The options object's string form is prefixed with options: and wrapped in braces
                // for the opt attribute; entry names the client model.
                string name = string.Format("options:{0}", _options);
                writer.AddAttribute("entry", ClientModelDefine);
                writer.AddAttribute("opt", "{" + name + "}");
            }
            // Only controls placed by a border layout get absolute positioning. The offsets and
            // sizes come from the fields LayOutView filled in, and a hidden region keeps its box
            // but gets display none.
            if (IsLayout)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
                if (isHidden)
                {
                    Style["display"] = "none";
                }
                else
                {
                    Style["display"] = "block";
                }
                Style["left"]   = left + "px";
                Style["top"]    = top + "px";
                Style["width"]  = width + "px";
                Style["height"] = height + "px";
                Style["position"] = "absolute";
                // A marker attribute named after the region's side is added; any value outside the
                // five sides is marked center, matching how LayOut files unknown sides.
                switch (borderType)
                {
                    case BorderLayoutDiv.BorderTypeEnum.Top:
                        writer.AddAttribute("top", "top");
                        break;
                    case BorderLayoutDiv.BorderTypeEnum.Right:
                        writer.AddAttribute("right", "right");
                        break;
                    case BorderLayoutDiv.BorderTypeEnum.Left:
                        writer.AddAttribute("left", "left");
                        break;
                    case BorderLayoutDiv.BorderTypeEnum.Center:
                        writer.AddAttribute("center", "center");
                        break;
                    case BorderLayoutDiv.BorderTypeEnum.Bottom:
                        writer.AddAttribute("bottom", "bottom");
                        break;
                    default:
                        writer.AddAttribute("center", "center");
                        break;
                }
                // Style.Value is read after all entries above are set, so the attribute carries
                // the full absolute-position style.
                writer.AddAttribute(HtmlTextWriterAttribute.Style, Style.Value);
            }
           
            
            // Opening the div consumes every attribute queued above.
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

        }
        /// <summary>
        /// Writes the closing tag as literal text to match the div opened by RenderBeginTag.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</div>");
        }
    }

    public partial class WebListControl : WebControl, IBorderLayoutDiv
    {
        /// <summary>
        /// The fields below back the IBorderLayoutDiv members; a parent's layout pass writes them
        /// and RenderBeginTag reads them into the style.
        /// </summary>
        bool isHidden;
        public bool IsLayout
        {
            get;
            set;
        }
        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                isHidden = value;
            }
        }

        int height;
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                // A zero is ignored, so once a size is set it cannot be put back to 0 through this
                // property; a parent assigning 0 leaves the old value.
                if (value != 0)
                {
                    height = value;
                }
            }
        }
        int width;
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                if (value != 0)
                {
                    width = value;
                }
            }
        }
        int left;
        public int LayoutLeft
        {
            get
            {
                return left;
            }
            set
            {
                // Same zero rule for offsets; since the field starts at 0, a region never given a
                // nonzero offset stays at 0.
                if (value != 0)
                {
                    left = value;
                }
            }
        }
        int top;
        public int LayoutTop
        {
            get
            {
                return top;
            }
            set
            {
                if (value != 0)
                {
                    top = value;
                }
            }
        }
        /// <summary>
        /// Regions with no explicit side count as center.
        /// </summary>
        BorderLayoutDiv.BorderTypeEnum borderType = BorderLayoutDiv.BorderTypeEnum.Center;
        public BorderLayoutDiv.BorderTypeEnum BorderType
        {
            get
            {
                return borderType;
            }
            set
            {
                borderType = value;
            }
        }

        /// <summary>
        /// Sets IsLayout, collects regions from the direct children, then sizes and places them
        /// against this control's own width and height. It then recurses so each region lays out
        /// its own children with the size it just received.
        /// </summary>
        void IBorderLayoutDiv.LayOut(bool islayout)
        {
            LayOutView layOutView = new LayOutView();
            IsLayout = islayout;
            foreach (Object con in this.Controls)
            {
                Control control = (Control)con;
                if (con is IBorderLayoutDiv)
                {
                    IBorderLayoutDiv obj = (IBorderLayoutDiv)con;
                    // A region child takes part if it is itself in layout mode or is a
                    // BorderLayoutDiv; if two children share a side, the later one takes the slot.
                    if (!(!obj.IsLayout && !(con is BorderLayoutDiv)))
                    {
                        switch (obj.BorderType)
                        {
                            case BorderLayoutDiv.BorderTypeEnum.Bottom:
                                layOutView.Bottom = obj;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Center:
                                layOutView.Center = obj;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Left:
                                layOutView.Left = obj;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Right:
                                layOutView.Right = obj;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Top:
                                layOutView.Top = obj;
                                break;
                            default:
                                layOutView.Center = obj;
                                break;
                        }
                    }
                    // Region children are not searched further; only non-region children are
                    // scanned below.
                    continue;
                }
                // For other children, looks two levels down for ModelUserControl instances; their
                // direct IBorderLayoutDiv children marked Center fill the center slot, and the
                // last one found wins.
                foreach (Object con1 in control.Controls)
                {
                    if (con1 is ModelUserControl)
                    {
                        Control control1 = (Control)con1;
                        foreach (Object obj1 in control1.Controls)
                        {
                            if (obj1 is IBorderLayoutDiv)
                            {
                                IBorderLayoutDiv obj = (IBorderLayoutDiv)obj1;
                                if (obj.BorderType == BorderLayoutDiv.BorderTypeEnum.Center)
                                {
                                    layOutView.Center = obj;
                                }
                            }
                        }

                    }
                }
            }
            // All sizes are computed before any region recurses, so each child's LayOut sees its
            // final width and height.
            LayOutView(layOutView);
            // Regions recurse in the order left, top, bottom, right, center.
            if (layOutView.Left != null)
            {
                layOutView.Left.LayOut(islayout);
            }
            if (layOutView.Top != null)
            {
                layOutView.Top.LayOut(islayout);
            }
            if (layOutView.Bottom != null)
            {
                layOutView.Bottom.LayOut(islayout);
            }
            if (layOutView.Right != null)
            {
                layOutView.Right.LayOut(islayout);
            }
            if (layOutView.Center != null)
            {
                layOutView.Center.LayOut(islayout);
            }
        }

        /// <summary>
        /// Returns the height the top region should get and, as a side effect, sets the center and
        /// bottom heights so that the three fill this control's height. topH is the requested top
        /// height (0 for none or hidden), and haveTop says whether a top region exists, which
        /// decides who absorbs leftover space.
        /// </summary>
        private int getTopHeight(LayOutView layOutView, int topH, bool haveTop)
        {

            // With neither center nor bottom, the top takes the whole height.
            if (layOutView.Center == null && layOutView.Bottom == null)
            {
                return height;
            }
            else if (layOutView.Center != null)
            {
                if (layOutView.Bottom == null)
                {
                    // A center with no height gets what the top leaves: height 600 and topH 100
                    // give center 500 and top 100. A top request at or above the full height
                    // leaves the center untouched and returns the full height.
                    if (layOutView.Center.Height == 0)
                    {
                        if (topH == 0)
                        {
                            layOutView.Center.Height = height;
                            return 0;
                        }
                        else
                        {
                            if (topH >= height)
                            {
                                return height;
                            }
                            layOutView.Center.Height = height - topH;
                            return topH;
                        }
                    }
                    else
                    {
                        // A center with a fixed height keeps it, and the top takes the remainder
                        // regardless of topH: height 600 and center 450 give top 150. A center
                        // taller than this control is clamped and the top gets 0.
                        if (layOutView.Center.Height >= height)
                        {
                            layOutView.Center.Height = height;
                            return 0;
                        }
                        else
                        {
                            return height - layOutView.Center.Height;
                        }
                    }
                }
                else
                {
                    if (layOutView.Center.Height == 0)
                    {
                        if (layOutView.Bottom.Height == 0)
                        {
                            if (topH == 0)
                            {
                                layOutView.Center.Height = height;
                                return 0;
                            }
                            else
                            {
                                if (topH >= height)
                                {
                                    return height;
                                }
                                layOutView.Center.Height = height - topH;
                                return topH;
                            }
                        }
                        else
                        {
                            // Bottom has a height but center does not, so center fills the space
                            // between top and bottom. Height 600, topH 100 and bottom 150 give
                            // center 350; if top and bottom overflow, bottom is cut to fit and
                            // center keeps its height.
                            if (topH == 0)
                            {
                                if (layOutView.Bottom.Height >= height)
                                {
                                    layOutView.Bottom.Height = height;
                                    layOutView.Center.Height = 0;
                                    return 0;
                                }
                                else
                                {
                                    layOutView.Center.Height = height - layOutView.Bottom.Height;
                                    return 0;
                                }
                            }
                            else
                            {
                                if (topH >= height)
                                {
                                    layOutView.Bottom.Height = 0;
                                    return height;
                                }
                                if (topH + layOutView.Bottom.Height > height)
                                {
                                    layOutView.Bottom.Height = height - topH;
                                }
                                else
                                {
                                    layOutView.Center.Height = height - topH - layOutView.Bottom.Height;
                                }
                                return topH;
                            }
                        }
                    }
                    else
                    {
                        // Center has a fixed height. With a top, the top takes what center and
                        // bottom leave (600 - 400 - 150 = 50), and bottom shrinks if they
                        // overflow; without a top, bottom is resized to fill below center exactly
                        // (600 - 400 = 200).
                        if (layOutView.Center.Height >= height)
                        {
                            layOutView.Center.Height = height;
                            layOutView.Bottom.Height = 0;
                            return 0;
                        }
                        else
                        {
                            if (haveTop)
                            {
                                int v = height - layOutView.Center.Height - layOutView.Bottom.Height;
                                if (v >= 0)
                                {
                                    return v;
                                }
                                else
                                {
                                    layOutView.Bottom.Height = height - layOutView.Center.Height;
                                    return 0;
                                }
                            }
                            else
                            {
                                layOutView.Bottom.Height = height - layOutView.Center.Height;
                                return 0;
                            }
                        }
                    }
                }
            }
            else
            {
                // No center: a bottom without a height fills everything only when there is no top,
                // otherwise the top takes all. A sized bottom keeps its height, clamped to this
                // control's, and the top gets the rest.
                if (layOutView.Bottom.Height == 0)
                {
                    if (!haveTop)
                    {
                        layOutView.Bottom.Height = height;
                        return 0;
                    }
                    else
                    {
                        return height;
                    }
                }
                else
                {
                    if (layOutView.Bottom.Height >= height)
                    {
                        layOutView.Bottom.Height = height;
                        return 0;
                    }
                    else
                    {
                        return height - layOutView.Bottom.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Horizontal twin of getTopHeight: returns the left region's width and sets the center and
        /// right widths, with leftW and haveLeft playing the roles of topH and haveTop.
        /// </summary>
        private int getLeftWidth(LayOutView layOutView, int leftW, bool haveLeft)
        {
            if (layOutView.Center == null && layOutView.Right == null)
            {
                return width;
            }
            else if (layOutView.Center != null)
            {
                if (layOutView.Right == null)
                {
                    if (layOutView.Center.Width == 0)
                    {
                        if (leftW == 0)
                        {
                            layOutView.Center.Width = width;
                            return 0;
                        }
                        else
                        {
                            if (leftW >= width)
                            {
                                return width;
                            }
                            layOutView.Center.Width = width - leftW;
                            return leftW;
                        }
                    }
                    else
                    {
                        if (layOutView.Center.Width >= width)
                        {
                            layOutView.Center.Width = width;
                            return 0;
                        }
                        else
                        {
                            return width - layOutView.Center.Width;
                        }
                    }
                }
                else
                {
                    if (layOutView.Center.Width == 0)
                    {
                        if (layOutView.Right.Width == 0)
                        {
                            if (leftW == 0)
                            {
                                layOutView.Center.Width = width;
                                return 0;
                            }
                            else
                            {
                                if (leftW >= width)
                                {
                                    return width;
                                }
                                layOutView.Center.Width = width - leftW;
                                return leftW;
                            }
                        }
                        else
                        {
                            // With a sized right and no left request, center takes what right
                            // leaves (800 - 300 = 500). A right as wide as this control takes
                            // everything and center is set to 0.
                            if (leftW == 0)
                            {
                                if (layOutView.Right.Width >= width)
                                {
                                    layOutView.Right.Width = width;
                                    layOutView.Center.Width = 0;
                                    return 0;
                                }
                                else
                                {
                                    layOutView.Center.Width = width - layOutView.Right.Width;
                                    return 0;
                                }
                            }
                            else
                            {
                                if (leftW >= width)
                                {
                                    layOutView.Right.Width = 0;
                                    return width;
                                }
                                // Width 800, leftW 200, right 150: the sum 350 fits, so center
                                // gets 450 and left 200; with right 700 instead, right is cut to
                                // 600.
                                if (leftW + layOutView.Right.Width > width)
                                {
                                    layOutView.Right.Width = width - leftW;
                                }
                                else
                                {
                                    layOutView.Center.Width = width - leftW - layOutView.Right.Width;
                                }
                                return leftW;
                            }
                        }
                    }
                    else
                    {
                        if (layOutView.Center.Width >= width)
                        {
                            layOutView.Center.Width = width;
                            layOutView.Right.Width = 0;
                            return 0;
                        }
                        else
                        {
                            // Center width is fixed. With a left, left gets width minus center
                            // minus right (800 - 500 - 200 = 100), and if that is negative right
                            // is cut to width minus center; without a left, right fills exactly
                            // the rest.
                            if (haveLeft)
                            {
                                int v = width - layOutView.Center.Width - layOutView.Right.Width;
                                if (v >= 0)
                                {
                                    return v;
                                }
                                else
                                {
                                    layOutView.Right.Width = width - layOutView.Center.Width;
                                    return 0;
                                }
                            }
                            else
                            {
                                layOutView.Right.Width = width - layOutView.Center.Width;
                                return 0;
                            }
                        }
                    }
                }

            }
            else
            {
                // No center: as in getTopHeight, an unsized right fills the width only when there
                // is no left.
                if (layOutView.Right.Width == 0)
                {
                    if (!haveLeft)
                    {
                        layOutView.Right.Width = width;
                        return 0;
                    }
                    else
                    {
                        return width;
                    }
                }
                else
                {
                    if (layOutView.Right.Width >= width)
                    {
                        layOutView.Right.Width = width;
                        return 0;
                    }
                    else
                    {
                        return width - layOutView.Right.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Fills in sizes first and offsets second. Left and right span the full height, and top
        /// and bottom the full width; the helpers supply the left and top sizes and also size
        /// center, right and bottom. Offsets then stack the visible regions: left 200 and center
        /// 450 put center at x 200 and right at x 650.
        /// </summary>
        private void LayOutView(LayOutView layOutView)
        {
            if (layOutView.Left != null)
            {
                layOutView.Left.Height = height;
                if (layOutView.Left.IsHidden)
                {
                    // A hidden left requests no width, so the space it would take goes to center
                    // or right where the helper allows.
                    layOutView.Left.Width = getLeftWidth(layOutView, 0, true);
                }
                else
                {
                    layOutView.Left.Width = getLeftWidth(layOutView, layOutView.Left.Width, true);
                }

            }
            else
            {
                // Called without a left only for its side effect of sizing center and right.
                getLeftWidth(layOutView, 0, false);
            }

            if (layOutView.Top != null)
            {
                layOutView.Top.Width = width;
                if (layOutView.Top.IsHidden)
                {
                    layOutView.Top.Height = getTopHeight(layOutView, 0, true);
                }
                else
                {
                    layOutView.Top.Height = getTopHeight(layOutView, layOutView.Top.Height, true);
                }

            }
            else
            {
                // Likewise run only to size center and bottom when there is no top.
                getTopHeight(layOutView, 0, false);
            }
            if (layOutView.Bottom != null)
            {
                layOutView.Bottom.Width = width;
            }
            if (layOutView.Right != null)
            {
                layOutView.Right.Height = height;
            }
            int topHeight = 0;
            int leftWidth = 0;
            // Hidden regions add no offset; if center is hidden, right and bottom sit directly
            // after left and top. Left and top are given no offsets here.
            if (layOutView.Left != null && !(layOutView.Left.IsHidden))
            {
                leftWidth += layOutView.Left.Width;
            }
            if (layOutView.Top != null && !(layOutView.Top.IsHidden))
            {
                topHeight += layOutView.Top.Height;
            }
            if (layOutView.Center != null && !(layOutView.Center.IsHidden))
            {
                layOutView.Center.LayoutLeft = leftWidth;
                leftWidth += layOutView.Center.Width;
                // Top 50 and center 500 put center at y 50 and bottom at y 550.
                layOutView.Center.LayoutTop = topHeight;
                topHeight += layOutView.Center.Height;
            }

            if (layOutView.Right != null && !(layOutView.Right.IsHidden))
            {
                layOutView.Right.LayoutLeft = leftWidth;
            }
            if (layOutView.Bottom != null && !(layOutView.Bottom.IsHidden))
            {
                layOutView.Bottom.LayoutTop = topHeight;
            }
        }
    }
}
