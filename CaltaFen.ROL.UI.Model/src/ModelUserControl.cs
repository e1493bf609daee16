using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 承载模型的页面用户控件；它使用的模型以 [UsingModels] 声明在控件类上。
    /// 控件初始化时在域中创建这些模型（域中已有同名模型时沿用），调用它们的 OnInit；
    /// 加载时（在控件的 Page_Load 之后）调用它们的 OnLoad。页面脚本（$.m）发来的命令
    /// （ModelScript 的表单项）在页面加载完后交给所指的模型，应答为 JSON；否则页面呈现时
    /// 在页面上定义这些模型，并执行域的 BeforeScript、AfterScript。
    /// </summary>
    public class ModelUserControl : UserControl
    {
        private const String DomainKey = "CaltaFen.ROL.UI.Model.ModelDomain";
        private readonly List<Common.Model> _models = new List<Common.Model>();
        private ModelDomain _domain;
        private readonly HashSet<String> _passive = new HashSet<String>();

        /// <summary>
        /// 控件的模型所在的域：未指定时，同一请求中的模型控件共用一个域。域按域号保存在会话中：
        /// 打开窗口的一方以地址参数 Domains（如 "['DataInput']"）或 Domain 给出域号，窗口的请求
        /// 以此找回它的域（其中打开方的模型与 UserState）；没有给出时为 DefaultDomainId。
        /// </summary>
        public ModelDomain Domain
        {
            get
            {
                if (_domain == null)
                {
                    var context = Context;
                    _domain = context == null ? null : context.Items[DomainKey] as ModelDomain;
                    if (_domain == null)
                    {
                        var id = context == null ? null : DomainIdOf(context.Request.QueryString["Domains"] ?? context.Request.QueryString["Domain"]);
                        _domain = SessionDomain(id ?? DefaultDomainId, true);
                        if (context != null) context.Items[DomainKey] = _domain;
                    }
                }
                return _domain;
            }
            set { _domain = value; }
        }

        /// <summary>
        /// 会话中按域号 id 保存的域，没有时新建并保存；rejoin 为 true 时它加入这次请求（上次请求的模型留在域中）。
        /// </summary>
        private ModelDomain SessionDomain(String id, Boolean rejoin)
        {
            var session = Context == null ? null : Context.Session;
            var key = DomainKey + ":" + id;
            var domain = session == null ? null : session[key] as ModelDomain;
            if (domain != null)
            {
                if (rejoin) domain.Rejoin(Context, NepContext());
                return domain;
            }
            domain = new ModelDomain(id);
            if (session != null) session[key] = domain;
            return domain;
        }

        /// <summary>地址没有给出域号时控件的模型所在的域（控件所给的，如数据录入工作室的 DataInput）。</summary>
        protected virtual String DefaultDomainId
        {
            get { return "Client"; }
        }

        /// <summary>Domains 参数（脚本数组 "['A','B']"、JSON 数组或单个域名）中的第一个域名；没有时为 null。</summary>
        private static String DomainIdOf(String domains)
        {
            foreach (var name in (domains ?? "").Trim().TrimStart('[').TrimEnd(']').Split(','))
            {
                var id = name.Trim().Trim('\'', '"').Trim();
                if (id.Length > 0) return id;
            }
            return null;
        }

        /// <summary>控件以 [UsingModels] 声明的模型，按声明顺序。</summary>
        public IList<Common.Model> Models
        {
            get { return _models.AsReadOnly(); }
        }

        /// <summary>页面是否回发；控件不在页面中时为 false。</summary>
        private Boolean PostBack
        {
            get { return Page != null && (Page.IsPostBack || Page.Request.Form[ModelScript.ModelField] != null); }
        }

        /// <summary>创建控件声明的模型并调用它们的 OnInit。</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            var domain = Domain;
            var shown = new Dictionary<Type, String>();
            ShownModels(this, shown);
            var closing = Page != null && Page.Request.Form[ModelScript.CloseField] != null;
            foreach (UsingModelsAttribute usingModels in GetType().GetCustomAttributes(typeof(UsingModelsAttribute), true))
            {
                foreach (var modelType in usingModels.Models)
                {
                    // An abstract model (069 MappingTable's MappingTableGridModel) is only the base
                    // of the models listed beside it; it cannot be created.
                    if (modelType.IsAbstract) continue;
                    String name;
                    if (!shown.TryGetValue(modelType, out name)) name = modelType.Name;
                    var model = domain[name];
                    // The page has closed (rol.model.js posts __CLOSE as it goes): its models leave the domain (OnDestroy).
                    if (closing)
                    {
                        for (; model != null && domain.FromEarlierRequest(model); model = domain[name]) domain.Remove(model);
                        continue;
                    }
                    // A model that an earlier request left in the domain gives way to this request's own.
                    for (; model != null && domain.FromEarlierRequest(model); model = domain[name]) domain.Replace(model);
                    if (model == null || !modelType.IsInstanceOfType(model))
                    {
                        model = domain.CreateModel(modelType, name);
                    }
                    if (_models.Contains(model)) continue;
                    _models.Add(model);
                    model.HttpContext = Context;
                    model.Context = NepContext();
                    model.IsPostBack = PostBack;
                    model.OnInit(Context);
                }
            }
            if (closing)
            {
                // A domain that no page's model is left in has ended: the session keeps it no longer.
                if (domain.Count == 0 && Context.Session != null) Context.Session.Remove(DomainKey + ":" + domain.Id);
                Page.InitComplete += OnPageClosed;
                return;
            }
            if (Page != null)
            {
                Page.LoadComplete += OnPageLoadComplete;
                Page.PreRenderComplete += OnPagePreRenderComplete;
            }
        }

        /// <summary>页面关闭时的请求：各模型控件移去了它们的模型，应答空的 JSON，不再加载、呈现页面。</summary>
        private void OnPageClosed(Object sender, EventArgs e)
        {
            var response = Page.Response;
            response.Clear();
            response.ContentType = "application/json";
            response.Write("{}");
            response.End();
        }

        /// <summary>页面发来的命令所指的模型是本控件的模型时，执行命令并以 JSON 应答，不再呈现页面。</summary>
        private void OnPageLoadComplete(Object sender, EventArgs e)
        {
            var form = Page.Request.Form;
            var model = _models.Find(m => m.Name == form[ModelScript.ModelField]);
            if (model == null) return;
            // A passive model's first load, asked for by the page (OnLoad ran it): its values all go back.
            var load = form[ModelScript.LoadField] != null;
            if (!load) ModelScript.Apply(model, form[ModelScript.CommandField], form[ModelScript.ArgsField], form[ModelScript.ProviderField]);
            ModelScript.ApplyOthers(Domain, model, form[ModelScript.ModelsField]);
            var models = new List<Common.Model>();
            var before = new Dictionary<Common.Model, Newtonsoft.Json.Linq.JObject>();
            for (int i = 0; i < Domain.Count; i++)
            {
                if (Domain.FromEarlierRequest(Domain[i])) continue;
                models.Add(Domain[i]);
                if (!load || Domain[i] != model) before[Domain[i]] = ModelScript.Values(Domain[i]);
            }
            if (!load) Run(model, form[ModelScript.CommandField]);
            var response = Page.Response;
            response.Clear();
            response.ContentType = "application/json";
            response.Write(ModelScript.Answer(models, before, Domain));
            response.End();
        }

        private static void Give(Object provider, String name, Type type, Object value)
        {
            var target = provider.GetType().GetProperty(name);
            if (target != null && target.GetSetMethod() != null && target.PropertyType.IsAssignableFrom(type) && value != null)
            {
                target.SetValue(provider, value, null);
            }
            // An array the page writes into its options as a script literal (CommentInput's WorkItems
            // "[{WorkItemId:'a',FormId:7}]", DataInputEntityTree's Domains "['EntityTree']") is the array the script gives.
            else if (target != null && target.GetSetMethod() != null && target.PropertyType.IsArray
                && value is String && ((String)value).TrimStart().StartsWith("["))
            {
                target.SetValue(provider, Newtonsoft.Json.Linq.JToken.Parse((String)value).ToObject(target.PropertyType), null);
            }
        }

        /// <summary>
        /// The command goes to the model's Command; a model that leaves Command to its base takes its
        /// commands as calls of its interface's methods of that name (069 UserFormulaManage's Save,
        /// Edit and Select of IUserFormulaManageModel, a list's ISelect.Select).
        /// </summary>
        private static void Run(Common.Model model, String command)
        {
            var type = model.GetType();
            if (type.GetMethod("Command", Type.EmptyTypes).DeclaringType.Namespace.StartsWith("CaltaFen.ROL.UI.Model")
                && !String.IsNullOrEmpty(command))
            {
                foreach (var face in type.GetInterfaces())
                {
                    var method = face.GetMethod(command, Type.EmptyTypes);
                    if (method != null)
                    {
                        try
                        {
                            var items = method.Invoke(model, null) as IEnumerable<ResultData>; // a data set's items asked for by the page go to its onResultItems
                            if (items != null) model.Domain.AfterScript += "$.m(" + Newtonsoft.Json.JsonConvert.ToString(model.Name) + ").onResultItems(" + Newtonsoft.Json.JsonConvert.SerializeObject(items) + ");";
                        }
                        catch (System.Reflection.TargetInvocationException ex)
                        {
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                        }
                        return;
                    }
                }
            }
            // A model whose own Command hides the runtime's instead of overriding it (092 TaskSelectModelBase's
            // virtual Command, 060 FieldTableItemTab's and 098 FormTraceModel's ICommand.Command) takes the command there.
            try
            {
                type.GetMethod("Command", Type.EmptyTypes).Invoke(model, null);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        /// <summary>在页面上定义本控件的模型，并（每个域一次）执行域的脚本。</summary>
        private void OnPagePreRenderComplete(Object sender, EventArgs e)
        {
            var script = Page.ClientScript;
            foreach (var model in _models)
            {
                script.RegisterStartupScript(typeof(ModelUserControl), "model:" + model.Name, ModelScript.Define(model)
                    + (_passive.Contains(model.Name) ? "$.m(" + Newtonsoft.Json.JsonConvert.ToString(model.Name) + ").passive=true;" : ""), true);
            }
            script.RegisterStartupScript(typeof(ModelUserControl), "domain:" + Domain.Id,
                "$(function(){" + Domain.BeforeScript + ";" + Domain.WindowScript + Domain.AfterScript + "\n});", true);
        }

        /// <summary>本次请求的 NEP 上下文（页面为它建立的）；没有时为 null。</summary>
        private static CaltaFen.Nep.IContext NepContext()
        {
            try
            {
#pragma warning disable 618
                return CaltaFen.Nep.AppUtils.CurrentContext;
#pragma warning restore 618
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
        }

        /// <summary>
        /// 控件中显示模型的视图控件（不含其中另一个模型控件里的）：模型类型 → 它给模型的实例名
        /// （ModelName，没有时为控件的 ID），如 069 SortSetting 的 SortSettingFrm，代码以此名在域中取模型。
        /// </summary>
        private static void ShownModels(Control parent, Dictionary<Type, String> shown)
        {
            foreach (var view in Views(parent))
            {
                var type = String.IsNullOrEmpty(view.ModelType) ? null : Type.GetType(view.ModelType, false);
                if (type != null && !shown.ContainsKey(type)) shown[type] = ShownName(view);
            }
        }

        /// <summary>控件中被动加载数据（PassiveLoadData）的视图控件所显示的模型的实例名。</summary>
        private static void PassiveModels(Control parent, HashSet<String> passive)
        {
            foreach (var view in Views(parent))
            {
                if (view.PassiveLoadData) passive.Add(ShownName(view));
            }
        }

        /// <summary>视图控件给它显示的模型的实例名：ModelName，没有时为控件的 ID。</summary>
        private static String ShownName(CaltaFen.ROL.UI.Controls.View.WebControl view)
        {
            return String.IsNullOrEmpty(view.ModelName) ? view.ID : view.ModelName;
        }

        /// <summary>控件中的视图控件，按页面中的先后（不含其中另一个模型控件里的）。</summary>
        private static IEnumerable<CaltaFen.ROL.UI.Controls.View.WebControl> Views(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is ModelUserControl) continue;
                var view = child as CaltaFen.ROL.UI.Controls.View.WebControl;
                if (view != null) yield return view;
                foreach (var inner in Views(child)) yield return inner;
            }
        }

        /// <summary>控件加载（Page_Load）后调用模型的 OnLoad。</summary>
        protected override void OnLoad(EventArgs e)
        {
            var before = new List<ModelUserControl>(Nested(this));
            base.OnLoad(e);
            // A module's Page_Load names the model of its ModelType (069 FieldMapping, MappingTable).
            // A window opened on another's domain (069 FormulaBuildCtrl's ShareDomain, also handed to its
            // parts as DomainId; WriteBackRecord's Domain) shares that domain's state: what its opener left there.
            var shared = Setting("DomainId") ?? Setting("ShareDomain") ?? Setting("Domain");
            if (!String.IsNullOrEmpty(shared)) KeepState(Domain, shared);
            var modelName = Setting("ModelName");
            var modelType = Setting("ModelType");
            // A view control that Page_Load names anew (069 FormTreeWithSearch's prefixed ModelNames) names its model so.
            var named = new Dictionary<Type, String>();
            ShownModels(this, named);
            // A view control of no model type whose client options name a model (075 EntityTree's container,
            // <ModelNameBase>Model, as 092 VersionEntityTree asks for it) names the one model no view control shows.
            var unshown = _models.FindAll(m => !named.ContainsKey(m.GetType()));
            foreach (var view in Views(this))
            {
                var option = OptModelName(view.Attributes["opt"]);
                if (String.IsNullOrEmpty(view.ModelType) && option != null && unshown.Count == 1) named[unshown[0].GetType()] = option;
            }
            // A model whose view control loads it passively (090 WebControl.PassiveLoadData: it "waits to be
            // asked before it loads") has its first load when the page asks for it (__LOAD), with the values
            // its getters read from the page; the page's GET does not load it.
            PassiveModels(this, _passive);
            var loading = PostBack && Page.Request.Form[ModelScript.LoadField] != null ? Page.Request.Form[ModelScript.ModelField] : null;
            // A page's element that names its model in its options, with no view control of the runtime (077 TaskPeriod's
            // MainEntryDiv: "{options:{ModelName:'TaskSelectClient',...}}"), names the first model of this control that
            // calls itself so (092 TaskSelectModelBase.ModelName, the name it looks its own provider up by).
            var elementNames = new HashSet<String>();
            ElementModelNames(this, elementNames);
            foreach (var model in _models)
            {
                String shownName;
                if (named.TryGetValue(model.GetType(), out shownName)) model.Name = shownName;
                else if (elementNames.Remove(OwnName(model) ?? "")) model.Name = OwnName(model);
                if (!String.IsNullOrEmpty(modelName) && modelType != null
                    && (modelType == model.GetType().FullName || modelType.StartsWith(model.GetType().FullName + ",")))
                {
                    model.Name = modelName;
                }
                model.IsPostBack = PostBack && model.Name != loading;
                if (!model.IsPostBack) GiveSettings(model);
                if (!model.IsPostBack) GiveOptions(model);
                if (model.Name == loading)
                {
                    ModelScript.Apply(model, null, null, Page.Request.Form[ModelScript.ProviderField]);
                    ModelScript.ApplyOthers(Domain, model, Page.Request.Form[ModelScript.ModelsField], true);
                }
            }
            Domain.Loading(true);
            // The model controls that Page_Load added (069 EnumDataManage's 075 VersionEntityTree, its EntityTree) load
            // after this one and name their models then: this control's models, which may ask for them by those
            // names, load once those have.
            var added = new List<ModelUserControl>(Nested(this)).FindAll(c => !before.Contains(c));
            if (added.Count == 0) LoadModels();
            foreach (var control in added)
                control._loaded += () => { added.Remove(control); if (added.Count == 0) LoadModels(); };
        }

        /// <summary>Raised when the control's models have loaded.</summary>
        private event Action _loaded;

        private void LoadModels()
        {
            try
            {
                foreach (var model in _models)
                {
                    if (!PostBack && _passive.Contains(model.Name)) continue;
                    model.OnLoad(Context);
                }
            }
            finally
            {
                Domain.Loading(false);
            }
            if (_loaded != null) _loaded();
        }

        /// <summary>The model controls in the control (not those inside another model control).</summary>
        private static IEnumerable<ModelUserControl> Nested(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is ModelUserControl) yield return (ModelUserControl)child;
                else foreach (var inner in Nested(child)) yield return inner;
            }
        }

        /// <summary>
        /// The values the page hands its models before their first load, as the page's script gives
        /// them (069 UserFormulaManage's AppName, TaskId, Key; SortSetting's InputValue, FormId...):
        /// the control's own properties or fields, set in its Page_Load, of the provider's names and types.
        /// </summary>
        private void GiveSettings(Common.Model model)
        {
            var provider = model.Provider;
            if (provider == null) return;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            var settings = new HashSet<String>();
            for (var type = GetType(); type != null && type != typeof(ModelUserControl); type = type.BaseType)
            {
                foreach (var setting in type.GetProperties(flags))
                {
                    if (setting.GetGetMethod(true) != null) Give(provider, setting.Name, setting.PropertyType, setting.GetValue(this, null));
                    settings.Add(setting.Name);
                }
                // or its fields (069 CompareDataVerSelect's TaskId, DataAreaCode, MasterKeys)
                foreach (var setting in type.GetFields(flags))
                {
                    Give(provider, setting.Name, setting.FieldType, setting.GetValue(this));
                    settings.Add(setting.Name);
                }
            }
            // A list the page keeps itself (a getter of its script, or a value the model only reads, as 095
            // QueryWorkspace's AllPanelsDefine; not a module's setting, as 069 UserFormulaManage's TableIds) is,
            // as the page's script sends it at start, an empty list.
            foreach (var property in provider.GetType().GetProperties())
            {
                if (property.PropertyType.IsArray && property.GetIndexParameters().Length == 0 && property.GetSetMethod() != null
                    && !settings.Contains(property.Name)
                    && property.GetValue(provider, null) == null && ModelScript.FromPage(model, property))
                    property.SetValue(provider, Array.CreateInstance(property.PropertyType.GetElementType(), 0), null);
            }
        }

        /// <summary>The view control's own options (090 WebControl's OPT_ names: ModelName, Domains, ...), which are no provider's values.</summary>
        private static readonly HashSet<String> OwnOptions = new HashSet<String>(
            typeof(CaltaFen.ROL.UI.Controls.View.WebControl).GetFields()
                .Where(field => field.IsLiteral && field.Name.StartsWith("OPT_")).Select(field => (String)field.GetValue(null)));

        /// <summary>
        /// The options a module's Page_Load gives the view control that shows a model beside the control's own (069
        /// FloatRegionSchemeSetting's TaskId and SchemeId; 073 CustomNumFilter's DataLinkId, CurRegionId; DataInuptImport's
        /// DataInputImport_TaskId, CurrentFormCode) are, as the page keeps and sends them, its provider's values before its
        /// first load: the option of the property's name, or the one the property's getter reads
        /// ("return this.options['DataInputImport_TaskId'];"), a text read as the property's type as the page reads it (a
        /// flag "true" or "1"; a text that is no number gives no number; a script array literal an array).
        /// </summary>
        private void GiveOptions(Common.Model model)
        {
            var provider = model.Provider;
            if (provider == null) return;
            foreach (var view in Views(this))
            {
                if (ShownName(view) != model.Name) continue;
                foreach (var property in provider.GetType().GetProperties())
                {
                    Object value;
                    var option = ModelScript.OptionOf(model, property) ?? property.Name;
                    if (property.GetSetMethod() == null || property.GetIndexParameters().Length > 0 || OwnOptions.Contains(option)
                        || !view.Options.TryGetValue(option, out value) || value == null) continue;
                    if (property.PropertyType == typeof(Boolean) && value is String)
                        value = System.Text.RegularExpressions.Regex.IsMatch((String)value, "^(true|1)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    try
                    {
                        var token = property.PropertyType.IsArray && value is String && ((String)value).TrimStart().StartsWith("[")
                            ? Newtonsoft.Json.Linq.JToken.Parse((String)value) : Newtonsoft.Json.Linq.JToken.FromObject(value);
                        property.SetValue(provider, token.ToObject(property.PropertyType), null);
                    }
                    catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is OverflowException
                        || ex is Newtonsoft.Json.JsonException)
                    {
                        // an option that is no value of the property's type (a text for a number) gives the property nothing
                    }
                }
            }
        }

        /// <summary>The model names that the options of the page's elements (the opt attribute a module writes) give.</summary>
        private static void ElementModelNames(Control parent, HashSet<String> names)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is ModelUserControl) continue;
                var element = child as System.Web.UI.HtmlControls.HtmlControl;
                var name = element == null ? null : OptModelName(element.Attributes["opt"]);
                if (name != null) names.Add(name);
                ElementModelNames(child, names);
            }
        }

        /// <summary>The model name that a page element's client options (its opt attribute: "{options:{ModelName:'X',...}}") give; null for none.</summary>
        private static String OptModelName(String opt)
        {
            var name = System.Text.RegularExpressions.Regex.Match(opt ?? "", @"ModelName\s*:\s*'([^']+)'");
            return name.Success ? name.Groups[1].Value : null;
        }

        /// <summary>The name a model calls itself by (its ModelName, as 092 TaskSelectModelBase's); null when it has none.</summary>
        private static String OwnName(Common.Model model)
        {
            var property = model.GetType().GetProperty("ModelName", System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return property != null && property.PropertyType == typeof(String) ? (String)property.GetValue(model, null) : null;
        }

        /// <summary>域的状态数据随会话中域号为 id 的域保存：同一会话中以这个域号打开的窗口看到它。</summary>
        private void KeepState(ModelDomain domain, String id)
        {
            id = DomainIdOf(id);
            if (Context == null || Context.Session == null || id == null || id == domain.Id) return;
            domain.UseState(SessionDomain(id, false).UserState);
        }

        /// <summary>控件自己的字符串属性 name（模块在 Page_Load 中设定的 ModelName、ModelType），没有时为 null。</summary>
        private String Setting(String name)
        {
            // the module's own (a string "Domain" field or property hides this control's Domain)
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            for (var type = GetType(); type != null && type != typeof(ModelUserControl); type = type.BaseType)
            {
                var property = type.GetProperty(name, flags);
                if (property != null && property.PropertyType == typeof(String) && property.GetGetMethod(true) != null)
                    return (String)property.GetValue(this, null);
                var field = type.GetField(name, flags);
                if (field != null && field.FieldType == typeof(String)) return (String)field.GetValue(this);
            }
            return null;
        }

        /// <summary>在页面中引用一个脚本文件，同一 key 只引用一次。</summary>
        /// <param name="key">脚本的键</param>
        /// <param name="url">脚本的地址</param>
        protected void RegisterScriptInclude(String key, String url)
        {
            Page.ClientScript.RegisterClientScriptInclude(GetType(), key, url);
        }
    }
}
