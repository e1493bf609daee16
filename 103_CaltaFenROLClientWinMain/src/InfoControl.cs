/*
 * Supplies one portal list panel, either announcements, work reminders or important reminders as
 * chosen by InfoType, and shows a clicked entry in a modal detail window. GetPortalInfo runs the
 * action string for the chosen type. It then copies each CharacterNotice in InfoList into a
 * PortalInfoItem whose Tag keeps the notice and whose PortalInfo points back at the container.
 * OnItemClicked reads those two links back, so it only works on items built by GetPortalInfo.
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
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Client.WinMain.Scheme;

namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 信息类型
    /// </summary>
    public enum InfoType
    {
        /// <summary>
        /// 公告
        /// </summary>
        it_Info,
        /// <summary>
        /// 工作提醒
        /// </summary>
        it_WorkNotice,
        /// <summary>
        /// 重要提醒
        /// </summary>
        it_Import,
    }

    /// <summary>
    /// 列表控件
    /// </summary>
    class InfoControl: UIControl,IInfoCtrl
    {
        private IContainer components;

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource Infoprovider;

        /// <summary>
        /// 公告列表
        /// </summary>
        public List<CharacterNotice> InfoList { get; set; }

        /// <summary>
        /// 信息类型
        /// </summary>
        public InfoType InfoType { get; set; }


        public InfoControl()
        {
            InitializeComponent();
        }

        #region IInfoCtrl 成员

        /// <summary>
        /// 获得主界面数据
        /// </summary>
        /// <returns></returns>
        public IPortalInfoCtrl GetPortalInfo()
        {
            // A fresh GUID replaces the designer value "InfoDomain" on every call, so each panel
            // runs under its own domain name, and it is set before Action runs.
            DomainName = Guid.NewGuid().ToString();
            string str = "";
            // An InfoType outside the three cases leaves str empty, and Action is still called
            // with it.
            switch (InfoType)
            {
                case InfoType.it_Info:
                    str = MainFormConst.GetInfoListActionStr();
                    break;
                case InfoType.it_Import:
                    str = MainFormConst.GetImportCtrlList();
                    break;
                case InfoType.it_WorkNotice:
                    str = MainFormConst.GetWorkListActionStr();
                    break;
            }
  

            Action(str);

            var infocontrol = new PortalInfoControl();


            infocontrol.InfoList = new List<PortalInfoItem>();

            // A null or empty InfoList still yields a container with no items, so callers never
            // receive null.
            if (InfoList == null || InfoList.Count == 0)
            {
                return infocontrol;
            }
            foreach (var item in InfoList)
            {
                infocontrol.InfoList.Add(new PortalInfoItem()
                {
                    Id = item.ID.ToString(),
                    Text = item.Title,
                    Tag = item,
                    PortalInfo = infocontrol,

                });

            }
            return infocontrol;
        }



        #endregion

        #region 显示详细资料

        public void OnItemClicked(object sender, PortalInfoItem item)
        {
            var showForm = new ContextShowForm();
            // The cast relies on GetPortalInfo having stored a CharacterNotice in Tag; any other
            // Tag type throws InvalidCastException.
            var info = (CharacterNotice)item.Tag;
            showForm.LbText = item.PortalInfo.Caption;
            showForm.Text = showForm.LbTitle = item.Text;
            showForm.LbAuther = string.Format("作者:{0} 时间:{1}", info.Author, info.CreateDate);
            // Content is raw bytes decoded with the system default code page, the same decoding
            // SelfSetControl uses for scheme window properties.
            var inf = Encoding.Default.GetString(info.Content);

            showForm.LbContent = inf;
            showForm.ShowDialog();


        }


        #endregion
        #region 构造函数生成的代码

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.Infoprovider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // Infoprovider
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "InfoList";
            propertyBinding1.Name = "InfoList";
            this.Infoprovider.Bindings.Add(propertyBinding1);
            this.Infoprovider.CanSetNull = false;
            // 
            // InfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.DomainName = "InfoDomain";
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "InfoControlMType";
            modelDefine1.Name = "InfoModalControl";
            modelDefine1.Provider = this.Infoprovider;
            modelDefine1.ProviderType = "InfoproviderType";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "InfoControl";
            this.Size = new System.Drawing.Size(268, 210);
            this.ResumeLayout(false);

        }


        #endregion
    }
}
