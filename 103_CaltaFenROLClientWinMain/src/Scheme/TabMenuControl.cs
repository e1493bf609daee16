/*
 * Hosts the main page's tab menu: GetPortalMenu passes the tabs action string to the inherited
 * Action. The designer binds Tabs and UserID as members of TabMenuProvider, with CanSetNull false.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.Client.WinMain.Common;

namespace CaltaFen.ROL.Client.WinMain.Scheme
{
    /// <summary>
    /// 主页面的菜单
    /// </summary>
    public class TabMenuControl : UIControl
    {
        private IContainer components;

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource TabMenuProvider;

        public TabMenuControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 菜单列表
        /// </summary>
        public List<CsMenuTabClass> Tabs { get; set; }
        
        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserID { set; get; }

        /// <summary>
        /// 获取菜单
        /// </summary>
        public void GetPortalMenu()
        {
            Action(MainFormConst.GetTabs());
        }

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
        /// The binding Member and Name values are plain strings, so they must match the property
        /// names Tabs and UserID exactly.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.TabMenuProvider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // TabMenuProvider
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "Tabs";
            propertyBinding1.Name = "Tabs";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "UserID";
            propertyBinding2.Name = "UserID";
            this.TabMenuProvider.Bindings.Add(propertyBinding1);
            this.TabMenuProvider.Bindings.Add(propertyBinding2);
            this.TabMenuProvider.CanSetNull = false;
            // 
            // TabMenuControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DomainName = "TabMenuDomain";
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "TabMenuType";
            modelDefine1.Name = "TabMenuModal";
            modelDefine1.Provider = this.TabMenuProvider;
            modelDefine1.ProviderType = "TabMenuProvderType";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "TabMenuControl";
            this.Size = new System.Drawing.Size(217, 166);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
