/*
 * Builds a manifest of the files in the local DllDirectory and sends it through LoadFileInifo,
 * then reads the server's package back in ZipFile. Both properties are bound by name to
 * DllProvider.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Admin;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Client.WinMain.DllFileLoad.Update;

namespace CaltaFen.ROL.Client.WinMain.DllFileLoad.DllLoadInterface
{
    /// <summary>
    /// 向服务端的 FileByte 模型请求更新文件：上传本地 DllDirectory 的文件清单（LoadFileInifo），
    /// 取回服务端打包的差异文件（ZipFile）。
    /// </summary>
    public class DllLoadCtrl : UIControl
    {
        private const string LoadFileIniName = "AllUpdateFileInfo.ini";

        private System.ComponentModel.IContainer components;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource DllProvider;

        /// <summary>
        /// 本地文件清单，发往服务端
        /// </summary>
        public AssemblyDefine LoadFileInifo { get; set; }

        /// <summary>
        /// 服务端返回的更新压缩包；没有可更新内容时为 null
        /// </summary>
        public AssemblyDefine ZipFile { get; set; }

        public DllLoadCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 以本地 DllDirectory 的文件清单请求服务端的全部待下载文件
        /// </summary>
        public void GetLoadDllFileByteOther()
        {
            string dllFolder = Path.Combine(Application.StartupPath, MainFormConst.DllDirectory);
            if (!Directory.Exists(dllFolder))
            {
                // Created when missing, so the manifest can still be built on a first run with no
                // local files.
                Directory.CreateDirectory(dllFolder);
            }
            // A unique temporary name for each call; the finally block deletes the file even if
            // building or reading it fails.
            string iniFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            try
            {
                ClientIniFactory.CreateUpdateIni(iniFile, dllFolder);
                // The fixed LoadFileIniName is sent in place of the temporary name; if no file was
                // written, empty data is sent.
                LoadFileInifo = new AssemblyDefine()
                {
                    Name = LoadFileIniName,
                    Data = File.Exists(iniFile) ? File.ReadAllBytes(iniFile) : new byte[0]
                };
            }
            finally
            {
                if (File.Exists(iniFile))
                {
                    File.Delete(iniFile);
                }
            }
            // Cleared before Action, so a null afterwards means nothing came back for this
            // request.
            ZipFile = null;
            Action(MainFormConst.GetLoadAllFile());
        }

        /// <summary>
        /// Member strings must match the property names; renaming LoadFileInifo or ZipFile breaks
        /// the binding without a compile error.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.DllProvider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            propertyBinding1.Control = this;
            propertyBinding1.Member = "LoadFileInifo";
            propertyBinding1.Name = "LoadFileInifo";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "ZipFile";
            propertyBinding2.Name = "ZipFile";
            this.DllProvider.Bindings.Add(propertyBinding1);
            this.DllProvider.Bindings.Add(propertyBinding2);
            this.DomainName = "DllLoadDomain";
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "CaltaFen.ROL.Portal.Modules.CSWinMain.CSAssemDefineModel";
            modelDefine1.Name = "FileByte";
            modelDefine1.Provider = this.DllProvider;
            modelDefine1.ProviderType = "CSAssemDefineProvider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "DllLoadCtrl";
            this.ResumeLayout(false);
        }
    }
}
