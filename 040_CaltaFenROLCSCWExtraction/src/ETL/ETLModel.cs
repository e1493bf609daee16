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
        // value chosen here: the model name/type of the server model EtlProcessModel, after the ModelN/ModelT naming of the client windows.
        private const string ModelName = "ModelNEtlProcess";
        private const string ModelType = "ModelTEtlProcess";

        private readonly ProviderSource _providerSource = new ProviderSource();

        private ETLModel()
        {
            Bind("DefaultTaskIdMember", "DefaultTaskId");
            Bind("DataAreaCode", "DataAreaCode");
            Bind("EntityKeysMember", "EntityKeys");
            Bind("Msg", "ExcuteMsg");
            ModelDefine modelDefine = new ModelDefine();
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = ModelType;
            modelDefine.Name = ModelName;
            modelDefine.Provider = _providerSource;
            modelDefine.ProviderType = "CaltaFen.ROL.CS.CWExtraction.ETL.ETLModel.Provider";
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

        private void Bind(string member, string name)
        {
            PropertyBinding binding = new PropertyBinding();
            binding.Control = this;
            binding.Member = member;
            binding.Name = name;
            _providerSource.Bindings.Add(binding);
        }
    }
}
