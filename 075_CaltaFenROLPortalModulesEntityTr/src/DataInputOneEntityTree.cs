/*
 * Hosts a data-entry entity tree inside a border-layout page. Page_Load reads query-string
 * settings into properties, loads the EntityTree.ascx child, copies the settings onto it, writes a
 * client options attribute and adds the tree to its container. When IsLayout is set, LayOut
 * collects the child regions (top, bottom, left, right, center) and LayOutView splits this
 * control's Height and Width among them. LayOut then recurses into each region, so sizes flow from
 * the outer control inwards and must be set before LayOut runs.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CaltaFen.ROL.Portal.Modules.EntityTree
{
    /// <summary>
    /// User control that a parent border layout can size and place through IBorderLayoutDiv; it
    /// also lays out its own child regions the same way.
    /// </summary>
    [UsingModels(typeof(DataInputOneEntityTreeModel), typeof(TreeTabModel))]
    /// <summary>
    /// 实体树（数据维度）
    /// </summary>
    public class DataInputOneEntityTree : ModelUserControl, IBorderLayoutDiv
    {
        /// <summary>
        /// Default domain list in bracketed script-array form; ToScriptArray strips the brackets
        /// and quotes and rebuilds it, so the value should stay a comma-separated list.
        /// </summary>
        private string _Domains = "['Client']";

        /// <summary>
        /// Protected fields that ASP.NET Web Forms binds to the declarative controls with matching
        /// IDs in the markup; Page_Load uses the client div, the tab control and the tree
        /// container.
        /// </summary>
        protected BorderLayoutDiv DataInputOneEntityTreeClient1;
        protected BorderLayoutDiv datainputentitytree_searchdiv;
        protected BorderLayoutDiv keywordsdiv;
        protected BorderLayoutDiv keywordsdivRight;
        protected BorderLayoutDiv TreeTabDiv;
        protected WebTabControl LeftTreeTab;
        protected BorderLayoutDiv treediv;
        protected BorderLayoutDiv EntityTreeContainerDiv;
        protected BorderLayoutDiv FormTreeContainerDiv;

        /// <summary>
        /// 当前路径
        /// </summary>
        public string CurrentPath { get; set; }

        /// <summary>
        /// Prefix for the client model name: Page_Load appends "OneTreeModel" to it in the options
        /// attribute and also passes it through unchanged.
        /// </summary>
        public string ModelNameBase { get; set; }

        /// <summary>
        /// 菜单功能视图ID，用来加载功能菜单viewId
        /// </summary>
        public int EntityViewId { get; set; }

        /// <summary>
        /// 当前任务
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 当前账套
        /// </summary>
        public string PeriodId { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// Set from the query string with Boolean.Parse, which accepts only "true" or "false" (any
        /// case) and throws FormatException on anything else.
        /// </summary>
        public bool HasRootNode { get; set; }

        /// <summary>
        /// 默认取快照的全局版本(实体树和数据录入)
        /// </summary>
        public long QueryVersionDate { get; set; }

        /// <summary>
        /// 默认勾选返回树的第一个节点数据维度对象
        /// </summary>
        public string DefaultEntityKey { get; set; }

        /// <summary>
        /// 是否隐藏控件，客户端调用
        /// </summary>
        private bool isHidden = false;
        /// <summary>
        /// Handed unchanged to the tab control and the tree; only the client options attribute gets
        /// the normalized form from ToScriptArray.
        /// </summary>
        public string Domains
        {
            get
            {
                return _Domains;
            }
            set
            {
                _Domains = value;
            }
        }

        /// <summary>
        /// 默认是否选择最后一个实体
        /// </summary>
        public bool IsDefaultSelectLastEntity { get; set; }

        /// <summary>
        /// 查看所有报表
        /// </summary>
        public bool IsViewAll { get; set; }

        /// <summary>
        /// 是否显示TabControl
        /// </summary>
        public bool ShowTab { get; set; }

        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Forces this control into the center slot on every load, overriding any BorderType
            // set earlier by a parent.
            BorderType = BorderLayoutDiv.BorderTypeEnum.Center;
            if (Request.QueryString["Domains"] != null)
            {
                // QueryString values are already URL-decoded by ASP.NET, so this decodes the value
                // a second time.
                Domains = Server.UrlDecode(Request.QueryString["Domains"]);
            }
            if (Request.QueryString["HasRootNode"] != null)
            {
                HasRootNode = Boolean.Parse(Request.QueryString["HasRootNode"]);
            }

            if (Request.QueryString["ModelNameBase"] != null)
            {
                ModelNameBase = Request.QueryString["ModelNameBase"];
            }
            if (Request.QueryString["EntityViewId"] != null)
            {
                // int.Parse and long.Parse below throw on values that are not plain numbers; an
                // absent parameter leaves the property as it was.
                EntityViewId = int.Parse(Request.QueryString["EntityViewId"]);
            }
            if (Request.QueryString["TaskId"] != null)
            {
                TaskId = int.Parse(Request.QueryString["TaskId"]);
            }
            if (Request.QueryString["PeriodId"] != null)
            {
                PeriodId = Request.QueryString["PeriodId"];
            }
            if (Request.QueryString["AreaCode"] != null)
            {
                AreaCode = Request.QueryString["AreaCode"];
            }
            if (Request.QueryString["QueryVersionDate"] != null)
            {
                QueryVersionDate = long.Parse(Request.QueryString["QueryVersionDate"]);
            }
            //default选择key
            DefaultEntityKey = Request.QueryString["DefaultEntityKey"];

            if (Request.QueryString["IsDefaultSelectLastEntity"] != null)
            {
                // Only the exact string "1" counts as true; any other value, such as "true", sets
                // it to false.
                IsDefaultSelectLastEntity = (Request.QueryString["IsDefaultSelectLastEntity"] == "1");
            }
            // Viewing all defaults to true and becomes false only when IsViewAll is present and is
            // not "1".
            IsViewAll = true;
            if (Request.QueryString["IsViewAll"] != null)
            {
                IsViewAll = (Request.QueryString["IsViewAll"] == "1");
            }

            CurrentPath = ResolveUrl("~/Modules/Entity/EntityTree/");
            // The tab control gets the raw Domains string, which may still be in bracketed form.
            LeftTreeTab.Domains = this.Domains;

            // Loads the tree control from EntityTree.ascx, resolved relative to this control's own
            // folder, and copies every setting onto it before it joins the control tree.
            EntityTree tree = (EntityTree)LoadControl(ResolveUrl("EntityTree.ascx"));
            tree.Domains = Domains;
            tree.HasRootNode = HasRootNode;
            tree.ModelNameBase = ModelNameBase;
            tree.EntityViewId = EntityViewId;
            tree.TaskId = TaskId;
            tree.PeriodId = PeriodId;
            tree.AreaCode = AreaCode;
            // The tree is always opened in read-write mode and may always change view.
            tree.Mode = TreeMode.ReadWrite;
            tree.QueryVersionDate = this.QueryVersionDate;

            tree.IsDefaultSelectLastEntity = IsDefaultSelectLastEntity;
            tree.DefaultEntityKey = DefaultEntityKey;
            tree.IsViewAll = IsViewAll;
            tree.CanChangeView = true;
            tree.JsLoaded = true;
            // ModelNameBase is JavaScript-string-encoded so quotes or backslashes in it cannot
            // break the quoted literals below; null becomes empty.
            string modelNameBaseScript = HttpUtility.JavaScriptStringEncode(ModelNameBase ?? string.Empty);
            // Example: Domains "['Client']", ModelNameBase "Data", EntityViewId 5 and ShowTab
            // false give
            // {options:{Domains:['Client'],ModelName:'DataOneTreeModel',EntityViewId:5,ModelNameBase:'Data',ShowTab:'False'}};
            // the bool is written as "True"/"False" inside quotes.
            this.DataInputOneEntityTreeClient1.Attributes["opt"] = "{options:{Domains:" + ToScriptArray(_Domains) + ",ModelName:'" + modelNameBaseScript + "OneTreeModel',EntityViewId:" + EntityViewId + ",ModelNameBase:'" + modelNameBaseScript + "',ShowTab:'" + ShowTab + "'}}";
            // The tree is added only after it is fully configured.
            EntityTreeContainerDiv.Controls.Add(tree);
            // With layout on, the tree is flagged too, and this control's regions are sized and
            // positioned at once.
            if (this.IsLayout)
            {
                tree.IsLayout = true;
                LayOut(true);
            }
        }

        /// <summary>
        /// Turns a domain list such as "['A', \"B\"]" or "A,B" into "['A','B']": it removes
        /// surrounding brackets, splits on commas, trims spaces and quotes from each item and drops
        /// empty items. Null or blank input gives "[]".
        /// </summary>
        private static string ToScriptArray(string domains)
        {
            string body = (domains ?? string.Empty).Trim();
            if (body.StartsWith("[") && body.EndsWith("]"))
                body = body.Substring(1, body.Length - 2);
            List<string> items = new List<string>();
            foreach (string part in body.Split(','))
            {
                string item = part.Trim().Trim('\'', '"');
                if (item.Length > 0)
                    items.Add("'" + HttpUtility.JavaScriptStringEncode(item) + "'");
            }
            return "[" + string.Join(",", items) + "]";
        }

        /// <summary>
        /// Set by a parent layout or by LayOut; when true, Page_Load passes layout on to the tree
        /// and runs LayOut.
        /// </summary>
        public bool IsLayout { get; set; }

        /// <summary>
        /// Read by a parent layout: a hidden region is given 0 as its requested size and is left
        /// out of the position offsets.
        /// </summary>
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
        /// 高度
        /// </summary>
        private int height = 0;
        /// <summary>
        /// The setters of Height, Width, LayoutLeft and LayoutTop ignore 0, so once a nonzero value
        /// is stored, assigning 0 keeps the old value.
        /// </summary>
        public int Height
        {
            get { return height; }
            set
            {
                if (value != 0)
                {
                    height = value;
                }
            }
        }
        /// <summary>
        /// 宽度
        /// </summary>
        private int width = 0;
        public int Width
        {
            get { return width; }
            set
            {
                if (value != 0)
                {
                    width = value;
                }
            }
        }
        /// <summary>
        /// 左侧起始位置
        /// </summary>
        private int left = 0;
        /// <summary>
        /// Horizontal offset inside the parent, assigned by the parent's LayOutView.
        /// </summary>
        public int LayoutLeft
        {
            get { return left; }
            set
            {
                if (value != 0)
                {
                    left = value;
                }
            }
        }
        /// <summary>
        /// 顶部起始位置
        /// </summary>
        private int top = 0;
        public int LayoutTop
        {
            get { return top; }
            set
            {
                if (value != 0)
                {
                    top = value;
                }
            }
        }

        /// <summary>
        ///枚举布局的位置
        /// </summary>
        private BorderLayoutDiv.BorderTypeEnum borderType = BorderLayoutDiv.BorderTypeEnum.Center;
        /// <summary>
        /// Region slot this control takes in its parent's layout; Page_Load sets it to Center.
        /// </summary>
        public BorderLayoutDiv.BorderTypeEnum BorderType { get { return borderType; } set { borderType = value; } }

        /// <summary>
        /// 给borderlayout布局
        /// </summary>
        public void LayOut(bool islayout)
        {
            // Fills one slot per region; when several children share a BorderType, the last one
            // found wins.
            LayOutView layOutView = new LayOutView();
            this.IsLayout = islayout;
            foreach (object obj in this.Controls)
            {
                Control control = (Control)obj;
                if (obj is IBorderLayoutDiv)
                {
                    IBorderLayoutDiv borderView = (IBorderLayoutDiv)obj;
                    // A plain BorderLayoutDiv is always taken, while any other IBorderLayoutDiv is
                    // taken only when its IsLayout is true.
                    if (borderView.IsLayout == true || obj is BorderLayoutDiv)
                    {
                        switch (borderView.BorderType)
                        {
                            case BorderLayoutDiv.BorderTypeEnum.Bottom:
                                layOutView.Bottom = borderView;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Center:
                                layOutView.Center = borderView;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Left:
                                layOutView.Left = borderView;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Right:
                                layOutView.Right = borderView;
                                break;
                            case BorderLayoutDiv.BorderTypeEnum.Top:
                                layOutView.Top = borderView;
                                break;
                            // Any BorderType not listed is treated as Center.
                            default:
                                layOutView.Center = borderView;
                                break;
                        }
                    }
                    // Children that are layout regions are not searched further.
                    continue;
                }
                // For other children, looks two levels down, into the children of ModelUserControl
                // grandchildren, and takes only a Center-typed region found there as the center
                // slot.
                foreach (object o in control.Controls)
                {
                    if (o is ModelUserControl)
                    {
                        foreach (object o1 in ((Control)o).Controls)
                        {
                            if (o1 is IBorderLayoutDiv)
                            {

                                IBorderLayoutDiv borderLayoutDiv2 = (IBorderLayoutDiv)o1;
                                if (borderLayoutDiv2.BorderType == BorderLayoutDiv.BorderTypeEnum.Center)
                                {
                                    layOutView.Center = borderLayoutDiv2;
                                }
                            }
                        }
                    }
                }
            }

            // Sizes and positions are assigned before the recursion, so each region lays out its
            // own children with its final Height and Width.
            LayOutView(layOutView);

            // Recurses in order Left, Top, Bottom, Right, Center; empty slots are skipped.
            if (layOutView.Left != null)
                layOutView.Left.LayOut(islayout);
            if (layOutView.Top != null)
                layOutView.Top.LayOut(islayout);
            if (layOutView.Bottom != null)
                layOutView.Bottom.LayOut(islayout);
            if (layOutView.Right != null)
                layOutView.Right.LayOut(islayout);
            if (layOutView.Center != null)
                layOutView.Center.LayOut(islayout);
        }

        /// <summary>
        /// 获取顶部区域的高度
        /// </summary>
        private int getTopHeight(LayOutView layOutView, int topH, bool haveTop)
        {
            // Splits this control's height among top, center and bottom and returns the height the
            // top region should get, changing Center.Height and Bottom.Height as needed. topH is
            // the top's requested height (0 when none) and haveTop says whether a top slot exists.
            // With neither center nor bottom, the top gets all of it.
            if (layOutView.Center == null && layOutView.Bottom == null) return height;
            if (layOutView.Center != null)
            {
                if (layOutView.Bottom == null)
                {
                    // Center with no height of its own fills what the top leaves; e.g. height 600,
                    // topH 150 gives Center 450 and returns 150.
                    if (layOutView.Center.Height == 0)
                    {
                        if (topH == 0)
                        {
                            layOutView.Center.Height = height;
                            return 0;
                        }
                        else
                        {
                            // A top that asks for the whole height or more gets exactly the
                            // height, and the center is left unchanged.
                            if (topH >= height)
                                return height;
                            layOutView.Center.Height = height - topH;
                            return topH;
                        }
                    }
                    else
                    {
                        // A center with a fixed height wins: it is clamped to the height, the top
                        // gets the remainder whatever topH asked for, e.g. 600 - 400 = 200.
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
                        // Neither center nor bottom has a height, so the center fills what the top
                        // leaves, as in the case without a bottom.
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
                                    return height;
                                layOutView.Center.Height = height - topH;
                                return topH;
                            }
                        }
                        else
                        {
                            // With no top request, the bottom keeps its height up to the full
                            // height and the center takes the rest, e.g. 600 - 100 = 500.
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
                                else
                                {
                                    // Example: height 600, topH 550, bottom 100 is 650 > 600, so
                                    // the bottom shrinks to 50 and the center stays 0; with topH
                                    // 50 the center gets 600 - 50 - 100 = 450.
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
                    }
                    else
                    {
                        // A center at or above the full height takes it all and the bottom is set
                        // to 0.
                        if (layOutView.Center.Height >= height)
                        {
                            layOutView.Center.Height = height;
                            layOutView.Bottom.Height = 0;
                            return 0;
                        }
                        else
                        {
                            // With a top slot, the top gets what the center and bottom leave; if
                            // they overflow, e.g. 600 with center 400 and bottom 300, the bottom
                            // shrinks to 200 and the top gets 0.
                            if (haveTop)
                            {
                                int t = height - layOutView.Center.Height - layOutView.Bottom.Height;
                                if (t >= 0)
                                    return t;
                                else
                                {
                                    layOutView.Bottom.Height = height - layOutView.Center.Height;
                                    return 0;
                                }
                            }
                            else
                            {
                                // Without a top, the bottom takes whatever the center leaves.
                                layOutView.Bottom.Height = height - layOutView.Center.Height;
                                return 0;
                            }
                        }
                    }
                }
            }
            else
            {
                // No center: a bottom with no height fills everything when there is no top, and
                // otherwise the top gets everything.
                if (layOutView.Bottom.Height == 0)
                {
                    if (!haveTop)
                    {
                        layOutView.Bottom.Height = height;
                        return 0;
                    }
                    else
                        return height;
                }
                else
                {
                    // A sized bottom is clamped to the height and the top gets the rest.
                    if (layOutView.Bottom.Height >= height)
                    {
                        layOutView.Bottom.Height = height;
                        return 0;
                    }
                    else
                        return height - layOutView.Bottom.Height;
                }
            }
        }

        /// <summary>
        /// Horizontal twin of getTopHeight: splits this control's width among left, center and
        /// right and returns the width the left region should get, resizing Center and Right the
        /// same way; leftW is the left's requested width.
        /// </summary>
        private int getLeftWidth(LayOutView layOutView, int leftW, bool haveLeft)
        {
            if (layOutView.Center == null && layOutView.Right == null) return width;
            if (layOutView.Center != null)
            {
                if (layOutView.Right == null)
                {
                    // Example: width 1000, no right, center unsized and leftW 250 give Center 750
                    // and return 250; leftW of 1000 or more returns 1000 and leaves the center
                    // unchanged.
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
                                return width;
                            layOutView.Center.Width = width - leftW;
                            return leftW;
                        }
                    }
                    else
                    {
                        // A sized center is clamped to the width and the left gets the remainder,
                        // ignoring leftW.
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
                                    return width;
                                layOutView.Center.Width = width - leftW;
                                return leftW;
                            }
                        }
                        else
                        {
                            // With no left request, the right keeps its width up to the full width
                            // and the center gets the rest.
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
                                else
                                {
                                    // Example: width 1000, leftW 800, right 300 overflow, so the
                                    // right shrinks to 200; with leftW 200 the center gets 1000 -
                                    // 200 - 300 = 500.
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
                    }
                    else
                    {
                        // A center at or above the full width takes it all and the right is set to
                        // 0.
                        if (layOutView.Center.Width >= width)
                        {
                            layOutView.Center.Width = width;
                            layOutView.Right.Width = 0;
                            return 0;
                        }
                        else
                        {
                            // With a left slot, the left gets the leftover; if center plus right
                            // overflow, the right is cut to fit and the left gets 0.
                            if (haveLeft)
                            {
                                int t = width - layOutView.Center.Width - layOutView.Right.Width;
                                if (t >= 0)
                                    return t;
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
                // No center: an unsized right fills the width when there is no left, and otherwise
                // the left takes the whole width.
                if (layOutView.Right.Width == 0)
                {
                    if (!haveLeft)
                    {
                        layOutView.Right.Width = width;
                        return 0;
                    }
                    else
                        return width;
                }
                else
                {
                    if (layOutView.Right.Width >= width)
                    {
                        layOutView.Right.Width = width;
                        return 0;
                    }
                    else
                        return width - layOutView.Right.Width;
                }
            }
        }

        /// <summary>
        /// 分别执行每个区域的布局
        /// </summary>
        private void LayOutView(LayOutView layOutView)
        {
            // Sizes first and positions second; widths are settled before heights, so top and
            // bottom use the full width.
            if (layOutView.Left != null)
            {
                layOutView.Left.Height = height;
                // A hidden left region requests 0, so the center or right can take its space.
                if (layOutView.Left.IsHidden)
                    layOutView.Left.Width = getLeftWidth(layOutView, 0, true);
                else
                    layOutView.Left.Width = getLeftWidth(layOutView, layOutView.Left.Width, true);
            }
            else
            {
                // With no left slot the call is made only so that the center and right widths get
                // set; the return value is not used.
                getLeftWidth(layOutView, 0, false);
            }
            if (layOutView.Top != null)
            {
                layOutView.Top.Width = width;
                if (layOutView.Top.IsHidden)
                    layOutView.Top.Height = getTopHeight(layOutView, 0, true);
                else
                    layOutView.Top.Height = getTopHeight(layOutView, layOutView.Top.Height, true);
            }
            else
            {
                // Likewise, this sizes the center and bottom heights when there is no top slot.
                getTopHeight(layOutView, 0, false);
            }
            if (layOutView.Bottom != null)
            {
                // The bottom always spans the full width and the right the full height.
                layOutView.Bottom.Width = width;
            }
            if (layOutView.Right != null)
            {
                layOutView.Right.Height = height;
            }
            // Running offsets: Wi is the x position and Hi the y position where the next region
            // starts.
            int Hi = 0;
            int Wi = 0;
            if (layOutView.Left != null)
            {
                if (!layOutView.Left.IsHidden)
                    Wi += layOutView.Left.Width;
            }
            if (layOutView.Top != null)
            {
                if (!layOutView.Top.IsHidden)
                    Hi += layOutView.Top.Height;
            }
            if (layOutView.Center != null)
            {
                if (!layOutView.Center.IsHidden)
                {
                    // The center starts after the visible left and top regions; its size then
                    // moves the offsets on to where the right and bottom begin.
                    layOutView.Center.LayoutLeft = Wi;
                    Wi += layOutView.Center.Width;
                    layOutView.Center.LayoutTop = Hi;
                    Hi += layOutView.Center.Height;
                }
            }
            if (layOutView.Right != null)
            {
                // If the center is hidden, the right starts where the left ends; the right's top
                // offset is not set here.
                if (!layOutView.Right.IsHidden)
                    layOutView.Right.LayoutLeft = Wi;
            }
            if (layOutView.Bottom != null)
            {
                // The bottom starts below the top and the center; its left offset is not set here.
                if (!layOutView.Bottom.IsHidden)
                    layOutView.Bottom.LayoutTop = Hi;
            }
        }
    }
}
