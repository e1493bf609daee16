using com.miletra.expression.common;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.CWExtraction.ETL
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>
    /// ETL取数的客户端模型：把任务、数据区域和实体主键交给服务端的 Etl 取数模型
    /// （EtlProcess.EtlProcessModel.EtlMain：按 ETL 参数配置取数并执行系统选项中的 ETL 计划任务），
    /// 结果提示回到 Msg。
    /// </summary>
    public class ETLModel : UIControl
    {
        /// <summary>
        /// 取数模型的数据项（EtlProcess.IEtlProcessProvider 中本窗口收发的各项）：引擎按本类的属性名收发模型的各项
        /// </summary>
        public class Provider
        {
            public string DefaultTaskId { get; set; }
            public string DataAreaCode { get; set; }
            public string EntityKeys { get; set; }
            public string ExcuteMsg { get; set; }
        }

        // value chosen here: the model name/type of the server model EtlProcessModel, after the ModelN/ModelT naming of the client windows.
        // EtlProcessModel is a web WebForm (UI.Model), not a UI.Core.Model, so the client engine finds no class for this type.
        private const string ModelName = "ModelNEtlProcess";
        private const string ModelType = "ModelTEtlProcess";

        private readonly ProviderSource _providerSource = new ProviderSource();

        private ETLModel()
        {
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "DefaultTaskIdMember", Name = "DefaultTaskId" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "DataAreaCode", Name = "DataAreaCode" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "EntityKeysMember", Name = "EntityKeys" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "Msg", Name = "ExcuteMsg" });
            ModelDefine modelDefine = new ModelDefine();
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = ModelType;
            modelDefine.Name = ModelName;
            modelDefine.Provider = _providerSource;
            modelDefine.ProviderType = typeof(Provider).FullName;
            modelDefine.References = null;
            modelDefine.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Show;
            Models.Add(modelDefine);
        }

        /// <summary>
        /// 新的取数模型
        /// </summary>
        public static ETLModel CreateInstance
        {
            get { return new ETLModel(); }
        }

        /// <summary>任务Id</summary>
        public int DefaultTaskId { get; set; }

        /// <summary>数据区域编码</summary>
        public string DataAreaCode { get; set; }

        /// <summary>实体主键</summary>
        public NameValueSet MasterKeys { get; set; }

        /// <summary>取数结果提示</summary>
        public string Msg { get; set; }

        /// <summary>服务端按文本读取任务Id</summary>
        public string DefaultTaskIdMember
        {
            get { return DefaultTaskId.ToString(); }
        }

        /// <summary>服务端按 名称="值" 文本读取实体主键</summary>
        public string EntityKeysMember
        {
            get { return MasterKeys == null ? "" : MasterKeys.ToString(); }
        }

        /// <summary>
        /// 执行 ETL 取数
        /// </summary>
        public void ProcessETL()
        {
            Action(ModelName + ".EtlMain");
        }
    }
}
