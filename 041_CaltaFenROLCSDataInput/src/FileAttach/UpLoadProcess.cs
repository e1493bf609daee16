/*
 * Binds this control's upload and download properties to one file-process model, so the engine can
 * exchange them with the server. The constructor registers three property bindings and a model
 * define whose provider type is the nested Provider class. UpLoadFile and DownLoadFile only invoke
 * that model's actions, named as "ModelName.Action" strings. A download's reply lands in
 * DownLoadFileInfo through its binding, and DownLoadFile then writes those files to disk.
 */
using System.Collections.Generic;
using System.IO;
using CaltaFen.ROL.UI.DataInput.New;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.DataInput.FileAttach
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>
    /// 附件上传/下载：服务端文件处理模型（ModelTFileProcess）的客户端。上传把 FileBuffers 存入当前附件表单；
    /// 下载取回附件编辑器中选中的文件，写入 FileSaveFolder。调用方先以 SetParentWindow 把它挂在数据录入窗口下，
    /// 模型便与附件编辑器同在一个域中。
    /// </summary>
    public class UpLoadProcess : UIControl
    {
        /// <summary>
        /// 文件处理模型的数据项（ProviderConst.FileProcessProviderConst 的各项）：引擎按本类的属性名收发模型的各项。
        /// The tree's FileProcessProviderConst.ProviderType "UI.CS.DataInput.FileProcess.Provider" names no type,
        /// so the model's provider define is this class.
        /// </summary>
        public class Provider
        {
            public List<CsFileInfo> FileBuffers { get; set; }
            public string FileSaveFolder { get; set; }
            public List<CsFileInfo> DownLoadFileInfo { get; set; }
        }

        /// <summary>
        /// Holds the links from this control's properties to the model's item names, and is handed
        /// to the model define below as its Provider.
        /// </summary>
        private readonly ProviderSource _providerSource = new ProviderSource();

        public UpLoadProcess()
        {
            // Each binding pairs a member of this control (Member) with an item name from
            // ProviderConst. Renaming a property without changing its Member string breaks the
            // link for that item.
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "FileBuffers", Name = ProviderConst.FileProcessProviderConst.FileBuffer });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "FileSaveFolder", Name = ProviderConst.FileProcessProviderConst.FileSaveFolder });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "DownLoadFileInfo", Name = ProviderConst.FileProcessProviderConst.DownLoadFileInfo });
            ModelDefine modelDefine = new ModelDefine();
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = ModelConst.FileProcessConst.ModelType;
            modelDefine.Name = ModelConst.FileProcessConst.ModelName;
            modelDefine.Provider = _providerSource;
            // The provider type is the nested Provider class, whose property names mirror the
            // three bound members.
            modelDefine.ProviderType = typeof(Provider).FullName;
            modelDefine.References = null;
            modelDefine.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Show;
            Models.Add(modelDefine);
        }

        /// <summary>要上传的文件</summary>
        public List<CsFileInfo> FileBuffers { get; set; }

        /// <summary>下载文件存放的目录</summary>
        public string FileSaveFolder { get; set; }

        /// <summary>服务端交回的下载文件</summary>
        public List<CsFileInfo> DownLoadFileInfo { get; set; }

        /// <summary>处理类型：1 上传，2 下载</summary>
        public int ProcessType { get; set; }

        /// <summary>
        /// 上传 FileBuffers
        /// </summary>
        public void UpLoadFile()
        {
            Action(ModelConst.FileProcessConst.ModelName + "." + ModelConst.FileProcessConst.ActionUpLoad);
        }

        /// <summary>
        /// 下载选中的附件，以 文件名+类型 写入 FileSaveFolder（同名文件被覆盖）
        /// </summary>
        public void DownLoadFile()
        {
            // The download action fills DownLoadFileInfo through its binding; if it is still null
            // afterwards, nothing is written.
            Action(ModelConst.FileProcessConst.ModelName + "." + ModelConst.FileProcessConst.ActionDownLoad);
            if (DownLoadFileInfo == null)
            {
                return;
            }
            foreach (CsFileInfo fileInfo in DownLoadFileInfo)
            {
                // Example: FileName "report" and DataType ".xls" give FileSaveFolder\report.xls. A
                // null FileBuffer writes an empty file, and WriteAllBytes replaces any existing
                // file of that name.
                File.WriteAllBytes(Path.Combine(FileSaveFolder, fileInfo.FileName + fileInfo.DataType), fileInfo.FileBuffer ?? new byte[0]);
            }
        }
    }
}
