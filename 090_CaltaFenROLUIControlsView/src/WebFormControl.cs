/*
 * Renders a div that can act as a border-layout container for up to five child regions (Top,
 * Bottom, Left, Right, Center). LayOut sorts child IBorderLayoutDiv controls into a LayOutView by
 * BorderType. The private LayOutView method then splits this control's width and height among them
 * through getLeftWidth and getTopHeight and sets their offsets. After that, each region's own
 * LayOut runs, so nested layouts are sized from the values their parent has just written.
 * RenderBeginTag turns the shared width, height, left and top fields into absolute-position inline
 * style when IsLayout is true, so LayOut must run before rendering.
 */
using System;
using System.Web.UI;

namespace CaltaFen.ROL.UI.Controls.View
{
    [ToolboxData("<{0}:WebFormControl runat=server></{0}:WebFormControl>")]
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class WebFormControl : 
    WebControl, 
    IBorderLayoutDiv
    {
        public WebFormControl()
        {
            // The client model name is IWebForm's full type name plus "Model". RenderBeginTag
            // writes the entry and opt attributes only while this value is non-null.
            ClientModelDefine = typeof(IWebForm).FullName + "Model";
        }

        #region IBorderLayoutDiv 成员

        /// <summary>
        /// 绘制前赋值，客户端会修改
        /// </summary>
        public bool IsLayout
        {
            // Set by LayOut from its argument. A parent's LayOut only puts a non-BorderLayoutDiv
            // child into its slots when this is already true.
            get;
            set;
        }

        /// <summary>
        /// A hidden region adds nothing to the running offsets in LayOutView, and RenderBeginTag
        /// writes display:none for it.
        /// </summary>
        private bool isHidden;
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

        /// <summary>
        /// An assignment of 0 is ignored and treated as "no value". Once set, the field cannot go
        /// back to 0 through this setter, so a 0 from the layout code leaves the previous height in
        /// place.
        /// </summary>
        private int height;
        public int Height
        {
            set
            {
                if (value != 0)
                {
                    height = value;
                }
            }
            get
            {
                return height;
            }
        }

        /// <summary>
        /// Follows the same zero-ignoring rule as Height. A width of 0 read by a parent's
        /// getLeftWidth marks this region as flexible.
        /// </summary>
        private int width;
        public int Width
        {
            set
            {
                if (value != 0)
                {
                    width = value;
                }
            }
            get
            {
                return width;
            }
        }

        /// <summary>
        /// LayoutLeft and LayoutTop follow the same rule: assigning 0 keeps the previous offset, so
        /// a region placed at an edge keeps whatever offset it had (0 if it was never set).
        /// </summary>
        private int left;
        public int LayoutLeft
        {

            set
            {
                if (value != 0)
                {
                    left = value;
                }
            }
            get
            {
                return left;
            }
        }

        private int top;
        public int LayoutTop
        {
           set
            {
                if (value != 0)
                {
                    top = value;
                }
            }
            get
            {
                return top;
            }
        }

        /// <summary>
        /// A region sits in the Center slot unless another BorderType is given.
        /// </summary>
        private BorderLayoutDiv.BorderTypeEnum borderType = BorderLayoutDiv.BorderTypeEnum.Center;
        public BorderLayoutDiv.BorderTypeEnum BorderType
        {
            set
            {
                borderType = value;
            }
            get
            {
                return borderType;
            }
        }



        /// <summary>
        /// This is an explicit interface member, reachable only through an IBorderLayoutDiv
        /// reference. A fresh LayOutView is built on each call, so slots from an earlier layout
        /// never carry over. Within one call, two children with the same BorderType leave the later
        /// one in the slot, because each assignment overwrites the last.
        /// </summary>
        void IBorderLayoutDiv.LayOut(bool islayout)
        {
            LayOutView layOutView = new LayOutView();
            IsLayout = islayout;
            foreach (object control in Controls)
            {
                Control tmpControl = (Control)control;
                if (control is IBorderLayoutDiv)
                {
                    IBorderLayoutDiv tmpDiv = (IBorderLayoutDiv)control;
                    // A child joins the layout only if its IsLayout is already true or it is a
                    // BorderLayoutDiv. Other IBorderLayoutDiv children are neither sized nor
                    // recursed into.
                    if (!tmpDiv.IsLayout && !(control is BorderLayoutDiv))
                    {
                        continue;
                    }
                    switch (tmpDiv.BorderType)
                    {
                        case BorderLayoutDiv.BorderTypeEnum.Bottom:
                            layOutView.Bottom = tmpDiv;
                            break;
                        case BorderLayoutDiv.BorderTypeEnum.Center:
                            layOutView.Center = tmpDiv;
                            break;
                        case BorderLayoutDiv.BorderTypeEnum.Left:
                            layOutView.Left = tmpDiv;
                            break;
                        case BorderLayoutDiv.BorderTypeEnum.Right:
                            layOutView.Right = tmpDiv;
                            break;
                        case BorderLayoutDiv.BorderTypeEnum.Top:
                            layOutView.Top = tmpDiv;
                            break;
                        // Any value outside the five named slots is treated as Center, matching
                        // the field default.
                        default:
                            layOutView.Center = tmpDiv;
                            break;
                    }
                }
                else
                {
                    // A child that is not a region is searched exactly one level down. Inside each
                    // ModelUserControl it holds, any IBorderLayoutDiv whose BorderType is Center
                    // becomes the Center slot, without the IsLayout check used above.
                    foreach (Object obj in tmpControl.Controls)
                    {
                        if (obj is CaltaFen.ROL.UI.Model.ModelUserControl)
                        {
                            Control myc = (Control)obj;
                            foreach (Object ob in myc.Controls)
                            {
                                if (ob is IBorderLayoutDiv)
                                {
                                    IBorderLayoutDiv div = (IBorderLayoutDiv)ob;
                                    if (div.BorderType == BorderLayoutDiv.BorderTypeEnum.Center)
                                    {
                                        layOutView.Center = div;
                                    }
                                }
                            }

                        }
                    }

                }
            }
            // Sizes and offsets are assigned before recursing, so each region's own LayOut divides
            // the Width and Height just given to it. Recursion runs Left, Top, Bottom, Right, then
            // Center, passing the same islayout flag down.
            LayOutView(layOutView);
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
        #endregion

        /// <summary>
        /// Returns the height the Top region should get and, as a side effect, adjusts the Center
        /// and Bottom heights so the column fits this control's height. topH is the requested Top
        /// height (0 when nothing is requested or Top is hidden). haveTop says whether a Top slot
        /// exists; without one, the caller discards the result and only the side effects matter. A
        /// Height of 0 on Center or Bottom marks that region as flexible.
        /// </summary>
        private int getTopHeight(LayOutView layOutView, int topH, bool haveTop)
        {
            // With neither Center nor Bottom, Top takes the whole height, for example 600 for a
            // 600-pixel control.
            if (layOutView.Center == null && layOutView.Bottom == null)
            {
                return height;
            }
            //1、中间和下边的都是Height==0的情况
            //2、中间==0下边!=0的底板情况,中间是没有控制的最后一列
            //3、中间!=0下边!=0的底板情况DIV
            //4、中间!=0下边==0的底板情况DIV
            //中间 
            if (layOutView.Center != null)
            {
                if (layOutView.Bottom == null)
                {
                    // Flexible Center with no Bottom: Top gets its request and Center gets the
                    // rest. With height 600 and topH 100, Center becomes 500 and 100 is returned.
                    // A request of 0 gives all 600 to Center; a request of 600 or more gives all
                    // 600 to Top.
                    if (layOutView.Center.Height == 0)
                    {
                        if (topH == 0)
                        {
                            layOutView.Center.Height = height;
                            return 0;
                        }
                        else if (topH >= height)
                        {
                            return height;
                        }
                        else
                        {
                            layOutView.Center.Height = height - topH;
                            return topH;
                        }
                    }
                    else
                    {
                        // A fixed Center takes priority over the Top request. It is clamped to the
                        // height and Top gets the remainder, so height 600 with Center 400 returns
                        // 200 whatever topH was.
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
                    //表示下边也是不限制大小的Div
                    if (layOutView.Center.Height == 0)
                    {
                        // When both Center and Bottom are flexible, this is handled like the
                        // Center-only case, and Bottom's height is left unchanged.
                        if (layOutView.Bottom.Height == 0)
                        {
                            if (topH == 0)
                            {
                                layOutView.Center.Height = height;
                                return 0;
                            }
                            else if (topH >= height)
                            {
                                return height;
                            }
                            else
                            {
                                layOutView.Center.Height = height - topH;
                                return topH;
                            }
                        }
                        else
                        {
                            // Flexible Center with fixed Bottom: Bottom keeps its height where it
                            // fits and Center takes the gap. With height 600, topH 100 and Bottom
                            // 50, Center becomes 450 and 100 is returned. If topH plus Bottom
                            // exceeds the height, Bottom is cut instead: topH 500 with Bottom 200
                            // sets Bottom to 100.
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
                                else if (topH + layOutView.Bottom.Height > height)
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
                        // Fixed Center keeps its height, clamped to this control's, and Bottom
                        // absorbs the difference. With a Top slot, Top gets what is left after
                        // Center and Bottom, ignoring topH: height 600 with Center 300 and Bottom
                        // 100 returns 200. If Center and Bottom overflow, Bottom shrinks and Top
                        // gets 0.
                        if (layOutView.Center.Height >= height)
                        {
                            layOutView.Center.Height = height;
                            layOutView.Bottom.Height = 0;
                            return 0;
                        }
                        if (haveTop)
                        {
                            int tmpHeight = height - layOutView.Center.Height - layOutView.Bottom.Height;
                            if (tmpHeight >= 0)
                            {
                                return tmpHeight;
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
            else
            {
                // No Center: a flexible Bottom takes the whole height unless a Top slot exists, in
                // which case Top takes it all. A fixed Bottom is clamped and Top gets the
                // remainder, so height 600 with Bottom 150 returns 450.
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
        /// Horizontal counterpart of getTopHeight, with Left for Top, Right for Bottom and Width
        /// for Height. It returns the width for the Left region and adjusts the Center and Right
        /// widths to fill this control's width. For example, width 1000 with leftW 200, a flexible
        /// Center and a Right of 150 gives Center 650 and returns 200. A fixed Center of 700 with a
        /// Right of 100 returns 200 when a Left slot exists, ignoring leftW.
        /// </summary>
        private int getLeftWidth(LayOutView layOutView, int leftW, bool haveLeft)
        {
            if (layOutView.Center == null && layOutView.Right == null)
            {
                return width;
            }
            //中间 
            if (layOutView.Center != null)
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
                        else if (leftW >= width)
                        {
                            return width;
                        }
                        else
                        {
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
                    //表示右边也是不限制大小的Div
                    if (layOutView.Center.Width == 0)
                    {
                        if (layOutView.Right.Width == 0)
                        {
                            if (leftW == 0)
                            {
                                layOutView.Center.Width = width;
                                return 0;
                            }
                            else if (leftW >= width)
                            {
                                return width;
                            }
                            else
                            {
                                layOutView.Center.Width = width - leftW;
                                return leftW;
                            }
                        }
                        else
                        {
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
                                else if (leftW + layOutView.Right.Width > width)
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
                        // Without a Left slot, Right absorbs all the width a fixed Center leaves,
                        // overwriting its own value; width 1000 with Center 700 sets Right to 300.
                        if (haveLeft)
                        {
                            int tmpHeight = width - layOutView.Center.Width - layOutView.Right.Width;
                            if (tmpHeight >= 0)
                            {
                                return tmpHeight;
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
            else
            {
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
        /// The width pass runs first and the height pass second. They change different properties,
        /// so neither pass affects the other. Each pass runs even without a Left or Top slot, for
        /// its side effects on Center and on Right or Bottom.
        /// </summary>
        private void LayOutView(LayOutView layOutView)
        {
            //最小宽度和高度
            if (layOutView.Left != null)
            {
                // Left and Right span the full height, and Top and Bottom the full width,
                // regardless of the other slots.
                layOutView.Left.Height = height;
                // A hidden Left requests 0 width, leaving its share to Center or Right as
                // getLeftWidth's rules decide.
                if (layOutView.Left.IsHidden)
                {
                    layOutView.Left.Width = getLeftWidth(layOutView, 0, true);
                }
                else
                {
                    layOutView.Left.Width = getLeftWidth(layOutView, layOutView.Left.Width, true);
                }
            }
            else
            {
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
            // These locals shadow the fields of the same name. They accumulate offsets for the
            // child regions and leave this control's own position untouched. Only Center, Right's
            // left offset and Bottom's top offset are assigned here; Left and Top keep the offsets
            // they already hold.
            int left = 0;
            int top = 0;
            if (layOutView.Left != null && !layOutView.Left.IsHidden)
            {
                left += layOutView.Left.Width;
            }
            if (layOutView.Top != null && !layOutView.Top.IsHidden)
            {
                top += layOutView.Top.Height;
            }
            // A visible Left of 200 and Center of 600 put Right at 800, while a hidden Center puts
            // Right at 200. In the same way, Top 100 and Center 400 put Bottom at 500.
            if (layOutView.Center != null && !layOutView.Center.IsHidden)
            {
                layOutView.Center.LayoutLeft = left;
                left += layOutView.Center.Width;
                layOutView.Center.LayoutTop = top;
                top += layOutView.Center.Height;
            }
            if (layOutView.Right != null && !layOutView.Right.IsHidden)
            {
                layOutView.Right.LayoutLeft = left;
            }
            if (layOutView.Bottom != null && !layOutView.Bottom.IsHidden)
            {
                layOutView.Bottom.LayoutTop = top;
            }
        }
         
        /// <summary>
        /// Every attribute is queued before writer.RenderBeginTag at the end, because
        /// HtmlTextWriter applies pending attributes to the next tag it opens. The id comes from
        /// ID, not ClientID.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID);
            if (!String.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            }
            // Every entry in Attributes is copied onto the div unchanged.
            foreach (var key in Attributes.Keys)
            {
                writer.AddAttribute(key.ToString(), Attributes[key.ToString()]);
            }
            // DefaultOptions is called before _options is formatted into the opt attribute below.
            DefaultOptions();

            if (ClientModelDefine != null)
            {
                // The opt attribute wraps whatever _options formats to: if _options prints as
                // {a:1}, the attribute becomes {options:{a:1}}.
                string jsOpt = string.Format("options:{0}", this._options);
                writer.AddAttribute("entry", ClientModelDefine);
                writer.AddAttribute("opt", "{"+jsOpt+"}");
            }
            // Only a control that took part in layout gets inline positioning. It is placed
            // absolutely at its layout offsets with its laid-out size, for example left 200px, top
            // 100px, width 600px, height 400px, with display none or block taken from IsHidden.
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
                Style["left"] = left + "px";
                Style["top"] = top + "px";
                Style["width"] = width + "px";
                Style["height"] = height + "px";
                Style["position"] = "absolute";
                // A marker attribute named after the slot, such as top="top", identifies which
                // region the div holds. Any unknown value gets center.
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
                writer.AddAttribute(HtmlTextWriterAttribute.Style, Style.Value);                
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
        }

        /// <summary>
        /// Closes the div by popping the writer's tag stack.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.RenderEndTag();
        }
    }
}
