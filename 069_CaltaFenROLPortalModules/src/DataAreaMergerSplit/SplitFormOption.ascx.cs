/*
 * Runs a dialog for choosing which report forms or floating areas to split, and under what filter
 * expression. The checked items live in the session as a map from item code to a two-slot list:
 * slot 0 is always left empty here and slot 1 holds the expression. The form model fills that map
 * from the cached split options and sends the cached list to a dataset that fills the grid. It
 * then handles client commands: checking items, editing formulas through a popup builder, saving
 * or deleting schemes, and copying the checks back into the cache on OK. A scheme list model loads
 * saved schemes per task and applies a chosen one onto the cache. Messages link the list and the
 * form.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Collections;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.Portal.Modules.EntityTree;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Types;
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{

    /// <summary>
    /// 分离选项页面
    /// </summary>
    [UsingModels(typeof(SplitFormOptionsModel)
        , new Type[] { typeof(SplitOptionFormsTableModel)
            , typeof(SplitOptionFormsDsModel)
            , typeof(SplitOptionSchemeModel)})]
    public partial class SplitFormOption : ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #region 界面模型
        /// <summary>
        /// 分离选项窗体模型
        /// </summary>
        [ModelAttribute]
        public class SplitFormOptionsModel : WebForm<ISplitFormOptionsProvider>
        {
            public SplitFormOptionsModel(String name, ScopeCode scope)
                : base(name, scope)
            {
            }
            /// <summary>
            /// Each access fetches the cache controller again from ParamCacheManager. Its
            /// SplitOptions list is what the grid shows and what OK writes back to.
            /// </summary>
            public DataAreaParamCache ParamCacheController
            {
                get { return ParamCacheManager.GetCacheController(); }
            }
            /// <summary>
            /// Prefixing the key with the full type name keeps this entry apart from other session
            /// entries.
            /// </summary>
            private static readonly string CurrentSplitOptionsKey = typeof(SplitFormOptionsModel).FullName + ".CurrentSplitOptions";

            /// <summary>
            /// 存储选中的分离选项
            /// </summary>
            public static IDictionary<string, IList<string>> CurrentSplitOptions
            {

                // Returns null when nothing is stored yet, or when the stored value is not a
                // dictionary of this shape, because of the as-cast.
                get
                {
                    return HttpContext.Current.Session[CurrentSplitOptionsKey] as IDictionary<string, IList<string>>;
                }
                // The property is static, but it is scoped per user session because it is backed
                // by HttpContext.Current.Session. It therefore needs a live request.
                set
                {
                    HttpContext.Current.Session[CurrentSplitOptionsKey] = value;
                }
            }
            /// <summary>
            /// Both handlers are registered on every request, including postbacks, so formula
            /// results and bind messages are caught. Seeding the options and reloading the grid
            /// happen only on the first load.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {

                this.Register<MsgFormulaResultReturn>(this.onGetFormulas);
                this.Register<SplitSchemeBindMsg>(this.OnBind);
                if (IsPostBack)
                {
                    return;
                }
                // Seeds the session map from the cache's Checked flags before ReloadDs pushes the
                // same cache to the grid.
                SetOptions();
                ReloadDs();
            }

            /// <summary>
            /// IsBind true comes from the scheme list after it reloads, and the BindSchemeList
            /// script setter runs onBingSchemeChange on the client. Otherwise Param ("set" or "all"
            /// from Select) goes to the client's SchemeButtonChange.
            /// </summary>
            private void OnBind(object sender, SplitSchemeBindMsg msg)
            {
                if (msg.IsBind)
                {
                    this.Provider.BindSchemeList = "bind";
                }
                else
                {
                    this.Provider.SchemeButton = msg.Param;
                }
            }

            
            /// <summary>
            /// 获取浮动回调公式
            /// </summary>
            private void onGetFormulas(object sender, MsgFormulaResultReturn msg)
            {
                FormulaAccessList formulaAccessList = msg.FormulaAccessList;
                StringBuilder codes = new StringBuilder();
                // Only results tagged with the identify flag that PopFormulaBuild sets are
                // handled. Any other formula result is ignored.
                if (formulaAccessList.IdentifyFlag is String)
                {
                    if ((String)formulaAccessList.IdentifyFlag == "公式管理编辑")
                    {
                        foreach (FormulaAccess fa in formulaAccessList.FormulaList)
                        {
                            // Expressions are appended with no separator, and after each one the
                            // running text is stored for the current row. Example: results "A>1"
                            // then "B<2" leave "A>1B<2" as the row's expression.
                            codes.Append(fa.FormulaExpr);
                            this.Provider.SelCondition = codes.ToString();
                            OptionFormula(true, this.Provider.SelCondition);
                        }
                        // The grid is refilled from the cached options list, not from the session
                        // map.
                        ReloadDs();
                    }
                }
            }
            /// <summary>
            /// 客户端执行命令
            /// </summary>
            public override void Command()
            {
                ISplitSchemeRuntimeController controller = SplitSchemeManagerFactory.NewRunTimeInstance();
                IWebListProvider list = Domain.GetProvider<IWebListProvider>("SplitOptionScheme");
                // CommandName picks the action. CommandArgs carries comma-separated item codes for
                // the check commands and the row code for SetCurrentRow.
                switch (Provider.CommandName)
                {
                    case "CheckAll":
                        //全选
                        var isallcheckItems = Provider.CommandArgs.Split(',');
                        SetItemCheckStatus(isallcheckItems, "Checked");
                        break;

                    case "ClearCheck":
                        //清空选中
                        var CleanCheckItems = Provider.CommandArgs.Split(',');
                        SetItemCheckStatus(CleanCheckItems, "");
                        break;

                    case "CheckOne":

                        //选中一个
                        var checkItemsArr = Provider.CommandArgs.Split(',');
                        string[] checkItem = new string[] { checkItemsArr[0] };
                        string checkStr = Convert.ToInt32(checkItemsArr[1]) == 0 ? "" : "Checked";
                        SetItemCheckStatus(checkItem, checkStr);
                        break;

                    case "OptionOk":
                        // The session checks are copied onto the cached options before the window
                        // closes. Cancel skips this, so the cache keeps its earlier state.
                        ConvertToOption();
                        Provider.CloseWindow = "close";
                        break;
                    case "OptionCancel":
                        Provider.CloseWindow = "close";
                        break;
                    case "FormulaBuild":
                        PopFormulaBuild();
                        break;
                    case "SetCurrentRow":
                        Provider.CurrentSelected = Provider.CommandArgs;
                        Provider.SelCondition = string.Empty;
                        //彻底刷新列表，使其公式传回来
                        string expression = OptionFormula(false, string.Empty);
                        Provider.SelCondition = expression;
                        break;
                    case "OptionSchemeSave":
                        // The scheme is matched by the title typed or shown in the scheme list. A
                        // matching title updates that scheme, and any other title inserts a new
                        // one under the current task.
                        ISplitSchemeDefine splitSchemeDefine = controller.QueryOneSchemeByTitle(list.CurrentText);
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        List<OptionDefine> options = new List<OptionDefine>();
                        // Each session entry becomes an OptionDefine made of the code and the
                        // slot-1 expression. CheckContiansByCode later reads these back by the
                        // same Code and Expression keys under "FormOptions".
                        foreach (string key in CurrentSplitOptions.Keys)
                        {
                            var optionDefine = new OptionDefine(key, CurrentSplitOptions[key][1]);
                            options.Add(optionDefine);
                        }
                        dict.Add("FormOptions", options);
                        JsonObject json = new JsonObject(dict);
                        // Encoding.Default is the system code page. Select decodes the stored
                        // bytes with the same encoding, so the two must change together.
                        byte[] option = System.Text.Encoding.Default.GetBytes(json);
                        if (splitSchemeDefine != null)
                        {
                            //更新
                            splitSchemeDefine.Options = option;
                            controller.UpdateScheme(splitSchemeDefine);
                        }
                        else
                        {
                            //方案不存在
                            splitSchemeDefine = new SplitSchemeDefine();
                            splitSchemeDefine.Title = list.CurrentText;
                            splitSchemeDefine.Options = option;
                            splitSchemeDefine.TaskId = Convert.ToInt32(CurrentTask);
                            controller.InsertScheme(splitSchemeDefine);
                            // Only an insert reloads the scheme list, through ReloadDsMsg. A
                            // non-placeholder reload selects the last scheme the query returns.
                            SendMessage(new ReloadDsMsg());
                        }
                        Provider.AlertMsg = "保存成功！";
                        break;
                    case "OptionSchemeDel":
                        // The list item's Name is the scheme Id, as built in
                        // SplitOptionSchemeModel.ReloadDs, so the first selected item is deleted
                        // by Id.
                        controller.DeleteScheme(int.Parse(list.SelectedItems[0].Name));
                        SendMessage(new ReloadDsMsg());
                        break;
                    default:
                        break;
                }
            }

            #region 选项的具体实现
            /// <summary>
            /// Gets or sets the expression for Provider.CurrentSelected. For example, with an entry
            /// ["", "X"], isSet false returns "X", and isSet true with "Y" stores and returns "Y".
            /// With no entry, it adds ["", expression] when setting or ["", ""] when reading, and
            /// returns slot 1.
            /// </summary>
            private string OptionFormula(bool isSet, string expression)
            {
                //存储在IDictionary<spanCode, IList<string>> 中，第一列是尺寸，第二列是表达式
                IDictionary<string, IList<string>> tempDictionary = CurrentSplitOptions;
                if (tempDictionary == null)
                {
                    tempDictionary = new Dictionary<string, IList<string>>();
                }
                IList<string> keyValue = null;
                tempDictionary.TryGetValue(Provider.CurrentSelected, out keyValue);
                if (keyValue != null)
                {
                    if (isSet)
                    {
                        keyValue[1] = expression;
                    }
                    return keyValue[1];
                }

                IList<string> tempList = new List<string>();
                tempList.Add(string.Empty);

                if (isSet)
                {
                    tempList.Add(expression);
                }
                else
                {
                    tempList.Add(string.Empty);
                }

                tempDictionary.Add(Provider.CurrentSelected, tempList);
                return tempList[1];
            }

            /// <summary>
            /// Uses the first selected item of the "Task" list. Indexing throws when nothing is
            /// selected, which the scheme list model guards against with try/catch in its own copy.
            /// </summary>
            public string CurrentTask
            {
                get
                {
                    return Domain.GetProvider<IWebListProvider>("Task").SelectedItems[0].Name;
                }
            }
            /// <summary>
            /// 打开公式生成器
            /// </summary>
            private void PopFormulaBuild()
            {
                // Wraps the current SelCondition as a SYMBOL formula so the builder opens with it,
                // and an empty condition is flagged through IsNullOrEmpty. The identify flag set
                // below is what onGetFormulas matches when the result comes back.
                List<FormulaAccess> formulaAccessList = new List<FormulaAccess>();
                FormulaAccess fa = null;
                {
                    fa = new FormulaAccess(Provider.SelCondition, ExprType.SYMBOL);
                }

                FormulaAccessList faList = new FormulaAccessList(formulaAccessList, Convert.ToInt32(CurrentTask), true, string.IsNullOrEmpty(Provider.SelCondition), -1, fa.EType);
                //公式标识
                faList.SetIdentify("公式管理编辑");
                // The builder control reads its input from Domain.UserState under
                // "FormulaInputParam". The window itself is opened by sending MSGWindowOpen.
                Domain.UserState["FormulaInputParam"] = (Dictionary<string, object>)faList;
                WebWindowDefine window = new WebWindowDefine("公式生成器",
                    ResolveControlUrl("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain=DAMegrSplit"), true);
                window.FullScreen = true;
                window.Height = 600;
                window.Width = 700;
                window.Name = "FormulaManage";
                Domain.UserState["CreateType"] = 0;
                SendMessage(new MSGWindowOpen(window));
            }
            /// <summary>
            /// 设置透视项的选中状态,注意！该方法并不刷新web界面
            /// </summary>
            /// <param name="items">需要设置的对象的Code的集合</param>
            /// <param name="checkstr">当么有传入位置设置为“”；有传入值则设置为Checked</param>
            private void SetItemCheckStatus(String[] items, String checkstr)
            {
                // Works on the session map, or a new one when none exists. An empty checkstr
                // removes the listed codes. A non-empty one adds missing codes with two empty
                // slots and keeps existing expressions. Example: map {A:["","x"]}, items [A,B],
                // "Checked" gives {A:["","x"], B:["",""]}. Duplicate codes are harmless.
                IDictionary<string, IList<string>> tempOptions = new Dictionary<string, IList<string>>();
                if (CurrentSplitOptions != null)
                {
                    tempOptions = CurrentSplitOptions;
                }
                if (items == null)
                {
                    // Returns before the write-back, so a null items array leaves the session
                    // untouched.
                    return;
                }
                foreach (String item in items)
                {
                    IList<string> tempList;
                    if (string.IsNullOrEmpty(checkstr))
                    {
                        if (tempOptions.ContainsKey(item))
                        {
                            tempOptions.Remove(item);
                        }
                    }
                    else
                    {
                        tempList = new List<string>();
                        tempList.Add(string.Empty);
                        tempList.Add(string.Empty);
                        if (!tempOptions.ContainsKey(item))
                        {
                            tempOptions.Add(item, tempList);
                        }
                    }
                }
                // The write-back is what stores a newly created map. When the map already existed
                // in the session, the same object was edited in place.
                CurrentSplitOptions = tempOptions;
            }

            
            /// <summary>
            /// This sets Checked on cached options whose Gid is in the session map and clears it on
            /// the rest. Assigning the list back is what stores it in the cache. A null
            /// session map or a null cache list throws.
            /// </summary>
            private void ConvertToOption()
            {
                IDictionary<string, IList<string>> tempDictionary = CurrentSplitOptions;

                IList<DataAreaSplitOptinos> mergeOptions = ParamCacheController.SplitOptions;

                foreach (DataAreaSplitOptinos item in mergeOptions)
                {
                    if (tempDictionary.ContainsKey(item.Gid))
                    {
                        item.Checked = "Checked";
                    }
                    else
                    {
                        item.Checked = string.Empty;
                    }
                }
                ParamCacheController.SplitOptions = mergeOptions;
            }

            /// <summary>
            /// Collects the Gid of every cached option with a non-empty Checked value and adds them
            /// to the session map. Entries already in the map are kept, since SetItemCheckStatus
            /// only adds here. A null cache list leaves the session unchanged.
            /// </summary>
            private void SetOptions()
            {
                List<string> option = new List<string>();

                if (ParamCacheController.SplitOptions == null)
                {
                    return;
                }
                IList<DataAreaSplitOptinos> mergerOptions = ParamCacheController.SplitOptions;
                foreach (var item in mergerOptions)
                {
                    if (!string.IsNullOrEmpty(item.Checked))
                    {
                        option.Add(item.Gid);
                    }
                }
                SetItemCheckStatus(option.ToArray(), "Checked");
            }
            #endregion

            private DataAreaMergerSplit.IDataAreaMegrAndSplitProvider GetFormProvider()
            {
                // Reads the provider of the "DataAreaMegrAndSplit" model in the shared domain. The
                // cast throws if that entry is another model type.
                return ((WebForm<DataAreaMergerSplit.IDataAreaMegrAndSplitProvider>)Domain["DataAreaMegrAndSplit"]).Provider;
            }

            /// <summary>
            /// Tag hands the cached list to SplitOptionFormsDsModel.GetScriptObjects. The Reload
            /// script makes the client dataset fetch those rows again.
            /// </summary>
            private void ReloadDs()
            {
                WebDataSet ds = (WebDataSet)Domain["SplitOptionFormsDs"];
                ds.Provider.Tag = ParamCacheController.SplitOptions;
                ds.Provider.EvalScript = new WebDataSet.Reload();
            }
            
        }

        // Its property names become the "Code" and "Expression" keys in the saved scheme JSON that
        // CheckContiansByCode looks up.
        private class OptionDefine
        {
            public string Code
            {
                get;
                set;
            }
            public string Expression
            {
                get;
                set;
            }

            public OptionDefine(string code, string expression)
            {
                this.Code = code;
                this.Expression = expression;
            }
        }
        /// <summary>
        /// 存储选定面板的表格的Table定义
        /// </summary>
        [ModelAttribute]
        public class SplitOptionFormsTableModel : WebTable
        {
            public SplitOptionFormsTableModel(String name, ScopeCode scope)
                : base(name, scope)
            {
            }
            public override void OnLoad(HttpContext context)
            {
                // The header is built only on the first load.
                if (!IsPostBack)
                {
                    Provider.HeadHtml = this.GetHeader(true);
                }
            }
            #region 获取表头相关函数
            /// <summary>
            /// Builds one header row. Each th carries a format attribute holding an HTML-encoded
            /// cell template whose {Gid}, {Checked}, {Title} and {Expression} placeholders match
            /// the properties of the DataAreaSplitItems yielded by the dataset.
            /// </summary>
            private string GetHeader(bool isMerger)
            {
                StringWriter sw = new StringWriter();
                HtmlTextWriter writer = new HtmlTextWriter(sw);
                writer.WriteBeginTag("tr");
                writer.WriteAttribute("gid", "{Gid}");
                writer.Write(HtmlTextWriter.TagRightChar);
                {
                    writer.WriteBeginTag("th");
                    // {Checked} is filled with "Checked" or an empty string, which renders the row
                    // checkbox checked or not. The value {Gid} lets the client CheckIsAll handler
                    // tell the rows apart.
                    writer.WriteAttribute("format", "&lt;center &gt;&lt;input  type='checkbox' class='chkcharacter' value='{Gid}' {Checked}  onclick=&quot;$.m('SplitFormOptions').CheckIsAll(this);&quot; /&gt;&lt;/center &gt;");
                    writer.WriteAttribute("style", "width: 45px;");
                    writer.WriteAttribute("align", "center");
                    writer.WriteAttribute("title", "选择");
                    writer.Write(HtmlTextWriter.TagRightChar);
                    {

                        writer.WriteBeginTag("input ");
                        writer.WriteAttribute("type", "checkbox");
                        writer.WriteAttribute("class", "damscheckall");
                        // The select-all checkbox calls the client CheckAll function of the
                        // SplitFormOptions model with itself as the argument.
                        writer.Write("onclick='$.m(\"SplitFormOptions\").CheckAll(this);'");
                        writer.Write("/>");
                        writer.WriteEncodedText("选择");
                    }
                    writer.WriteEndTag("th");
                    writer.WriteBeginTag("th");
                    // The title and expression cells both call the client OnRowSelected with the
                    // row's Gid.
                    writer.WriteAttribute("format", "&lt;span style=&quot;width:240px;&quot; gid={Gid} onclick=&quot;$.m('SplitFormOptions').OnRowSelected('{Gid}');&quot; tag='报表名称或浮动区域' &gt;&nbsp; {Title} &lt;/span &gt;");
                    writer.WriteAttribute("style", "width: 240px;");
                    writer.WriteAttribute("align", "center");
                    writer.WriteAttribute("title", "报表名称或浮动区域");
                    writer.Write(HtmlTextWriter.TagRightChar);
                    {
                        writer.WriteEncodedText("报表名称或浮动区域");
                    }
                    writer.WriteEndTag("th");
                    writer.WriteBeginTag("th");
                    writer.WriteAttribute("format", "&lt;span gid={Gid} style=&quot;width:170px;&quot; onclick=&quot;$.m('SplitFormOptions').OnRowSelected('{Gid}');&quot; tag='浮动区域筛选条件' &gt;&nbsp; {Expression} &lt;/span &gt;");
                    writer.WriteAttribute("style", "width: 170px;");
                    writer.WriteAttribute("align", "center");
                    writer.WriteAttribute("title", "浮动区域筛选条件");
                    writer.Write(HtmlTextWriter.TagRightChar);
                    {
                        writer.WriteEncodedText("浮动区域筛选条件");
                    }
                    writer.WriteEndTag("th");
                }
                writer.WriteEndTag("tr");
                writer.Close();
                return sw.ToString();
            }

            #endregion
        }
        /// <summary>
        /// 分离选项数据集模型
        /// </summary>
        [ModelAttribute]
        public class SplitOptionFormsDsModel : WebDataSet, IResultScriptModel
        {
            public SplitOptionFormsDsModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }
            #region Tag数据
            /// <summary>
            /// 获取界面表格拼接数据
            /// </summary>
            /// <returns></returns>
            public IEnumerable<ResultData> GetScriptObjects()
            {

                // A null Tag yields no rows but still ends with ON_SUCCESS. Every element of Tag
                // must be a DataAreaSplitOptinos, or the cast throws while the sequence is being
                // enumerated.
                if (this.Provider.Tag != null)
                {
                    IList _allActiveDataAreas = (System.Collections.IList)this.Provider.Tag;

                    for (int i = 0; i < _allActiveDataAreas.Count; i++)
                    {
                        DataAreaSplitOptinos option = (DataAreaSplitOptinos)_allActiveDataAreas[i];
                        // Each cached option is copied field by field into a DataAreaSplitItems
                        // object, whose field names the header templates reference.
                        DataAreaSplitItems item=new DataAreaSplitItems();
                        item.Gid=option.Gid;
                        item.Title=option.Title;
                        item.FormType=option.FormType;
                        item.Expression=option.Expression;
                        item.Checked=option.Checked;
                        item.ParentCode=option.ParentCode;
                        item.Index = option.Index;
                        yield return item;
                    }
                }
                // The success marker is always the last item, after every row.
                yield return DataItem.ON_SUCCESS;
            }

            #endregion

            public override void OnLoad(HttpContext context)
            {

            }
        }
        /// <summary>
        /// 分离规则数据下拉框绑定
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelAttribute()]
        public class SplitOptionSchemeModel : WebList, ISelect
        {
            
            public SplitOptionSchemeModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }
            private DataAreaParamCache ParamCacheController
            {
                get { return ParamCacheManager.GetCacheController(); }
            }
            private string CurrentTask
            {
                get
                {
                    return Domain.GetProvider<IWebListProvider>("Task").SelectedItems[0].Name;
                }
            }
            public override void OnLoad(System.Web.HttpContext context)
            {
                // The reload handler is registered on every request so that a ReloadDsMsg sent
                // during a postback command is caught.
                this.Register<ReloadDsMsg>(this.OnReload);
                if (IsPostBack)
                {
                    return;
                }

                Provider.Tag = "load";
                // On first load the list selects the "0" placeholder instead of a saved scheme.
                ReloadDs(true);
            }

            private void OnReload(object sender, ReloadDsMsg msg)
            {
                ReloadDs(false);
            }

            private void ReloadDs(bool load)
            {
                ISplitSchemeRuntimeController controller = SplitSchemeManagerFactory.NewRunTimeInstance();
                // The task falls back to "0" when none is selected (CurrentTask throws) or when
                // its name is empty. Example: with no task selected, the schemes for task 0 are
                // queried.
                string currentSel = "0";
                string currentCnt = "0";
                try
                {
                    currentCnt = CurrentTask;
                    if (string.IsNullOrEmpty(CurrentTask))
                    {
                        currentCnt = "0";
                    }
                }
                catch (Exception)
                {
                    currentCnt = "0";
                }
                // 根据当前选中任务加载所有分离选项方案
                IList<ISplitSchemeDefine> schemeDefines = controller.QueryAllSplitSchemeByTask(Convert.ToInt32(currentCnt));
                List<WebListItem> webItems = new List<WebListItem>();
                // The placeholder "0" always comes first. Example: schemes with Ids 5 and 9 give
                // items 0, 5, 9, and a non-load reload selects 9. With no schemes, the selection
                // stays "0".
                webItems.Add(new WebListItem("0", "选择分离方案"));
                for (int i = 0; i < schemeDefines.Count; i++)
                {
                    ISplitSchemeDefine item = schemeDefines[i];
                    webItems.Add(new WebListItem((item.Id).ToString(), item.Title));
                    if (i == schemeDefines.Count-1)
                    {
                        currentSel = item.Id.ToString();
                    }
                }
                Provider.Items = webItems.ToArray();
                Provider.SelectedKeys = new string[] { load==true? "0": currentSel };
                // Every reload tells the form to rebind, which sets BindSchemeList on the client.
                SendMessage(new SplitSchemeBindMsg(true, string.Empty));
            }

            #region ISelect 成员

            /// <summary>
            /// The placeholder sends "all" to the form's scheme button. Any other choice sends
            /// "set", loads the scheme by Id, marks the cached options whose Gid is saved as
            /// Checked along with their saved expression, unchecks the rest (keeping their old
            /// expression), and refreshes the grid. Only the cache is changed here, not the session
            /// map.
            /// </summary>
            public void Select()
            {
                if (Provider.SelectedItems[0].Name != "0")
                {
                    SendMessage(new SplitSchemeBindMsg(false, "set"));
                    ISplitSchemeRuntimeController controller = SplitSchemeManagerFactory.NewRunTimeInstance();
                    ISplitSchemeDefine schemeDefine = controller.QueryOneSchemeById(int.Parse(Provider.SelectedItems[0].Name));
                    if (schemeDefine != null)
                    {
                        // Decodes with the same Encoding.Default used when the scheme was saved.
                        // The resulting string is assigned directly to a JsonObject.
                        CaltaFen.ROL.UI.Model.Types.JsonObject jsonObject = System.Text.Encoding.Default.GetString(schemeDefine.Options);
                        //动态表达式
                        string schemeExpression;
                        foreach (DataAreaSplitOptinos item in ParamCacheController.SplitOptions)
                        {
                            schemeExpression = string.Empty;
                            if (CheckContiansByCode(jsonObject, item.Gid, ref schemeExpression))
                            {
                                item.Checked = ("Checked");
                                item.Expression = schemeExpression;
                            }
                            else
                            {
                                item.Checked = string.Empty;
                            }
                        }
                        WebDataSet ds = (WebDataSet)Domain["SplitOptionFormsDs"];
                        ds.Provider.Tag = ParamCacheController.SplitOptions;
                        ds.Provider.EvalScript = new WebDataSet.Reload();
                    }
                }
                else
                {
                    SendMessage(new SplitSchemeBindMsg(false, "all"));
                }
            }
            /// <summary>
            /// 查询字符串中是否包含指定代码
            /// </summary>
            /// <param name="json">方案选项</param>
            /// <param name="code">代码</param>
            /// <param name="expression">找到时返回对应的表达式</param>
            /// <returns></returns>
            private bool CheckContiansByCode(CaltaFen.ROL.UI.Model.Types.JsonObject json, string code, ref string expression)
            {
                // Scans the "FormOptions" list linearly, and the first entry with a matching Code
                // wins. Each entry must be a Dictionary with "Code" and "Expression" keys. When
                // nothing matches, expression keeps the value the caller passed in.
                bool result = false;
                if (json.ContainsKey("FormOptions"))
                {
                    System.Collections.IList list = (IList)json["FormOptions"];
                    if (list != null && list.Count > 0)
                    {
                        for (int i = 0; i < list.Count;i++ )
                        {
                            Dictionary<string, object> dict = (Dictionary<string, object>)list[i];
                            if (code==dict["Code"].ToString())
                            {
                                result = true;
                                expression = dict["Expression"].ToString();
                                break;
                            }
                        }
                    }
                }
                return result;
            }
            #endregion
        }

        // Carries no data. Its type alone makes SplitOptionSchemeModel.OnReload rebuild the scheme
        // list.
        class ReloadDsMsg
        {
            public ReloadDsMsg()
            {
              
            }
        }

        #endregion

        #region 界面模型提供器
        /// <summary>
        /// 新增的WebForm中独立的Provider
        /// </summary>
        [ModelProvider(typeof(SplitFormOptionsProvider))]
        public interface ISplitFormOptionsProvider : IWebFormProvider
        {
            /// <summary>
            /// Any non-empty value runs the client onClose. The Command method sends "close".
            /// </summary>
            [ModelScriptSetter("if(value){this.onClose(value);}")]
            string CloseWindow { set; }

            /// <summary>
            /// Holds the Gid of the row last selected in the grid, which OptionFormula uses as the
            /// key into the session map.
            /// </summary>
            string CurrentSelected { get; set; }

            /// <summary>
            /// Holds the expression of the current row, which is passed to and from the client and
            /// the formula builder.
            /// </summary>
            string SelCondition { get; set; }
            /// <summary>
            /// 绑定方案下拉框Bind
            /// </summary>
            [ModelScriptSetter("if(value){this.onBingSchemeChange();}")]
            string BindSchemeList { set; }

            [ModelScriptSetter("if(value){this.SchemeButtonChange(value);}")]
            string SchemeButton { set; }

            /// <summary>
            /// Any non-empty value is shown in a client jAlert box, for example after a scheme is
            /// saved.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示',null);}")]
            string AlertMsg { set; }
        }

        /// <summary>
        /// "WebForm"页面对应Provider实现
        /// </summary>
        public class SplitFormOptionsProvider : WebFromProvider, ISplitFormOptionsProvider
        {

            /// <summary>
            /// Auto-properties back every setting. The interface exposes some of them as set-only,
            /// which pushes their values to the client through the script setters.
            /// </summary>
            public string CloseWindow
            {
                get;
                set;
            }

            public string CurrentSelected
            {
                get;
                set;
            }

            public string SelCondition
            {
                get;
                set;
            }


            public string BindSchemeList
            {
                get;
                set;
            }

            public string SchemeButton
            {
                get;
                set;
            }

            public string AlertMsg
            {
                get;
                set;
            }
        }
    
        #endregion
    }
}
