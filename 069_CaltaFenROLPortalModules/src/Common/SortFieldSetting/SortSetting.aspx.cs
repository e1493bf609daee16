/*
 * Lets a user choose the fields a form region is sorted by, their order and ascending or
 * descending direction. The sort is held as strings such as "T1[A]+;T1[B]-". Page_Load copies
 * query parameters into the form control's Options under the names the provider's script getters
 * read. SortSettingFrmModel fills the shared provider on first load from the incoming sort string,
 * or in user-state mode from a SortFieldInfo list in Domain.UserState. SortSettingGridModel reads
 * that provider to lay out the grid and its rows, and on save turns edited rows back into a sort
 * string that it sends as a message. The form's Command moves an entry up or down, saves the new
 * order to the user's profile and reloads the grid.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using CaltaFen.Nep;
using CaltaFen.Framework;
using CaltaFen.Library;
using System.Text.RegularExpressions;
using com.miletra.grid;

using CaltaFen.Nep.Caching;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.Portal.Modules.Common.SortFieldSetting
{
    /// <summary>
    /// Pairs SortSettingFrmModel with SortSettingGridModel; the grid model fetches the form model
    /// by the name "SortSettingFrm", so that name and this pairing must stay in step.
    /// </summary>
    [UsingModels(typeof(SortSettingFrmModel), new Type[] { typeof(SortSettingGridModel) })]
    public class SortSetting : ModelUserControl
    {
        protected GridControl SortSettingGrid;
        protected WebFormControl SortSettingFrm;

        // The properties below are query values that Page_Load copies into the form control's
        // Options.
        protected string InputValue { get; set; }

        protected int FormId { get; set; }

        protected int RegionId { get; set; }

        protected string FieldType { get; set; }

        protected string Domains { get; set; }

        protected int TaskId { get; set; }

        protected bool UseUserState { get; set; }

        protected string CurUrl { get; set; }

        protected string OpenSituation { get; set; }

        #region override OnLoad
        protected void Page_Load(object sender, EventArgs e)
        {
            // InputValue is the sort string, for example "T1[A]+;T1[B]-"; a missing parameter
            // becomes an empty string, not null.
            InputValue = Request.QueryString["InputValue"] == null ? "" : Request.QueryString["InputValue"];
            // A missing FormId or RegionId defaults to 0, which Command treats as nothing to save;
            // a present but non-numeric value makes int.Parse throw.
            FormId = int.Parse(Request.QueryString["FormId"] == null ? "0" : Request.QueryString["FormId"]);
            RegionId = int.Parse(Request.QueryString["RegionId"] == null ? "0" : Request.QueryString["RegionId"]);
            // FieldType, Domains and OpenSituation get a further URL decode on top of the decoding
            // QueryString already applies.
            FieldType = Server.UrlDecode(Request.QueryString["FieldType"] == null ? "" : Request.QueryString["FieldType"]);
            Domains = Server.UrlDecode(Request.QueryString["Domains"] == null ? "" : Request.QueryString["Domains"]);
            // TaskId has no default: a missing parameter throws on ToString, and a non-numeric one
            // fails in int.Parse.
            TaskId = int.Parse(Request.QueryString["TaskId"].ToString());
            // Any non-empty UseUserState value, even "false" or "0", turns user-state mode on;
            // only a missing or empty parameter turns it off.
            UseUserState = string.IsNullOrEmpty(Request.QueryString["UseUserState"]) ? Convert.ToBoolean(0) : Convert.ToBoolean(1);
            OpenSituation = string.IsNullOrEmpty(Request.QueryString["OpenSituation"]) ? "" : Server.UrlDecode(Request.QueryString["OpenSituation"]);
            SortSettingFrm.Domains = Domains;
            SortSettingGrid.Domains = Domains;
            // These keys are the names the ModelScriptGetter scripts on ISortSettingFrmProvider
            // read from this.options.
            SortSettingFrm.Options.Add("InputValue", InputValue);
            SortSettingFrm.Options.Add("FormId", FormId);
            SortSettingFrm.Options.Add("RegionId", RegionId);
            SortSettingFrm.Options.Add("FieldType", FieldType);
            SortSettingFrm.Options.Add("TaskId", TaskId);
            SortSettingFrm.Options.Add("UseUserState", UseUserState);
            SortSettingFrm.Options.Add("OpenSituation", OpenSituation);

            // CurUrl holds this module's folder, resolved from an app-relative path to a client
            // path.
            CurUrl = ResolveUrl("~/Modules/Common/SortFieldSetting/");
        }

        #endregion

        #region SortSettingFrm
        // Form model that turns the incoming sort setting into provider state on first load and
        // handles the row move commands; the grid model reads and rewrites the same provider.
        [Model]
        public class SortSettingFrmModel : WebForm<ISortSettingFrmProvider>
        {
            public SortSettingFrmModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            {

            }

            public override void OnLoad(HttpContext context)
            {
                // Parsing runs only on the first request; on postbacks nothing here runs, so the
                // provider state set now is not rebuilt.
                if (IsPostBack == false)
                {
                    // Without user state the sort comes from InputValue; with it, from the
                    // SortFieldInfoList entry in Domain.UserState.
                    if (!this.Provider.UseUserState)
                    {
                        if (this.Provider.InputValue == null)
                        {
                            // A null InputValue returns before the drag-list layout is applied and
                            // leaves SortField null, so the grid model's InitFrmProvider tries
                            // again later.
                            return;
                        }
                        // Each ';' entry becomes one key. An entry with a '-' anywhere is
                        // descending (2) and has trailing '-' trimmed; any other entry is
                        // ascending (1) with trailing '+' trimmed. Example: "T1[A]+;T1[B]-" gives
                        // {T1[A]:1, T1[B]:2}, and a bare "T1[C]" also gives 1.
                        string[] sortField = this.Provider.InputValue.Split(';');
                        Dictionary<string, int> dict = new Dictionary<string, int>();
                        foreach (string s in sortField)
                        {
                            string k = s;
                            if (!String.IsNullOrEmpty(k))
                            {
                                string sortKey = "";
                                int sort = -1;
                                if (k.Contains("-"))
                                {
                                    sortKey = k.TrimEnd('-').Trim();
                                    sort = 2;
                                }
                                else
                                {
                                    sortKey = k.TrimEnd('+').Trim();
                                    sort = 1;
                                }
                                // sort is always 1 or 2 at this point, so the check only skips an
                                // empty key such as the entry "+"; a key repeated in the input
                                // makes Add throw.
                                if (!String.IsNullOrEmpty(sortKey) && sort != -1)
                                    dict.Add(sortKey, sort);
                            }
                        }
                        this.Provider.SortField = dict;
                    }
                    else
                    {
                        // The items are later cast to SortFieldInfo; a missing or empty list
                        // returns before the drag-list layout below is set.
                        IList sortFieldInfo = (IList)Domain.UserState["SortFieldInfoList"];
                        if (sortFieldInfo == null || sortFieldInfo.Count == 0)
                            return;
                        this.Provider.SortFieldInfo = sortFieldInfo;
                    }
                    // A non-empty SortFieldDragList in UserState holds option markup; assigning
                    // LoadDragList runs its script setter, which shows the sorttop div and fills
                    // the lstDragList select.
                    if ((Domain.UserState).ContainsKey("SortFieldDragList") && Domain.UserState["SortFieldDragList"] != null && Domain.UserState["SortFieldDragList"].ToString() != "")
                    {
                        this.Provider.LoadDragList = Domain.UserState["SortFieldDragList"].ToString();
                        JudgeGetFDList();
                        return;
                    }
                    else
                    {
                        // Both script setters act only on a truthy value, so any non-empty string
                        // triggers the layout change; the scripts never use the value itself.
                        this.Provider.SetDragDiv = "display:none;";
                        this.Provider.SetNameAndFlag = "display";
                    }
                }
            }

            private void JudgeGetFDList()
            {
                // Splitting on the boundary between two options counts them: without a separator
                // the split yields one piece, so a list of zero or one option gets the same hidden
                // layout as no list.
                string[] dragItemList = Regex.Split(Domain.UserState["SortFieldDragList"].ToString(), "</option><option");
                if (dragItemList.Length <= 1)
                {
                    this.Provider.SetDragDiv = "display:none;";
                    this.Provider.SetNameAndFlag = "display";
                }
            }

            /// <summary>
            /// Handles MoveUpRow and MoveDownRow, where CommandArgs names the field to move. The
            /// matching entry is swapped with its neighbour, the string is normalised and saved to
            /// the profile, and the grid is reloaded.
            /// </summary>
            public override void Command()
            {
                // No input, or a FormId or RegionId of 0 (the Page_Load default for a missing
                // parameter), leaves everything unchanged, since the profile save needs both ids.
                if (this.Provider.InputValue == null || this.Provider.FormId == 0 || this.Provider.RegionId == 0)
                {
                    return;
                }

                // Trimming the outer ';' keeps the split from yielding empty first or last
                // entries; empty entries inside are skipped later.
                string sortField = this.Provider.InputValue.Trim(';');
                string[] sorttemp = sortField.Split(';');
                Dictionary<string, int> dict = new Dictionary<string, int>();

                int i = 0;
                string current;
                for (i = 0; i < sorttemp.Length; i++)
                {
                    // Matching uses the bare name: trailing '+' is removed first and then trailing
                    // '-', so both "T1[A]+" and "T1[A]-" match a CommandArgs of "T1[A]".
                    current = sorttemp[i].Trim().TrimEnd('+');
                    string cstr = current.TrimEnd('-');

                    if (cstr.Equals(this.Provider.CommandArgs))
                    {
                        // Example: "A+;B-;C" with MoveUpRow on B swaps entries 1 and 0, giving
                        // "B-;A+;C". The whole entry moves, sign included.
                        if (this.Provider.CommandName.Equals("MoveUpRow"))
                        {
                            if (i > 0)//第一行的向上箭头为不可点击效果
                            {
                                string stemp = sorttemp[i];
                                sorttemp[i] = sorttemp[i - 1];
                                sorttemp[i - 1] = stemp;

                            }
                        }
                        if (this.Provider.CommandName.Equals("MoveDownRow"))
                        {
                            if (i < sorttemp.Length - 1)//最后一行向下箭头为不可点击效果
                            {
                                string stemp = sorttemp[i];
                                sorttemp[i] = sorttemp[i + 1];
                                sorttemp[i + 1] = stemp;
                            }
                        }
                        // Stops at the first match, so if a field is listed twice only its first
                        // copy moves.
                        break;
                    }
                }

                // Rebuilds both the dictionary and a normalised string in which every entry
                // carries an explicit sign, so "B-;A+;C" becomes "B-;A+;C+".
                string svalue = string.Empty;

                foreach (string k in sorttemp)
                {
                    if (!String.IsNullOrEmpty(k))
                    {
                        string sortKey = string.Empty;
                        int sort = -1;
                        // Uses the same sign rule as the first-load parser, but here the sign is
                        // also written back into svalue.
                        if (k.Contains("-"))
                        {
                            sortKey = k.TrimEnd('-').Trim();
                            sort = 2;
                            svalue += sortKey + "-;";
                        }
                        else
                        {
                            sortKey = k.TrimEnd('+').Trim();
                            sort = 1;
                            svalue += sortKey + "+;";
                        }
                        if (!String.IsNullOrEmpty(sortKey) && sort != -1)
                            dict.Add(sortKey, sort);
                    }
                }
                this.Provider.SortField = dict;
                // InputValue takes the new order so that later commands and the save step start
                // from it.
                this.Provider.InputValue = svalue.TrimEnd(';');
                //保存对这个报表进行了排序
                SortSetProfileProvider.SaveProfile(GetUserId(Context), this.Provider.FormId, this.Provider.RegionId, svalue.TrimEnd(';'));
                // The reload comes after SortField is replaced because the grid model builds its
                // rows from the provider.
                this.Domain.FindModel<SortSettingGridModel>().LoadData();
            }

            /// <summary>
            /// Reads the signed-in user's id from the ROL context; the profile is saved per user,
            /// form and region.
            /// </summary>
            private static int GetUserId(IContext context)
            {
                ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);
                return rolContext.UserID;
            }

            /// <summary>
            /// 初始化helper
            /// </summary>
            private Helper InitHelper()
            {
                Helper helper = new Helper { TaskId = this.Provider.TaskId };
                return helper;
            }
        }

        // Server-side holder for the values the interface declares; both models reach it through
        // the form model's Provider.
        public class SortSettingFrmProvider : WebFromProvider, ISortSettingFrmProvider
        {

            #region ISortSettingFrmProvider 成员
            public string InputValue { get; set; }

            public int FormId { get; set; }

            public int RegionId { get; set; }

            public string FieldType { get; set; }

            public int TaskId { get; set; }

            public bool UseUserState { get; set; }

            /// <summary>
            /// Filled only without user state: maps a Table[Field] key to 1 for ascending or 2 for
            /// descending.
            /// </summary>
            public Dictionary<string, int> SortField { get; set; }

            /// <summary>
            /// Filled only in user-state mode, with the SortFieldInfo items taken from UserState.
            /// </summary>
            public IList SortFieldInfo { get; set; }

            public string LoadDragList { get; set; }

            public string SelectedDragItem { get; set; }

            public string SetDragDiv { get; set; }

            public string SetNameAndFlag { get; set; }

            public string OpenSituation { get; set; }

            #endregion
        }
        #endregion

        #region SortSettingGrid
        // Grid model that lays out the sort table, fills its rows from the form model's provider
        // and turns edited rows back into a sort-string message.
        [Model]
        public class SortSettingGridModel : GridForm
        {

            public override void OnLoad(HttpContext context)
            {
                // On the first request this picks the grid source by mode, then loads the form and
                // the data; the form model's provider must already hold the query values by then.
                base.OnLoad(context);
                if (IsPostBack == false)
                {
                    ISortSettingFrmProvider provider = Domain.GetModel<SortSettingFrmModel>("SortSettingFrm").Provider;
                    if (provider.UseUserState == false)
                    {
                        // GridExpend goes with the GridData(5, 3) layout used without user state,
                        // and WideGridExpend with the GridData(6, 3) layout used in user-state
                        // mode.
                        GridDataSource = new GridExpend();
                    }
                    else
                    {
                        GridDataSource = new WideGridExpend();
                    }
                    this.LoadForm(1);
                    this.LoadData();
                }
            }

            /// <summary>
            /// Holds the layout most recently built by LoadGridData.
            /// </summary>
            protected GridData gridData;

            /// <summary>
            /// Builds only the layout. Header cells get fixed colours and borders, and template
            /// cells decide alignment and which cell accepts input; row contents come from
            /// LoadFormData.
            /// </summary>
            public override GridData LoadGridData()
            {
                ISortSettingFrmProvider provider = Domain.GetModel<SortSettingFrmModel>("SortSettingFrm").Provider;
                // SortField is still null when the form model's OnLoad returned early, and always
                // in user-state mode, so the provider is filled here as a fallback.
                if (provider.SortField == null)
                {
                    InitFrmProvider(provider);
                }
                if (!provider.UseUserState)
                {
                    gridData = new GridData(5, 3);
                    gridData.setColWidths(0, 60);
                    gridData.setColWidths(2, 196);
                    gridData.setRowHeights(0, 20);
                    gridData.LockTopCol = 1;
                    gridData.LockTopRow = 2;
                    // Cells with j == 1 get read-only header styling, and cells with j == 2 form
                    // the editable template, where only i == 4 accepts direct input.
                    for (int j = 1; j < 3; j++)
                        for (int i = 1; i < 5; i++)
                        {
                            GridCell cell = gridData.getCell(i, j);
                            if (j <= 1)
                            {
                                cell.CanModify = false;
                                cell.CanInput = false;
                                cell.CanRead = true;
                                cell.CanWrite = false;
                                cell.HorzAlign = 3;
                                cell.BackColor = HtmlColor.Parse("#CCFF55");
                                cell.setLEdgeColor(0x808080);
                                cell.REdgeColor = 0x808080;
                                cell.setTEdgeColor(0x808080);
                                cell.BEdgeColor = 0x808080;
                            }

                            if (j > 1)
                            {
                                cell.CanInput = false;
                                cell.CanModify = true;
                                // i from 1 to 3 first get HorzAlign 3, then i 1 and i 2 are
                                // overridden to 2 and 0; i 4 keeps its default alignment.
                                if (i < 4)
                                    cell.HorzAlign = 3;
                                if (i == 1)
                                    cell.HorzAlign = 2;
                                if (i == 2)
                                    cell.HorzAlign = 0;
                                if (i == 4)
                                {
                                    cell.CanInput = true;
                                    cell.CanModify = true;
                                }
                            }
                            cell.FontColor = 0x3f;
                            gridData.setCell(cell);
                        }
                    return gridData;
                }
                else
                {
                    // The user-state layout has one more position: i == 1 is hidden in both header
                    // and template and the others shift by one, so the input cell sits at i == 5.
                    gridData = new GridData(6, 3);
                    gridData.setColWidths(0, 60);
                    gridData.setColWidths(3, 196);
                    gridData.setRowHeights(0, 20);
                    gridData.LockTopCol = 1;
                    gridData.LockTopRow = 2;
                    for (int j = 1; j < 3; j++)
                        for (int i = 1; i < 6; i++)
                        {
                            GridCell cell = gridData.getCell(i, j);

                            if (j <= 1)
                            {
                                if (i == 1)
                                {
                                    cell.Visible = false;
                                }
                                cell.CanModify = false;
                                cell.CanInput = false;
                                cell.CanRead = true;
                                cell.CanWrite = false;
                                cell.HorzAlign = 3;
                                cell.BackColor = HtmlColor.Parse("#CCFF55");
                                cell.setLEdgeColor(0x808080);
                                cell.REdgeColor = 0x808080;
                                cell.setTEdgeColor(0x808080);
                                cell.BEdgeColor = 0x808080;
                            }

                            if (j > 1)
                            {
                                if (i == 1)
                                {
                                    cell.Visible = false;
                                }
                                cell.CanInput = false;
                                cell.CanModify = true;
                                // Same alignment pattern shifted by one: i 2 gets 2, i 3 gets 0
                                // and i 4 gets 3.
                                if (i < 5 && i != 1)
                                    cell.HorzAlign = 3;
                                if (i == 2)
                                    cell.HorzAlign = 2;
                                if (i == 3)
                                    cell.HorzAlign = 0;
                                if (i == 5)
                                {
                                    cell.CanInput = true;
                                    cell.CanModify = true;
                                }
                            }
                            cell.FontColor = 0x3f;
                            gridData.setCell(cell);
                        }

                    // With a drag-list key present, columns 1 and 2 are hidden and column 3 is
                    // widened from 196 to 297. Only the key's presence is checked here, so a null
                    // value still counts.
                    if (Domain.UserState.ContainsKey("SortFieldDragList"))
                    {
                        gridData.setColVisible(1, false);
                        gridData.setColVisible(2, false);

                        gridData.setColWidths(3, 297);
                    }

                    return gridData;
                }
            }

            /// <summary>
            /// Reads only rows the client marked ForceUpdate and merges in the entries that were
            /// not touched. It sends the result as a message instead of storing it, and returns
            /// true on every path.
            /// </summary>
            protected override bool SaveFormData(FormData formData)
            {
                ISortSettingFrmProvider provider = Domain.GetModel<SortSettingFrmModel>("SortSettingFrm").Provider;
                string SortField = string.Empty;
                FormDataFload subData = (FormDataFload)formData.Fload;


                bool flag = false;
                Dictionary<string, string> dict = new Dictionary<string, string>();

                // Without user state, field 11 holds the Table[Field] key and field 14 the mode.
                // The mode is either the code "0", "1" or "2" or the label for no sort, ascending
                // or descending.
                if (provider.UseUserState == false)
                {
                    if (subData.HasRegion("2"))
                    {
                        FormDataFloadRegion region = (FormDataFloadRegion)subData["2"];

                        List<FieldDefine> fieldlist = InitHelper(provider.TaskId).GetFieldInRegion(provider.RegionId);
                        Dictionary<string, FieldDefine> dictFieldes = new Dictionary<string, FieldDefine>();
                        TableDefine tableDefine = new TableDefine();
                        foreach (var item in fieldlist)
                        {
                            if (item.OwnerTableID != tableDefine.ID)
                            {
                                tableDefine = InitHelper(provider.TaskId).GetTableDefineById(item.OwnerTableID);
                            }
                            dictFieldes[tableDefine.Code + "[" + item.Code + "]"] = item;
                            if ((Domain.UserState).ContainsKey("SortFieldDragList") && Domain.UserState["SortFieldDragList"] != null)
                            {
                                // When a drag list exists, the bare field code is added as a
                                // second key. A later field replaces an earlier one with the
                                // same key.
                                dictFieldes[item.Code] = item;
                            }

                        }

                        for (int i = 0; i < region.Count; i++)
                        {
                            FormDataFloadRegionData rowData = (FormDataFloadRegionData)region[i];
                            switch ((FormDataFloadRegionData.StateCode)rowData.State)
                            {
                                case FormDataFloadRegionData.StateCode.ForceUpdate:
                                    {
                                        flag = true;
                                        if (rowData[14.ToString()].Value != "0")//这个是用来获取有没有排序过滤，如果已经过滤了，那就把之前没有排序的信息与新排的信息已加"+","-"的形势发出，已便之前数据层解析升序同降序时的区分显示
                                        {
                                            if (rowData[14.ToString()].Value != "不排序")
                                            {
                                                SortField += rowData[11.ToString()].Value;
                                                // A mode that is neither a listed code nor a listed
                                                // label is appended with no sign, and the parsers
                                                // above read such an entry as ascending.
                                                switch (rowData[14.ToString()].Value)
                                                {
                                                    case "1":
                                                    case "升序":
                                                        SortField += "+";
                                                        break;
                                                    case "2":
                                                    case "降序":
                                                        SortField += "-";
                                                        break;
                                                }
                                                SortField += ";";
                                            }
                                        }
                                        // Every updated row is recorded, sorted or not, so the
                                        // merge below does not re-add its old entry; a field
                                        // switched to no sort therefore drops out. The same key on
                                        // two updated rows makes Add throw.
                                        dict.Add(rowData[11.ToString()].Value, rowData[11.ToString()].Value);
                                        break;
                                    }
                            }
                        }
                    }
                    // Untouched SortField entries are prepended one at a time, so they land before
                    // the edited ones and in reverse order. Example: SortField {A:1, B:2} with
                    // edited row C ascending gives "C+;", then "A+;C+", then "B-;A+;C+".
                    if (flag)
                    {
                        Dictionary<string, int> source = provider.SortField;
                        foreach (var item in source)
                        {
                            if (!dict.ContainsKey(item.Key.Trim()))
                            {
                                string tempSort = item.Key + (item.Value == 1 ? "+" : "-") + ";";
                                SortField = tempSort + SortField.TrimEnd(';');
                            }
                        }
                        // The DataInput_CustomPlanFilter situation gets MsgSortResultReturn with
                        // the situation attached; any other situation gets MSGSortSetted, flagged
                        // by whether UserState holds a SettingFlag key.
                        if (!string.IsNullOrEmpty(provider.OpenSituation) && provider.OpenSituation.Equals("DataInput_CustomPlanFilter"))
                        {
                            this.SendMessage(new MsgSortResultReturn(SortField.TrimEnd(';').Trim(), provider.OpenSituation));
                        }
                        else
                        {
                            this.SendMessage(new MSGSortSetted(SortField.TrimEnd(';').Trim(), Domain.UserState.ContainsKey("SettingFlag")));
                        }
                        return true;
                    }
                    else
                    {
                        // No row changed, so the current sort is resent as it stands: rebuilt from
                        // SortField with explicit signs for the custom plan filter, otherwise
                        // taken from InputValue.
                        if (!string.IsNullOrEmpty(provider.OpenSituation) && provider.OpenSituation.Equals("DataInput_CustomPlanFilter"))
                        {
                            string retSort = string.Empty;
                            foreach (var item in provider.SortField)
                            {
                                string tempSort = item.Key + (item.Value == 1 ? "+" : "-") + ";";
                                retSort += tempSort;
                            }
                            this.SendMessage(new MsgSortResultReturn(retSort.TrimEnd(';').Trim(), provider.OpenSituation));
                        }
                        else
                        {
                            this.SendMessage(new MSGSortSetted(provider.InputValue.TrimEnd(';').Trim(), Domain.UserState.ContainsKey("SettingFlag")));
                        }

                        return true;
                    }
                }
                else
                {
                    // In user-state mode field 11 holds the table part (RestrictValue), 12 the
                    // field code and 15 the mode; the key recorded for the merge is always
                    // RestrictValue[FieldCode].
                    if (subData.HasRegion("2"))
                    {
                        FormDataFloadRegion region = (FormDataFloadRegion)subData["2"];
                        for (int i = 0; i < region.Count; i++)
                        {
                            FormDataFloadRegionData rowData = (FormDataFloadRegionData)region[i];
                            switch ((FormDataFloadRegionData.StateCode)rowData.State)
                            {
                                case FormDataFloadRegionData.StateCode.ForceUpdate:
                                    {
                                        flag = true;
                                        if (rowData[15.ToString()].Value != "0" && rowData[15.ToString()].Value != "不排序")
                                        {
                                            SortField += rowData[11.ToString()].Value;
                                            // With a drag list the table part and field code are
                                            // joined directly, and without one as Table[Field].
                                            if ((Domain.UserState).ContainsKey("SortFieldDragList") && Domain.UserState["SortFieldDragList"] != null)
                                            {
                                                SortField += rowData[12.ToString()].Value;
                                            }
                                            else
                                            {
                                                SortField += "[";
                                                SortField += rowData[12.ToString()].Value;
                                                SortField += "]";
                                            }
                                            // Only "1" or the ascending label produce '+'; any
                                            // other sorting mode produces '-'.
                                            SortField += (rowData[15.ToString()].Value == "1" || rowData[15.ToString()].Value == "升序") ? "+" : "-";
                                            SortField += ";";
                                        }
                                        dict.Add(rowData[11.ToString()].Value + "[" + rowData[12.ToString()].Value + "]", rowData[11.ToString()].Value + "[" + rowData[12.ToString()].Value + "]");
                                        break;
                                    }
                            }
                        }
                    }

                    if (flag)
                    {
                        // Stored items whose key is not among the updated rows are prepended in
                        // reverse order with their stored SortType as the sign. With a drag list
                        // only the bare field code is used, and an empty SortType leaves the entry
                        // with no sign.
                        IList sortFieldInfo = (IList)Domain.UserState["SortFieldInfoList"];
                        if (sortFieldInfo != null)
                        {
                            foreach (object o in sortFieldInfo)
                            {
                                SortFieldInfo sortFieldItem = (SortFieldInfo)o;
                                if (string.IsNullOrEmpty(sortFieldItem.SortType) != false && dict.ContainsKey(sortFieldItem.RestrictValue + "[" + sortFieldItem.FieldCode + "]") != false)
                                {
                                    continue;
                                }
                                if (dict.ContainsKey(sortFieldItem.RestrictValue + "[" + sortFieldItem.FieldCode + "]") == false)
                                {
                                    string tempSort = sortFieldItem.RestrictValue + "[" + sortFieldItem.FieldCode + "]" + sortFieldItem.SortType + ";";
                                    if ((Domain.UserState).ContainsKey("SortFieldDragList") && Domain.UserState["SortFieldDragList"] != null)
                                    {
                                        tempSort = sortFieldItem.FieldCode + sortFieldItem.SortType + ";";
                                    }
                                    SortField = tempSort + SortField.TrimEnd(';');
                                }
                            }
                        }
                        // With a drag list the result is prefixed with the item selected in the
                        // lstDragList select, or with "0" when the stored list is an empty string.
                        // Example: selected item "3" and entries "T1+" give "3;T1+".
                        if ((Domain.UserState).ContainsKey("SortFieldDragList") && Domain.UserState["SortFieldDragList"] != null)
                        {
                            if (Domain.UserState["SortFieldDragList"].ToString() == "")
                            {
                                SortField = "0;" + SortField;
                            }
                            else
                            {
                                SortField = provider.SelectedDragItem + ";" + SortField;
                            }
                        }
                        // Both branches send the same string; settedFlag only reports whether
                        // UserState has a SettingFlag key.
                        bool settedFlag = false;
                        if (Domain.UserState.ContainsKey("SettingFlag"))
                        {
                            settedFlag = true;
                            this.SendMessage(new MSGSortSetted(SortField.TrimEnd(';').Trim(), settedFlag));
                        }
                        else
                            this.SendMessage(new MSGSortSetted(SortField.TrimEnd(';').Trim(), settedFlag));

                        return true;
                    }
                    else
                    {
                        // No row changed: a message is sent only when a drag list exists, rebuilt
                        // from every stored item (reverse order, bare field codes) with the same
                        // prefix. Without a drag list nothing is sent.
                        if ((Domain.UserState).ContainsKey("SortFieldDragList") && Domain.UserState["SortFieldDragList"] != null)
                        {
                            IList sortFieldInfo = (IList)Domain.UserState["SortFieldInfoList"];
                            if (sortFieldInfo != null)
                            {
                                foreach (object o in sortFieldInfo)
                                {
                                    SortFieldInfo sortFieldItem = (SortFieldInfo)o;
                                    string tempSort = sortFieldItem.RestrictValue + "[" + sortFieldItem.FieldCode + "]" + sortFieldItem.SortType + ";";
                                    if ((Domain.UserState).ContainsKey("SortFieldDragList") && Domain.UserState["SortFieldDragList"] != null)
                                    {
                                        tempSort = sortFieldItem.FieldCode + sortFieldItem.SortType + ";";
                                    }
                                    SortField = tempSort + SortField.TrimEnd(';');
                                }
                            }
                            if (Domain.UserState["SortFieldDragList"].ToString() == "")
                            {
                                SortField = "0;" + SortField;
                            }
                            else
                            {
                                SortField = provider.SelectedDragItem + ";" + SortField;
                            }
                            bool settedFlag = false;
                            if (Domain.UserState.ContainsKey("SettingFlag"))
                            {
                                settedFlag = true;
                                this.SendMessage(new MSGSortSetted(SortField.TrimEnd(';').Trim(), settedFlag));
                            }
                            else
                                this.SendMessage(new MSGSortSetted(SortField.TrimEnd(';').Trim(), settedFlag));
                        }
                        return true;
                    }
                }
            }

            /// <summary>
            /// Fills the header labels and one row per field. Without user state, sorted fields
            /// come first and every other field of the region follows as unsorted; with user state
            /// there is one row per stored SortFieldInfo item.
            /// </summary>
            protected override FormData LoadFormData()
            {
                ISortSettingFrmProvider provider = Domain.GetModel<SortSettingFrmModel>("SortSettingFrm").Provider;
                if (provider.SortField == null)
                {
                    InitFrmProvider(provider);
                }
                // User-state mode shifts the header cells by one, from 5 to 9 up to 6 to 10. The
                // labels read table id, id, name, type and mode.
                int indexNum = provider.UseUserState ? 1 : 0;
                string[] headerName = { "表标识", "标识", "名称", "类型", "方式" };
                FormData formData = new FormData();
                FormDataFixed fixedData = (FormDataFixed)formData.Fixed;
                FormDataFixedRegion region1 = (FormDataFixedRegion)fixedData["1"];
                region1[(5 + indexNum).ToString()].Value = headerName[0];
                region1[(5 + indexNum + 1).ToString()].Value = headerName[1];
                region1[(5 + indexNum + 2).ToString()].Value = headerName[2];
                region1[(5 + indexNum + 3).ToString()].Value = headerName[3];
                region1[(5 + indexNum + 4).ToString()].Value = headerName[4];

                FormDataFload subData = (FormDataFload)formData.Fload;
                FormDataFloadRegion region = (FormDataFloadRegion)subData["2"];

                if (provider.UseUserState == false)
                {
                    Helper helper = InitHelper(provider.TaskId);
                    Dictionary<string, int> sortFieldInfo = provider.SortField;
                    List<FieldDefine> fieldlist = helper.GetFieldInRegion(provider.RegionId);

                    if (sortFieldInfo != null && sortFieldInfo.Count != 0)
                    {
                        // Maps Table[Field] keys to field definitions. A table definition is
                        // fetched again only when OwnerTableID differs from the previous field's,
                        // and two fields with the same key make Add throw.
                        Dictionary<string, FieldDefine> dictFieldes = new Dictionary<string, FieldDefine>();
                        TableDefine tableDefine = new TableDefine();
                        foreach (var item in fieldlist)
                        {
                            if (item.OwnerTableID != tableDefine.ID)
                            {
                                tableDefine = InitHelper(provider.TaskId).GetTableDefineById(item.OwnerTableID);
                            }
                            dictFieldes.Add(tableDefine.Code + "[" + item.Code + "]", item);

                        }

                        // Sort entries whose key is not a field of this region are dropped; the
                        // rest are listed first, in the order SortField enumerates them.
                        foreach (var item in sortFieldInfo)
                        {

                            if (dictFieldes.ContainsKey(item.Key.Trim()))
                            {
                                FormDataFloadRegionData rowData = new FormDataFloadRegionData();
                                rowData[11.ToString()].Value = item.Key;
                                rowData[12.ToString()].Value = dictFieldes.ContainsKey(item.Key.Trim()) ? dictFieldes[item.Key.Trim()].Title : "";
                                rowData[13.ToString()].Value = dictFieldes.ContainsKey(item.Key.Trim()) ? FieldTypeConverter(dictFieldes[item.Key.Trim()].Type) : "";
                                // Values 1 and 2 show as the ascending and descending labels; 0
                                // would show no sort, though the parsers only produce 1 or 2.
                                rowData[14.ToString()].Value = item.Value.ToString() == "0" ? "不排序" : item.Value.ToString() == "1" ? "升序" : "降序";
                                rowData.State = (int)FormDataFloadRegionData.StateCode.NoChange;
                                // Sorted rows are keyed by the full Table[Field] key, while the
                                // unsorted rows below use the bare field code.
                                rowData.Key = item.Key;
                                region.Add(rowData);
                            }

                        }

                    }
                    TableDefine tableDefine1 = new TableDefine();
                    foreach (var item in fieldlist)
                    {
                        if (item.OwnerTableID != tableDefine1.ID)
                        {
                            tableDefine1 = InitHelper(provider.TaskId).GetTableDefineById(item.OwnerTableID);
                        }
                        // Every region field not already listed is added with the no-sort label; a
                        // null SortField lists all fields this way.
                        if (sortFieldInfo == null || sortFieldInfo.ContainsKey(tableDefine1.Code + "[" + item.Code + "]") == false)
                        {
                            FormDataFloadRegionData rowData = new FormDataFloadRegionData();
                            rowData[11.ToString()].Value = tableDefine1.Code + "[" + item.Code + "]";
                            rowData[12.ToString()].Value = item.Title;
                            rowData[13.ToString()].Value = FieldTypeConverter(item.Type);
                            rowData[14.ToString()].Value = "不排序";
                            rowData.State = (int)FormDataFloadRegionData.StateCode.NoChange;
                            rowData.Key = item.Code;
                            region.Add(rowData);
                        }
                    }

                    return formData;
                }
                else
                {
                    IList sortFieldInfo = provider.SortFieldInfo;
                    // User-state mode needs the list from UserState; without it this throws with a
                    // message saying UserState was not initialised.
                    if (sortFieldInfo == null)
                    {
                        throw new Exception("UserState没有初始化");
                    }
                    foreach (object o in sortFieldInfo)
                    {
                        FormDataFloadRegionData rowData = new FormDataFloadRegionData();
                        SortFieldInfo sortFieldItem = (SortFieldInfo)o;
                        string sortFieldStr;
                        // SortType '+' maps to ascending and '-' to descending; anything else,
                        // including empty, maps to no sort.
                        switch (sortFieldItem.SortType)
                        {
                            case "+":
                                sortFieldStr = "1";
                                break;
                            case "-":
                                sortFieldStr = "2";
                                break;
                            default:
                                sortFieldStr = "0";
                                break;
                        }
                        rowData[11.ToString()].Value = sortFieldItem.RestrictValue;
                        rowData[12.ToString()].Value = sortFieldItem.FieldCode;
                        rowData[13.ToString()].Value = sortFieldItem.FieldTitle;
                        // The stored FieldType is converted to int and cast to the definitions
                        // enum before it gets its label.
                        rowData[14.ToString()].Value = FieldTypeConverter((CaltaFen.ROL.Definitions.FieldType)Convert.ToInt32(sortFieldItem.FieldType));
                        rowData[15.ToString()].Value = sortFieldStr == "0" ? "不排序" : sortFieldStr == "1" ? "升序" : "降序";
                        rowData.State = (int)FormDataFloadRegionData.StateCode.NoChange;
                        // The key RestrictValue[FieldCode] has the same form SaveFormData records
                        // for updated rows.
                        rowData.Key = sortFieldItem.RestrictValue + "[" + sortFieldItem.FieldCode + "]";
                        region.Add(rowData);
                    }
                    return formData;
                }
            }

            /// <summary>
            /// 字段类型转换
            /// </summary>
            private string FieldTypeConverter(CaltaFen.ROL.Definitions.FieldType type)
            {
                string r = "";
                switch (type)
                {
                    case CaltaFen.ROL.Definitions.FieldType.FixedText:
                    case CaltaFen.ROL.Definitions.FieldType.FreeText:
                        r = "字符";
                        break;
                    case CaltaFen.ROL.Definitions.FieldType.Date:
                    case CaltaFen.ROL.Definitions.FieldType.DateTime:
                        r = "日期";
                        break;
                    case CaltaFen.ROL.Definitions.FieldType.Decimal:
                    case CaltaFen.ROL.Definitions.FieldType.Integer:
                    case CaltaFen.ROL.Definitions.FieldType.Numeric:
                        r = "数值";
                        break;
                    case CaltaFen.ROL.Definitions.FieldType.Image:
                    case CaltaFen.ROL.Definitions.FieldType.File:
                        r = "二进制";
                        break;
                    default:
                        r = "运算公式";
                        break;
                }

                return r;
            }

            /// <summary>
            /// Repeats the form model's first-load parsing for calls where SortField is still null.
            /// In user-state mode SortField is never assigned, so each call in that mode runs this
            /// again and only refreshes SortFieldInfo.
            /// </summary>
            private void InitFrmProvider(ISortSettingFrmProvider provider)
            {
                if (provider.UseUserState == false)
                {
                    if (provider.InputValue == null)
                    {
                        return;
                    }
                    string[] sortField = provider.InputValue.Split(';');
                    Dictionary<string, int> dict = new Dictionary<string, int>();
                    foreach (string s in sortField)
                    {
                        string k = s;
                        if (!String.IsNullOrEmpty(k))
                        {
                            string sortKey = "";
                            int sort = -1;
                            if (k.Contains("-"))
                            {
                                sortKey = k.TrimEnd('-').Trim();
                                sort = 2;
                            }
                            else
                            {
                                sortKey = k.TrimEnd('+').Trim();
                                sort = 1;
                            }
                            if (!String.IsNullOrEmpty(sortKey) && sort != -1)
                                dict.Add(sortKey, sort);
                        }
                    }
                    provider.SortField = dict;
                }
                else
                {
                    IList sortFieldInfo = (IList)Domain.UserState["SortFieldInfoList"];
                    if (sortFieldInfo == null || sortFieldInfo.Count == 0)
                        return;
                    provider.SortFieldInfo = sortFieldInfo;
                }
            }

            /// <summary>
            /// Each call builds a new Helper bound to the task id, and the field and table lookups
            /// go through it.
            /// </summary>
            private Helper InitHelper(int taskId)
            {
                Helper helper = new Helper { TaskId = taskId };
                return helper;
            }
        }
        #endregion

        #region 前后台定义接口
        // Each ModelScriptGetter or ModelScriptSetter holds client script: getters read
        // this.options or page elements, and setters change the page. SortField and SortFieldInfo
        // have no script.
        [ModelProvider(typeof(SortSettingFrmProvider))]
        public interface ISortSettingFrmProvider : IWebFormProvider
        {
            /// <summary>
            /// The setter writes only a truthy value, so an empty string never clears the stored
            /// option.
            /// </summary>
            [ModelScriptGetter("return this.options['InputValue'];")]
            [ModelScriptSetter("if(value) this.options['InputValue']=value;")]
            string InputValue { get; set; }

            [ModelScriptGetter("return this.options['FormId'];")]
            int FormId { get; set; }

            [ModelScriptGetter("return this.options['RegionId'];")]
            int RegionId { get; set; }

            [ModelScriptGetter("return this.options['FieldType'];")]
            string FieldType { get; set; }

            [ModelScriptGetter("return this.options['TaskId'];")]
            int TaskId { get; set; }

            /// <summary>
            /// Normalises the option to a strict boolean: anything not loosely equal to true reads
            /// as false.
            /// </summary>
            [ModelScriptGetter("return this.options['UseUserState'] == true ? true:false ;")]
            bool UseUserState { get; set; }

            Dictionary<string, int> SortField { get; set; }

            IList SortFieldInfo { get; set; }

            [ModelScriptGetter("return this.options['OpenSituation'];")]
            string OpenSituation { get; }

            /// <summary>
            /// Shows the sorttop div and replaces the contents of the lstDragList select with the
            /// given option markup.
            /// </summary>
            [ModelScriptSetter("if(value){$(\"div[name='sorttop']\").show();$(\"select[name='lstDragList']\").html(value);}")]
            string LoadDragList { get; set; }

            /// <summary>
            /// Read-only: returns the current value of the lstDragList select, which SaveFormData
            /// puts in front of the sort string.
            /// </summary>
            [ModelScriptGetter("return $(\"select[name='lstDragList']\").val();")]
            string SelectedDragItem { get; }

            /// <summary>
            /// Hides the sorttop div and moves sortcenter up to top 0.
            /// </summary>
            [ModelScriptSetter("if(value){$(\"div[name='sorttop']\").hide();$(\"div[name='sortcenter']\").attr(\"style\",\"top:0px;\");}")]
            string SetDragDiv { get; set; }

            /// <summary>
            /// Gives the flag and name divs an auto height with fixed margins.
            /// </summary>
            [ModelScriptSetter("if(value){$(\"div[name='flag']\").attr(\"style\",\"min-height: 20px; height: auto!important; margin: 5px 0px 0px 5px;\");$(\"div[name='name']\").attr(\"style\",\"min-height: 20px; height: auto!important; margin: 0px 0px 0px 5px;\");}")]
            string SetNameAndFlag { get; set; }
        }
        #endregion
    }
}
