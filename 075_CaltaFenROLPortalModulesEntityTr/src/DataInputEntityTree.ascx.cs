/*
 * Hosts a data-input entity tree inside a bordered layout. On load it resolves script and style
 * URLs and writes a JavaScript-style options string onto BorderLayoutDiv1, built from the domains,
 * the current request's waiting-work data and the tab/module references. It then loads a
 * DataInputOneEntityTree child into the main div. Through IBorderLayoutDiv, LayOut sorts child
 * controls into five border slots, and LayOutView sizes them from this control's height and width
 * using getLeftWidth and getTopHeight. It then positions each visible slot and recurses into every
 * slot, so Height and Width should be set before LayOut runs.
 */
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.ResourceManager;
using Portal.API;

namespace CaltaFen.ROL.Portal.Modules.EntityTree
{
    using CaltaFen.ROL.UI.Model.Common;
    using System;
    using CaltaFen.ROL.UI.EntityTree;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.Workflow.Report.ToDo;

    [UsingModels(
        typeof(DataInputEntityTreeModel)
        )]
    public class DataInputEntityTree : Module ,IBorderLayoutDiv
    {
        /// <summary>
        /// Key handed to ResourceUrlManager.GetScriptResourceUrl in Page_Load to fill
        /// EntityTreeResourceUrl.
        /// </summary>
        public const string EntityTreeResourceName = "DIEntityTree";
        protected string EntityTreeResourceUrl;
        /// <summary>
        /// Both URL fields stay empty until Page_Load resolves them.
        /// </summary>
        protected string cssUrl = "";
        protected string jsUrl = "";

        /// <summary>
        /// Page_Load writes attributes to BorderLayoutDiv1 and adds the child tree to
        /// entitytree_main_div, so both must exist by the time the page loads.
        /// </summary>
        protected BorderLayoutDiv BorderLayoutDiv1;
        protected BorderLayoutDiv BorderLayoutDiv2;
        protected BorderLayoutDiv entitytree_main_div;

        public string CurrentPath { get { return ResolveUrl("~/Modules/Entity/EntityTree/"); } }

        public string EntityTreePath { get { return ResolveUrl("~/Modules/Entity/EntityTree/"); } }
        /// <summary>
        /// Held as script text: it goes unquoted into the opt string and is copied as-is to the
        /// child tree, so any value set must already be a valid literal such as the default array.
        /// </summary>
        private string _Domains = "['EntityTree']";
        public string Domains
        {
            get { return _Domains; }
            set { _Domains = value; }
        }
        public bool ShowTab { get; set; }

        private string _DataInputModuleTabRef;
        public string DataInputModuleTabRef
        {
            get
            {
                // Wraps a non-empty value in single quotes so it reads as a string in the options
                // object, e.g. "tab1" gives 'tab1'. A null or empty value gives the bare word
                // null.
                if (!string.IsNullOrEmpty(_DataInputModuleTabRef))
                {
                    return "'" + _DataInputModuleTabRef + "'";
                }
                return "null";
            }
            set { _DataInputModuleTabRef = value; }
        }

        private string _DataInputModuleRef;
        public string DataInputModuleRef
        {
            get
            {
                // Same quoting as DataInputModuleTabRef: a non-empty value gives 'value',
                // otherwise null.
                if (!string.IsNullOrEmpty(_DataInputModuleRef))
                {
                    return "'" + _DataInputModuleRef + "'";
                }
                return "null";
            }
            set { _DataInputModuleRef = value; }
        }
        public string OriginalWork
        {
            get
            {
                // Read afresh from the current HttpContext on every get, so each use re-queries
                // the request.
                var work = WaitingWorksInfoDecoder.GetWorksData(System.Web.HttpContext.Current);
                if (string.IsNullOrEmpty(work)) return "null";
                // JavaScriptStringEncode escapes quotes and backslashes so the data cannot end the
                // single-quoted literal early. Empty data gives null instead.
                return "'" + System.Web.HttpUtility.JavaScriptStringEncode(work) + "'";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            cssUrl = ResolveUrl("~/Modules/Entity/EntityTree/Style/");
            jsUrl = ResolveUrl("~/Modules/Entity/EntityTree/");

            // Resolved through the resource manager rather than a fixed path, keyed by
            // EntityTreeResourceName.
            EntityTreeResourceUrl = ResourceUrlManager.GetScriptResourceUrl(EntityTreeResourceName);


            BorderLayoutDiv1.Attributes["currentpath"] = CurrentPath;
            // With the default Domains and no references or work data, this yields
            // {options:{Domains:['EntityTree'],ModelName:'DataInputEntityTree',OriginalWork:null,DataInputModuleTabRef:null,DataInputModuleRef:null}}.
            BorderLayoutDiv1.Attributes["opt"] = "{options:{Domains:" + Domains
                                          + ",ModelName:'DataInputEntityTree',OriginalWork:" + OriginalWork + ",DataInputModuleTabRef:"
                                          + DataInputModuleTabRef + ",DataInputModuleRef:"
                                          + DataInputModuleRef + "}}";
            // The path is relative to this control. The direct cast throws InvalidCastException if
            // the loaded control is not a DataInputOneEntityTree.
            var oneEntityTreeControl = (DataInputOneEntityTree)LoadControl("DataInputOneEntityTree.ascx");

            oneEntityTreeControl.Domains = Domains;
            // The child shares Domains, ShowTab and IsLayout with this module but gets a fixed
            // model base name. IsLayout is copied as it stands at load time, not as LayOut later
            // sets it.
            oneEntityTreeControl.ModelNameBase = "DefaultEntity";
            oneEntityTreeControl.ShowTab = ShowTab;
            oneEntityTreeControl.IsLayout = IsLayout;
            entitytree_main_div.Controls.Add(oneEntityTreeControl);
        }

        /// <summary>
        /// Set by IBorderLayoutDiv.LayOut. The parent's LayOut reads it to decide whether this
        /// control takes a border slot.
        /// </summary>
        public bool IsLayout { get; set; }

        private bool isHidden;
        public bool IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }

        private int height;
        public int Height
        {
            get { return height; }
            set
            {
                // A zero assignment is ignored and the previous height stays. Layout code that
                // writes 0 to a slot of this type therefore leaves its old value in place.
                if (value != 0) {
                    height = value;
                }
            }
        }

        private int width;
        public int Width
        {
            get { return width; }
            set
            {
                // As with Height, assigning 0 keeps the previous width.
                if (value != 0)
                {
                    width = value;
                }
            }
        }

        private int left;
        public int LayoutLeft
        {
            get { return left; }
            set
            {
                // Zero is ignored here too, so an offset cannot be reset to 0 through this
                // property.
                if (value != 0)
                {
                    left = value;
                }
            }

        }

        private int top;
        public int LayoutTop
        {
            get { return top; }
            set
            {
                // Zero is ignored, so once a nonzero top offset is set it is kept when a later
                // layout computes 0.
                if (value != 0)
                {
                    top = value;
                }
            }
        }


        /// <summary>
        /// Defaults to Center, so an instance whose type is never set fills the middle slot of its
        /// parent.
        /// </summary>
        private BorderLayoutDiv.BorderTypeEnum borderType = BorderLayoutDiv.BorderTypeEnum.Center;
        public BorderLayoutDiv.BorderTypeEnum BorderType
        {
            get { return borderType; }
            set { borderType = value; }
        }

        /// <summary>
        /// Works on direct children only. A border child takes the slot named by its BorderType.
        /// Other children are searched two levels down, through ModelUserControl instances, for
        /// Center-type divs. A later match for the same slot replaces an earlier one.
        /// </summary>
        void IBorderLayoutDiv.LayOut(bool islayout)
        {
            var layView = new LayOutView();
            IsLayout = islayout;
            foreach (var control in Controls)
            {
                var ctrl = ((System.Web.UI.Control) control);
                if (control is IBorderLayoutDiv)
                {
                    var borderLayoutDiv = (IBorderLayoutDiv)control;

                    // A border child that is not flagged IsLayout is skipped unless it is a plain
                    // BorderLayoutDiv, which is always placed.
                    if (!borderLayoutDiv.IsLayout && !(control is BorderLayoutDiv)) continue;
                    switch (borderLayoutDiv.BorderType)
                    {
                        case BorderLayoutDiv.BorderTypeEnum.Bottom:
                            layView.Bottom = borderLayoutDiv;
                            break;
                        case BorderLayoutDiv.BorderTypeEnum.Center:
                            layView.Center = borderLayoutDiv;
                            break;
                        case BorderLayoutDiv.BorderTypeEnum.Left:
                            layView.Left = borderLayoutDiv;
                            break;
                        case BorderLayoutDiv.BorderTypeEnum.Right:
                            layView.Right = borderLayoutDiv;
                            break;
                        case BorderLayoutDiv.BorderTypeEnum.Top:
                            layView.Top = borderLayoutDiv;
                            break;
                        // Any unlisted border type falls back to the Center slot.
                        default:
                            layView.Center = borderLayoutDiv;
                            break;
                    }
                }                    
                else
                {
                    // Only Center-type divs found inside a ModelUserControl are used here. Other
                    // slot types at that depth are ignored.
                    foreach (var UserControl in ctrl.Controls)
                    {
                        if (UserControl is ModelUserControl)
                        {
                            var ctl = (System.Web.UI.Control)UserControl;
                            foreach (var c in ctl.Controls)
                            {
                                if (c is IBorderLayoutDiv)
                                {
                                    var b = (IBorderLayoutDiv)c;
                                    if (b.BorderType == BorderLayoutDiv.BorderTypeEnum.Center)
                                    {
                                        layView.Center = b;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Sizes and offsets are assigned first, so that each slot's own LayOut, called below
            // in the order Left, Top, Bottom, Right, Center, works from its new dimensions.
            LayOutView(layView);

            if (layView.Left != null)
            {
                layView.Left.LayOut(islayout);
            }
            if (layView.Top != null)
            {
                layView.Top.LayOut(islayout);
            }
            if (layView.Bottom != null)
            {
                layView.Bottom.LayOut(islayout);
            }
            if (layView.Right != null)
            {
                layView.Right.LayOut(islayout);
            }
            if (layView.Center != null)
            {
                layView.Center.LayOut(islayout);
            }
        }

        /// <summary>
        /// Returns the height the Top slot should get for a requested topH, and may change Center
        /// and Bottom heights so that the three share this control's height. Example: height 600,
        /// topH 100, Center 0, Bottom 50 gives Center 450 and returns 100.
        /// </summary>
        private int getTopHeight(LayOutView layOutView, int topH, bool haveTop)
        {
            // With nothing below the top, the top takes the whole height.
            if (layOutView.Center == null && layOutView.Bottom == null)
            {
                return height;
            }

            if (layOutView.Center != null)
            {
                if (layOutView.Bottom == null)
                {

                    // A zero center height means "fill what is left". Example: height 600, topH
                    // 150 sets Center to 450 and returns 150. If topH is at least 600, the top
                    // gets everything and Center keeps 0.
                    if (layOutView.Center.Height == 0)
                    {
                        if (topH == 0)
                        {
                            layOutView.Center.Height = height;
                            return 0;
                        }
                        if (topH >= height)
                        {
                            return height;
                        }
                        layOutView.Center.Height = height - topH;
                        return topH;
                    }
                    // A fixed center wins. An oversized center is clamped to the full height and
                    // the top gets 0, otherwise the top gets the remainder.
                    if (layOutView.Center.Height >= height)
                    {
                        layOutView.Center.Height = height;
                        return 0;
                    }
                    return height - layOutView.Center.Height;
                }

                if (layOutView.Center.Height == 0)
                {
                    if (layOutView.Bottom.Height == 0)
                    {
                        if (topH == 0)
                        {
                            layOutView.Center.Height = height;
                            return 0;
                        }
                        if (topH >= height)
                        {
                            return height;
                        }
                        layOutView.Center.Height = height - topH;
                        return topH;
                    }
                    // Without a top request, the bottom keeps its height (clamped to the full
                    // height) and the center fills the rest.
                    if (topH == 0)
                    {
                        if (layOutView.Bottom.Height >= height)
                        {
                            layOutView.Bottom.Height = height;
                            layOutView.Center.Height = 0;
                            return 0;
                        }
                        layOutView.Center.Height = height - layOutView.Bottom.Height;
                        return 0;
                    }
                    if (topH >= height)
                    {
                        layOutView.Bottom.Height = 0;
                        return height;
                    }
                    // On overflow only the bottom shrinks. Example: height 600, topH 400, Bottom
                    // 300 sets Bottom to 200, and Center is left at 0.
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
                if (layOutView.Center.Height >= height)
                {
                    layOutView.Center.Height = height;
                    layOutView.Bottom.Height = 0;
                    return 0;
                }
                // With a top present and a fixed center, the top gets the leftover: e.g. 600 - 400
                // - 100 = 100. If that is negative, the bottom is cut to fit under the center and
                // the top gets 0.
                if (haveTop)
                {
                    var temp = height - layOutView.Center.Height - layOutView.Bottom.Height;
                    if (temp >= 0)
                    {
                        return temp;
                    }
                    layOutView.Bottom.Height = height - layOutView.Center.Height;
                    return 0;
                }
                layOutView.Bottom.Height = height - layOutView.Center.Height;
                return 0;
            }

            // Bottom only, no center. A zero bottom gives everything to the top when one exists,
            // otherwise the bottom fills the height.
            if (layOutView.Bottom.Height == 0)
            {
                if (!haveTop)
                {
                    layOutView.Bottom.Height = height;
                    return 0;
                }
                return height;
            }
            if (layOutView.Bottom.Height >= height)
            {
                layOutView.Bottom.Height = height;
                return 0;
            }

            return height - layOutView.Bottom.Height;
        }

        /// <summary>
        /// Mirror of getTopHeight for widths, sharing this control's width between Left, Center and
        /// Right. It differs in the branch where the Left slot exists and the center has a fixed
        /// width.
        /// </summary>
        private int getLeftWidth(LayOutView layOutView, int leftW, bool haveLeft)
        {
            if (layOutView.Center == null && layOutView.Right == null)
            {
                return width;
            }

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
                        if (leftW >= width)
                        {
                            return width;
                        }
                        layOutView.Center.Width = width - leftW;
                        return leftW;
                    }
                    if (layOutView.Center.Width >= width)
                    {
                        layOutView.Center.Width = width;
                        return 0;
                    }
                    return width - layOutView.Center.Width;
                }

                if (layOutView.Center.Width == 0)
                {
                    if (layOutView.Right.Width == 0)
                    {
                        if (leftW == 0)
                        {
                            layOutView.Center.Width = width;
                            return 0;
                        }
                        if (leftW >= width)
                        {
                            return width;
                        }
                        layOutView.Center.Width = width - leftW;
                        return leftW;
                    }
                    if (leftW == 0)
                    {
                        if (layOutView.Right.Width >= width)
                        {
                            layOutView.Right.Width = width;
                            layOutView.Center.Width = 0;
                            return 0;
                        }
                        layOutView.Center.Width = width - layOutView.Right.Width;
                        return 0;
                    }
                    if (leftW >= width)
                    {
                        layOutView.Right.Width = 0;
                        return width;
                    }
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
                if (layOutView.Center.Width >= width)
                {
                    layOutView.Center.Width = width;
                    layOutView.Right.Width = 0;
                    return 0;
                }
                if (haveLeft)
                {
                    // A hidden left slot gives up its width: the right slot takes everything
                    // beside the center.
                    if (layOutView.Left.IsHidden)
                    {
                        layOutView.Right.Width = width - layOutView.Center.Width;
                        return 0;
                    }
                    // A nonzero left request that fits next to the center is honoured, and the
                    // right slot takes the rest. Example: width 1000, Center 600, leftW 200 sets
                    // Right to 200 and returns 200.
                    if (leftW != 0 && leftW + layOutView.Center.Width <= width)
                    {
                        layOutView.Right.Width = width - layOutView.Center.Width - leftW;
                        return leftW;
                    }
                    // Otherwise the left gets what the center and right leave. If that is
                    // negative, the right is cut and the left gets 0.
                    var temp = width - layOutView.Center.Width - layOutView.Right.Width;
                    if (temp >= 0)
                    {
                        return temp;
                    }
                    layOutView.Right.Width = width - layOutView.Center.Width;
                    return 0;
                }

                layOutView.Right.Width = width - layOutView.Center.Width;
                return 0;
            }

            if (layOutView.Right.Width == 0)
            {
                if (!haveLeft)
                {
                    layOutView.Right.Width = width;
                    return 0;
                }
                return width;
            }
            if (layOutView.Right.Width >= width)
            {
                layOutView.Right.Width = width;
                return 0;
            }

            return width - layOutView.Right.Width;
        }

        /// <summary>
        /// Stretches Left and Right to the full height and Top and Bottom to the full width,
        /// computes widths before heights, and then places the visible slots. A hidden Left or Top
        /// requests 0, so its neighbours fill the space, but its own size is still set to the
        /// returned value.
        /// </summary>
        private void LayOutView(LayOutView layOutView)
        {
            if (layOutView.Left != null)
            {
                layOutView.Left.Height = height;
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
                // Called without a left slot only for its side effects on the Center and Right
                // widths. The return value is not needed.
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

            // Local running offsets, separate from the left and top fields of this control. Only
            // the visible Left width and Top height start them off.
            var top = 0;
            var left = 0;

            if (layOutView.Left != null && !layOutView.Left.IsHidden)
            {
                left += layOutView.Left.Width;
            }

            if (layOutView.Top != null && !layOutView.Top.IsHidden)
            {
                top += layOutView.Top.Height;
            }

            //从此开始布局

            if (layOutView.Center != null && !layOutView.Center.IsHidden)
            {
                // The center sits just after the visible left and top slots. Its size advances
                // both offsets, so the right and bottom slots land after it.
                layOutView.Center.LayoutLeft = left;
                left += layOutView.Center.Width;

                layOutView.Center.LayoutTop = top;
                top += layOutView.Center.Height;
            }

            if (layOutView.Right != null && !layOutView.Right.IsHidden)
            {
                // Example: Left 200 and Center 600 put the right slot at 800. With no visible
                // center it sits directly after the left slot. Its top offset is not set here.
                layOutView.Right.LayoutLeft = left;
            }

            if (layOutView.Bottom != null && !layOutView.Bottom.IsHidden)
            {
                // The bottom slot starts after the top and center heights. Its left offset is not
                // set here, nor are the offsets of the Left and Top slots.
                layOutView.Bottom.LayoutTop = top;
            }
        }
    }
}
