/*
 * Drives a drill-through query page. On the first request, Page_Load logs the start of the
 * drill-through, reads the JSON posted in the QueryParam form field and stores it in
 * Session["Params"]. The nested ROQueryModel reads that session value in its own OnLoad, checks
 * the named user and signs them in. It then fills the "Global" provider with the model and task
 * ids, a caption expression and drag definitions for the row, column and condition areas. The
 * session entry is the only hand-off between the page and the model. Failures are reported through
 * the provider's AlertMsg and LoginUrlAlert properties, whose script setters show the text in the
 * browser.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.QueryPanel.UI;
using CaltaFen.ROL.UI.QueryPanel.Toolbar;
using CaltaFen.ROL.UI.QueryPanel.Condition;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using CaltaFen.ROL.UI.QueryPanel;
using CaltaFen.ROL.UI.QueryPanel.Global;
using CaltaFen.ROL.UI.QueryPanel.Data;
using System.Web;
using CaltaFen.ROL.UI.QueryPanel.Region;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using System.Web.Security;
using System.Security.Principal;
using com.miletra.authority.actors;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.Framework;
using Portal.API;
namespace CaltaFen.ROL.Portal.Modules.PostQuery
{
    [UsingModels(typeof(QueryToolbar), typeof(ConditionTree), typeof(QueryWorkspace), typeof(ConditionTreeDS), typeof(ROQueryModel), typeof(PostQueryGlobal))]
    public partial class ROQuery : QueryUserControl
    {
        
        /// <summary>
        /// Recomputed on every load, postbacks included, from the "~/" application root.
        /// </summary>
        public string RootUrl;
        protected string BaseJsUrl = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            RootUrl = ResolveUrl("~/");
            // ApplicationPath is "/" when the site sits at the server root, and the empty prefix
            // avoids a double slash: "/app" gives "/app/Modules/Configs/ModuleButton", while the
            // root gives "/Modules/Configs/ModuleButton".
            BaseJsUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/Modules/Configs/ModuleButton";

            // Parameters are captured only on the first request, so postbacks keep whatever
            // Session["Params"] already holds.
            if (!IsPostBack)
            {
                LogInfo info = LogUtils.NewLogInfo(LogKind.PostQuery, "明细穿透", "开始明细穿透" + HttpContext.Current.Request.UserHostAddress, 1, "门户");
                AppUtils.LogOutsideTransaction(info);
                string p = "";
                // A missing QueryParam field leaves p empty, and that empty value is still written
                // to the session, replacing any earlier one. The model then reports a parse
                // failure.
                if (Request.Form["QueryParam"] != null)
                {
                    p = Request.Form["QueryParam"];
                }
                info = LogUtils.NewLogInfo(LogKind.PostQuery, "明细穿透", "获取明细参数p=" + p, 1, "门户");
                AppUtils.LogOutsideTransaction(info);
                Session["Params"] = p;
            }
        }

        #region 穿透查询模型

        //穿透查询模型
        public class ROQueryProvider : WebFromProvider, IROQueryProvider
        {
            /// <summary>
            /// Server-side holders for the two messages; the interface attributes below decide what
            /// the browser does with them.
            /// </summary>
            public string AlertMsg
            {
                get;
                set;
            }

            public string LoginUrlAlert
            {
                get;
                set;
            }
        }

        /// <summary>
        /// 穿透查询模型接口
        /// </summary>
        [ModelProvider(typeof(ROQueryProvider))]
        public interface IROQueryProvider : IWebFormProvider
        {
            /// <summary>
            /// The script shows the text only when the value is truthy, so assigning an empty
            /// string displays nothing.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示',null);}")]
            string AlertMsg
            {
                set;
            }

            /// <summary>
            /// Unlike AlertMsg, dismissing this dialog also closes the browser window, so it is
            /// used on paths where the page cannot continue.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示',function(result){ window.close();});}")]
            string LoginUrlAlert
            {
                set;
            }
        }

        /// <summary>
        /// 穿透查询模型
        /// </summary>
        [Model]
        public class ROQueryModel : WebForm<IROQueryProvider>,ICommand
        {
            public ROQueryModel(string name,Model.ScopeCode scope) : base(name,scope) { }

            /// <summary>
            /// 模型的OnLoad事件
            /// </summary>
            /// <param name="context"></param>
            public override void OnLoad(HttpContext context)
            {
                // Parsing and login happen only on the first load; a postback leaves the global
                // provider as it was set before.
                if (!IsPostBack)
                {
                    //解析参数 生成界面
                    string[] paramNames = new string[] { "row", "column", "condition" };
                    // A missing session entry is treated like an empty one.
                    string p = HttpContext.Session["Params"] == null ? "" : HttpContext.Session["Params"].ToString();

                    // With no parameters, the method reports, logs and returns before touching the
                    // global provider.
                    if (string.IsNullOrEmpty(p))
                    {
                        Provider.LoginUrlAlert = "参数解析失败，请检查；";
                        LogInfo log = LogUtils.NewLogInfo(LogKind.PostQuery, "明细穿透", "参数解析失败p=" + p, 1, "门户");
                        AppUtils.LogOutsideTransaction(log);
                        return;
                    }

                    try
                    {
                        // The explicit cast turns the stored text into a JsonObject. A bad string
                        // here, or any wrong shape found later by JsonToDrags, lands in the catch
                        // block, which shows the same message as empty input.
                        JsonObject j = (JsonObject)p;
                        string userName = GetValue("username", j);
                        // On failure, UserLogin has already set AlertMsg, so this branch leaves
                        // both AlertMsg and LoginUrlAlert set.
                        if (UserLogin(userName))
                        {
                            //用户登录
                            Nep.Session.Login(Context.Session,userName);

                            IPostQueryGlobalProvider gp = Domain.GetProvider<IPostQueryGlobalProvider>("Global");
                            // Missing or non-numeric ids become 0 through JsonToInt rather than
                            // failing.
                            gp.ModalId = JsonToInt("modalId", j);
                            gp.TaskId = JsonToInt("taskId", j);
                            gp.EnumTitleLinkId = GetValue("enumCaptionExpression", j);
                            IDictionary<string, PostQueryDragDefine[]> drags = new Dictionary<string, PostQueryDragDefine[]>();
                            // Each of the three fixed keys always gets an entry, so Add cannot
                            // meet a duplicate. A key absent from the JSON stores a null array
                            // under its name rather than being skipped.
                            foreach (string pn in paramNames)
                            {
                                PostQueryDragDefine[] d = JsonToDrags(j, gp.TaskId, pn);
                                drags.Add(pn, d);
                            }

                            gp.Drags = drags;
                            // Query mode is switched on only after the drags have been assigned.
                            gp.IsQueryMode = true;
                        }
                        else
                        {
                            Provider.LoginUrlAlert = "用户在报表系统中不存在，请检查；";
                            LogInfo log = LogUtils.NewLogInfo(LogKind.PostQuery, "明细穿透", "用户在报表系统中不存在p=" + userName, 1, "门户");
                            AppUtils.LogOutsideTransaction(log);
                        }
                    }
                    catch (Exception ex)
                    {
                        Provider.LoginUrlAlert = "参数解析失败，请检查；";
                        LogInfo log = LogUtils.NewLogInfo(LogKind.PostQuery, "明细穿透", "参数解析失败p=" + p + ex.Message.ToString(), 1, "门户");
                        AppUtils.LogOutsideTransaction(log);
                    }
                }
            }

            /// <summary>
            /// 数字转化
            /// </summary>
            /// <param name="key"></param>
            /// <param name="jsonObj"></param>
            /// <returns></returns>
            private int JsonToInt(string key, JsonObject jsonObj)
            {
                // Examples: "12" gives 12; "abc", a missing key or a value too large for int gives
                // 0.
                int value = 0;
                string p = GetValue(key, jsonObj);

                if (int.TryParse(p, out value))
                {
                    return value;
                }

                return 0;
            }

            /// <summary>
            /// 获取值
            /// </summary>
            /// <param name="key"></param>
            /// <param name="jsonObj"></param>
            /// <returns></returns>
            private string GetValue(string key, JsonObject jsonObj)
            {
                // A missing key or a null value gives ""; other values go through ToString, so a
                // number 5 becomes "5".
                object value = null;
                jsonObj.TryGetValue(key, out value);

                if (value != null)
                {
                    return value.ToString();
                }

                return "";
            }

            /// <summary>
            /// 从字典取值
            /// </summary>
            /// <param name="key"></param>
            /// <param name="jsonObj"></param>
            /// <param name="type">0数字 1字符串</param>
            /// <returns></returns>
            private string DicToStr(string key, IDictionary<string, object> jsonObj, int type)
            {
                // With type 0 the value is normalised to integer text, so "007" gives "7" and
                // anything non-numeric or missing gives "0". Any other type returns ToString, or
                // "" when the value is missing.
                object value = null;
                jsonObj.TryGetValue(key, out value);

                if (value != null)
                {
                    if (type == 0)
                    {
                        int va = 0;
                        if (int.TryParse(value.ToString(), out va))
                        {
                            return va.ToString();
                        }
                    }
                    else
                    {
                        return value.ToString();
                    }
                }

                if (type == 0)
                {
                    return "0";
                }

               return "";
            }

            /// <summary>
            /// 把JSONObject转化为拖动字段
            /// </summary>
            /// <param name="jsonObj"></param>
            /// <param name="taskid"></param>
            /// <param name="key"></param>
            /// <returns></returns>
            private PostQueryDragDefine[] JsonToDrags(JsonObject jsonObj, int taskid, string key)
            {
                // Expects the value under key to be a list of dictionaries, each with "type",
                // "linkId" and "items". The result keeps the same length and order as that list,
                // and is null when the key is absent.
                object value = null;
                const string VIEW_DW = "dw";
                const string VIEW_SQ = "sq";
                PostQueryDragDefine[] drags = null;

                jsonObj.TryGetValue(key, out value);

                if (value != null)
                {
                    // If the JSON has a different shape, the casts here and below throw
                    // InvalidCastException, which OnLoad's catch turns into the parse-failure
                    // message.
                    ArrayList al = (ArrayList)value;
                    drags = new PostQueryDragDefine[al.Count];

                    for (int i = 0; i < al.Count; i++)
                    {
                        object ob = al[i];
                        IDictionary<string, object> jds = (IDictionary<string, object>)ob;
                        QueryDragDefine d = new QueryDragDefine();

                        string type = DicToStr("type", jds, 1);

                        // int.Parse cannot fail here because DicToStr with type 0 always returns
                        // integer text; a missing linkId gives RefFieldId 0.
                        d.RefFieldId = int.Parse(DicToStr("linkId", jds, 0));

                        object val = null;
                        jds.TryGetValue("items", out val);

                        if (val != null)
                        {
                            ArrayList items = (ArrayList)val;
                            QuerySelectItem[] sItems = new QuerySelectItem[items.Count];

                            //遍历拖动项
                            int p = 0;
                            // Each key of an item dictionary is written into the same
                            // QuerySelectItem, so with several keys the last one enumerated wins.
                            // For example, {"A":"x","B":"y"} leaves Code "B" and Title "y". An
                            // empty dictionary yields an item with no fields set.
                            foreach (object o in items)
                            {
                                IDictionary<string, object> sel = (IDictionary<string, object>)o;
                                sItems[p] = new QuerySelectItem();

                                foreach (string k in sel.Keys)
                                {
                                    sItems[p].Code = k;
                                    sItems[p].Title = sel[k].ToString();
                                    sItems[p].TaskId = taskid;

                                    // Only the first item feeds SelectCode and SelectTitle, again
                                    // taking the last key of its dictionary.
                                    if (p == 0)
                                    {
                                        //第一个拖动项做主属性
                                        d.SelectCode = k;
                                        d.SelectTitle = sel[k].ToString();
                                    }
                                }

                                p++;
                            }

                            // Only "dw" and "sq" get a view: "sq" asks for the period view and
                            // "dw" for the non-period one. If none is found, ViewId and Title keep
                            // their defaults.
                            if (type == VIEW_DW || type == VIEW_SQ)
                            {
                                //是单位机构 做视图穿透
                                //先找主单位 找带出期间的视图ID
                                EntityViewDefine ef = GetEntityView(taskid, type == VIEW_SQ);

                                if (ef != null)
                                {
                                    d.ViewId = ef.ID;
                                    d.Title = ef.Title;
                                }
                            }

                            // When "items" is missing, the view lookup is skipped and SelectItems
                            // and HasSelectItem keep their defaults. An empty list still sets
                            // HasSelectItem to false.
                            d.SelectItems = sItems;
                            d.HasSelectItem = sItems.Length > 0;
                        }

                        drags[i] = new PostQueryDragDefine();
                        drags[i].Type = type;
                        drags[i].DragDefine = d;
                    }
                }

                return drags;
            }

            /// <summary>
            /// 获取视图
            /// </summary>
            /// <param name="taskid">任务ID</param>
            /// <param name="isGetPeriod">true取带出期间 false不带出</param>
            /// <returns></returns>
            private EntityViewDefine GetEntityView(int taskid, bool isGetPeriod)
            {
                // Walks the task's master entities, keeping each one whose view's table is a
                // period entity when isGetPeriod is true, or is not a period entity when it is
                // false. Because later matches overwrite earlier ones, the last qualifying entity
                // in MasterEntitiesID wins, and null is returned when none qualifies.
                IEntityViewRuntimeController evr = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                ISimpleAccess s = DefaultDataAccessProvider.NewSimpleAccess(Context);
                IRunTimeViewCtlWithAuthority task = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                TaskDefine td = task.QueryTaskDefine(taskid);

                EntityViewDefine evd = null;

                foreach (int ent in td.MasterEntitiesID)
                {
                    EntityViewDefine ev = evr.QueryEntityView(ent);

                    if (ev != null)
                    {
                        bool isPeriod = s.IsPeriodEntity(ev.TableID);

                        if (isPeriod)
                        {
                            if (isGetPeriod)
                            {
                                evd = ev;
                            }
                        }

                        if (!isPeriod && !isGetPeriod)
                        {
                            evd = ev;
                        }
                    }
                }

                return evd;
            }

            /// <summary>
            /// 穿透用户登录
            /// </summary>
            /// <param name="uName"></param>
            private bool UserLogin(string uName)
            {
                // An unknown user sets AlertMsg and returns false without attempting a login.
                IUserManager usr = UserServerProxy.CreateRoUserManager();
                User ur = usr.findUser(uName);

                if (ur != null)
                {
                    // The stored password is MD5-hashed with FormsAuthentication before being
                    // passed to AuthorityJudger.Login.
                    string psw = ((IUser)ur).Password;
                    //MD5加密
                    string haspsw = FormsAuthentication.HashPasswordForStoringInConfigFile(psw, @"MD5");

                    // Success needs both the session's current login name to equal uName and
                    // AuthorityJudger to accept. Because && short-circuits, Login is not called
                    // when the names differ.
                    string msg;
                    //会话须已以该用户登录
                    bool isSuccess = Context.Session.GetLoginName() == uName
                        && AuthorityJudger.Login(uName, haspsw, HttpContext.Current.Request.UserHostAddress, out msg);

                    if (isSuccess)
                    {
                        // Sets a non-persistent forms cookie. It also builds a ticket with a
                        // 20-minute lifetime, carrying the user name as user data, and wraps it in
                        // a GenericPrincipal with no roles for the current request.
                        FormsAuthentication.SetAuthCookie(uName, false);

                        FormsAuthenticationTicket Ticket = new FormsAuthenticationTicket(
                            1,
                            uName,
                            DateTime.Now,
                            DateTime.Now.AddMinutes(20),
                            false,
                            uName);

                        IPrincipal uPrincipal = new GenericPrincipal(new FormsIdentity(Ticket), null);

                        HttpContext.Current.User = uPrincipal;

                        // Caches the user's information in the session under "ROL_UserInfo" for
                        // later requests.
                        HttpContext.Current.Session["ROL_UserInfo"] = ROLUserInfo.QueryUserInfo(uName);
                    }
                    else
                    {
                        // Both failure branches set the same message and return false; only a
                        // successful login reaches the final return true.
                        Provider.AlertMsg = "用户未通过系统验证！";
                        return false;
                    }
                }
                else
                {
                    Provider.AlertMsg = "用户未通过系统验证！";
                    return false;
                }

                return true;
            }
            #region ICommand 成员

            public override void Command()
            {
            }

            #endregion
        }

        #endregion
    }
}
