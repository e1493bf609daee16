/*
 * Lists the forms of the selected form group as tabs, tells the rest of the page which form is
 * selected, and opens the form search pop-up. GetFormItems runs on MsgFormGroupTabChange or
 * MsgFormGroupChange. It builds the items through GetWebTabItems and selects either the form left
 * in Field_DefaultFormId or the first form. Each item's Name is a TableItemTabInfo serialized to
 * JSON, which is read back to get the form id. The last announced Name is kept under
 * FieldTableFormName, and MsgFormTabChange is sent only when the selection differs from it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    public class FieldTableItemProvider : WebTabProvider, IFieldTableItemProvider
    {
        public string CommandName { get; set; }

        public string CommandArgs { get; set; }
    }

    [ModelAttribute]
    public class FieldTableItemTab : WebTab<IFieldTableItemProvider>, ICommand
    {
        public const string _FieldTableFormName = "FieldTableFormName";

        public FieldTableItemTab(string name, ScopeCode scope)
            : base(name, scope) { }

        public override void OnLoad(System.Web.HttpContext context)
        {
            Register<MsgFormGroupTabChange>(GetFormItems);
            Register<MsgFormGroupChange>(GetFormItemsInGroup);

            OnClick += new System.EventHandler<WebTabEventArgs>(FieldTableItemTab_OnClick);          
        }

        #region 消息处理器

        protected void GetFormItemsInGroup(object sender, MsgFormGroupChange msg)
        {
            // The numeric group id is turned into the string form that the tab change handler
            // takes.
            GetFormItems(sender, new MsgFormGroupTabChange(msg.GroupId.ToString()));
        }

        protected void GetFormItems(object sender, MsgFormGroupTabChange msg)
        {
            #region 做转换，依赖框架接口需要这样
            WebTabItem[] webTabItems;

            object showFormIds = null;
            // When FieldTableGroupTab stored a form id set, only those forms of the group are
            // listed.
            if (Domain.UserState.TryGetValue("Field_ShowFormIds", out showFormIds))
            {
                var showFormIdsDicts = (Dictionary<string, object>)showFormIds;
                webTabItems = GetWebTabItems(msg.FormGroupID, showFormIdsDicts);
            }
            else
            {
                webTabItems = GetWebTabItems(msg.FormGroupID, null);
            }
            #endregion

            Provider.Items = webTabItems;
            Provider.SelectedIndex = 0;

            object showFormId;
            // A pending default form, left by a form-tree pick, takes precedence over the
            // first-form default. The key is removed on both paths, so it applies to one load
            // only.
            if (Domain.UserState.TryGetValue("Field_DefaultFormId", out showFormId))
            {
                int fid = Convert.ToInt32(showFormId);
                if (fid != -1)
                {
                    var j = 0;

                    TableItemTabInfo FormInfo=null;

                    // Each item Name is deserialized to compare its Id; for example, ids 3, 8 and
                    // 11 with fid 8 stop with j = 1. If no item matches, j equals the length,
                    // nothing is announced and SelectedIndex stays 0.
                    foreach (WebTabItem item in webTabItems)
                    {
                        TableItemTabInfo info=new TableItemTabInfo(item.Name);
                        if (info.Id == fid)
                        {
                            FormInfo = info;
                            break;
                        }
                        j++;
                    }
                    if (j < webTabItems.Length)
                    {
                        Provider.SelectedIndex = j;
                        if (GetFormName() != webTabItems[j].Name)
                        {
                            // The last argument is false for selections made here and true in the
                            // click handler.
                            SendMessage(new MsgFormTabChange(FormInfo, j,false));
                            SetFormName(webTabItems[j].Name);
                        }
                    }
                    Domain.UserState.Remove("Field_DefaultFormId");
                    return;
                }
                Domain.UserState.Remove("Field_DefaultFormId");
            }

            // Reached when there is no default form or its value is -1. An empty list selects
            // nothing and sends nothing.
            if (webTabItems != null && webTabItems.Length != 0)
            {
                TableItemTabInfo FormInfo = new TableItemTabInfo(webTabItems[0].Name);
                if (GetFormName() != webTabItems[0].Name)
                {
                    Provider.SelectedIndex = 0;
                    SendMessage(new MsgFormTabChange(FormInfo, 0, false));
                    SetFormName(webTabItems[0].Name);
                }
            }
        }
        #endregion

        #region 获取对象

        private WebTabItem[] GetWebTabItems(string id, Dictionary<string, object> showFormIds)
        {
            IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);

            IList<FormDefine> forms = null;
            if (showFormIds == null)
            {
                // Without a form id set, an empty or negative group id lists every child form of
                // the task stored under FieldTaskId, and any other id lists the forms of that
                // group.
                if (string.IsNullOrEmpty(id) || Convert.ToInt32(id) < 0)
                {
                    forms = dataOperation.GetAllChildFormDefineInTask(Convert.ToInt32(Domain.UserState["FieldTaskId"]),new List<string>());
                }
                else
                {
                    forms = dataOperation.GetAllChildFormDefineByIds(id,new List<int>());
                }
            }
            else
            {
                // With a form id set, its keys are passed as the filter for the group's forms.
                forms = dataOperation.GetAllChildFormDefineByIds(id, new List<string>(showFormIds.Keys));
            }

            List<WebTabItem> list = new List<WebTabItem>();

            if (forms == null || forms.Count == 0)
            {
                return list.ToArray();
            }

            StringBuilder Panelname = new StringBuilder();
 
            WebTabItem webTabItem;
            foreach (var form in forms)
            {
                webTabItem = new WebTabItem();
                webTabItem.CanClick = true;
                webTabItem.Name = (new TableItemTabInfo(form)).ToString();
                Panelname.Length = 0;
                // Tab text follows the display choice on the FieldShowDesForm model: the title,
                // the code, or the code in brackets before the title, as in [A01]Sales. Any other
                // value throws.
                switch (((FieldTableShowForm)Domain["FieldShowDesForm"]).Provider.selShowContext)
                {
                    case "ShowTableTitle":
                        webTabItem.Text = form.Title;
                        break;
                    case "ShowTableCode":
                        webTabItem.Text = form.Code;
                        break;
                    case "ShowTableBoth":
                        Panelname.Append(@"[").Append(form.Code).Append(@"]").Append(form.Title);
                        webTabItem.Text = Panelname.ToString();
                        Panelname.Remove(0, Panelname.Length);
                        break;
                    default:
                        throw new Exception(@"表名称显示方式错误");
                }

                list.Add(webTabItem);
            }

            return list.ToArray();
        }

        private void SetFormName(string value)
        {
            // Null and empty values are both stored as an empty string, which GetFormName also
            // returns when nothing is stored.
            if (string.IsNullOrEmpty(value))
            {
                Domain.UserState[_FieldTableFormName] = "";
                return;
            }
            Domain.UserState[_FieldTableFormName] = value;
        }

        private string GetFormName()
        {
            object o = null;
            if (Domain.UserState.TryGetValue(_FieldTableFormName, out o))
            {
                return o.ToString();
            }
            return "";
        }
        #endregion

        private void FieldTableItemTab_OnClick(object sender, WebTabEventArgs e)
        {
            // Only a change of selected form is announced, with true as the last argument of the
            // message.
            if (GetFormName() != Provider.SelectedItem.Name)
            {
                SendMessage(new MsgFormTabChange(new TableItemTabInfo (Provider.SelectedItem.Name),Provider.SelectedIndex,true));
                SetFormName(Provider.SelectedItem.Name);
            }
        }

        #region ICommand 成员

        public void Command()
        {
            // PopFormSelect opens the form search window. With a stored form id set, the URL is
            // built from those ids; otherwise it is built from the task stored under FieldTaskId.
            // Both use the field prefix.
            if (Provider.CommandName == "PopFormSelect")
            {
                object showFormIds = null;
                string pageUrl;
                if (Domain.UserState.TryGetValue("Field_ShowFormIds", out showFormIds) && showFormIds != null)
                {
                    Dictionary<string, object> showFormIdsDicts = showFormIds as Dictionary<string, object>;
                    List<int> onlyShowFormIds = new List<int>(showFormIdsDicts.Count);

                    foreach (string _fromId in showFormIdsDicts.Keys)
                    {
                        // The keys are the id strings written by FieldTableGroupTab, so each
                        // converts back to an int.
                        onlyShowFormIds.Add(Convert.ToInt32(_fromId));
                    }

                    pageUrl = FormTreeWithSearchService.GetFormTreeWithSearchUrl(Domain.Id, "field", onlyShowFormIds);
                }
                else
                {
                    pageUrl = FormTreeWithSearchService.GetFormTreeWithSearchUrl(Domain.Id, Convert.ToInt32(Domain.UserState["FieldTaskId"]), "field");
                }
                var def = new WebWindowDefine(@"报表选择", ResolveControlUrl(pageUrl), true);
                def.Width = FormTreeWithSearchService.FormSearchChooseWidth;
                def.Height = FormTreeWithSearchService.FormSearchChooseHeight;
                def.Resizable = false;
                SendMessage(new MSGWindowOpen(def));
            }
        }

        #endregion
    }

    /// <summary>
    /// Describes one form tab and round-trips through JSON as the item Name. ToString serializes
    /// the public properties, for example {"Id":5,"Title":"Sales","Code":"A01","FormType":1}. The
    /// string constructor reads such text back and keeps it in _infoStr.
    /// </summary>
    internal class TableItemTabInfo
    {
        private string _infoStr;
        public int Id { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public int FormType { get; set; }

        public TableItemTabInfo(int id, string title, string code,FormType formType)
        {
            Id = id;
            Title = title;
            Code = code;
            FormType = (int)formType;
        }

        public TableItemTabInfo(FormDefine formDefine)
            : this(formDefine.ID, formDefine.Title, formDefine.Code ,formDefine.FormType) { }

        public TableItemTabInfo(TableItemTabInfo info)
            : this(info.Id, info.Title, info.Code , (FormType)info.FormType) { }

        public TableItemTabInfo(string jsonStr)
        {
            var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            TableItemTabInfo info = jsSerializer.Deserialize<TableItemTabInfo>(jsonStr);
            Id = info.Id;
            Title = info.Title;
            Code = info.Code;
            FormType = info.FormType;
            _infoStr = jsonStr;
        }

        public TableItemTabInfo() { }

        public override string ToString()
        {
            var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            _infoStr = jsSerializer.Serialize(this);
            return _infoStr;
        }
    }
}
