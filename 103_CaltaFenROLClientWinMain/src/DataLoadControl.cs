/*
 * Lists the files offered for download and saves one to disk when it is clicked. The three public
 * properties are bound by member name to DataLoadProvider, and the code reads them back after each
 * Action call. GetPortalInfo turns DataLoadList into portal items. OnItemClicked sets ID, clears
 * FileDataWithBinary, runs Action and writes the returned bytes to a file the user chooses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.PortalIndexModules.FileDownManage;
using CaltaFen.ROL.Client.WinMain.Common;

namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 数据下载列表：列出服务端发布的可下载文件，点击时取回文件内容并保存到本地。
    /// </summary>
    class DataLoadControl : UIControl, IInfoCtrl
    {
        private IContainer components;

        /// <summary>
        /// Carries the bindings of DataLoadList, ID and FileDataWithBinary for the model defined in
        /// InitializeComponent.
        /// </summary>
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource DataLoadProvider;

        /// <summary>
        /// 可下载的文件列表（不含内容）
        /// </summary>
        public List<FileDataDownLoad> DataLoadList { get; set; }

        /// <summary>
        /// 要取回的文件号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 取回的文件及内容
        /// </summary>
        public FileDataDownLoad FileDataWithBinary { get; set; }

        public DataLoadControl()
        {
            InitializeComponent();
        }

        #region IInfoCtrl 成员

        /// <summary>
        /// 获得主界面数据
        /// </summary>
        public IPortalInfoCtrl GetPortalInfo()
        {
            // A fresh GUID replaces DomainName on every call, so each request runs under a name no
            // earlier call used.
            DomainName = Guid.NewGuid().ToString();
            Action(MainFormConst.GetDataLoadCtrlActionStr());

            var infocontrol = new PortalInfoControl();
            infocontrol.InfoList = new List<PortalInfoItem>();
            // An empty or missing list still gives a control with an empty InfoList, never null.
            if (DataLoadList == null || DataLoadList.Count == 0)
            {
                return infocontrol;
            }
            foreach (var item in DataLoadList)
            {
                // Tag keeps the whole entry so OnItemClicked can cast it back; an empty Title
                // falls back to the file name.
                infocontrol.InfoList.Add(new PortalInfoItem()
                {
                    Id = item.ID.ToString(),
                    Text = string.IsNullOrEmpty(item.Title) ? item.FileName : item.Title,
                    Tag = item,
                    PortalInfo = infocontrol,
                });
            }
            return infocontrol;
        }

        /// <summary>
        /// 取回所点文件的内容，另存到用户选择的位置
        /// </summary>
        public void OnItemClicked(object sender, PortalInfoItem item)
        {
            var info = (FileDataDownLoad)item.Tag;
            ID = info.ID;
            // Cleared before Action, so any value found afterwards comes from this request. A null
            // file or null bytes is reported as a missing file.
            FileDataWithBinary = null;
            Action(MainFormConst.GetFileByID());
            if (FileDataWithBinary == null || FileDataWithBinary.FileBinary == null)
            {
                CommonMsgDlg.MsgDlg("文件【" + info.FileName + "】已不存在！");
                return;
            }
            using (var dlg = new SaveFileDialog())
            {
                // Suggests the returned file name, or the listed one when none came back;
                // WriteAllBytes replaces any existing file of that name.
                dlg.FileName = FileDataWithBinary.FileName ?? info.FileName;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllBytes(dlg.FileName, FileDataWithBinary.FileBinary);
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binding members are property names given as strings, so renaming DataLoadList, ID or
        /// FileDataWithBinary breaks the binding without a compile error.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.DataLoadProvider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            propertyBinding1.Control = this;
            propertyBinding1.Member = "DataLoadList";
            propertyBinding1.Name = "DataLoadList";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "ID";
            propertyBinding2.Name = "ID";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "FileDataWithBinary";
            propertyBinding3.Name = "FileDataWithBinary";
            this.DataLoadProvider.Bindings.Add(propertyBinding1);
            this.DataLoadProvider.Bindings.Add(propertyBinding2);
            this.DataLoadProvider.Bindings.Add(propertyBinding3);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.DomainName = "DataLoadDomain";
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "CaltaFen.ROL.Portal.Modules.CSWinMain.CSDataLoadCtrlModal";
            modelDefine1.Name = "DataLoadModalControl";
            modelDefine1.Provider = this.DataLoadProvider;
            modelDefine1.ProviderType = "DataLoadProviderType";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "DataLoadControl";
            this.Size = new System.Drawing.Size(268, 210);
            this.ResumeLayout(false);
        }
    }
}
