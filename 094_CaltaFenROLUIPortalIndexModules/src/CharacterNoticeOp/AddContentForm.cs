/*
 * Backs the notice add and edit form. The provider holds the form's field values, and the model
 * fills them on first load, opens a window picker and saves on command. When the user state holds
 * a CharacterNoticeId, OnLoad switches the form to update mode, loads the notice and its window
 * links into the provider, and removes the key so the ID is used only once. The SaveContent
 * command builds a CharacterNotice from the provider and then either inserts it with its window
 * links, or updates it and reconciles the links against the stored ones. StrWinId, a ';'-joined
 * list of window IDs, is the state that ties the picker, the load and the save together.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;

using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.Controller;
using CaltaFen.Nep;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using com.miletra.util;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// Plain property bag for the form; Command takes the update path only when Op equals "update"
    /// and CharacterNoticeId is positive, and any Op other than "update" inserts a new notice.
    /// </summary>
    public class AddContentFormProvider : WebFromProvider, IAddContentFormProvider
    {
        public string txtTitle
        {
            get;set;
        }
        public string txtAuthor
        {
            get;set;
        }
        public bool chkIsImport
        {
            get;set;
        }
        public string Content
        {
            get; set;
        }
        public string TitleStyle
        {
            get;set;
        }
        public bool chkIsNew
        {
            get;set;
        }
        /// <summary>
        /// Kept as text and parsed with int.Parse only when chkIsNew is set; otherwise the saved
        /// count is 0 whatever this holds.
        /// </summary>
        public string txtShowDataCount
        {
            get;set;
        }
        public bool chkIsShow
        {
            get;set;
        }
        /// <summary>
        /// Integer value of CharacterNoticeType; it is cast back to the enum when the notice is
        /// built and is passed as is to the picker URL.
        /// </summary>
        public int NoticeType
        {
            get;set;
        }
        /// <summary>
        /// Set true after a successful insert or update, and false when the insert returns a
        /// non-positive ID or the update throws.
        /// </summary>
        public bool Result
        {
            get;set;
        }
        public string CharacterNoticeString
        {
            get;set;
        }
        public string Op
        {
            get; set;
        }
        public int CharacterNoticeId
        {
            get;
            set;
        }
        //暂时保存选择窗口ID,为了删除对应的inModule表的记录(即选择窗口checkbox取消时)
        public string StrWinId
        {
            get;
            set;
        }
        //弹出显示出选择窗口对象名称(##区分不同的窗口)
        public string TxtWindowTitle
        {
            get;
            set;
        }
    }
    [ModelAttribute()]
    public class AddContentFormModel : WebForm<IAddContentFormProvider>
    {
        public AddContentFormModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope)
		{
           
		}
        /// <summary>
        /// Edit initialisation runs only on the first, non-postback request, and only when another
        /// view has put a notice ID in the user state.
        /// </summary>
        public override void OnLoad(System.Web.HttpContext context)
        {
            if (!IsPostBack)
            {
                if (Domain.UserState.ContainsKey("CharacterNoticeId"))
                {
                    Provider.Op = "update";
                    int characterId = Convert.ToInt32(Domain.UserState["CharacterNoticeId"]);
                    InitCharacterInfo(characterId);
                    Domain.UserState.Remove("CharacterNoticeId");
                }
                
            }
           
        }
        /// <summary>
        /// 初始化文章信息
        /// </summary>
        /// <param name="id"></param>
        private void InitCharacterInfo(int id)
        {
            IRunTimeCharacterInModuleController characterInController = new RunTimeCharacterInModuleController();
            IRunTimeCharacterNoticeController characterController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            CharacterNotice cNotice = characterController.QueryOneCharacterNotice(id);
            // Stored before the null check so the update path in Command still has the ID even
            // when the query finds nothing.
            Provider.CharacterNoticeId = id;
            if (cNotice != null)
            {
                CharacterInfo character = new CharacterInfo(cNotice);
                Provider.txtAuthor = character.Author;
                Provider.txtTitle = character.Title;
                // Characterproperty is null only when the stored bytes deserialize to some other
                // type; then these form fields keep their previous values.
                if (character.Characterproperty != null)
                {
                    Provider.TitleStyle = character.Characterproperty.TitleStyle;
                    Provider.chkIsShow = character.Characterproperty.IsShow;
                    Provider.chkIsImport = character.Characterproperty.IsImport;
                    Provider.chkIsNew = character.Characterproperty.IsNew;
                    Provider.txtShowDataCount = character.Characterproperty.ShowDataCount.ToString();
              }
                Provider.NoticeType = Convert.ToInt32(cNotice.NoticeType);
                //获取文章对应的对应窗口名称集合
                List<CharacterInModule> characterInModules = characterInController.GetCharacterInModuleByCharacterId(id);
                // A single link with ShowModuleID -1 is the marker for "no window chosen", written
                // by GetCharacterInModuleInfo; only the first entry is checked for it.
                if (characterInModules != null && characterInModules[0].ShowModuleID != -1)
                {
                    string txtWindowTitle = "";
                    string strWinId = "";
                    for (int i = 0; i < characterInModules.Count; i++)
                    {
                        LayoutSchemeWindowProperty pWindowProperties = characterController.GetLayoutSchemeWindowProperty(characterInModules[i].ShowModuleID);
                        if (pWindowProperties != null)
                        {
                            // Each entry reads "window title(layout scheme title);", so two
                            // windows give "A(S1);B(S2);" before the trim below; StrWinId grows in
                            // the same order, so the two lists stay aligned.
                            txtWindowTitle += pWindowProperties.Title + "(" + characterController.GetOneLayoutScheme(pWindowProperties.LayoutSchemeId).Title + ");";
                            strWinId += pWindowProperties.ID + ";";
                        }
                       
                    }
                    // Drops the trailing ';'. If every lookup returned null the string stays empty.
                    Provider.TxtWindowTitle = txtWindowTitle.Length > 0 ? txtWindowTitle.Substring(0, txtWindowTitle.Length - 1) : "";
                    Provider.StrWinId = strWinId.Length > 0 ? strWinId.Substring(0, strWinId.Length - 1) : "";
                }
                else
                {
                    Provider.TxtWindowTitle = "";
                    Provider.StrWinId = ""; 
                }
                
            }
        }

        /// <summary>
        /// Dispatches on the provider's command name; any other name does nothing.
        /// </summary>
        public override void Command()
        {
              switch (Provider.CommandName)
              {
                  case "SaveContent":
                      IRunTimeCharacterInModuleController characterInController = new RunTimeCharacterInModuleController();

                      IRunTimeCharacterNoticeController characterController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                      DateTime createDate = DateTime.Now;
                      CharacterNotice character = new CharacterNotice();
                      // GetCharacterInfo fills the new notice from the provider, including a fresh
                      // Order and the serialized property bytes; the update path below overwrites
                      // Order and CreateDate with the stored values.
                      character = GetCharacterInfo(character);
                      string msg="";
                      //保存文章时判断是添加还是修改
                      if (Provider.Op != "update")
                      {
                          character.CreateDate = createDate;
                          // The insert returns the new ID; any value not above zero counts as
                          // failure, and then no window links are written and no refresh is sent.
                          int characterId = characterController.InsertCharacterNotice(character);
                          if (characterId > 0)
                          {
                              // Passing null makes GetCharacterInModuleInfo build links from the
                              // whole StrWinId, or a single -1 link when nothing is selected.
                              characterInController.InsertCharacterInModules(GetCharacterInModuleInfo(characterId, null));
                              Provider.Result = true;
                              //第一次保存成功后，呼叫主容器刷新文章列表
                              SendMessage(new CaltaFen.ROL.UI.PortalIndexModules.Msg.CharacterListRefresh());
                              msg += "文章编号：" + characterId + "新增成功";
                          }
                          else
                          {
                              Provider.Result = false;
                              msg += "文章编号：" + characterId + "新增失败";
                          }
                          //记录日志
                          Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.P2, "新增文章", msg, Nep.Context.GetRolContext(Context).UserID, "通知管理"));
                      }
                      else if (Provider.CharacterNoticeId > 0)
                      {
                          // Reached only with Op "update" and a loaded ID; with Op "update" and no
                          // ID nothing is saved, Result is left as it was and nothing is logged.
                          character.ID = Provider.CharacterNoticeId;
                          CharacterNotice oldchar= characterController.QueryOneCharacterNotice(character.ID);
                          // Order and CreateDate come from the stored record, so an edit keeps the
                          // notice's place in the list and its original creation time.
                          character.Order =oldchar.Order;
                          character.UserID = Nep.Context.GetRolContext(Context).UserID.ToString();
                          character.CreateDate = oldchar.CreateDate;
                          string msg1 = string.Empty;
                          // The update and the link changes sit inside the try; any exception
                          // there sets Result false and is logged, not rethrown.
                          try
                          {
                              characterController.UpdateCharacterNotice(character);
                              List<CharacterInModule> cInList = characterInController.GetCharacterInModuleByCharacterId(character.ID);
                              // When links already exist, GetUpdatedWinList deletes the stored
                              // links that are no longer selected and returns only the IDs not yet
                              // stored, so only those are inserted.
                              if (cInList != null)
                              {
                                  List<CharacterInModule> noticeInModule = GetCharacterInModuleInfo(character.ID, GetUpdatedWinList());
                                  if (noticeInModule.Count > 0) //只新增没有在权限表中的记录
                                  {
                                      characterInController.InsertCharacterInModules(noticeInModule);
                                  }
                              }
                              else//不存在的话，新增一条记录 
                              {
                                  // With no stored links, the whole current selection is written,
                                  // as on insert.
                                  characterInController.InsertCharacterInModules(GetCharacterInModuleInfo(character.ID, null));
                              }
                              //发送消息，刷新文章
                              SendMessage(new CaltaFen.ROL.UI.PortalIndexModules.Msg.CharacterListRefresh());
                              Provider.Result = true;
                              msg1 += "文章编号：" + character.ID + "修改成功";
                          }
                          catch (Exception)
                          {
                              Provider.Result = false;
                              msg1 += "文章编号：" + character.ID + "修改失败";
                          }
                          //记录日志
                          Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.P2, "修改文章", msg1, Nep.Context.GetRolContext(Context).UserID, "通知管理"));
                      }
                      
                    
                    break;
                  case "PopSelectWindow":
                    PopSelectWindow();
                    break;
              }
        }
        /// <summary>
        /// 弹出选择窗口（窗口可编辑时添加）
        /// </summary>
        private void PopSelectWindow()
        {
            // Under a site-root application ApplicationPath is "/", which becomes an empty prefix;
            // otherwise the virtual path is put in front of the "~" control path.
            string webPath = HttpContext.Current.Request.ApplicationPath != "/" ? HttpContext.Current.Request.ApplicationPath : "";
            // The current notice type and StrWinId go to the picker control in its query string.
            WebWindowDefine win = new WebWindowDefine("选择显示窗口",
                ResolveControlUrl(string.Format("{0}~/Controls/portalindexmodules/charactermanage/CharacterSelectWindow.ascx?noticeType={1}&strWinId={2}", webPath, Provider.NoticeType, Provider.StrWinId)),
                true);
            win.Height = 400;
            win.Width = 560;
            SendMessage(new MSGWindowOpen(win));
        }
        /// <summary>
        /// 组装文章通知对象
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        private CharacterNotice GetCharacterInfo(CharacterNotice character)
        {
            // Fills the given notice from the provider and returns the same object; EditDate, the
            // creator ID and the IP always come from the current request, on update as well.
            DateTime editDate = DateTime.Now;
            character.Author = Provider.txtAuthor;
            character.Title = Provider.txtTitle;
            character.EditDate = editDate;
            character.NoticeType = (CharacterNoticeType)Provider.NoticeType;
            character.CreateUserID =Nep.Context.GetRolContext(AppUtils.CurrentContext).UserID;
            character.CreateUserIp = HttpContext.Current.Request.UserHostAddress;
            // The text is stored as bytes in the system default code page, so reading it back
            // needs the same encoding.
            character.Content = System.Text.Encoding.Default.GetBytes(Provider.Content);
            CharacterProperty characterProperty = new CharacterProperty();
            characterProperty.IsShow = Provider.chkIsShow;
            characterProperty.TitleStyle = Provider.TitleStyle;
            characterProperty.IsImport = Provider.chkIsImport;
            characterProperty.IsNew = Provider.chkIsNew;
            characterProperty.ShowDataCount = Provider.chkIsNew ? int.Parse(Provider.txtShowDataCount) : 0;
            // The display options are kept as BinaryFormatter bytes in Property; CharacterInfo
            // turns them back into a CharacterProperty.
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream serializeStream = new MemoryStream();
            formatter.Serialize(serializeStream, characterProperty); //将对象序列化到内存流
            //将序列化后的对象保存到Property
            byte[] bytes = new byte[serializeStream.Length];
            // Rewinds after writing so the read copies the whole serialized payload from the
            // start.
            serializeStream.Position = 0;
            serializeStream.Read(bytes, 0, bytes.Length);
            character.Property = bytes;
            // Every build takes a new order value; the update path replaces it with the stored
            // one, so editing does not move the notice.
            character.Order = OrderGenerator.NewStringOrder();
            return character;
        }
        /// <summary>
        /// 组装文章与窗口对应关系集合对象(修改的时候为实际更改的窗口记录集)
        /// </summary>
        /// <param name="characterId"></param>
        /// <param name="updatedWinList"></param>
        /// <returns></returns>
        private List<CharacterInModule> GetCharacterInModuleInfo(int characterId,List<string> updatedWinList)
        {
            // A null list means build from the whole StrWinId, as on insert; a non-null list holds
            // only the IDs to add, and an empty one yields no links.
            List<CharacterInModule> moduleList = new List<CharacterInModule>();
            //保存文章时判断是添加还是修改
            if (updatedWinList == null)
            {
                if (string.IsNullOrEmpty(Provider.StrWinId))//如果没有选择窗口时，保存-1的记录
                {
                    CharacterInModule cIn = new CharacterInModule();
                    cIn.CharacterID = characterId;
                    cIn.ShowModuleID = -1;
                    moduleList.Add(cIn);
                }
                else
                {
                    // Each ';'-separated piece must parse as an int; for example "12;15" gives two
                    // links with ShowModuleID 12 and 15.
                    string[] strWinIds = Provider.StrWinId.Split(';');
                    for (int i = 0; i < strWinIds.Length; i++)
                    {
                        CharacterInModule cIn = new CharacterInModule();
                        cIn.CharacterID = characterId;
                        cIn.ShowModuleID = Convert.ToInt32(strWinIds[i]);
                        moduleList.Add(cIn);
                    }
                }
            }
            else
            {
                if (updatedWinList.Count > 0)
                {
                    for (int i = 0; i < updatedWinList.Count; i++)
                    {
                        CharacterInModule cIn = new CharacterInModule();
                        cIn.CharacterID = characterId;
                        cIn.ShowModuleID = Convert.ToInt32(updatedWinList[i]);
                        moduleList.Add(cIn);
                    }
                }
            }
            return moduleList;
        }
        /// <summary>
        /// 获取需要额外插入记录窗口ID集合，以及已删除文章对应窗口记录
        /// </summary>
        /// <returns></returns>
        private List<string> GetUpdatedWinList()
        {
            // Reconciles the stored links with the current selection: stored links whose ID is not
            // in StrWinId are deleted here, and the returned list keeps only the selected IDs not
            // yet stored. An empty selection is treated as the -1 marker, so an existing -1 link
            // is kept and otherwise one is added. For example, stored 3 and 5 with selection "5;7"
            // deletes 3 and returns [7].
            List<string> newWinIdList = new List<string>();
            string[] strWindIds = Provider.StrWinId.Split(';');
            int i = 0;
            //判断传递过来的要保留的窗口ID集合是否为空
            if (!string.IsNullOrEmpty(Provider.StrWinId))
            {
                for (i = 0; i < strWindIds.Length; i++)
                {
                    newWinIdList.Add(strWindIds[i]);
                }
            }
            else
            {
                // Splitting an empty string yields one empty element; replacing it with "-1" lets
                // the comparison below match a stored -1 marker link.
                strWindIds[0] = "-1";
                newWinIdList.Add("-1");
            }

            //删除移除的窗口集合的记录，删除和传递集合中一样的记录
            IRunTimeCharacterInModuleController characterInController = RunTimeCharacterInModuleFactory.NewInstance();
            List<CharacterInModule> dbCharacterInModules = characterInController.GetCharacterInModuleByCharacterId(Provider.CharacterNoticeId);
            if (dbCharacterInModules != null)
            {
                for (int i1 = 0; i1 < dbCharacterInModules.Count; i1++)
                {
                    // isHaveWin stays true when the stored ID is absent from the selection, and
                    // the link is then deleted; a match instead drops that ID from the list to
                    // insert.
                    bool isHaveWin = true;
                    for (int j = 0; j < strWindIds.Length; j++)
                    {
                        //传递过来的ID集合如果包含当前文章对应的窗口记录，
                        if (Convert.ToString(dbCharacterInModules[i1].ShowModuleID).Equals(strWindIds[j]))
                        {
                            newWinIdList.Remove(strWindIds[j]);
                            isHaveWin = false;
                        }
                    }
                    if (isHaveWin)
                    {
                        characterInController.DeleteCharacterInModule(dbCharacterInModules[i1]);
                    }
                }
            }

            return newWinIdList;
        }
    }
}
