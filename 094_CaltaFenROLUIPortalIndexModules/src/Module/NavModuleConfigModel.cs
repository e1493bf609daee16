/*
 * Drives the dialog that adds or edits one navigation entry. On first load the mode is add when no
 * module index is given and edit otherwise; in edit mode the entry is taken from a session list
 * and shown in the form. Command handles three actions. The two save buttons build a
 * NavigationModel and send it in a NavModuleConfigMsg; it uses either the default image or two
 * uploaded images saved under App_Themes/moduleimages. Tree selection records the chosen page.
 * Uploads must pass size, type and matching-extension checks, and a failed check leaves a message
 * in the provider and sends nothing.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using CaltaFen.ROL.Definitions;
using Portal.API.Authority;
using PortalDefinition = Portal.PortalDefinition;
using Tab = Portal.PortalDefinition.Tab;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class NavModuleConfigModel : CaltaFen.ROL.UI.Controls.WebForm<INavModuleConfigProvider>
    {
        /// <summary>
        /// Reads the upload context of the WebFileUpload held in the domain under FileUploadOver,
        /// and returns null when it has no upload context.
        /// </summary>
        private UploadFileStream ImageStream
        {
            get
            {
                var uploadContext = ((WebFileUpload)Domain["FileUploadOver"]).UploadContext;
            
                if (uploadContext == null) 
                {
                    return null;
                }

                return uploadContext.UploadFileStream;
            }
        }

        #region 构造函数

        public NavModuleConfigModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope) : base(name, scope) { }

        #endregion

        #region 消息处理

        public override void OnLoad(HttpContext context)
        {
            if(!IsPostBack)
            {
                // An empty CurrentModule means a new entry; otherwise it is a 1-based index into
                // the session list.
                bool isLoading = string.IsNullOrEmpty(Provider.CurrentModule);
                if (isLoading)
                {
                    Provider.ConfigPage = "add";
                }
                else
                {
                    Provider.ConfigPage = "edit";
                }
                // Passes true in edit mode, so the parameter named isLoading is true exactly when
                // there is an entry to show.
                LoadModuleConfig(!isLoading);
            }
        }

        private void LoadModuleConfig(bool isLoading)
        {
            NavigationModel module = GetCurrentModule();
            if(isLoading && module != null)
            {
                Provider.NavModleName = module.NavName;
                // NavUrl holds a tab reference, whose reference and title fill the page field.
                Tab tab = PortalDefinition.Load().GetTab(module.NavUrl);
                Provider.TabChnaged = new string[] { tab.reference, tab.title };
                Provider.NavModleDesc = module.NavDesc;
            }
        }

        public override void Command()
        {
            switch (Provider.CommandName)
            {
                // BtnOK sends flag 0, while BtnEdit sends the index of the entry being edited.
                case "BtnOK":

                    string[] navModulePtoto;
                    if (Provider.IsUseDefaultImg)
                    {
                        // The default image is sent as the pair name "Default" and extension
                        // ".gif", the same shape FileUpload returns.
                        navModulePtoto = new string[] { "Default",".gif" };
                    }
                    else
                    {
                        navModulePtoto = FileUpload(Provider.GetSelectedTab);
                        // A failed upload stops here. No message is sent and CloseWindow stays
                        // unset, so the dialog stays open showing the provider's message.
                        if (navModulePtoto == null)
                        {
                            break;
                        }
                    }
                    
                    SendNavModuleChange(navModulePtoto,0);
                    Provider.CloseWindow = "close";
                   
                    break;

                case "BtnEdit":
                    // Editing needs the entry to still be found in the session list; otherwise the
                    // command does nothing.
                    NavigationModel oldNavModule = GetCurrentModule();
                    if (oldNavModule == null) 
                    {
                        break;
                    }

                    string[] navModulePto;
                    if (Provider.IsUseDefaultImg)
                    {
                        navModulePto = new string[] { "Default", ".gif" };
                    }
                    else
                    {
                        navModulePto = FileUpload(Provider.GetSelectedTab);
                        if (navModulePto == null)
                        {
                            break;
                        }
                    }

                    // The flag is the 1-based index of the edited entry; for example,
                    // CurrentModule "3" sends 3.
                    SendNavModuleChange(navModulePto, Convert.ToInt32(Provider.CurrentModule));

                    Provider.CloseWindow = "close";
                    break;
                case "TreeSelect":
                    // Reads the selection of the tree model held in the domain as TabTree.
                    HtmlTreeItem selectItem = ((Model<ITreeProvider>)Domain["TabTree"]).Provider.SelectedItem;
                    if (selectItem == null)
                    {
                        Domain.AfterScript = "jAlert('页面选择错误','提示',function callback(){});";
                        break;
                    }

                    IPortalResourceManager resourceFactory = PortalResourceManager.GenerateInstance(AppUtils.CurrentContext);
                    HtmlTreeItem selectedItem = selectItem;
                    // The synthetic root can't be chosen as a page, so selecting it leaves the
                    // current choice unchanged.
                    if (selectedItem.Key.Equals("RootTab"))
                    {
                        break;
                    }
                    Tab oldTab = PortalDefinition.Load().GetTab(selectedItem.Key);
                    // Tabs with no modules are ignored in the same way.
                    if (oldTab.modules.Count <= 0)
                    {
                        break;
                    }
                    Provider.TabChnaged = new string[] { selectedItem.Key, selectedItem.Title };
                    Tab selectedTab = resourceFactory.GetTab(selectedItem.Key);
                    List<RolLayout> layoutList = new List<RolLayout>();
                    resourceFactory.LoadLayouts(layoutList);
                    List<RolCell> cells = new List<RolCell>();
                    // Finds the layout whose code matches the tab's layout; if none matches, cells
                    // stays empty.
                    foreach (RolLayout item in layoutList)
                    {
                        if (item.Code.Equals(selectedTab.layout))
                        {
                            cells = item.Cells;
                            break;
                        }
                    }
                    StringBuilder optStr = new StringBuilder();
                    foreach (RolCell cell in cells)
                    {
                        string cellCode = cell.Code;
                        // Title falls back to the code, and the description falls back to the
                        // title. For example, a cell coded C1 with neither set gets C1 for both.
                        string cellTitle = string.IsNullOrEmpty(cell.Title) ? cellCode : cell.Title;
                        string cellDescValue = string.IsNullOrEmpty(cell.Description) ? cellTitle : cell.Description;
                        optStr.Append((string)(CaltaFen.ROL.UI.Controls.Html.Html)new OptionHtml(cellTitle, cellCode, false, cellDescValue));
                    }

                    break;
                default:
                    break;
            }
        }

        private NavigationModel GetCurrentModule() 
        {
            try
            {
                // The list lives in session under "NavModules" plus CurrentModuleGuid. Any failure
                // returns null: a missing list, a non-numeric index or an out-of-range index. For
                // example, "2" picks navModules[1], and "" fails to parse.
                List<NavigationModel> navModules = (List<NavigationModel>)System.Web.HttpContext.Current.Session["NavModules" + Provider.CurrentModuleGuid];

                int currentModuleIndex = Convert.ToInt32(Provider.CurrentModule);
                return navModules[currentModuleIndex - 1];
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void SendNavModuleChange(string[] fileName, int flag)
        {
            NavigationModel navModule = new NavigationModel();
            navModule.NavName = Provider.NavModleName;
            navModule.NavUrl = Provider.GetSelectedTab;
            navModule.NavDesc = Provider.NavModleDesc;
            // Index 0 must hold the base name and index 1 the extension, as both FileUpload and
            // the default pair provide.
            navModule.NavPgImg = fileName[0];
            navModule.NavImgExt = fileName[1];
            SendMessage(new NavModuleConfigMsg(navModule, flag));
        }

        /// <summary>
        /// 获取文件上传目录
        /// 如果文件夹不存在，则创建
        /// </summary>
        /// <returns></returns>
        private string GetDir()
        {
            // The folder is created when missing, so the saves in FileUpload don't fail on a
            // missing directory.
            string fileDir = HttpContext.Server.MapPath(string.Format("~/App_Themes/moduleimages", new object[0]));
            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }

            return fileDir;
        }

        /// <summary>
        /// 文件上传操作
        /// 成功返回两个值，本次操作文件的名称及扩展，不成功返回null
        /// </summary>
        /// <returns></returns>
        private string[] FileUpload(string tabCode)
        {
            string[] fileList = new string[2];
            string fileName = tabCode;
          
            // Two image sections are read in order. A missing stream or file name sets ConfirmMsg
            // to "check"; the other failures set AlertMsg.
            if (ImageStream == null)
            {
                this.Provider.ConfirmMsg = "check";
                return null;
            }

            UploadFileStream.Section imgFile = ImageStream.NextSection();
            if (imgFile.FileName == null)
            {
                this.Provider.ConfirmMsg = "check";
                return null;
            }
            if (!this.IsImgFileValidate(imgFile))
            {
                return null;
            }

            // The second section must pass the same checks as the first.
            UploadFileStream.Section imgFilesselect = ImageStream.NextSection();
            if (imgFilesselect.FileName == null)
            {
                this.Provider.ConfirmMsg = "check";
                return null;
            }

            if (!this.IsImgFileValidate(imgFilesselect))
            {
                return null;
            }

            string imgFileExtension = Path.GetExtension(imgFile.FileName);
            string imgFileSelectExtension = Path.GetExtension(imgFilesselect.FileName);

            // Extensions are compared case-insensitively: a.GIF with b.gif passes, but a.gif with
            // b.jpg is rejected.
            if (imgFileExtension.ToUpper() != imgFileSelectExtension.ToUpper())
            {
                Provider.AlertMsg = "请选择相同类型的图片！";
                return null;
            }
            
            string fileDir = GetDir();

            // Path.GetFileName strips any directory part from the tab code before the timestamp is
            // appended.
            fileName = GetServerFileName(Path.GetFileName(fileName), imgFileExtension);
            // The first section is saved with suffix -02 and the second with -01, both using the
            // first file's extension. For a base name B and .gif, that gives B-02.gif and
            // B-01.gif.
            string imgFilePath = string.Format(@"{0}{1}{2}",fileDir, Path.DirectorySeparatorChar, fileName + "-02" + imgFileExtension);
            string imgFileSelectPath = string.Format(@"{0}{1}{2}", fileDir, Path.DirectorySeparatorChar, fileName + "-01" + imgFileExtension);

            imgFile.SaveToFile(imgFilePath);
            imgFilesselect.SaveToFile(imgFileSelectPath);

            // Returns the timestamped base name and the extension, without the -01/-02 suffix.
            fileList[0] = fileName;
            fileList[1] = imgFileExtension;

            return fileList;
        }

        private string GetServerFileName(string fileName,string fileExtention) 
        {
            string oldFileName = fileName;
            string fileDir = GetDir();
            fileName = oldFileName + GetDateString();
            string imgFilePath = string.Format(@"{0}{1}{2}", fileDir, Path.DirectorySeparatorChar, fileName + "-01" + fileExtention);
            string imgFileSelectPath = string.Format(@"{0}{1}{2}", fileDir, Path.DirectorySeparatorChar, fileName + "-02" + fileExtention);
            // Keeps taking a new timestamp until neither the -01 nor the -02 file exists for that
            // name and extension.
            while (File.Exists(imgFilePath) || File.Exists(imgFileSelectPath))
            {
                fileName = oldFileName + GetDateString();
                imgFilePath = string.Format(@"{0}{1}{2}", fileDir, Path.DirectorySeparatorChar, fileName + "-01" + fileExtention);
                imgFileSelectPath = string.Format(@"{0}{1}{2}", fileDir, Path.DirectorySeparatorChar, fileName + "-02" + fileExtention);
            }

            return fileName;
        }

        private string GetDateString() 
        {
            DateTime dateTime = DateTime.Now;
            // The parts are joined without zero padding; for example, 9:05:07.042 adds the digits
            // 95742 after the date part.
            return dateTime.Year.ToString()
                +dateTime.Month.ToString()
                +dateTime.Day.ToString()
                +dateTime.Hour.ToString()
                +dateTime.Minute.ToString()
                +dateTime.Second.ToString()
                +dateTime.Millisecond.ToString();             
        }

        /// <summary>
        /// 文件类型验证操作
        /// </summary>
        /// <returns></returns>
        private bool IsImgFileValidate(CaltaFen.ROL.UI.Model.Types.UploadFileStream.Section fileSection)
        {

            // The checks run in order, and the first one that fails sets AlertMsg and returns
            // false.
            if (fileSection == null)
            {
                this.Provider.AlertMsg = "请确认图片文件都已选择！";
                return false;
            }

            if (fileSection.FileName == null)
            {
                this.Provider.AlertMsg = "文件上传出错，请关闭重试！";
                return false;
            }

            string fileName = fileSection.FileName;
            // The limit is 4000 bytes, so a 4000-byte file passes and a 4001-byte file fails.
            if (fileSection.FileSize > 4000L)
            {
                this.Provider.AlertMsg = "文件必须小于4KB！";
                return false;
            }

            string fileExtension = Path.GetExtension(fileName);
            if (!IsImgFile(fileExtension))
            {
                this.Provider.AlertMsg = fileExtension + "不是有效的图片类型！";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 文件后缀判断
        /// </summary>

        private bool IsImgFile(string fileExtension)
        {
            bool fileWrong = false;
            // Accepts .gif, .jpg and .jpeg in any case; anything else, such as .png or an empty
            // extension, gives false.
            if (fileExtension.ToUpper().Equals(".GIF") || fileExtension.ToUpper().Equals(".JPG") || fileExtension.ToUpper().Equals(".JPEG"))
            {
                fileWrong = true;
            }
            return fileWrong;
        }

        #endregion
    }




}
