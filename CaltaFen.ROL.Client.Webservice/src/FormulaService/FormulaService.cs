/*
 * Client proxy that turns ordinary method calls into SOAP document/literal requests for formula
 * variables, formula schemes, formulas within schemes and forms, and per-task formula scripts.
 * Every method follows the same path: it packs its arguments, in declared order, into an object
 * array, hands that array and the operation name to the inherited Invoke, and casts the first
 * element of the returned array to its result type. Each operation's SOAPAction header and wrapper
 * element namespace are built from ServiceNamespace. The endpoint comes from Url, which the
 * constructor presets and which must be replaced before the first call. Failures arrive two ways:
 * transport errors and SOAP faults are thrown from Invoke, while many operations report a
 * service-side failure through the HasErr and ErrMessage of a returned ReturnObject.
 */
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

        /// <summary>
        /// Only the endpoint is preset here, so credentials, timeout and proxy settings keep the
        /// SoapHttpClientProtocol defaults and must be set on each instance if a deployment needs
        /// them.
        /// </summary>
        public FormulaService()
        {
            // Invoke reads Url on every call, so any later assignment takes effect for the next
            // request, and an instance left unchanged sends everything to a server on the local
            // machine.
            Url = "http://localhost/webservice/FormulaService.asmx";
        }

        /// <summary>
        /// 新建一个公式变量定义（未保存）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFormulaVarDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaVarDefine CreateFormulaVarDefine()
        {
            // Invoke finds this method's SoapDocumentMethod settings by the name string, so the
            // string must match the C# method name exactly. The empty array is passed because the
            // operation takes no arguments.
            object[] results = Invoke("CreateFormulaVarDefine", new object[0]);
            // In wrapped style the response body holds one return element, which becomes
            // results[0]. The object is a client-side copy, so edits to it stay local until it is
            // sent in a later call such as InsertFormulaVarDefine.
            return (FormulaVarDefine)results[0];
        }

        /// <summary>
        /// 删除某任务的全部公式变量，ErrMessage 带回删除条数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaVarsByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaVarsByTaskId(int taskId)
        {
            // The id is sent exactly as given, since the proxy does no range check, so the server
            // alone decides how an unknown id is handled.
            object[] results = Invoke("DeleteFormulaVarsByTaskId", new object[] { taskId });
            // Check HasErr before treating ErrMessage as a count, because the same field carries
            // the error text when the call fails. On success the count arrives as text, for
            // example "4" for four deleted rows, and must be parsed.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按ID删除公式变量，ErrMessage 带回删除条数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaVarByVarId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaVarByVarId(int varId)
        {
            // Same request and response shape as the task-wide delete, but limited to one variable
            // id. The ReturnObject is read the same way.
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
            // The array must follow the parameter list, code first and task id second, because
            // Invoke maps its elements to parameters by position. Swapping them would put a string
            // where an int is declared, and the request could not be serialized.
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
            // The whole variable object is serialized into the request, not only its key, so every
            // field it carries at call time is sent.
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
            // The array travels as a single parameter in one request. An empty array still costs a
            // full round trip.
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
            // No filter is sent, so every variable comes back in one response, and the message
            // grows with the size of the variable table.
            object[] results = Invoke("GetAllFormulaVars", new object[0]);
            // A new array is deserialized on every call, so two fetches never share instances, and
            // reference equality between their elements does not hold.
            return (FormulaVarDefine[])results[0];
        }

        /// <summary>
        /// 按变量代码和任务取公式变量
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFormulaVarByVarCodeNTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaVarDefine GetFormulaVarByVarCodeNTaskId(string varCode, int taskId)
        {
            // The code and task id are sent in signature order. If the response carries no
            // variable element, results[0] is null and the method returns null.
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
            // Only the code is sent, so matching variables from every task come back together, and
            // a caller wanting one task must filter the array or use
            // GetFormulaVarByVarCodeNTaskId.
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
            // Task-scoped counterpart of GetAllFormulaVars, which returns the variables of a
            // single task.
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
            // The argument is only serialized into the request and never read back, so any key the
            // server assigns is not written into formulaVar; the caller must re-fetch it to see
            // the stored values.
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
            // Batch counterpart of the single insert. The count in ErrMessage can be compared with
            // formulaVars.Length; for example, 5 sent and "3" returned means two were not saved.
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
            // The task id goes first and the array second. The replacement is sent as one request
            // rather than a client-driven DeleteFormulaVarsByTaskId followed by
            // InsertFormulaVarDefines.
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
            // Id-based counterpart of GetFormulaVarByVarCodeNTaskId. An absent result element
            // comes back as null rather than as an exception.
            object[] results = Invoke("GetFormulaVarByVarId", new object[] { varId });
            return (FormulaVarDefine)results[0];
        }

        /// <summary>
        /// 新建一个公式方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFormulaSchemeDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaSchemeDefine CreateFormulaSchemeDefine()
        {
            // As with the variable factory, no arguments are sent, and the scheme returned exists
            // only on the client until it is passed to InsertFormulaSchemeDefine.
            object[] results = Invoke("CreateFormulaSchemeDefine", new object[0]);
            return (FormulaSchemeDefine)results[0];
        }

        /// <summary>
        /// 保存新的公式方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFormulaSchemeDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine)
        {
            // The scheme is serialized whole, and the argument is not updated from the response,
            // so a server-assigned id must be fetched separately.
            object[] results = Invoke("InsertFormulaSchemeDefine", new object[] { formulaSchemeDefine });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新公式方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFormulaSchemeDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine)
        {
            // Update sends the full object, so any field the caller left at its default value is
            // sent as that default along with the fields that changed.
            object[] results = Invoke("UpdateFormulaSchemeDefine", new object[] { formulaSchemeDefine });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除公式方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaSchemeDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaSchemeDefine(int formulaSchemeID)
        {
            // Only the scheme id is sent. Its formulas have their own removal call,
            // DeleteFormulaDefinesByScheme, on this proxy.
            object[] results = Invoke("DeleteFormulaSchemeDefine", new object[] { formulaSchemeID });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 交换两个公式方案的顺序
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ExchangeFormulaSchemeOrder", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ExchangeFormulaSchemeOrder(int orinFormulaSchemeID, int targetFormulaSchemeID)
        {
            // The result array is discarded because the operation returns nothing, so the only
            // failure signal is an exception from Invoke, such as a SoapException for a server
            // fault. The two ids are sent in the order given.
            Invoke("ExchangeFormulaSchemeOrder", new object[] { orinFormulaSchemeID, targetFormulaSchemeID });
        }

        /// <summary>
        /// 按标识取公式方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormulaSchemeDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaSchemeDefine QueryFormulaSchemeDefineById(int formulaSchemeID)
        {
            // Returns the scheme as deserialized from the response, or null when the response has
            // no scheme element.
            object[] results = Invoke("QueryFormulaSchemeDefineById", new object[] { formulaSchemeID });
            return (FormulaSchemeDefine)results[0];
        }

        /// <summary>
        /// 取任务的全部公式方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormulaSchemeDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaSchemeDefine[] GetAllFormulaSchemeDefines(int taskID)
        {
            // The task id selects the schemes. The array keeps the order the server sends, because
            // the proxy does no sorting.
            object[] results = Invoke("GetAllFormulaSchemeDefines", new object[] { taskID });
            return (FormulaSchemeDefine[])results[0];
        }

        /// <summary>
        /// 新建一个公式定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFormulaDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaDefine CreateFormulaDefine()
        {
            // Formula counterpart of CreateFormulaSchemeDefine: no arguments are sent, and the
            // returned definition is a local object.
            object[] results = Invoke("CreateFormulaDefine", new object[0]);
            return (FormulaDefine)results[0];
        }

        /// <summary>
        /// 新建一组公式定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFormulaDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaDefine[] CreateFormulaDefines(int count)
        {
            // The count is sent without any check. For example, 3 asks the server for three new
            // definitions in one round trip instead of three CreateFormulaDefine calls.
            object[] results = Invoke("CreateFormulaDefines", new object[] { count });
            return (FormulaDefine[])results[0];
        }

        /// <summary>
        /// 保存新的公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFormulaDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFormulaDefine(FormulaDefine formulaDefine)
        {
            // The definition is serialized whole, and the local object is not refreshed from the
            // response.
            object[] results = Invoke("InsertFormulaDefine", new object[] { formulaDefine });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存一组新的公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFormulaDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFormulaDefines(FormulaDefine[] formulaDefines)
        {
            // The whole array goes in one request, so the batch succeeds or fails as one call from
            // the client's side, reported by a single ReturnObject.
            object[] results = Invoke("InsertFormulaDefines", new object[] { formulaDefines });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFormulaDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFormulaDefine(FormulaDefine formulaDefine)
        {
            // The full object is sent, as with UpdateFormulaSchemeDefine, so the caller should
            // start from a fetched copy to avoid sending defaults for fields it did not mean to
            // change.
            object[] results = Invoke("UpdateFormulaDefine", new object[] { formulaDefine });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新一组公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFormulaDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFormulaDefines(FormulaDefine[] formulaDefines)
        {
            // All definitions travel in one request and share one ReturnObject, so a failure is
            // not tied to a particular element by this proxy.
            object[] results = Invoke("UpdateFormulaDefines", new object[] { formulaDefines });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaDefine(int formulaID)
        {
            // Takes only the formula id, unlike DeleteFormulaVarDefine, which sends the whole
            // object.
            object[] results = Invoke("DeleteFormulaDefine", new object[] { formulaID });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除一组公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaDefines(int[] formulaIds)
        {
            // All ids go in one int array in a single request, and the combined outcome comes back
            // as one ReturnObject.
            object[] results = Invoke("DeleteFormulaDefines", new object[] { formulaIds });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 交换两个公式的顺序
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ExchangeFormulaOrder", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ExchangeFormulaOrder(int orinFormulaID, int targetFormulaID)
        {
            // Void operation, like ExchangeFormulaSchemeOrder: the response carries no value, so
            // success is only the absence of an exception. The two ids are sent in argument order.
            Invoke("ExchangeFormulaOrder", new object[] { orinFormulaID, targetFormulaID });
        }

        /// <summary>
        /// 按标识取公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormulaDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaDefine QueryFormulaDefineById(int formulaID)
        {
            // Single lookup by key; an absent result element becomes null.
            object[] results = Invoke("QueryFormulaDefineById", new object[] { formulaID });
            return (FormulaDefine)results[0];
        }

        /// <summary>
        /// 按编码取方案中的公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormulaInSchemeByCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaDefine QueryFormulaInSchemeByCode(string formulaDefineCode, int schemeID)
        {
            // The code is sent first and the scheme id second. Because a scheme is given, the
            // result is a single formula or null, not an array.
            object[] results = Invoke("QueryFormulaInSchemeByCode", new object[] { formulaDefineCode, schemeID });
            return (FormulaDefine)results[0];
        }

        /// <summary>
        /// 按编码取公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormulaDefineByCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaDefine[] QueryFormulaDefineByCode(string formulaDefineCode)
        {
            // Without a scheme id the result is an array, while QueryFormulaInSchemeByCode, which
            // takes a scheme id, returns one formula.
            object[] results = Invoke("QueryFormulaDefineByCode", new object[] { formulaDefineCode });
            return (FormulaDefine[])results[0];
        }

        /// <summary>
        /// 取方案的全部公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormulasInScheme", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaDefine[] GetAllFormulasInScheme(int formulaSchemeID)
        {
            // The scheme id is the only argument, and every formula in that scheme comes back in
            // one array.
            object[] results = Invoke("GetAllFormulasInScheme", new object[] { formulaSchemeID });
            return (FormulaDefine[])results[0];
        }

        /// <summary>
        /// 取方案中表单的全部公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormulasInForm", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaDefine[] GetAllFormulasInForm(int formulaSchemeID, int formID)
        {
            // The scheme id comes first and the form id second, matching the signature, so the
            // result is narrowed to one form within one scheme.
            object[] results = Invoke("GetAllFormulasInForm", new object[] { formulaSchemeID, formID });
            return (FormulaDefine[])results[0];
        }

        /// <summary>
        /// 按一组编码取方案中的公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "FindFormulaDefinesInScheme", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaDefine[] FindFormulaDefinesInScheme(string[] formulaDefineCodes, int schemeID)
        {
            // The code array and the scheme id are sent together, so several lookups cost one
            // round trip instead of one QueryFormulaInSchemeByCode call per code.
            object[] results = Invoke("FindFormulaDefinesInScheme", new object[] { formulaDefineCodes, schemeID });
            return (FormulaDefine[])results[0];
        }

        /// <summary>
        /// 取方案中一组表单的全部公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormulasInForms", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaDefine[] GetAllFormulasInForms(ParamObject paramObject, int formulaSchemeID, int[] formIDs)
        {
            // The ParamObject is passed through first, before the scheme id and form ids, and the
            // proxy never reads its contents. This is the multi-form version of
            // GetAllFormulasInForm.
            object[] results = Invoke("GetAllFormulasInForms", new object[] { paramObject, formulaSchemeID, formIDs });
            return (FormulaDefine[])results[0];
        }

        /// <summary>
        /// 删除表单的全部公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaDefinesByForm", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaDefinesByForm(ParamObject paramObject, int formId)
        {
            // The ParamObject again leads the argument list and is forwarded unchanged. The form
            // id alone scopes the delete, with no scheme given.
            object[] results = Invoke("DeleteFormulaDefinesByForm", new object[] { paramObject, formId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除方案中表单的全部公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaDefinesByFormInScheme", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaDefinesByFormInScheme(ParamObject paramObject, int formulaSchemeID, int formId)
        {
            // Narrower than DeleteFormulaDefinesByForm: the scheme id is sent between the
            // ParamObject and the form id, in that order.
            object[] results = Invoke("DeleteFormulaDefinesByFormInScheme", new object[] { paramObject, formulaSchemeID, formId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除方案的全部公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaDefinesByScheme", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaDefinesByScheme(ParamObject paramObject, int formulaSchemeID)
        {
            // The ParamObject and scheme id are sent in order, and the outcome is reported in the
            // returned ReturnObject rather than by an exception.
            object[] results = Invoke("DeleteFormulaDefinesByScheme", new object[] { paramObject, formulaSchemeID });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除任务的全部公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaDefinesByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormulaDefinesByTask(ParamObject paramObject, int taskId)
        {
            // The widest of the formula deletes, scoped by task id; the ParamObject leads as in
            // the other scoped deletes.
            object[] results = Invoke("DeleteFormulaDefinesByTask", new object[] { paramObject, taskId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 把方案中一组表单的公式同步到运行期
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynFormulaDefinesByFormInScheme", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SynFormulaDefinesByFormInScheme(int formulaSchemeID, int[] formIds)
        {
            // The scheme id and form id array are sent together, so only the listed forms of that
            // scheme are synchronized in one call.
            object[] results = Invoke("SynFormulaDefinesByFormInScheme", new object[] { formulaSchemeID, formIds });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 把方案的公式同步到运行期
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynFormulaDefinesByScheme", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SynFormulaDefinesByScheme(int formulaSchemeID)
        {
            // Scheme-wide counterpart of SynFormulaDefinesByFormInScheme, which takes no form
            // list.
            object[] results = Invoke("SynFormulaDefinesByScheme", new object[] { formulaSchemeID });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 把任务的公式同步到运行期
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynFormulaDefinesByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SynFormulaDefinesByTask(int taskId)
        {
            // Task-wide counterpart, keyed by task id alone. The outcome is read from the returned
            // ReturnObject.
            object[] results = Invoke("SynFormulaDefinesByTask", new object[] { taskId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 取任务的公式脚本
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFormulaScriptDefineByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaScriptDefine GetFormulaScriptDefineByTaskId(int taskId)
        {
            // One script per task is fetched by task id. An absent result element comes back as
            // null.
            object[] results = Invoke("GetFormulaScriptDefineByTaskId", new object[] { taskId });
            return (FormulaScriptDefine)results[0];
        }

        /// <summary>
        /// 取全部公式脚本
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormulaScriptDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaScriptDefine[] GetAllFormulaScriptDefines()
        {
            // No filter is sent, so the scripts of every task return in one array.
            object[] results = Invoke("GetAllFormulaScriptDefines", new object[0]);
            return (FormulaScriptDefine[])results[0];
        }

        /// <summary>
        /// 保存新的公式脚本
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFormulaScriptDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool InsertFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            // The bool is unboxed from results[0]. Unlike the ReturnObject calls, there is no
            // error text, so false is the only service-side failure signal besides an exception.
            object[] results = Invoke("InsertFormulaScriptDefine", new object[] { formulaScriptDefine });
            return (bool)results[0];
        }

        /// <summary>
        /// 删除任务的公式脚本
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormulaScriptDefineByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool DeleteFormulaScriptDefineByTaskId(int taskId)
        {
            // Keyed by task id, with the same bool-only result as InsertFormulaScriptDefine.
            object[] results = Invoke("DeleteFormulaScriptDefineByTaskId", new object[] { taskId });
            return (bool)results[0];
        }

        /// <summary>
        /// 更新公式脚本
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFormulaScriptDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            // The full script object is sent, and the result is again a bare bool.
            object[] results = Invoke("UpdateFormulaScriptDefine", new object[] { formulaScriptDefine });
            return (bool)results[0];
        }

        /// <summary>
        /// 编译检查任务的公式脚本，返回编译错误
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CheckScript", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public CompilerError[] CheckScript(int taskId, string script)
        {
            // The task id and script text are both sent, and the script goes as written, so a long
            // script means a large request. The caller must handle both an empty array and null
            // when the response has no error list.
            object[] results = Invoke("CheckScript", new object[] { taskId, script });
            return (CompilerError[])results[0];
        }

        /// <summary>
        /// 把公式脚本同步到运行期
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynchronousScript", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SynchronousScript(FormulaScriptDefine formulaScriptDefine)
        {
            // Unlike the other script calls, this one returns a ReturnObject rather than a bool,
            // and it takes the script object instead of an id, as the formula sync calls do.
            object[] results = Invoke("SynchronousScript", new object[] { formulaScriptDefine });
            return (ReturnObject)results[0];
        }
    }
}
