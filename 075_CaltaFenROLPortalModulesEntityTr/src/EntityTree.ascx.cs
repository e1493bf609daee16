/*
 * Renders an entity tree user control. On page load it copies its public settings into the
 * embedded data sets, tree and filter list. It also writes those settings as a script object
 * literal into the container's opt attribute for the client script it registers. It also acts as a
 * border-layout panel: LayOut sorts child panels into Left, Top, Bottom, Right and Center slots,
 * LayOutView sizes and places them within this control's Height and Width, and each slotted panel
 * is then laid out in turn. getLeftWidth and getTopHeight return the Left or Top size and write
 * Center, Right or Bottom sizes back as a side effect, treating a size of zero as not set.
 */
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.ResourceManager;
using System;
using System.Web.UI;

namespace CaltaFen.ROL.Portal.Modules.EntityTree
{
    [UsingModels(
    typeof(CaltaFen.ROL.UI.EntityTree.EntityTreeModel),
    typeof(UI.EntityTree.EntityTreeDSModel),
    typeof(UI.EntityTree.EntityTree_SelectEntitysDSModel),
    typeof(UI.EntityTree.EntityTree_Entitys_WebTreeControlModel),
    typeof(UI.EntityTree.EntityTree_EntitysFilter_WebListControlModel))]
    public partial class EntityTree : ModelUserControl, IBorderLayoutDiv
    {
        /// <summary>
        /// 组件名
        /// </summary>
        public const string EntityTreeResourceName = "EntityTree";
        /// <summary>
        /// When true, Page_Load does not register the script include for the client script.
        /// </summary>
        public bool JsLoaded = false;

        /// <summary>
        /// js文件路径
        /// </summary>
        protected string EntityTreeResourceUrl;

        /// <summary>
        /// Page_Load overwrites this with the resolved application path of the module folder, so
        /// any value assigned earlier is lost.
        /// </summary>
        public string CurrentPath { get; set; }

        /// <summary>
        /// Holds script array literal text, not a quoted string. Page_Load writes it unquoted into
        /// the opt literal and also hands it to every inner data and view control.
        /// </summary>
        private string _Domains = "['Client']";
        /// <summary>
        /// 模型域
        /// </summary>
        public string Domains { get { return _Domains; } set { _Domains = value; } }
        /// <summary>
        /// 是否有根节点 true(有) false(没有) default:false
        /// </summary>
        public bool HasRootNode { get; set; }
        /// <summary>
        /// 模型函数名
        /// </summary>
        public string ModelNameBase { get; set; }
        /// <summary>
        /// 任务实体视集合ID
        /// 在取时期路径时用，例如业务表单
        /// </summary>
        public int EntityViewId { get; set; }
        /// <summary>
        /// 任务ID
        /// 在取时期路径时用，例如业务表单
        /// </summary>
        public int TaskId { get; set; }
        /// <summary>
        /// 期间
        /// </summary>
        public string PeriodId { get; set; }
        /// <summary>
        /// 地区方案
        /// </summary>
        public string AreaCode { get; set; }
        /// <summary>
        /// 实体显示模式:ShowID和ShowCode不能同时为真,同时为真时以ShowID为主
        /// </summary>
        private TreeMode _Mode = TreeMode.ShowID;
        /// <summary>
        /// 实体显示模式:ShowID和ShowCode不能同时为真,同时为真时以ShowID为主
        /// </summary>
        public TreeMode Mode { get { return _Mode; } set { _Mode = value; } }
        /// <summary>
        /// 查询当前树的版本日期 
        /// </summary>
        /// <remarks>用于查询历史树</remarks>
        public Int64 QueryVersionDate { get; set; }
        /// <summary>
        /// 自动选择最后一个节点
        /// </summary>
        public bool IsDefaultSelectLastEntity { get; set; }
        /// <summary>
        /// 过滤控件显示内容,默认显示(实体ID,名称)
        /// </summary>
        public WebListControl.SelectMode FilterListViewMode
        {
            // Write-only: nothing is stored here; the value goes straight to the filter list
            // control's Mode.
            set { this.EntityTree_EntityFilter_WebListControl.Mode = value; }
        }
        private string _DefaultEntityKey = null;
        /// <summary>
        /// 默认选择实体树中与Key相同的实体
        /// </summary>
        public string DefaultEntityKey
        {
            // Returns script literal text for the opt string rather than the raw key.
            get
            {
                if (!string.IsNullOrEmpty(_DefaultEntityKey))
                {
                    // For example, a key of A01 yields 'A01', quotes included.
                    return "'" + _DefaultEntityKey + "'";
                }
                // Both null and empty give the bare script literal null.
                return "null";
            }
            set
            {
                _DefaultEntityKey = value;
            }
        }
        /// <summary>
        /// Chooses the data set the tree binds to: true binds the {ModelNameBase}DS set, false the
        /// {ModelNameBase}SelectEnttiysDS set.
        /// </summary>
        private bool _IsViewAll = true;
        /// <summary>
        /// 是否显示全部,默认显示全部
        /// </summary>
        public bool IsViewAll { get { return _IsViewAll; } set { _IsViewAll = value; } }

        private bool _CanChangeView = false;
        /// <summary>
        /// 是否可以改变视图，默认值为：false
        /// </summary>
        public bool CanChangeView { get { return _CanChangeView; } set { _CanChangeView = value; } }

        /// <summary>
        /// Reads the public properties, so they must be assigned before this runs. Each load
        /// rebuilds every setting from them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.EntityTreeResourceUrl = ResourceUrlManager.GetScriptResourceUrl(EntityTreeResourceName);
            // For example, ModelNameBase Org with IsViewAll false gives OrgSelectEnttiys, and
            // bindDsName OrgSelectEnttiysDS.
            var modelName = this.IsViewAll ? this.ModelNameBase : this.ModelNameBase + "SelectEnttiys";
            var bindDsName = modelName + "DS";

            // Resets the dock type on every load, overriding any BorderType assigned earlier.
            this.BorderType = BorderLayoutDiv.BorderTypeEnum.Center;

            // The opening brace pair is closed by the double brace appended at the end, giving
            // {options:{...}}. Each value is written as script literal text: booleans as true or
            // false, strings in single quotes, numbers as they format.
            var optStr = "{options:{";
            optStr += string.Format("ModelName:'{0}Model'", this.ModelNameBase);
            optStr += string.Format(",Domains:{0}", this.Domains);
            optStr += string.Format(",HasRootNode:{0}", this.HasRootNode ? "true" : "false");
            optStr += string.Format(",ModelNameBase:'{0}'", this.ModelNameBase);
            optStr += string.Format(",EntityViewId:{0}", this.EntityViewId);
            optStr += string.Format(",TaskId:{0}", this.TaskId);
            // A null PeriodId becomes null, but an empty one becomes ''. AreaCode follows the same
            // rule below.
            optStr += string.Format(",PeriodId:{0}", this.PeriodId == null ? "null" : "'" + this.PeriodId + "'");
            optStr += string.Format(",AreaCode:{0}", this.AreaCode == null ? "null" : "'" + this.AreaCode + "'");
            optStr += string.Format(",QueryVersionDate:{0}", this.QueryVersionDate);
            optStr += string.Format(",IsDefaultSelectLastEntity:{0}", this.IsDefaultSelectLastEntity ? "true" : "false");
            optStr += string.Format(",CanChangeView:{0}", this.CanChangeView ? "true" : "false");
            // Already quoted or null by the DefaultEntityKey getter, so no quotes are added here.
            optStr += string.Format(",DefaultEntityKey:{0}", this.DefaultEntityKey);
            optStr += string.Format(",BindDS:'{0}'", bindDsName);
            optStr += "}}";
            // The client script reads its configuration from this opt attribute on the container.
            this.ContainerDiv.Attributes.Add("opt", optStr);

            // Both data sets are configured whatever IsViewAll is. Only the one named by
            // bindDsName feeds the tree through Binds below.
            this.EntityTree_EntitysDS.Domains = this.Domains;
            this.EntityTree_EntitysDS.ModelName = string.Format("{0}DS", this.ModelNameBase);

            this.EntityTree_SelectEntitysDS.Domains = this.Domains;
            this.EntityTree_SelectEntitysDS.ModelName = string.Format("{0}SelectEnttiysDS", this.ModelNameBase);


            this.EntityTree_Entitys_WebTreeControl.Domains = this.Domains;
            this.EntityTree_Entitys_WebTreeControl.ModelName = string.Format("{0}Tree", this.ModelNameBase);
            // The doubled braces are format escapes. For Org with IsViewAll true this yields
            // {model:'OrgDS',query:'> *'}.
            this.EntityTree_Entitys_WebTreeControl.Binds = string.Format("{{model:'{0}',query:'> *'}}", bindDsName);
            this.EntityTree_Entitys_WebTreeControl.PassiveLoadData = true;
            this.EntityTree_Entitys_WebTreeControl.Mode = this.Mode;
            this.EntityTree_EntityFilter_WebListControl.Domains = this.Domains;
            this.EntityTree_EntityFilter_WebListControl.ModelName = string.Format("{0}List", this.ModelNameBase);

            CurrentPath = base.ResolveUrl("~/Modules/Entity/EntityTree/");

            if (!this.JsLoaded)
            {
                this.RegisterScriptInclude(EntityTreeResourceName, this.EntityTreeResourceUrl);
            }
        }
        #region IBorderLayoutDiv 成员

        /// <summary>
        /// LayOut sets this. A parent's LayOut reads it to decide whether this control takes a
        /// slot.
        /// </summary>
        public bool IsLayout { get; set; }
        bool _IsHidden = false;
        public bool IsHidden { get { return _IsHidden; } set { _IsHidden = value; } }
        /// <summary>
        /// Zero means not set. Without a panel size, the layout helpers fill in the remainder.
        /// </summary>
        int height = 0;
        public int Height
        {
            get
            { return height; }
            // Assigning zero is ignored, so once a nonzero height is stored it can't be reset to
            // zero through this setter.
            set
            {
                if (value != 0)
                {
                    height = value;
                }
            }
        }
        /// <summary>
        /// Same zero-as-unset rule as height: assigning zero leaves the stored width unchanged.
        /// </summary>
        int width = 0;
        public int Width
        {
            get
            { return width; }
            set
            {
                if (value != 0)
                {
                    width = value;
                }
            }
        }
        /// <summary>
        /// Horizontal offset written by a parent's LayOutView. A zero assignment is ignored like
        /// the sizes.
        /// </summary>
        int left = 0;
        public int LayoutLeft
        {
            get
            { return left; }
            set
            {
                if (value != 0)
                {
                    left = value;
                }
            }
        }
        /// <summary>
        /// Vertical offset written by a parent's LayOutView. A zero assignment is ignored like the
        /// sizes.
        /// </summary>
        int top = 0;
        public int LayoutTop
        {
            get
            { return top; }
            set
            {
                if (value != 0)
                {
                    top = value;
                }
            }
        }
        /// <summary>
        /// Also forced to Center by Page_Load on each load.
        /// </summary>
        BorderLayoutDiv.BorderTypeEnum borderType = BorderLayoutDiv.BorderTypeEnum.Center;
        /// <summary>
        /// 停靠类型
        /// </summary>
        public BorderLayoutDiv.BorderTypeEnum BorderType
        {
            get
            { return borderType; }
            set
            {
                borderType = value;
            }
        }

        /// <summary>
        /// Collects the direct child panels into one LayOutView, sizes and places them, then tells
        /// each slotted panel to lay itself out with the same flag.
        /// </summary>
        public void LayOut(bool islayout)
        {
            LayOutView layOut = new LayOutView();
            this.IsLayout = islayout;
            foreach (object item in this.Controls)
            {
                Control c = (Control)item;
                // A child panel takes a slot only if it reports IsLayout or is a BorderLayoutDiv;
                // other panels are skipped without searching their children.
                if (item is IBorderLayoutDiv)
                {
                    IBorderLayoutDiv ItemIsLayout = (IBorderLayoutDiv)item;
                    if (ItemIsLayout.IsLayout || item is BorderLayoutDiv)
                    {
                        // Each slot holds one panel. If two children share a dock type, the later
                        // one in Controls replaces the earlier.
                        switch (ItemIsLayout.BorderType)
                        {
                            case BorderLayoutDiv.BorderTypeEnum.Bottom:
                                layOut.Bottom = ItemIsLayout;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Center:
                                layOut.Center = ItemIsLayout;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Left:
                                layOut.Left = ItemIsLayout;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Right:
                                layOut.Right = ItemIsLayout;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Top:
                                layOut.Top = ItemIsLayout;
                                break;
                            // An unrecognised dock type falls back to the Center slot.
                            default:
                                layOut.Center = ItemIsLayout;
                                break;
                        }
                        continue;
                    }
                    continue;
                }
                // For a plain control, this looks two levels down: inside any child user control,
                // a panel docked Center becomes the Center slot. It may replace one found earlier.
                foreach (object child in c.Controls)
                {
                    if (child is ModelUserControl)
                    {
                        Control control = (Control)child;
                        foreach (object sub in control.Controls)
                        {
                            if (sub is IBorderLayoutDiv)
                            {
                                IBorderLayoutDiv subIBorder = (IBorderLayoutDiv)sub;
                                if (subIBorder.BorderType == BorderLayoutDiv.BorderTypeEnum.Center)
                                {
                                    layOut.Center = subIBorder;
                                }
                            }
                        }
                    }
                }

            }
            // Sizes and offsets must be set before the recursion below, so each child lays out its
            // own panels within its final size.
            LayOutView(layOut);

            // Children are laid out in the order Left, Top, Bottom, Right, Center. Empty slots are
            // skipped.
            if (layOut.Left != null)
            {
                layOut.Left.LayOut(islayout);
            }
            if (layOut.Top != null)
            {
                layOut.Top.LayOut(islayout);
            }
            if (layOut.Bottom != null)
            {
                layOut.Bottom.LayOut(islayout);
            }
            if (layOut.Right != null)
            {
                layOut.Right.LayOut(islayout);
            }
            if (layOut.Center != null)
            {
                layOut.Center.LayOut(islayout);
            }
        }

        /// <summary>
        /// Splits this.height among Top, Center and Bottom. It returns the height for Top and may
        /// write Center.Height or Bottom.Height. topH is the Top panel's requested height, zero
        /// when Top is hidden or absent. haveTop says whether a Top slot exists.
        /// </summary>
        private int getTopHeight(LayOutView layOutView, int topH, bool haveTop)
        {
            // With neither Center nor Bottom, Top gets the whole height.
            if (layOutView.Center == null && layOutView.Bottom == null)
                return height;
            // With Center but no Bottom, Center takes what Top leaves unless it has its own
            // height.
            if (layOutView.Center != null)
            {
                if (layOutView.Bottom == null)
                {
                    // Center unsized: for example, height 600 and topH 100 give Center 500 and Top
                    // 100. A topH of zero gives Center all 600.
                    if (layOutView.Center.Height == 0)
                    {
                        if (topH == 0)
                        {
                            layOutView.Center.Height = this.height;
                            return 0;
                        }
                        else
                        {
                            // If topH reaches the full height, Top takes it all and Center keeps
                            // its zero height.
                            if (topH >= this.height)
                            {
                                return this.height;
                            }
                            else
                            {
                                layOutView.Center.Height = this.height - topH;
                                return topH;
                            }
                        }
                    }
                    else
                    {
                        // A sized Center wins over topH. Center is clamped to the height, and Top
                        // gets only what is left, e.g. 600 minus 450 gives Top 150.
                        if (layOutView.Center.Height >= this.height)
                        {
                            layOutView.Center.Height = this.height;
                            return 0;
                        }
                        else
                        {
                            return this.height - layOutView.Center.Height;
                        }
                    }
                }
                else
                {
                    // Center and Bottom both present and Center unsized: Center is the filler.
                    if (layOutView.Center.Height == 0)
                    {
                        if (topH == 0)
                        {
                            if (layOutView.Bottom.Height == 0)
                            {
                                layOutView.Center.Height = this.height;
                                return 0;
                            }
                            else
                            {
                                // Bottom at or over the full height is clamped and takes
                                // everything. Center is set to zero, which a zero-ignoring setter
                                // leaves unchanged.
                                if (layOutView.Bottom.Height >= this.height)
                                {
                                    layOutView.Bottom.Height = this.height;
                                    layOutView.Center.Height = 0;
                                    return 0;
                                }
                                else
                                {
                                    layOutView.Center.Height = this.height - layOutView.Bottom.Height;
                                    return 0;
                                }
                            }
                        }
                        else
                        {
                            if (layOutView.Bottom.Height == 0)
                            {
                                if (topH >= this.height)
                                {
                                    return this.height;
                                }
                                else
                                {
                                    layOutView.Center.Height = this.height - topH;
                                    return topH;
                                }
                            }
                            else
                            {
                                // Top at or over the full height pushes Bottom to zero and takes
                                // everything.
                                if (topH >= this.height)
                                {
                                    layOutView.Bottom.Height = 0;
                                    return this.height;
                                }
                                else
                                {
                                    // If Top and Bottom overflow, Bottom shrinks to fit and Center
                                    // is left as is. For example, 600 with topH 500 and Bottom 200
                                    // gives Bottom 100.
                                    if ((topH + layOutView.Bottom.Height) > this.height)
                                    {
                                        layOutView.Bottom.Height = this.height - topH;
                                    }
                                    else
                                    {
                                        // For example, height 600, topH 100 and Bottom 150 give
                                        // Center 350.
                                        layOutView.Center.Height = this.height - topH - layOutView.Bottom.Height;
                                    }
                                    return topH;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Center sized and Bottom present: Center's height is kept, and Top and
                        // Bottom share the rest.
                        if (layOutView.Center.Height >= this.height)
                        {
                            layOutView.Center.Height = this.height;
                            layOutView.Bottom.Height = 0;
                            return 0;
                        }
                        else
                        {
                            // With a Top slot, Bottom keeps its height and Top gets the leftover.
                            // For example, 600 - 400 - 150 gives Top 50. If they overflow, Bottom
                            // is cut to what Center leaves and Top gets zero.
                            if (haveTop)
                            {
                                int bottomheight = this.height - layOutView.Center.Height - layOutView.Bottom.Height;
                                if (bottomheight >= 0)
                                {
                                    return bottomheight;
                                }
                                else
                                {
                                    layOutView.Bottom.Height = this.height - layOutView.Center.Height;
                                    return 0;
                                }
                            }
                            else
                            {
                                // Without a Top slot, Bottom absorbs everything Center leaves, and
                                // the return value is discarded by LayOutView.
                                layOutView.Bottom.Height = this.height - layOutView.Center.Height;
                                return 0;
                            }
                        }
                    }
                }
            }
            else
            {
                // No Center, only Bottom (and possibly Top).
                if (layOutView.Bottom.Height == 0)
                {
                    // An unsized Bottom fills the whole height when there is no Top. With a Top,
                    // Top takes everything instead.
                    if (!haveTop)
                    {
                        layOutView.Bottom.Height = this.height;
                        return 0;
                    }
                    else
                    {
                        return this.height;
                    }
                }
                else
                {
                    // A sized Bottom is clamped to the height, and Top gets the remainder, e.g.
                    // 600 minus 200 gives 400.
                    if (layOutView.Bottom.Height >= this.height)
                    {
                        layOutView.Bottom.Height = this.height;
                        return 0;
                    }
                    else
                    {
                        return this.height - layOutView.Bottom.Height;
                    }
                }
            }
        }
        /// <summary>
        /// Horizontal counterpart of getTopHeight. It splits this.width among Left, Center and
        /// Right, returns Left's width, and may write Center.Width or Right.Width. Only the branch
        /// where both Center and Right exist and Center is sized differs in how Left's own width is
        /// kept.
        /// </summary>
        private int getLeftWidth(LayOutView layOutView, int leftW, bool haveLeft)
        {
            if (layOutView.Center == null && layOutView.Right == null)
                return width;
            if (layOutView.Center != null)
            {
                if (layOutView.Right == null)
                {
                    if (layOutView.Center.Width == 0)
                    {
                        if (leftW == 0)
                        {
                            layOutView.Center.Width = this.width;
                            return 0;
                        }
                        else
                        {
                            if (leftW >= this.width)
                            {
                                return this.width;
                            }
                            else
                            {
                                layOutView.Center.Width = this.width - leftW;
                                return leftW;
                            }
                        }
                    }
                    else
                    {
                        if (layOutView.Center.Width >= this.width)
                        {
                            layOutView.Center.Width = this.width;
                            return 0;
                        }
                        else
                        {
                            return this.width - layOutView.Center.Width;
                        }
                    }
                }
                else
                {
                    // With Center unsized, the outcomes match getTopHeight. For example, width
                    // 800, leftW 200 and Right 150 give Center 450 and Left 200.
                    if (layOutView.Center.Width == 0)
                    {
                        if (layOutView.Right.Width == 0)
                        {
                            if (leftW == 0)
                            {
                                layOutView.Center.Width = this.width;
                                return 0;
                            }
                            else
                            {
                                if (leftW >= this.width)
                                {
                                    return this.width;
                                }
                                else
                                {
                                    layOutView.Center.Width = this.width - leftW;
                                    return leftW;
                                }
                            }
                        }
                        else
                        {
                            if (leftW == 0)
                            {
                                if (layOutView.Right.Width >= this.width)
                                {
                                    layOutView.Right.Width = this.width;
                                    layOutView.Center.Width = 0;
                                    return 0;
                                }
                                else
                                {
                                    layOutView.Center.Width = this.width - layOutView.Right.Width;
                                    return 0;
                                }
                            }
                            else
                            {
                                if (leftW >= this.width)
                                {
                                    layOutView.Right.Width = 0;
                                    return this.width;
                                }
                                else
                                {
                                    if ((leftW + layOutView.Right.Width) > this.width)
                                    {
                                        layOutView.Right.Width = this.width - leftW;
                                    }
                                    else
                                    {
                                        layOutView.Center.Width = this.width - leftW - layOutView.Right.Width;
                                    }
                                    return leftW;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A sized Center at or over the full width is clamped and pushes Right to
                        // zero, leaving Left zero.
                        if (layOutView.Center.Width >= this.width)
                        {
                            layOutView.Center.Width = this.width;
                            layOutView.Right.Width = 0;
                            return 0;
                        }
                        else
                        {
                            // Unlike the vertical case, a Left panel with an explicit width keeps
                            // it and Right takes the remainder. For example, 800 - 500 - 200
                            // leaves Right 100. If Center plus Left exceed the width, Right keeps
                            // its width and Left gets what Right leaves.
                            if (haveLeft)
                            {
                                if (layOutView.Left.Width != 0 && leftW + layOutView.Center.Width <= this.width)
                                {
                                    layOutView.Right.Width = this.width - layOutView.Center.Width - leftW;
                                    return leftW;
                                }
                                else
                                {
                                    int rightwidth = this.width - layOutView.Center.Width - layOutView.Right.Width;
                                    if (rightwidth >= 0)
                                    {
                                        return rightwidth;
                                    }
                                    else
                                    {
                                        layOutView.Right.Width = this.width - layOutView.Center.Width;
                                        return 0;
                                    }
                                }
                            }
                            else
                            {
                                // With no Left slot, Right absorbs what Center leaves; LayOutView
                                // discards the return.
                                layOutView.Right.Width = this.width - layOutView.Center.Width;
                                return 0;
                            }
                        }
                    }
                }
            }
            else
            {
                // No Center, only Right (and possibly Left): an unsized Right fills the width when
                // there is no Left. Otherwise Left takes it all.
                if (layOutView.Right.Width == 0)
                {
                    if (!haveLeft)
                    {
                        layOutView.Right.Width = this.width;
                        return 0;
                    }
                    else
                    {
                        return this.width;
                    }
                }
                else
                {
                    // A sized Right is clamped to the width, and Left gets the remainder.
                    if (layOutView.Right.Width >= this.width)
                    {
                        layOutView.Right.Width = this.width;
                        return 0;
                    }
                    else
                    {
                        return this.width - layOutView.Right.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Sizes the slotted panels, then sets their offsets from the sizes just computed. Widths
        /// and heights are worked out independently.
        /// </summary>
        private void LayOutView(LayOutView layOutView)
        {

            // Left always spans the full height. Its width comes from getLeftWidth, which also
            // fixes Center and Right widths.
            if (layOutView.Left != null)
            {
                layOutView.Left.Height = this.height;
                if (layOutView.Left.IsHidden)
                {
                    // A hidden Left requests zero width, so Center and Right can take its space.
                    layOutView.Left.Width = this.getLeftWidth(layOutView, 0, true);
                }
                else
                {
                    layOutView.Left.Width = this.getLeftWidth(layOutView, layOutView.Left.Width, true);
                }
            }
            else
            {
                // With no Left, the call still runs for its side effect of sizing Center and
                // Right. The returned width is dropped.
                this.getLeftWidth(layOutView, 0, false);
            }

            // Top always spans the full width. Its height comes from getTopHeight, which also
            // fixes Center and Bottom heights.
            if (layOutView.Top != null)
            {
                layOutView.Top.Width = this.width;
                if (layOutView.Top.IsHidden)
                {
                    layOutView.Top.Height = this.getTopHeight(layOutView, 0, true);
                }
                else
                {
                    layOutView.Top.Height = this.getTopHeight(layOutView, layOutView.Top.Height, true);
                }
            }
            else
            {
                // As with Left, the call is made only to size Center and Bottom.
                this.getTopHeight(layOutView, 0, false);
            }
            // Bottom spans the full width and Right the full height. Neither extent is split with
            // other panels.
            if (layOutView.Bottom != null)
            {
                layOutView.Bottom.Width = this.width;
            }
            if (layOutView.Right != null)
            {
                layOutView.Right.Height = this.height;
            }

            // Running offsets: each visible panel adds its size before the next panel is placed.
            // For example, Left 200 and Center 450 place Right at 650.
            int layoutTop = 0;
            int LayoutWidth = 0;
            // Hidden panels add nothing, so the next panel moves into their place.
            if (layOutView.Left != null && !layOutView.Left.IsHidden)
            {
                LayoutWidth = LayoutWidth + layOutView.Left.Width;
            }
            if (layOutView.Top != null && !layOutView.Top.IsHidden)
            {
                layoutTop = layoutTop + layOutView.Top.Height;
            }

            // A null or hidden Center contributes no size, so Right starts right after Left and
            // Bottom right below Top.
            if (layOutView.Center != null && !layOutView.Center.IsHidden)
            {
                layOutView.Center.LayoutLeft = LayoutWidth;
                LayoutWidth = LayoutWidth + layOutView.Center.Width;
                layOutView.Center.LayoutTop = layoutTop;
                layoutTop = layoutTop + layOutView.Center.Height;
            }

            if (layOutView.Right != null && !layOutView.Right.IsHidden)
            {
                layOutView.Right.LayoutLeft = LayoutWidth;
            }
            // Right gets only a horizontal offset and Bottom only a vertical one. Their other
            // offset is not set here.
            if (layOutView.Bottom != null && !layOutView.Bottom.IsHidden)
            {
                layOutView.Bottom.LayoutTop = layoutTop;
            }
        }


        #endregion
    }
}
