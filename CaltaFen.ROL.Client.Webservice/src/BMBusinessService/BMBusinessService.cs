/*
 * A synchronous SOAP client for the business modeling service. Every method packs its arguments
 * into an object array, calls the inherited Invoke with its own method name, and casts the first
 * result to its return type. The attributes give each call a SOAPAction of ServiceNamespace plus
 * the method name, with literal, wrapped encoding; ServiceNamespace is a const because attribute
 * arguments must be compile-time constants. Each call blocks until the response arrives or Timeout
 * expires, and server faults and transport errors surface as exceptions. DebuggerStepThrough makes
 * the debugger step over these methods.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 业务建模服务（webservice/BMBusinessService.asmx）的客户端代理：数据字典数据、公式语法检查、参数定义的标识分配与业务数据检查。
    /// Callers point Url at their server: &lt;server&gt;/webservice/BMBusinessService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "BMBusinessServiceSoap", Namespace = BMBusinessService.ServiceNamespace)]
    public class BMBusinessService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        /// <summary>
        /// The constructor points Url at the local machine; callers set Url to their own server
        /// before the first call, since no method changes it.
        /// </summary>
        public BMBusinessService()
        {
            Url = "http://localhost/webservice/BMBusinessService.asmx";
        }

        /// <summary>
        /// 取数据表的字典数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetEnumDataByTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EnumClass GetEnumDataByTable(int tableId)
        {
            // Invoke finds this method's SOAP metadata by the name string, so the string must
            // match the C# method name exactly. In wrapped style the parameter name tableId is
            // also the request element name, so renaming either one breaks the call.
            object[] results = Invoke("GetEnumDataByTable", new object[] { tableId });
            // results[0] holds the return value; if it is null, the cast passes null through for a
            // reference type such as EnumClass.
            return (EnumClass)results[0];
        }

        /// <summary>
        /// 取实体视图的字典数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetEnumDataByEntityView", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EnumClass GetEnumDataByEntityView(int entityViewId)
        {
            object[] results = Invoke("GetEnumDataByEntityView", new object[] { entityViewId });
            // A null result is returned as null, so callers check it before reading the EnumClass.
            return (EnumClass)results[0];
        }

        /// <summary>
        /// 取一组数据表的字典数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetEnumDatasByTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EnumClass[] GetEnumDatasByTable(int[] tableIds)
        {
            // The int array travels as one parameter, serialized as a nested list of int elements
            // under tableIds.
            object[] results = Invoke("GetEnumDatasByTable", new object[] { tableIds });
            return (EnumClass[])results[0];
        }

        /// <summary>
        /// 取一组实体视图的字典数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetEnumDatasByEntityView", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EnumClass[] GetEnumDatasByEntityView(int[] entityViewIds)
        {
            // The results come back as a single array; nothing here pairs them with the requested
            // ids, so callers rely on the order the server returns.
            object[] results = Invoke("GetEnumDatasByEntityView", new object[] { entityViewIds });
            return (EnumClass[])results[0];
        }

        /// <summary>
        /// 保存字典数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SaveEnumData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SaveEnumData(EnumClass ec)
        {
            object[] results = Invoke("SaveEnumData", new object[] { ec });
            // The save methods return a ReturnObject to inspect. InsertEnumData, UpdateEnumData
            // and DeleteEnumData return nothing and report only through exceptions.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存一组字典数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SaveEnumDatas", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SaveEnumDatas(EnumClass[] ecs)
        {
            // The explicit object[] wrapper matters: passing ecs directly would compile through
            // array covariance and spread its elements as separate arguments.
            object[] results = Invoke("SaveEnumDatas", new object[] { ecs });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 新增字典数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertEnumData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void InsertEnumData(EnumClass ec)
        {
            // The result array is discarded, but a void call still throws on a SOAP fault or
            // transport error.
            Invoke("InsertEnumData", new object[] { ec });
        }

        /// <summary>
        /// 更新字典数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateEnumData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UpdateEnumData(EnumClass ec)
        {
            // The whole EnumClass is sent, not just a key, so every public member that
            // XmlSerializer writes travels in the request.
            Invoke("UpdateEnumData", new object[] { ec });
        }

        /// <summary>
        /// 删除字典数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteEnumData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteEnumData(EnumClass ec)
        {
            Invoke("DeleteEnumData", new object[] { ec });
        }

        /// <summary>
        /// 检查公式语法，返回错误信息
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SyntaxCheck", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SyntaxCheck(CheckExprType exprType, int taskId, int formId, string mainExpression, string subExpression)
        {
            // exprType is an enum serialized by member name, so client and server must agree on
            // those names. The array order must follow the method's parameter order, because
            // Invoke maps arguments by position.
            object[] results = Invoke("SyntaxCheck", new object[] { exprType, taskId, formId, mainExpression, subExpression });
            return (string)results[0];
        }

        /// <summary>
        /// 检查一组公式的语法
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "FormulasSyntaxCheck", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] FormulasSyntaxCheck(CheckExprType[] exprs, int taskId, int formId, string[] mainExpres, string[] subExpres)
        {
            // The three arrays travel as separate parameters; any pairing between them by index is
            // decided by the server.
            object[] results = Invoke("FormulasSyntaxCheck", new object[] { exprs, taskId, formId, mainExpres, subExpres });
            return (string[])results[0];
        }

        /// <summary>
        /// 取数据项被引用的情况
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFieldRefrenceInfo", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldRefrenceInfo[] GetFieldRefrenceInfo(FieldDefine[] fieldDefines, bool miniMode, RefrenceEntity checkEntity)
        {
            object[] results = Invoke("GetFieldRefrenceInfo", new object[] { fieldDefines, miniMode, checkEntity });
            return (FieldRefrenceInfo[])results[0];
        }

        /// <summary>
        /// 检查分析取数公式的语法
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CheckAnalFetchSyntax", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CheckAnalFetchSyntax(int analTaskId, int formId, string expression)
        {
            // The fetch and filter checks differ only in operation name. Both send analTaskId,
            // formId and expression in that order.
            object[] results = Invoke("CheckAnalFetchSyntax", new object[] { analTaskId, formId, expression });
            return (string)results[0];
        }

        /// <summary>
        /// 检查分析过滤公式的语法
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CheckAnalFilterSyntax", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CheckAnalFilterSyntax(int analTaskId, int formId, string expression)
        {
            // This has the same shape as CheckAnalFetchSyntax; only the operation name and
            // SOAPAction differ.
            object[] results = Invoke("CheckAnalFilterSyntax", new object[] { analTaskId, formId, expression });
            return (string)results[0];
        }

        /// <summary>
        /// 校验取数公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ValidateEFDCFormula", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ValidateEFDCFormula(string expression, int defaultTaskId, string defaultFormName, string formulaFlag)
        {
            object[] results = Invoke("ValidateEFDCFormula", new object[] { expression, defaultTaskId, defaultFormName, formulaFlag });
            return (string)results[0];
        }

        /// <summary>
        /// 校验一组取数公式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ValidateEFDCFormulas", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] ValidateEFDCFormulas(string[] expressions, int defaultTaskId, string defaultFormCode, string[] formulaFlags)
        {
            // The single call names its form parameter defaultFormName, while this batch call
            // names it defaultFormCode. These names are the request element names, so each must
            // match what the server's operation declares.
            object[] results = Invoke("ValidateEFDCFormulas", new object[] { expressions, defaultTaskId, defaultFormCode, formulaFlags });
            return (string[])results[0];
        }

        /// <summary>
        /// 为某类参数定义分配一组标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetDefintionsIds", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int[] GetDefintionsIds(DefinitionTableType dTableType, int count)
        {
            // All count ids are requested in one round trip, and the array is returned as the
            // server sends it.
            object[] results = Invoke("GetDefintionsIds", new object[] { dTableType, count });
            return (int[])results[0];
        }

        /// <summary>
        /// 按标识删除某类参数定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteDefinitionsByIds", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteDefinitionsByIds(DefinitionTableType dTableType, int[] ids)
        {
            // Deletion returns nothing, so a failure shows up only as an exception.
            Invoke("DeleteDefinitionsByIds", new object[] { dTableType, ids });
        }

        /// <summary>
        /// 取服务器信息
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetServerInfo", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ServerInfo GetServerInfo()
        {
            // Operations without parameters still need an empty argument array.
            object[] results = Invoke("GetServerInfo", new object[0]);
            return (ServerInfo)results[0];
        }

        /// <summary>
        /// 分配一组公式编码
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFormulaCodes", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetFormulaCodes(int formulaSchemeId, string serverCode, string formIndexCode, int fromNum, int count)
        {
            object[] results = Invoke("GetFormulaCodes", new object[] { formulaSchemeId, serverCode, formIndexCode, fromNum, count });
            return (string[])results[0];
        }

        /// <summary>
        /// 取全部公式函数项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormulaFunItems", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaFunItem[] GetAllFormulaFunItems()
        {
            object[] results = Invoke("GetAllFormulaFunItems", new object[0]);
            return (FormulaFunItem[])results[0];
        }

        /// <summary>
        /// 取某类公式函数项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFormulaFunItem", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormulaFunItem[] GetFormulaFunItem(FormulaFunType funType)
        {
            // funType is an enum serialized by member name, like exprType in SyntaxCheck.
            object[] results = Invoke("GetFormulaFunItem", new object[] { funType });
            return (FormulaFunItem[])results[0];
        }

        /// <summary>
        /// 分配一组字符串序号
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "NewStringOrder", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] NewStringOrder(int count)
        {
            // NewStringOrder returns strings and NewIntOrder returns longs, so each cast must
            // match the server's declared return type or it throws InvalidCastException.
            object[] results = Invoke("NewStringOrder", new object[] { count });
            return (string[])results[0];
        }

        /// <summary>
        /// 分配一组整数序号
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "NewIntOrder", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public long[] NewIntOrder(int count)
        {
            // long is used here, so values beyond the int range survive the call.
            object[] results = Invoke("NewIntOrder", new object[] { count });
            return (long[])results[0];
        }

        /// <summary>
        /// 取分组内各表的实体主键数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetTableEnityKeysInGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[][] GetTableEnityKeysInGroup(int groupID)
        {
            // This is a jagged array: one inner FieldDefine array for each table of the group.
            object[] results = Invoke("GetTableEnityKeysInGroup", new object[] { groupID });
            return (FieldDefine[][])results[0];
        }

        /// <summary>
        /// 按批量数据生成参数定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "BatchMakeDefinition", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject BatchMakeDefinition(byte[] datas)
        {
            // The byte array is sent as one parameter, which XmlSerializer encodes as base64 text,
            // so a large batch grows the request by about a third.
            object[] results = Invoke("BatchMakeDefinition", new object[] { datas });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 表单是否已有业务数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "IsExistBizDataByFormId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool IsExistBizDataByFormId(int formId)
        {
            // The bool cast unboxes results[0], so a null result would throw here rather than
            // return false.
            object[] results = Invoke("IsExistBizDataByFormId", new object[] { formId });
            return (bool)results[0];
        }

        /// <summary>
        /// 数据表是否已有业务数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "IsExistBizDataByTableId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool IsExistBizDataByTableId(int tableId)
        {
            object[] results = Invoke("IsExistBizDataByTableId", new object[] { tableId });
            return (bool)results[0];
        }

        /// <summary>
        /// 数据项是否已有业务数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "IsExistBizDataByFieldId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool IsExistBizDataByFieldId(int fieldId)
        {
            object[] results = Invoke("IsExistBizDataByFieldId", new object[] { fieldId });
            return (bool)results[0];
        }

        /// <summary>
        /// 改变系统状态，同时给出当前消息
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ChangeState", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ChangeState(SystemStateDefine state, string message)
        {
            Invoke("ChangeState", new object[] { state, message });
        }

        /// <summary>
        /// 当前系统状态
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetCurrentState", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public SystemStateDefine GetCurrentState()
        {
            // Value types such as SystemStateDefine come back boxed and are unboxed by the cast.
            object[] results = Invoke("GetCurrentState", new object[0]);
            return (SystemStateDefine)results[0];
        }

        /// <summary>
        /// 设置是否允许用户登录
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ChangeLoginSetting", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ChangeLoginSetting(bool allowULogin)
        {
            // This changes a server-wide setting and returns nothing; reading
            // GetCurrentLoginSetting afterwards shows the value the server now holds.
            Invoke("ChangeLoginSetting", new object[] { allowULogin });
        }

        /// <summary>
        /// 当前是否允许用户登录
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetCurrentLoginSetting", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool GetCurrentLoginSetting()
        {
            object[] results = Invoke("GetCurrentLoginSetting", new object[0]);
            return (bool)results[0];
        }

        /// <summary>
        /// 当前消息
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetCurrentMessage", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetCurrentMessage()
        {
            // A null message is returned as null, not as an empty string.
            object[] results = Invoke("GetCurrentMessage", new object[0]);
            return (string)results[0];
        }

        /// <summary>
        /// 数据库的当前日期
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetDbDate", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public System.DateTime GetDbDate()
        {
            // The date comes from the server response, not the client clock, so clients whose
            // clocks differ still get the same value.
            object[] results = Invoke("GetDbDate", new object[0]);
            return (System.DateTime)results[0];
        }
    }
}
