using System;
using System.Collections.Generic;
using System.Web.UI;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 承载模型的页面用户控件；它使用的模型以 [UsingModels] 声明在控件类上。
    /// 控件初始化时在域中创建这些模型（域中已有同名模型时沿用），调用它们的 OnInit；
    /// 加载时（在控件的 Page_Load 之后）调用它们的 OnLoad。
    /// </summary>
    public class ModelUserControl : UserControl
    {
        private const String DomainKey = "CaltaFen.ROL.UI.Model.ModelDomain";
        private readonly List<Common.Model> _models = new List<Common.Model>();
        private ModelDomain _domain;

        /// <summary>
        /// 控件的模型所在的域：未指定时，同一请求中的模型控件共用一个域。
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
                        _domain = new ModelDomain(ID ?? GetType().Name);
                        if (context != null) context.Items[DomainKey] = _domain;
                    }
                }
                return _domain;
            }
            set { _domain = value; }
        }

        /// <summary>控件以 [UsingModels] 声明的模型，按声明顺序。</summary>
        public IList<Common.Model> Models
        {
            get { return _models.AsReadOnly(); }
        }

        /// <summary>页面是否回发；控件不在页面中时为 false。</summary>
        private Boolean PostBack
        {
            get { return Page != null && Page.IsPostBack; }
        }

        /// <summary>创建控件声明的模型并调用它们的 OnInit。</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            var domain = Domain;
            var shown = new Dictionary<Type, String>();
            ShownModels(this, shown);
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
                    if (model == null || !modelType.IsInstanceOfType(model))
                    {
                        model = domain.CreateModel(modelType, name);
                    }
                    if (_models.Contains(model)) continue;
                    _models.Add(model);
                    model.HttpContext = Context;
                    model.IsPostBack = PostBack;
                    model.OnInit(Context);
                }
            }
        }

        /// <summary>
        /// 控件中显示模型的视图控件（不含其中另一个模型控件里的）：模型类型 → 它给模型的实例名
        /// （ModelName，没有时为控件的 ID），如 069 SortSetting 的 SortSettingFrm，代码以此名在域中取模型。
        /// </summary>
        private static void ShownModels(Control parent, Dictionary<Type, String> shown)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is ModelUserControl) continue;
                var view = child as CaltaFen.ROL.UI.Controls.View.WebControl;
                var type = view == null || String.IsNullOrEmpty(view.ModelType) ? null : Type.GetType(view.ModelType, false);
                if (type != null && !shown.ContainsKey(type))
                {
                    shown[type] = String.IsNullOrEmpty(view.ModelName) ? view.ID : view.ModelName;
                }
                ShownModels(child, shown);
            }
        }

        /// <summary>控件加载（Page_Load）后调用模型的 OnLoad。</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (var model in _models)
            {
                model.IsPostBack = PostBack;
                model.OnLoad(Context);
            }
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
