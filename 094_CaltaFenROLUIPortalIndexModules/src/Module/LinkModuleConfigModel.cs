/*
 * Drives the popup that adds or edits one home-page link entry. On the first request it picks add
 * or edit mode and, when editing, fills the form from the shared session list "LinkModules". On a
 * command it either saves two uploaded images or keeps the stored one. It then sends a
 * LinkModuleConfigMsg to the list model, which updates the session list, and sets CloseWindow to
 * "close". Positions in that list are 1-based everywhere, in this model and in its receiver.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    [Model]
    public class LinkModuleConfigModel : WebForm<LinkModuleConfigProvider>
    {
        public LinkModuleConfigModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// Runs only on the first request. An empty CurrentModule means a new entry ("add").
        /// Otherwise CurrentModule is a 1-based position in the session list, and the form opens in
        /// "edit" mode with its fields prefilled.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                // editFlag is true in add mode, so LoadModuleConfig receives true only when an
                // existing entry is being edited.
                bool editFlag = string.IsNullOrEmpty(Provider.CurrentModule);

                if (editFlag)
                {
                    Provider.ConfigPage = "add";
                }
                else
                {
                    Provider.ConfigPage = "edit";
                }
                LoadModuleConfig(!editFlag);
            }
        }
        void LoadModuleConfig(bool isLoading)
        {
            LinkModel model = GetCurrentModule();
            // When the position cannot be resolved, the form fields are left unchanged rather than
            // cleared.
            if (isLoading && model != null)
            {
                Provider.LinkName = model.LinkName;
                Provider.LinkUrl = model.LinkUrl;
                Provider.LinkDesc = model.LinkDesc;
            }
        }

        public override void Command()
        {
            switch (Provider.CommandName)
            {
                // The image name is the literal "Default" when the default image is chosen;
                // otherwise it is the base name returned by FileUpload. A null result means a
                // validation message has already been set, so nothing is sent and the window stays
                // open.
                case "BtnOK":
                    string srcFile2ServerPathName = Provider.IsUseDefaultImg ? "Default" : FileUpload(Provider.GetSelectedTab);
                    if (srcFile2ServerPathName != null)
                    {
                        // Flag 0 tells the list model to append the entry.
                        SendLinkModuleChange(srcFile2ServerPathName, 0);
                        Provider.CloseWindow = "close";
                    }

                    break;
                // Editing keeps the entry's stored image name and sends its 1-based position as
                // the flag, so the entry at that position is replaced in place.
                case "BtnEdit":
                    LinkModel model = GetCurrentModule();
                    if (model != null)
                    {
                        SendLinkModuleChange(model.LinkImg, Convert.ToInt32(Provider.CurrentModule));
                        Provider.CloseWindow = "close";
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Any failure yields null instead of an exception. This covers a missing session list, a
        /// non-numeric CurrentModule, or a position outside 1..Count (for example "0" gives index
        /// -1).
        /// </summary>
        private LinkModel GetCurrentModule()
        {
            try
            {
                List<LinkModel> models = (List<LinkModel>)HttpContext.Current.Session["LinkModules"];
                int modulePos = Convert.ToInt32(Provider.CurrentModule);
                return models[modulePos - 1];
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Builds a new entry from the current form fields instead of changing the session object
        /// directly. The receiver uses the flag to decide between append (0) and replace
        /// (position).
        /// </summary>
        private void SendLinkModuleChange(string fileName, int flag)
        {
            LinkModel newLinkModule = new LinkModel();
            newLinkModule.LinkName = Provider.LinkName;
            newLinkModule.LinkUrl = Provider.LinkUrl;
            newLinkModule.LinkDesc = Provider.LinkDesc;
            newLinkModule.LinkImg = fileName;
            this.SendMessage(new LinkModuleConfigMsg(newLinkModule, flag));
        }
        /// <summary>
        /// Reads the stream held by the upload control registered in the domain as
        /// "FileUploadOver". Returns null when that control has no upload context.
        /// </summary>
        private UploadFileStream ImageStream
        {
            get
            {
                WebFileUpload webFileUpload = (WebFileUpload)Domain["FileUploadOver"];
                ModelUploadServiceHandler.UploadContext ctx = webFileUpload.UploadContext;
                if (ctx == null)
                {
                    return null;
                }
                else
                {
                    return ctx.UploadFileStream;
                }
            }
        }

        /// <summary>
        /// Maps the theme image folder and creates it on first use, so the later existence checks
        /// and saves can rely on it.
        /// </summary>
        private string GetDir()
        {
            string dir = HttpContext.Server.MapPath(string.Format("~/App_Themes/moduleimages"));
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }
            return dir;
        }

        /// <summary>
        /// Expects two posted image sections, read in order. It returns the shared base file name
        /// on success and null on any failure. A missing context or a missing first or second
        /// section sets ConfirmMsg to "check"; invalid or mismatched images set AlertMsg.
        /// </summary>
        string FileUpload(string tabCode)
        {
            string fileName = tabCode;
            if (ImageStream == null)
            {
                Provider.ConfirmMsg = "check";
                return null;
            }
            UploadFileStream.Section fileSection = ImageStream.NextSection();
            if (fileSection.FileName == null)
            {
                Provider.ConfirmMsg = "check";
                return null;
            }
            bool isImageOk = IsImgFileValidate(fileSection);
            if (!isImageOk)
            {
                return null;
            }
            UploadFileStream.Section fileSection2 = ImageStream.NextSection();
            if (fileSection2.FileName == null)
            {
                Provider.ConfirmMsg = "check";
                return null;
            }
            bool isImageOk2 = IsImgFileValidate(fileSection2);
            if (!isImageOk2)
            {
                return null;
            }

            // Both images must have the same extension, compared case-insensitively. ".JPG" and
            // ".jpg" match, but ".jpg" and ".jpeg" do not, because a single extension is used for
            // both saved names.
            string fileExtention = Path.GetExtension(fileSection.FileName);
            string fileExtention2 = Path.GetExtension(fileSection2.FileName);

            if (fileExtention.ToUpper() != fileExtention2.ToUpper())
            {
                Provider.AlertMsg = "请选择相同类型的图片！";
                return null;
            }

            string webImageDir = GetDir();
            // Example: tab code "home" with ".gif" gives base "home" plus a timestamp string T.
            // The files are saved as homeT-01.gif and homeT-02.gif, and only homeT is returned to
            // become the link's image name.
            fileName = GetServerFileName(Path.GetFileName(fileName), fileExtention);
            //文件名后续已 -01 -02区分  将文件由/变成 \ 保持路径一致
            string imgPath = string.Format("{0}{1}{2}", webImageDir, Path.DirectorySeparatorChar, fileName + "-01" + fileExtention);
            string imgPath1 = string.Format("{0}{1}{2}", webImageDir, Path.DirectorySeparatorChar, fileName + "-02" + fileExtention);
            fileSection.SaveToFile(imgPath);
            fileSection2.SaveToFile(imgPath1);
            return fileName;

        }

        /// <summary>
        /// Appends timestamp digits to the base name and retries while either the -01 or the -02
        /// file already exists, so a new pair never overwrites an earlier upload. A retry only
        /// yields a new name once the clock's millisecond value changes.
        /// </summary>
        private string GetServerFileName(string fileName, string fileExtention)
        {
            string baseName = fileName;
            string webImageDir = GetDir();
            fileName = baseName + GetDateString();
            string imgPath = string.Format("{0}{1}{2}", webImageDir, Path.DirectorySeparatorChar, fileName + "-01" + fileExtention);
            string imgPath1 = string.Format("{0}{1}{2}", webImageDir, Path.DirectorySeparatorChar, fileName + "-02" + fileExtention);
            while (System.IO.File.Exists(imgPath) || System.IO.File.Exists(imgPath1))
            {
                fileName = baseName + GetDateString();
                imgPath = string.Format("{0}{1}{2}", webImageDir, Path.DirectorySeparatorChar, fileName + "-01" + fileExtention);
                imgPath1 = string.Format("{0}{1}{2}", webImageDir, Path.DirectorySeparatorChar, fileName + "-02" + fileExtention);
            }
            return fileName;
        }

        /// <summary>
        /// Joins the local time's year, month, day, hour, minute, second and millisecond without
        /// padding or separators.
        /// </summary>
        private string GetDateString()
        {
            DateTime now = DateTime.Now;
            return now.Year.ToString() + now.Month.ToString() + now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString() + now.Millisecond.ToString();
        }

        /// <summary>
        /// Checks run in a fixed order: null section, missing name, size, then extension. Each
        /// failure sets AlertMsg and returns false.
        /// </summary>
        bool IsImgFileValidate(UploadFileStream.Section fileSection)
        {
            if (fileSection == null)
            {
                Provider.AlertMsg = "请确认图片文件都已选择！";
                return false;
            }
            if (fileSection.FileName == null)
            {
                Provider.AlertMsg = "文件上传出错，请关闭重试！";
                return false;
            }
            string fileName = fileSection.FileName;
            // A FileSize above 4000 fails; exactly 4000 passes.
            if (fileSection.FileSize > 4000)
            {
                Provider.AlertMsg = "文件必须小于4KB！";
                return false;
            }
            string fileExtension = Path.GetExtension(fileName);
            if (!IsImgFile(fileExtension))
            {
                Provider.AlertMsg = fileExtension + "不是有效的图片类型！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts only .gif, .jpg and .jpeg in any letter case. For example, .png or an empty
        /// extension returns false.
        /// </summary>
        bool IsImgFile(string fileExtension)
        {
            bool flag = false;
            if (fileExtension.ToUpper().Equals(".GIF") || fileExtension.ToUpper().Equals(".JPG") || fileExtension.ToUpper().Equals(".JPEG"))
            {
                flag = true;
            }
            return flag;
        }
    }
}
