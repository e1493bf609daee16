/*
 * Asks the user for the target data area of a merge or split and reports the choice. Page_Load
 * takes the caption from the Title query value. On the first load, TargetDataAreaMModel fills a
 * drop-down with the active data areas the user may write, leaving out the source areas listed in
 * UserState. StartProcess checks a new area title against the source areas and the existing areas;
 * it then either asks the client to confirm or sends TargetDataAreaSelected. ReStartProcess sends
 * the message for an existing title, and StatusChange switches between creating a new area and
 * picking one. Every outcome reaches the browser through the provider's script setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Model.MultiChoiceTree;
using CaltaFen.ROL.UI.Model.Model.QueryConditions;
using CaltaFen.ROL.UI.QueryPanel.Common;
using com.miletra.authority;
using com.miletra.authority.resources;
using CaltaFen.Nep.Services;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.UIComponent;
using CaltaFen.ROL.UI.Model.Model.Data;
using CaltaFen.ROL.UI.Model.Model.UIComponents;
using CaltaFen.ROL.UI.Model.Model.UIComponents.Data;
using CaltaFen.ROL.UI.Model.Primary;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    [UsingModels(typeof(TargetDataArea.TargetDataAreaMModel))]
    public class TargetDataArea : ModelUserControl
    {
        protected string OptionTitle = "合并";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // UrlDecode returns null for a missing Title, so the ?? fallback keeps the default
                // caption.
                OptionTitle =Server.UrlDecode(Request.QueryString["Title"])?? "合并";
            }
        }


        public class TargetDataAreaMProvider : WebFromProvider, ITargetDataAreaMProvider
        {
            public string DataAreaOptions { get; set; }
            public string SelectedDataArea { get; set; }
            public bool IsCreateNew { get; set; }
            public string CloseWindow { get; set; }
            public string ConfirmMsg { get; set; }
            public string SetConfirm { get; set; }
            public string ShowMessage { get; set; }

        }
        [ModelProvider(typeof(TargetDataAreaMProvider))]
        public interface ITargetDataAreaMProvider : IWebFormProvider
        {
            /// <summary>
            /// The option HTML replaces the content of the .targetdataarea element, and
            /// SelectedDataArea reads that element's current value back. Each setter acts only on a
            /// truthy value, so an unset property does nothing.
            /// </summary>
            [ModelScriptSetter("if(value){$('.targetdataarea',this.entry).html(value);}")]
            string DataAreaOptions { set; }
            [ModelScriptGetter("return $('.targetdataarea',this.entry).val();")]
            string SelectedDataArea { get; }

            bool IsCreateNew { get; set; }

            [ModelScriptSetter("if(value){this.onClose(value);}")]
            string CloseWindow { set; }

            [ModelScriptSetter("if(value){this.Confirms(value);}")]
            string ConfirmMsg { set; }

            /// <summary>
            /// Any non-empty string, including the 0 that Command sends, is truthy in JavaScript
            /// and sets StartComfirm.
            /// </summary>
            [ModelScriptSetter("if(value){this.StartComfirm=true;}")]
            string SetConfirm { set; }

            [ModelScriptSetter("if(value){this.ShowMsg(value);}")]
            string ShowMessage { set; }
        }


        [Model]
        public class TargetDataAreaMModel : WebForm<ITargetDataAreaMProvider>, ICommand
        {
            public TargetDataAreaMModel(string name, ScopeCode scope) : base(name, scope)
            {
                
            }

            public override void OnLoad(HttpContext context)
            {
                if (IsPostBack)
                    return;

                var dataAreaDefines = ParamCacheManager.GetAllActiveDataAreas(true);
                var darr = new StringBuilder();
                for (int i = 0; i < dataAreaDefines.Count(); i++)
                {
                    var d = dataAreaDefines.ElementAt(i);
                    // An area becomes an option only if the user can write it and it is not a
                    // source. An empty area code is given the value default, and value and title
                    // are HTML-encoded before they are concatenated.
                    var canUseDataArea = DataAuthority.CanWriteDataArea(Context, d.Code);
                    string value = string.IsNullOrEmpty(d.Code) ? "default" : d.Code;
                    if (canUseDataArea)
                    {
                        if (!IsSource(value))
                        {
                            darr.Append("<option  value='" + HttpUtility.HtmlAttributeEncode(value) + "'>" + HttpUtility.HtmlEncode(d.Title) + "</option>");
                        }
                    }
                }
                Provider.DataAreaOptions = darr.ToString();
                // New-area mode is the initial state; StatusChange can switch it off.
                Provider.IsCreateNew = true;
            }

            private bool IsSource(string code)
            {
                bool isFind = false;
                // The SourceDataArea entry holds source codes joined by '-'. For example,
                // A01-default yields A01 and default, so the default area is left out when it is a
                // source; an empty string excludes nothing.
                if (!string.IsNullOrEmpty(Domain.UserState["SourceDataArea"].ToString()))
                {
                    string[] sources = Domain.UserState["SourceDataArea"].ToString().Split('-');
                    for (int i = 0; i < sources.Length; i++)
                    {
                        if (code == sources[i])
                        {
                            isFind = true;
                            break;
                        }
                }
                }
                return isFind;
            }

            public override void Command()
            {
                // In new-area mode CommandArgs is the typed title of the area to create; otherwise
                // it is the code of the selected area.
                if (Provider.CommandName.Equals("StartProcess"))
                {
                    var service = DataMergeNDetachFactory.GetDataMergeNDetachService(Context);
                    if (Provider.IsCreateNew)
                    {
                        var paramController = ParamCacheManager.GetCacheController();
                        IList<CommonWebTableItem> selAreas;
                        DataAreaMergerSplit.IDataAreaMegrAndSplitProvider provider;

                        // For a merge, the typed title may not equal the title of any checked
                        // source area.
                        if (paramController.IsMerger)
                        {
                            selAreas = paramController.SelectedAreas;
                            for (int i = 0; i < selAreas.Count; i++)
                            {
                                if (selAreas[i].Check=="Checked" && Provider.CommandArgs == selAreas[i].Title)
                                {
                                    Provider.ShowMessage = "目标数据分区与源数据分区冲突，无法合并！";
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // For a split, the source code comes from the DataAreaMegrAndSplit
                            // form provider, and default is mapped to the empty code before the
                            // lookup.
                            provider =
                                Domain.GetProvider<DataAreaMergerSplit.IDataAreaMegrAndSplitProvider>("DataAreaMegrAndSplit");
                            if (provider == null || provider.SplitSourceCode == null)
                            {
                                Provider.ShowMessage = "无法获得源数据分区，请关闭重试！";
                                return;
                            }

                            var source = service.QueryDataAreaDefineByCode((provider.SplitSourceCode == "default" ? "" : provider.SplitSourceCode));
                            if (source == null)
                            {
                                Provider.ShowMessage = "源数据分区不存在，请检查！";
                                return;
                            }
                            if (source.Title==Provider.CommandArgs)
                            {
                                Provider.ShowMessage = "目标数据分区与源数据分区冲突，无法分离！";
                                return;
                            }
                        }
                        // A title that already exists is not created again. Without write
                        // permission the request stops with a message; otherwise the client is
                        // told to set StartComfirm and show a confirmation, and no selection
                        // message is sent yet.
                        DataAreaDefine defined= service.QueryDataAreaDefineByTitle(Provider.CommandArgs);
                        if(defined!=null)
                        {
                            if (!DataAuthority.CanWriteDataArea(Context, defined.Code))
                            {
                                Provider.ShowMessage = "此分区已存在，且当前用户没有对该分区的操作权限，请与管理员联系！";
                                return;
                            }
                            Provider.SetConfirm = "0";
                            Provider.ConfirmMsg = "confirm";
                            return;
                        }
                        // A title not yet in use gets an automatically generated code through
                        // SendMsg(true).
                        SendMsg(true);
                        return;
                    }
                    SendMsg(true);
                    return;
                }

                if (Provider.CommandName.Equals("ReStartProcess"))
                {
                    // ReStartProcess looks up the code of the existing area with the typed title
                    // through GetCode instead of generating one.
                    SendMsg(false);
                    return;
                }

                if (Provider.CommandName.Equals("StatusChange"))
                {
                    // Convert.ToBoolean accepts true or false in any letter case; other text
                    // throws FormatException.
                    Provider.IsCreateNew = Convert.ToBoolean(Provider.CommandArgs);
                }
            }

            private string GetCode(string title)
            {
                // Returns the code of the first data area whose title matches exactly, or an empty
                // string when none does.
                IList<DataAreaDefine> all = ParamCacheManager.GetAllDataAreas();
                string code = "";
                for (int i = 0; i < all.Count(); i++)
                {
                    var d = all.ElementAt(i);
                    if (d.Title == title)
                    {
                        code = d.Code;
                        break;
                    }
                }
                return code;
            }

            private void SendMsg(bool isAuto)
            {
                // CloseWindow is set on every path, so the client closes the dialog whatever
                // target is sent.
                Provider.CloseWindow = "close";
                string outString = Provider.CommandArgs;
                // In existing-area mode the computed code and title are replaced by those of the
                // active area whose code is CommandArgs, with default mapped to the empty code. So
                // the argument default resolves the area with an empty Code and uses its Title.
                string code = isAuto ? ParamCacheManager.AutoDataAreaCode(Context) : GetCode(outString);
                if (!Provider.IsCreateNew)
                {
                    var area = ParamCacheManager.GetActiveDataAreasByCode(Provider.CommandArgs.Equals("default") ? string.Empty : Provider.CommandArgs);
                    outString = area.Title;
                    code = area.Code;
                }
                // The message carries the code, the title, the create-new flag and a constant
                // true.
                SendMessage(new TargetDataAreaSelected(code, outString, Provider.IsCreateNew, true));
            }


        }
    }
}
