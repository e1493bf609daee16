using System.Windows.Forms;

namespace CaltaFen.ROL.UI.Window.Core
{
    /// <summary>
    /// Result codes for model lookup; None is 0.
    /// </summary>
    public enum ModelStateCode : int
    {
        None = 0,
        NotFound = 1,
        NotFoundProvider = 2,
        NotFoundProviderSource = 3,
        Info = 4,
        Undefined = 5,
        // set by designers on models that load on first use
        Lazy = 6,
        // set by designers; the engine sets the state when it runs the model
        Normal = 7,
        Idle = 8,
        Common = 9,
        // further states that designers set; the engine overwrites them like the ones above
        Vanish = 10,
        Edit = 11,
        Unchanged = 12,
        Hidden = 13,
        Create = 14,
        Loaded = 15,
        Finish = 16,
        Show = 17,
        Default = None,
        /// <summary>
        /// Alive: the value DataUploadToolBar.InitializeComponent uses.
        /// </summary>
        Alive = 18,
        /// <summary>
        /// NonLazy: loads with its form, not on first use (ReportSelector's designer).
        /// </summary>
        NonLazy = 19,
        /// <summary>
        /// 新状态 (new): the value MeasureConversion's designer sets.
        /// </summary>
        新状态 = 20,
        /// <summary>
        /// Browse: the value CheckRejectForms' designer sets.
        /// </summary>
        Browse = 21,
        /// <summary>
        /// Ready: the value ModelButtonConfig's designer sets.
        /// </summary>
        Ready = 22,
        /// <summary>
        /// Unknown: the value CommentFrom's designer sets.
        /// </summary>
        Unknown = 23,
        /// <summary>
        /// Uninitialized: the value TaltalixTempletSelect's designer sets; Uninited names the same state.
        /// </summary>
        Uninitialized = 24,
        Uninited = Uninitialized,
        /// <summary>
        /// none: the value CheckErrorViewCtrl's designer sets; the same state as None.
        /// </summary>
        none = None,
        Empty = None,
        /// <summary>
        /// 未加载模型 (model not loaded): the value PenetrateGrid's designer sets; the same state as Uninited.
        /// </summary>
        未加载模型 = Uninited,
        /// <summary>
        /// UnInit: the value EntityGroupFrm's designer sets; the same state as Uninitialized.
        /// </summary>
        UnInit = Uninitialized,
        /// <summary>
        /// OnlyBinding: the value ConfigureDlg's designer sets (the model only carries bindings).
        /// </summary>
        OnlyBinding = 25,
        /// <summary>
        /// LOAD: the value DWVersionEditor's designer sets; the same state as Loaded.
        /// </summary>
        LOAD = Loaded,
        /// <summary>
        /// ModelUnInited: the value FormulaSchemeControl's designer sets; the same state as Uninited.
        /// </summary>
        ModelUnInited = Uninited,
        /// <summary>
        /// FormLoading: the value EnumDataManageForm's designer sets (the model runs as its form loads).
        /// </summary>
        FormLoading = 26, // value chosen here: next free value
        /// <summary>
        /// Valid: the value CardInputForm's designer sets.
        /// </summary>
        Valid = 27, // value chosen here: next free value
        /// <summary>
        /// Required: the value NodeGatherCtrl's designer sets (its models must be present).
        /// </summary>
        Required = 28, // value chosen here: next free value
        /// <summary>
        /// Init: the value UploadPluginRejectComment's designer sets.
        /// </summary>
        Init = 29, // value chosen here: next free value
    }
    /// <summary>
    /// UIWindow窗体中的IProvider实现基础
    /// </summary>
    public interface IProvider
    {
        void Getting(ModelDefine modelDefine, CaltaFen.ROL.UI.Core.Defines.ProviderDefine providerDefine);
        object this[string key]
        {
            get;
            set;
        }
        void Setted(ModelDefine modelDefine, CaltaFen.ROL.UI.Core.Defines.ProviderDefine providerDefine);
    }

    /// <summary>
    /// 窗体接口定义
    /// </summary>
    public interface IWindow : System.IDisposable
    {
        
        #region

        /// <summary>
        /// 发生相关的域名
        /// </summary>
        string DomainName { get; }

        /// <summary>
        /// 父窗体
        /// </summary>
        IWindow ParentWindow { get; }

        /// <summary>
        /// 窗体显示模式
        /// </summary>
        Registory.EnumWindowStyle WindowStyle { get; set; }

        /// <summary>
        /// 名称，根据他进行显示
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 显示的文本
        /// </summary>
        string Text { get; }
        #endregion

        #region ModelDefine

        /// <summary>
        /// 模型定义列表只读列表
        /// </summary>
        System.Collections.Generic.List<ModelDefine> Models { get; }

        #endregion ModelDefine

        #region 子窗体集合

        /// <summary>
        /// 子窗体只读列表
        /// </summary>
        System.Collections.Generic.List<IWindow> WindowChilds { get; }

        #endregion 子窗体集合

        #region Action

        /// <summary>
        /// 执行表达式
        /// </summary>
        /// <param name="expressions"></param>
        void Action(string expressions);

        /// <summary>
        /// Runs the expression through the engine's asynchronous request path.
        /// </summary>
        void AsyncAction(string expressions);

        #endregion Action

        #region OpenForm

        /// <summary>
        /// 在父窗体中以MDI的视图进行打开
        /// </summary>
        /// <param name="window"></param>
        /// <param name="parentControl"></param>
        /// <param name="caption"></param>
        void OpenMdiForm(IWindow window, Control parentControl, string caption);

        /// <summary>
        /// 在父窗体中以MODEL的视图进行打开
        /// </summary>
        /// <param name="window"></param>
        /// <param name="caption"></param>
        /// <param name="borderStyle"></param>
        DialogResult OpenModalForm(IWindow window, string caption, FormBorderStyle borderStyle);

        #endregion OpenForm

        /// <summary>
        /// 调用窗体初始化方法
        /// </summary>
        /// <param name="args"></param>
        void Init(object[] args);

        /// <summary>
        /// 标记
        /// </summary>
        object SelfTag
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 增加登录控件事件委托
    /// </summary>
    /// <param name="childControl">以配置文件时默认的控件名称进行创建的子控件</param>
    public delegate UIControl AddLoginControl(ref UIControl childControl);
    /// <summary>
    /// Returns whether the connection to the server was made again.
    /// </summary>
    public delegate bool ReConnectionServer();

    /// <summary>
    /// 增加代办控件事件委托
    /// </summary>
    /// <param name="todoContorl">代办任务的详细信息</param>
    public delegate UIControl AddTodoControl(ref UIControl todoContorl);
}
