/*
 * Builds the customizable home page from SchemePropertyList: a TableLayoutPanel filled with list
 * panels and an optional navigation shortcut panel. BackGroundLoadPortal runs the self-set action
 * and then InitPortalLayout, which moves itself and its helpers onto the UI thread with Invoke.
 * InitPortalLayout counts the list schemes and any navigation scheme and sizes the grid. It hands
 * each list scheme to InitLayoutScheme and the navigation scheme to InitShortCurScheme. The static
 * Url is the base for navigation button images.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Client.WinMain.Common.Portal;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.Client.WinMain
{



    /// <summary>
    /// 自定义主页面板
    /// </summary>
    public class SelfSetControl : UIControl
    {
        private IContainer components;

        /// <summary>
        /// Shared by every instance; TrimEnd is called on it, so it must be non-null whenever a
        /// navigation entry with NavImgExt is laid out.
        /// </summary>
        public static string Url;

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource SelfSetprovider;

        /// <summary>
        /// The designer creates it as a two-row grid; InitPortalLayout clears it and rebuilds its
        /// rows, columns and styles on each run.
        /// </summary>
        System.Windows.Forms.TableLayoutPanel tlpClient;

        /// <summary>
        /// 布局方案列表
        /// </summary>
        public List<LayoutSchemeWindowProperty> SchemePropertyList { get;set; }

        public SelfSetControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set only by InitShortCurScheme; it keeps its previous value, initially null, when a
        /// layout has no navigation.
        /// </summary>
        public ShortCutPanel ShortCutPanel
        {
            private set;
            get;
        }

        /// <summary>
        /// 从后台线程加载Portal界面
        /// </summary>
        public void BackGroundLoadPortal()
        {
            try
            {
                // Action runs first because InitPortalLayout reads SchemePropertyList, the
                // provider's bound member; an exception from either step goes to
                // LoadBackGroupByError instead of propagating.
                Action(MainFormConst.GetSelfSetCtrlActionStr());//加载自定义页

                InitPortalLayout();
            }
            catch
            {
                LoadBackGroupByError();
            }


        }
        private delegate void DeleInitPortalLayout();
        private void InitPortalLayout()
        {
            // On a background thread it re-invokes itself synchronously on the UI thread and
            // returns, so every control change below happens on the owning thread.
            if (InvokeRequired)
            {
                DeleInitPortalLayout dele = new DeleInitPortalLayout(InitPortalLayout);
                Invoke(dele, null);
                return;
            }
            this.tlpClient.Controls.Clear();

            //查找是否需要显示导航条
            bool isNav = false;

            LayoutSchemeWindowProperty navScheme = null;

            int schemeCount = 0;
            // SchemePropertyList must be non-null here. Navigation matches case-insensitively, but
            // the four list modules match only by exact case; if several navigation schemes exist,
            // the last one wins.
            foreach (LayoutSchemeWindowProperty scheme in SchemePropertyList)
            {
                if (scheme.Module.Equals("IndexNavigation", StringComparison.OrdinalIgnoreCase))
                {
                   isNav = true;
                   navScheme = scheme;
                }
                else if (scheme.Module.Equals("FileDataDownLoad") ||
                    scheme.Module.Equals("important") ||
                    scheme.Module.Equals("worknotice") ||
                    scheme.Module.Equals("notice"))
                {
                    schemeCount++;
                }
            }

            // With neither kind present, the panel stays empty after the Clear above.
            if (schemeCount == 0 && !isNav)
            {//两者皆无
                return;
            }


           
               
                // Navigation only: a single auto-sized cell at column 0, row 0 holds the shortcut
                // panel.
                if (schemeCount == 0)
                {//只有导航
                    
                    this.tlpClient.LayoutSettings.RowCount = 1;
                    this.tlpClient.LayoutSettings.ColumnCount = 1;
                    this.tlpClient.ColumnStyles.Clear();
                    this.tlpClient.RowStyles.Clear();
                    for (int i = 0; i < this.tlpClient.LayoutSettings.RowCount; i++)
                    {
                        this.tlpClient.RowStyles.Add(new RowStyle());
                    }
                    for (int i = 0; i < this.tlpClient.LayoutSettings.RowCount; i++)
                    {
                        this.tlpClient.ColumnStyles.Add(new ColumnStyle());
                    }
                    tlpClient.LayoutSettings.ColumnStyles[0].SizeType = SizeType.AutoSize;
                    tlpClient.LayoutSettings.RowStyles[0].SizeType = SizeType.AutoSize;


                    InitShortCurScheme(navScheme, 0, 1, 0, schemeCount);

                    return;
                }

                // Makes one row per list scheme plus a trailing filler row; column 0 is a fixed
                // 350-pixel list column and column 1 auto-sizes for navigation.
                tlpClient.LayoutSettings.RowCount = schemeCount + 1;
                tlpClient.LayoutSettings.ColumnCount = 2;
                tlpClient.ColumnStyles.Clear();
                tlpClient.RowStyles.Clear();
                for (int i = 0; i < this.tlpClient.LayoutSettings.RowCount; i++)
                {//添加行
                    tlpClient.RowStyles.Add(new RowStyle());
                }
                for (int i = 0; i < this.tlpClient.LayoutSettings.RowCount; i++)
                {//添加列
                    tlpClient.ColumnStyles.Add(new ColumnStyle());
                }
                tlpClient.LayoutSettings.ColumnStyles[0].SizeType = SizeType.Absolute;
                tlpClient.LayoutSettings.ColumnStyles[0].Width = 350f;
                tlpClient.LayoutSettings.ColumnStyles[1].SizeType = SizeType.AutoSize;

                // r is the next free row and advances only when a panel was actually added; sum
                // adds up the percentages handed out.
                int r = 0;
                float sum = 0f;
                foreach (LayoutSchemeWindowProperty scheme in SchemePropertyList)
                {


                    if (scheme.Module.Equals("IndexNavigation", StringComparison.OrdinalIgnoreCase))
                    {

                    }
                    else if (scheme.Module.Equals("FileDataDownLoad") ||
                    scheme.Module.Equals("important") ||
                    scheme.Module.Equals("worknotice") ||
                    scheme.Module.Equals("notice"))
                    {
                        tlpClient.LayoutSettings.RowStyles[r].SizeType = SizeType.Percent;
                        // Integer division gives each row an equal whole-number share: with 3
                        // schemes each row gets 33 and sum ends at 99.
                        tlpClient.LayoutSettings.RowStyles[r].Height = 100 / schemeCount;

                        sum += 100 / schemeCount;

                        if (InitLayoutScheme(scheme, r, 1, 0, 1))
                            r++;

                    }

                }
                if (schemeCount > 0)
                {
                    if (sum > SystemInformation.WorkingArea.Height)
                    {
                        for (int i = 0; i <= schemeCount - 1; i++)
                        {
                            tlpClient.LayoutSettings.RowStyles[i].SizeType = SizeType.Percent;
                            tlpClient.LayoutSettings.RowStyles[i].Height = 100 / schemeCount;
                        }
                    }
                }

                // The filler row takes what integer division left over: 3 schemes leave 100 - 99 =
                // 1 percent, and 1 scheme leaves 0.
                tlpClient.LayoutSettings.RowStyles[schemeCount].SizeType = SizeType.Percent;
                tlpClient.LayoutSettings.RowStyles[schemeCount].Height = 100f - sum;

                tlpClient.Refresh();
                // Navigation goes in column 1, row 0, after the list panels are in place.
                if (isNav)
                {
                    InitShortCurScheme(navScheme, 0, 1, 1, schemeCount);
                }

        }

        /// <summary>
        /// InitLayoutScheme and InitShortCurScheme share this delegate because their signatures
        /// match.
        /// </summary>
        private delegate bool DeleInitLayoutScheme(LayoutSchemeWindowProperty SchemeProperty, int row, int rowSpan, int col, int colSpan);
        private bool InitLayoutScheme(LayoutSchemeWindowProperty scheme,int row,int rowSpan,int col,int colSpan)
        {
            //不是导航在这里处理
            if (InvokeRequired)
            {
                DeleInitLayoutScheme dele = new DeleInitLayoutScheme(InitLayoutScheme);
                // Invoke returns the result boxed as object, so it is converted back to bool.
                return Convert.ToBoolean(Invoke(dele, scheme,row,rowSpan,col,colSpan));
            }

            // Returning false tells the caller not to advance its row index.
            if (scheme.Module.Equals("IndexNavigation", StringComparison.OrdinalIgnoreCase))
                return false;

            IPortalInfoCtrl portalinfo = null;
            IInfoCtrl infoctrl = null;

            switch (scheme.Module)
            {

                
                // viewcount returns false here, and any module not listed leaves portalinfo null,
                // which also ends in false.
                case "viewcount":

                    return false;
                case "notice":
                    infoctrl = new InfoControl() { InfoType = InfoType.it_Info };
                    portalinfo = infoctrl.GetPortalInfo();

                    break;
                case "FileDataDownLoad":
                    infoctrl = new DataLoadControl();
                    portalinfo = infoctrl.GetPortalInfo();

                    break;
                case "worknotice":
                    infoctrl = new InfoControl() { InfoType = InfoType.it_WorkNotice };
                    portalinfo = infoctrl.GetPortalInfo();

                    break;
                case "important":
                    infoctrl = new InfoControl() { InfoType = InfoType.it_Import };
                    portalinfo = infoctrl.GetPortalInfo();

                    break;
            }

            if (portalinfo != null)
            {
                portalinfo.Caption = scheme.Title;
                // Caption comes from the scheme title and is what OnItemClicked later shows in the
                // detail window; MaxListCount is fixed at 10 for every list panel.
                portalinfo.MaxListCount = 10;

                PortalInfoControl ctrl = new PortalInfoControl(portalinfo) { Dock = DockStyle.Fill };

                // The handler belongs to the InfoControl or DataLoadControl that built the items,
                // so this subscription keeps that control alive.
                ctrl.OnItemClicked += infoctrl.OnItemClicked;
                tlpClient.Controls.Add(ctrl, col, row);

                return true;
            }

            return false;
        }

        //导航
        private bool InitShortCurScheme(LayoutSchemeWindowProperty scheme, int row, int rowSpan, int col, int colSpan)
        {
            if (InvokeRequired)
            {
                DeleInitLayoutScheme dele = new DeleInitLayoutScheme(InitShortCurScheme);
                return Convert.ToBoolean(Invoke(dele, scheme, row, rowSpan, col, colSpan));
            }

            var shortcutPanel = new ShortCutPanel();
            // The panel is exposed and added to the grid before parsing, so it stays in place even
            // when the method returns false.
            ShortCutPanel = shortcutPanel;
           
            tlpClient.Controls.Add(shortcutPanel, col, row);
            // The span covers every grid row, or one row in the navigation-only grid; it is taken
            // from tlpClient.RowCount, not from the rowSpan or colSpan arguments.
            tlpClient.SetRowSpan(shortcutPanel, tlpClient.RowCount > 1 ? tlpClient.RowCount : 1);

            // WindowProperty holds JSON bytes that are decoded with the system default code page
            // and then converted explicitly to a JsonObject.
            JsonObject dic = (JsonObject)Encoding.Default.GetString(scheme.WindowProperty);

            if (dic.ContainsKey("NavigationModel"))
            {
                // A null NavigationModel yields no buttons; each entry must be a
                // Dictionary<string, object>, or the foreach cast throws.
                var items = dic["NavigationModel"] != null ? (System.Collections.ArrayList)dic["NavigationModel"] : new System.Collections.ArrayList();

                foreach (Dictionary<string, object> table in items)
                {
                    var item = new ShortCutBtn();
                    object ov;
                    if (table.TryGetValue("NavName", out ov))
                    {
                        item.Caption = ov.ToString();
                    }
                    if (table.TryGetValue("NavDesc", out ov))
                    {
                        item.Description = ov.ToString();
                    }
                    if (table.TryGetValue("NavUrl", out ov))
                    {
                        // NavUrl must be present, because Key is taken from Tag below and
                        // Tag.ToString() throws when it was never set.
                        item.Tag = ov.ToString();
                    }

                    string name = null;
                    if (table.TryGetValue("NavPgImg", out ov))
                    {
                        name = ov.ToString(); 
                    }
                    if (table.TryGetValue("NavImgExt", out ov))
                    {
                       // Example: with Url "base/", NavPgImg "mail" and NavImgExt ".png", the
                       // default image is base/App_Themes/moduleimages/mail-01.png and the focused
                       // one is mail-02.png; a missing NavPgImg leaves the name part empty.
                       item.SetDefaultImg(Url.TrimEnd(new char[] { '/' }) + @"/App_Themes/moduleimages/" + name + @"-01" + ov.ToString(), null);
                       item.SetFocusedImg(Url.TrimEnd(new char[] { '/' }) + @"/App_Themes/moduleimages/" + name + @"-02" + ov.ToString(), null);
                    }
                    item.Key = item.Tag.ToString();
                    shortcutPanel.AddShortCut(item);

                }

                shortcutPanel.RefreshImg();

                return true;
            }

            return false;
        }

        //当加载推送设置失败后要做的操作
        private void LoadBackGroupByError()
        {

        }

        public int SelfHeight { get; set; }

        #region 构造函数生成的代码

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds SchemePropertyList as the provider's only member, with CanSetNull false; the grid
        /// shape set here is only a starting point that InitPortalLayout replaces.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.SelfSetprovider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.tlpClient = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // SelfSetprovider
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "SchemePropertyList";
            propertyBinding1.Name = "SchemePropertyList";
            this.SelfSetprovider.Bindings.Add(propertyBinding1);
            this.SelfSetprovider.CanSetNull = false;
            // 
            // tlpClient
            // 
            this.tlpClient.ColumnCount = 1;
            this.tlpClient.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpClient.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpClient.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpClient.Location = new System.Drawing.Point(0, 0);
            this.tlpClient.Name = "tlpClient";
            this.tlpClient.RowCount = 2;
            this.tlpClient.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpClient.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpClient.Size = new System.Drawing.Size(536, 426);
            this.tlpClient.TabIndex = 0;
            // 
            // SelfSetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(247, 255, 244);
            this.Controls.Add(this.tlpClient);
            this.DomainName = "SelfSetDomain";
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "SelfSetModal";
            modelDefine1.Name = "SelfSetControl";
            modelDefine1.Provider = this.SelfSetprovider;
            modelDefine1.ProviderType = "SelfSetProviderType";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "SelfSetControl";
            this.Size = new System.Drawing.Size(536, 426);
            this.ResumeLayout(false);

        }

   
        #endregion
    }
}
