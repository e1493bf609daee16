using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 公式服务（webservice/FormulaService.asmx）的客户端代理：公式变量定义的增删改查。
    /// Callers point Url at their server: &lt;server&gt;/webservice/FormulaService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "FormulaServiceSoap", Namespace = FormulaService.ServiceNamespace)]
    public class FormulaService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        public FormulaService()
        {
            Url = "http://localhost/webservice/FormulaService.asmx";
        }

        /// <summary>
        /// 新建一个公式变量定义（未保存）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFormulaVarDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaVarDefine CreateFormulaVarDefine()
        {
            object[] results = Invoke("CreateFormulaVarDefine", new object[0]);
            return (FormulaVarDefine)results[0];
        }

        /// <summary>
        /// 删除某任务的全部公式变量，ErrMessage 带回删除条数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaVarsByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaVarsByTaskId(int taskId)
        {
            object[] results = Invoke("DeleteFormulaVarsByTaskId", new object[] { taskId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按ID删除公式变量，ErrMessage 带回删除条数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaVarByVarId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaVarByVarId(int varId)
        {
            object[] results = Invoke("DeleteFormulaVarByVarId", new object[] { varId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按变量代码和任务删除公式变量，ErrMessage 带回删除条数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaVarByCodeNTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaVarByCodeNTaskId(string varCode, int taskId)
        {
            object[] results = Invoke("DeleteFormulaVarByCodeNTaskId", new object[] { varCode, taskId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除公式变量，ErrMessage 带回删除条数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaVarDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaVarDefine(FormulaVarDefine formulaVar)
        {
            object[] results = Invoke("DeleteFormulaVarDefine", new object[] { formulaVar });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 批量删除公式变量，ErrMessage 带回删除条数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaVarDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaVarDefines(FormulaVarDefine[] formulaVars)
        {
            object[] results = Invoke("DeleteFormulaVarDefines", new object[] { formulaVars });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 取全部公式变量
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormulaVars", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaVarDefine[] GetAllFormulaVars()
        {
            object[] results = Invoke("GetAllFormulaVars", new object[0]);
            return (FormulaVarDefine[])results[0];
        }

        /// <summary>
        /// 按变量代码和任务取公式变量
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFormulaVarByVarCodeNTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaVarDefine GetFormulaVarByVarCodeNTaskId(string varCode, int taskId)
        {
            object[] results = Invoke("GetFormulaVarByVarCodeNTaskId", new object[] { varCode, taskId });
            return (FormulaVarDefine)results[0];
        }

        /// <summary>
        /// 按变量代码取各任务的公式变量
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormulaVarsByVarCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaVarDefine[] GetAllFormulaVarsByVarCode(string varCode)
        {
            object[] results = Invoke("GetAllFormulaVarsByVarCode", new object[] { varCode });
            return (FormulaVarDefine[])results[0];
        }

        /// <summary>
        /// 取某任务的全部公式变量
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormulaVarsByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaVarDefine[] GetAllFormulaVarsByTaskId(int taskId)
        {
            object[] results = Invoke("GetAllFormulaVarsByTaskId", new object[] { taskId });
            return (FormulaVarDefine[])results[0];
        }

        /// <summary>
        /// 保存新的公式变量
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFormulaVarDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFormulaVarDefine(FormulaVarDefine formulaVar)
        {
            object[] results = Invoke("InsertFormulaVarDefine", new object[] { formulaVar });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 批量保存新的公式变量，ErrMessage 带回保存条数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFormulaVarDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFormulaVarDefines(FormulaVarDefine[] formulaVars)
        {
            object[] results = Invoke("InsertFormulaVarDefines", new object[] { formulaVars });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 以给定的公式变量替换某任务的公式变量
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SaveFormulaVarDefinesInTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SaveFormulaVarDefinesInTask(int taskId, FormulaVarDefine[] formulaVars)
        {
            object[] results = Invoke("SaveFormulaVarDefinesInTask", new object[] { taskId, formulaVars });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按ID取公式变量
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFormulaVarByVarId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaVarDefine GetFormulaVarByVarId(int varId)
        {
            object[] results = Invoke("GetFormulaVarByVarId", new object[] { varId });
            return (FormulaVarDefine)results[0];
        }
    }
}
