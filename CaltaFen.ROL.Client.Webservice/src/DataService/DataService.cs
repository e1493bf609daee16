/*
 * Wraps a remote data service in typed, synchronous methods. They cover port and update-file
 * queries; table, field and field-group definitions; and enum table structure and data. Every
 * method follows the same path: it packs its arguments into an object array in parameter order,
 * passes that to the inherited SoapHttpClientProtocol.Invoke under its own method name, and casts
 * the first element of the returned array back to the declared return type. The only shared state
 * is the base-class connection settings, chiefly Url, which the constructor presets and callers
 * replace before the first call. Transport failures and SOAP faults surface as exceptions thrown
 * by Invoke, not as return values.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 数据服务（webservice/DataService.asmx）的客户端代理：端口与更新文件信息，数据表、数据项与数据项分组定义的增删改查，枚举表的结构与数据。
    /// Callers point Url at their server: &lt;server&gt;/webservice/DataService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "DataServiceSoap", Namespace = DataService.ServiceNamespace)]
    public class DataService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        /// <summary>
        /// Presets only the endpoint. Timeout, credentials and proxy settings keep the base-class
        /// defaults until the caller changes them on the instance.
        /// </summary>
        public DataService()
        {
            // Invoke reads Url on every call, so assigning the real server address after
            // construction and before the first request is enough. Changing it later redirects
            // only the calls that follow.
            Url = "http://localhost/webservice/DataService.asmx";
        }

        /// <summary>
        /// 取得某种协议（tcp、rtcp、http）的服务端口
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetPortByType", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetPortByType(string portType)
        {
            // Invoke finds this method's SoapDocumentMethod metadata by the name given here, so
            // the string must equal the C# method name exactly. In the wrapped style that name is
            // also the request element name, so renaming either one breaks the call. Values in the
            // array must follow the parameter order of the signature.
            object[] results = Invoke("GetPortByType", new object[] { portType });
            // Invoke returns the response values in an array whose first slot holds the return
            // value. There are no out parameters here, so index 0 is the only slot read, and a
            // null there gives a null string.
            return (string)results[0];
        }

        /// <summary>
        /// 取得服务端待更新的客户端文件数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetUpDateFileCount", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int GetUpDateFileCount()
        {
            // The empty array stands for the method's zero parameters. The call blocks the calling
            // thread until the server answers or the base-class Timeout elapses.
            object[] results = Invoke("GetUpDateFileCount", new object[0]);
            // This is an unboxing cast, so results[0] must hold a boxed int. A null in that slot
            // throws instead of giving zero.
            return (int)results[0];
        }

        /// <summary>
        /// 新建一个数据表定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateTableDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine CreateTableDefine()
        {
            // The returned TableDefine is deserialized into a new local object. Edits made to it
            // stay on the client until it is passed to a call such as InsertTableDefine or
            // UpdateTableDefine.
            object[] results = Invoke("CreateTableDefine", new object[0]);
            return (TableDefine)results[0];
        }

        /// <summary>
        /// 新建一组数据表定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateTableDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine[] CreateTableDefines(int count)
        {
            // count travels as a plain integer element with no range check on the client, so a
            // zero or negative value reaches the server unchanged.
            object[] results = Invoke("CreateTableDefines", new object[] { count });
            // The array cast covers every element at once. If the slot holds null the cast gives
            // null rather than an empty array, so callers that iterate the result should check for
            // null.
            return (TableDefine[])results[0];
        }

        /// <summary>
        /// 保存新的数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertTableDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertTableDefine(TableDefine tableDefine)
        {
            // XmlSerializer writes the whole TableDefine graph into the request, so only its
            // public read/write properties and fields reach the server.
            object[] results = Invoke("InsertTableDefine", new object[] { tableDefine });
            // A SOAP fault from the service throws SoapException and a transport failure throws
            // WebException, both from Invoke, before this cast is reached.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存一组新的数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertTableDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertTableDefines(TableDefine[] tableDefines)
        {
            // All definitions go out in one request, so the array length bounds the message size.
            // A member that cannot be serialized makes the whole call fail with an exception from
            // Invoke.
            object[] results = Invoke("InsertTableDefines", new object[] { tableDefines });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTableDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateTableDefine(TableDefine tableDefine)
        {
            // The definition is sent whole, as it stands now. The proxy keeps no earlier copy to
            // compare against, so every serializable member is written regardless of which ones
            // changed.
            object[] results = Invoke("UpdateTableDefine", new object[] { tableDefine });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新一组数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTableDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateTableDefines(TableDefine[] tableDefines)
        {
            // The array becomes one wrapped element holding one TableDefine entry per item, in
            // array order.
            object[] results = Invoke("UpdateTableDefines", new object[] { tableDefines });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteTableDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteTableDefine(int tableId, bool delLinkedEnities)
        {
            // Each parameter name becomes a child element name in the wrapped request, so
            // delLinkedEnities must stay spelled as it is to match the service's schema. The bool
            // is written as true or false.
            object[] results = Invoke("DeleteTableDefine", new object[] { tableId, delLinkedEnities });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除一组数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteTableDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteTableDefines(int[] tableIds, bool delFieldDefine)
        {
            // The flag here is sent under the name delFieldDefine. The single-table and
            // multi-table deletes therefore do not share a flag element, even though both take a
            // bool.
            object[] results = Invoke("DeleteTableDefines", new object[] { tableIds, delFieldDefine });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除任务的全部数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteTableDefineByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteTableDefineByTask(int taskId)
        {
            // Only the task identifier is sent; which tables belong to that task is decided
            // entirely by the service.
            object[] results = Invoke("DeleteTableDefineByTask", new object[] { taskId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTableDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine QueryTableDefineById(int tableId)
        {
            // The server returns a single TableDefine for the id. If the response slot is null the
            // reference cast gives null, so lookup results should be checked before use.
            object[] results = Invoke("QueryTableDefineById", new object[] { tableId });
            return (TableDefine)results[0];
        }

        /// <summary>
        /// 按编码取任务中的数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTableDefineByCodeInTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine QueryTableDefineByCodeInTask(int taskId, string tableCode)
        {
            // The values are ordered taskId, then tableCode, matching the signature. Swapping them
            // in this array would pair each value with the other parameter's element.
            object[] results = Invoke("QueryTableDefineByCodeInTask", new object[] { taskId, tableCode });
            return (TableDefine)results[0];
        }

        /// <summary>
        /// 按编码取数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTableDefinesByCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine QueryTableDefinesByCode(string tableCode)
        {
            // Only one TableDefine comes back for the code, and the cast expects exactly that
            // single object, not an array.
            object[] results = Invoke("QueryTableDefinesByCode", new object[] { tableCode });
            return (TableDefine)results[0];
        }

        /// <summary>
        /// 取分组内的数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTableDefineByGroupId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine[] QueryTableDefineByGroupId(int groupId)
        {
            // groupId is the only filter sent. The array may come back null or empty depending on
            // the response, and callers should handle both.
            object[] results = Invoke("QueryTableDefineByGroupId", new object[] { groupId });
            return (TableDefine[])results[0];
        }

        /// <summary>
        /// 取任务的全部数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryAllTableDefineByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine[] QueryAllTableDefineByTask(int taskId)
        {
            // Fetches every table of one task in a single round trip. XmlSerializer must read the
            // whole response before the method returns, so a large task means one large blocking
            // read.
            object[] results = Invoke("QueryAllTableDefineByTask", new object[] { taskId });
            return (TableDefine[])results[0];
        }

        /// <summary>
        /// 取全部数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllTableDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine[] GetAllTableDefines()
        {
            // Takes no arguments and returns every table definition the service sends. The whole
            // list is held in memory on the client, which makes this heavier than the task-,
            // group- or form-filtered queries.
            object[] results = Invoke("GetAllTableDefines", new object[0]);
            return (TableDefine[])results[0];
        }

        /// <summary>
        /// 取表单用到的数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllTableDefinesByForm", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine[] GetAllTableDefinesByForm(int formId)
        {
            // formId is the only filter sent. The proxy keeps no cache, so repeated calls for the
            // same form each cost a full request.
            object[] results = Invoke("GetAllTableDefinesByForm", new object[] { formId });
            return (TableDefine[])results[0];
        }

        /// <summary>
        /// 取某类数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllTableDefinesByTableKind", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine[] GetAllTableDefinesByTableKind(int tableKind)
        {
            // tableKind is sent as a plain int, not an enum, so the client never checks that the
            // number is a kind the service recognises.
            object[] results = Invoke("GetAllTableDefinesByTableKind", new object[] { tableKind });
            return (TableDefine[])results[0];
        }

        /// <summary>
        /// 按标识取一组数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTableDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine[] QueryTableDefines(ParamObject paramObject, int[] tableIds)
        {
            // paramObject is serialized first and tableIds second, matching the signature, both
            // inside the same wrapped request element. Whatever paramObject carries is interpreted
            // by the service, not by this proxy.
            object[] results = Invoke("QueryTableDefines", new object[] { paramObject, tableIds });
            return (TableDefine[])results[0];
        }

        /// <summary>
        /// 按标识取一组某类数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTableDefinesByTableKind", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine[] QueryTableDefinesByTableKind(int[] tableIds, int tableKind)
        {
            // The id array and the kind travel together, so the service can apply both filters in
            // one call instead of the client filtering QueryTableDefines results.
            object[] results = Invoke("QueryTableDefinesByTableKind", new object[] { tableIds, tableKind });
            return (TableDefine[])results[0];
        }

        /// <summary>
        /// 取引用数据项的数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRefrencedTableByField", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine[] GetRefrencedTableByField(FieldDefine field)
        {
            // The whole FieldDefine is sent, not just an identifier, so every serializable member
            // of the field travels in the request.
            object[] results = Invoke("GetRefrencedTableByField", new object[] { field });
            return (TableDefine[])results[0];
        }

        /// <summary>
        /// 为枚举表增加扩展列
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddExtColumnForEnum", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject AddExtColumnForEnum(int tableDefineId, FieldDefine[] extFieldList)
        {
            // A table id and an array of field definitions go out in one call, so all extension
            // columns for that enum table are submitted together rather than one request per
            // column.
            object[] results = Invoke("AddExtColumnForEnum", new object[] { tableDefineId, extFieldList });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 为任务建立期间枚举表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateTaskPeriodEnum", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine CreateTaskPeriodEnum(int taskId, EnumDefineInfo enumDefineInfo)
        {
            // Both the task id and the EnumDefineInfo structure are serialized into one request.
            // The reply is a TableDefine read from the single result slot, not a ReturnObject.
            object[] results = Invoke("CreateTaskPeriodEnum", new object[] { taskId, enumDefineInfo });
            return (TableDefine)results[0];
        }

        /// <summary>
        /// 按枚举结构建立枚举表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateTableDefineForEnum", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableDefine CreateTableDefineForEnum(EnumDefineInfo enumDefineInfo)
        {
            // Takes the same structure input as CreateTaskPeriodEnum but no task id. The returned
            // definition comes back through the same single-slot result array.
            object[] results = Invoke("CreateTableDefineForEnum", new object[] { enumDefineInfo });
            return (TableDefine)results[0];
        }

        /// <summary>
        /// 按枚举结构更新枚举表，保留给定编码的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTableStructureForEnum", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateTableStructureForEnum(int tableId, EnumDefineInfo enumDefineInfo, string unDelFieldCodes)
        {
            // unDelFieldCodes is a single string, not an array, so any list of codes must already
            // be joined into one value in the form the service expects. The proxy does not split
            // or check it.
            object[] results = Invoke("UpdateTableStructureForEnum", new object[] { tableId, enumDefineInfo, unDelFieldCodes });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 清空枚举表数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ClearTableDataForEnum", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject ClearTableDataForEnum(int tableDefineId)
        {
            // Only the table id is sent. No client-side state is cleared or refreshed, so any
            // TableDefine or enum data a caller already holds stays as it was.
            object[] results = Invoke("ClearTableDataForEnum", new object[] { tableDefineId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新枚举表数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTableDataForEnum", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateTableDataForEnum(int tableDefineId, string dataStr)
        {
            // dataStr carries the whole data payload as one string and is passed through
            // unchanged. Its format is agreed between the caller and the service alone.
            object[] results = Invoke("UpdateTableDataForEnum", new object[] { tableDefineId, dataStr });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 取枚举表数据，成功时数据在 ErrMessage 中
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetEnumData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject GetEnumData(int tableDefineId)
        {
            // The data comes back inside a ReturnObject rather than as a typed result. Callers
            // must therefore check the outcome before treating the text as data.
            object[] results = Invoke("GetEnumData", new object[] { tableDefineId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 新建一个数据项定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFieldDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine CreateFieldDefine()
        {
            // Works like CreateTableDefine, but for fields. The FieldDefine from the service is
            // deserialized locally and stays independent of the server until it is sent back in a
            // later call.
            object[] results = Invoke("CreateFieldDefine", new object[0]);
            return (FieldDefine)results[0];
        }

        /// <summary>
        /// 新建一组数据项定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFieldDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] CreateFieldDefines(int count)
        {
            // Returns count new FieldDefine objects in one response. As with CreateTableDefines,
            // count is not checked locally.
            object[] results = Invoke("CreateFieldDefines", new object[] { count });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 为数据表新建序号数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateOrderField", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine CreateOrderField(int tableId)
        {
            // Sends only the table id. The returned FieldDefine is a local object, and changes
            // made to it reach the service only when it is passed to another call.
            object[] results = Invoke("CreateOrderField", new object[] { tableId });
            return (FieldDefine)results[0];
        }

        /// <summary>
        /// 保存新的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFieldDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFieldDefine(FieldDefine fieldDefine)
        {
            // The field definition is serialized whole into the request. Apart from exceptions
            // thrown by Invoke, the returned ReturnObject is the only outcome the proxy reports.
            object[] results = Invoke("InsertFieldDefine", new object[] { fieldDefine });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存一组新的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFieldDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFieldDefines(FieldDefine[] fieldDefines)
        {
            // Batch form of InsertFieldDefine: one request and one ReturnObject for the whole
            // array, so the proxy does not separate per-item outcomes.
            object[] results = Invoke("InsertFieldDefines", new object[] { fieldDefines });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFieldDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFieldDefine(FieldDefine fieldDefine)
        {
            // The field is sent as it stands on the client. The proxy keeps no original copy, so
            // there is no local change tracking.
            object[] results = Invoke("UpdateFieldDefine", new object[] { fieldDefine });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新一组数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFieldDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFieldDefines(FieldDefine[] fieldDefines)
        {
            // Each array element becomes one FieldDefine child of the request element, in array
            // order.
            object[] results = Invoke("UpdateFieldDefines", new object[] { fieldDefines });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFieldDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFieldDefine(int fieldId)
        {
            // Only the field id is sent, with no flag for linked entities, unlike
            // DeleteTableDefine and DeleteFieldGroup.
            object[] results = Invoke("DeleteFieldDefine", new object[] { fieldId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除一组数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFieldDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFieldDefines(int[] fieldIds)
        {
            // The id array is written as repeated int elements. A duplicate id is sent twice,
            // because the proxy does no de-duplication.
            object[] results = Invoke("DeleteFieldDefines", new object[] { fieldIds });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFieldDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine QueryFieldDefineById(int fieldId)
        {
            // A single int key returns a single FieldDefine. The reference cast gives null if the
            // response slot is null.
            object[] results = Invoke("QueryFieldDefineById", new object[] { fieldId });
            return (FieldDefine)results[0];
        }

        /// <summary>
        /// 按编码取数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFieldDefineByCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine QueryFieldDefineByCode(string fieldDefineCode)
        {
            // Returns one FieldDefine for the code. QueryFieldDefinesByCode takes the same code
            // and returns every definition that shares it.
            object[] results = Invoke("QueryFieldDefineByCode", new object[] { fieldDefineCode });
            return (FieldDefine)results[0];
        }

        /// <summary>
        /// 按编码取全部同编码的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFieldDefinesByCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] QueryFieldDefinesByCode(string fieldDefineCode)
        {
            // Takes the same string as QueryFieldDefineByCode, but the response is declared as an
            // array, so the cast expects FieldDefine[].
            object[] results = Invoke("QueryFieldDefinesByCode", new object[] { fieldDefineCode });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 按标题取数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFieldDefinesByTitle", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] QueryFieldDefinesByTitle(string fieldDefineTitle)
        {
            // The title text is sent unchanged. The client does no trimming or case folding, so
            // matching rules belong entirely to the service.
            object[] results = Invoke("QueryFieldDefinesByTitle", new object[] { fieldDefineTitle });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 按编码取数据表中的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFieldDefineByCodeInTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine QueryFieldDefineByCodeInTable(string fieldDefineCode, int tableId)
        {
            // The values are ordered code first, then table id. GetFloatCodeFields puts its ids
            // first, so each array must follow its own method's signature.
            object[] results = Invoke("QueryFieldDefineByCodeInTable", new object[] { fieldDefineCode, tableId });
            return (FieldDefine)results[0];
        }

        /// <summary>
        /// 按标识取一组数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFieldDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] QueryFieldDefines(ParamObject paramObject, int[] fieldIds)
        {
            // Same paramObject-plus-ids shape as QueryTableDefines, applied to field ids.
            // paramObject is written first, then the id array.
            object[] results = Invoke("QueryFieldDefines", new object[] { paramObject, fieldIds });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 取一组数据表的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFieldDefinesByTables", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] QueryFieldDefinesByTables(ParamObject paramObject, int[] tableIds)
        {
            // Takes table ids rather than field ids. The fields of all listed tables come back in
            // one flat array, and the return type has no per-table grouping.
            object[] results = Invoke("QueryFieldDefinesByTables", new object[] { paramObject, tableIds });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 取数据表的全部数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFieldsInTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] GetAllFieldsInTable(int tableId)
        {
            // Single-table lookup with no paramObject; only the table id is sent, and every field
            // of that table comes back in one array.
            object[] results = Invoke("GetAllFieldsInTable", new object[] { tableId });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 取数据表中某类数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFieldsInTableByFieldType", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] GetAllFieldsInTableByFieldType(int tableId, int fieldType)
        {
            // fieldType is a plain int, while GetFieldsByFieldValueType takes a FieldValueType
            // enum. The two filters are different parameters on the wire.
            object[] results = Invoke("GetAllFieldsInTableByFieldType", new object[] { tableId, fieldType });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 取某种值类别的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFieldsByFieldValueType", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] GetFieldsByFieldValueType(FieldValueType valueType)
        {
            // XmlSerializer writes the enum argument by its XML name rather than its numeric
            // value. A value that is not a defined member makes serialization throw, so the
            // request is never completed.
            object[] results = Invoke("GetFieldsByFieldValueType", new object[] { valueType });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 取表单用到的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFieldsInForm", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] GetAllFieldsInForm(int formId)
        {
            // Counterpart of GetAllTableDefinesByForm: it takes the same formId but returns fields
            // instead of tables.
            object[] results = Invoke("GetAllFieldsInForm", new object[] { formId });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 取引用数据项的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetReferencedFieldByField", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] GetReferencedFieldByField(FieldDefine field)
        {
            // Like GetRefrencedTableByField, this sends the whole FieldDefine, but it returns
            // fields instead of tables.
            object[] results = Invoke("GetReferencedFieldByField", new object[] { field });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 取全部数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFields", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] GetAllFields()
        {
            // Returns every field definition in one response, which makes it the heaviest of the
            // field queries on both the network and client memory.
            object[] results = Invoke("GetAllFields", new object[0]);
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 取全部数据项编码
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFieldCodes", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetAllFieldCodes()
        {
            // Returns only the codes as strings, a lighter choice than GetAllFields when the full
            // definitions are not needed.
            object[] results = Invoke("GetAllFieldCodes", new object[0]);
            return (string[])results[0];
        }

        /// <summary>
        /// 取字典表中按用户过滤数据的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFilterUserDataFieldInDictionaryTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId)
        {
            // Returns a single FieldDefine for the table, or null if the response slot holds null.
            object[] results = Invoke("GetFilterUserDataFieldInDictionaryTable", new object[] { tableId });
            return (FieldDefine)results[0];
        }

        /// <summary>
        /// 取数据表的浮动编码数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFloatCodeFields", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] GetFloatCodeFields(int taskId, int tableId)
        {
            // The values are ordered taskId, then tableId, matching the signature. Both are plain
            // ints, so swapping them would not fail on the client and would only send the wrong
            // values.
            object[] results = Invoke("GetFloatCodeFields", new object[] { taskId, tableId });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 新建一个数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFieldGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldGroup CreateFieldGroup()
        {
            // Field groups follow the same sequence as tables and fields: this call yields a local
            // FieldGroup, InsertFieldGroup or UpdateFieldGroup sends it back, and DeleteFieldGroup
            // removes it by id.
            object[] results = Invoke("CreateFieldGroup", new object[0]);
            return (FieldGroup)results[0];
        }

        /// <summary>
        /// 保存新的数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFieldGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFieldGroup(FieldGroup fieldGroup)
        {
            // The whole FieldGroup is serialized into the request, and the outcome is read back as
            // a ReturnObject from slot 0.
            object[] results = Invoke("InsertFieldGroup", new object[] { fieldGroup });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFieldGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFieldGroup(FieldGroup fieldGroup)
        {
            // The group is sent as it stands on the client; no earlier copy is kept for
            // comparison.
            object[] results = Invoke("UpdateFieldGroup", new object[] { fieldGroup });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFieldGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFieldGroup(int fieldGroupId, bool delLinkedEntities)
        {
            // The flag is sent under the element name delLinkedEntities, and DeleteTableDefine
            // uses delLinkedEnities. Each name must match its own operation's schema.
            object[] results = Invoke("DeleteFieldGroup", new object[] { fieldGroupId, delLinkedEntities });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除任务的全部数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFieldGroupByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFieldGroupByTask(int taskId)
        {
            // Task-wide delete for groups, the counterpart of DeleteTableDefineByTask; only the
            // task id is sent.
            object[] results = Invoke("DeleteFieldGroupByTask", new object[] { taskId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 把数据项加入分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddFieldToGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject AddFieldToGroup(int fieldId, int fieldGroupId)
        {
            // The values are ordered field id, then group id. RemoveFieldFromGroup uses the same
            // order, so the two calls take identical arguments.
            object[] results = Invoke("AddFieldToGroup", new object[] { fieldId, fieldGroupId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 把数据项移出分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "RemoveFieldFromGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject RemoveFieldFromGroup(int fieldId, int fieldGroupId)
        {
            // Same two ints in the same order as AddFieldToGroup; passing them swapped would name
            // the wrong field and group without any client-side error.
            object[] results = Invoke("RemoveFieldFromGroup", new object[] { fieldId, fieldGroupId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFieldGroupById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldGroup QueryFieldGroupById(int fieldGroupId)
        {
            // Returns a single group by id. GetAllFieldsInGroup takes the same id and returns the
            // group's member fields.
            object[] results = Invoke("QueryFieldGroupById", new object[] { fieldGroupId });
            return (FieldGroup)results[0];
        }

        /// <summary>
        /// 按标题取任务中的数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFieldGroupByTitleInTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldGroup[] QueryFieldGroupByTitleInTask(int taskId, string fieldGroupTitle)
        {
            // Takes one title but returns an array, so more than one group in the task can come
            // back.
            object[] results = Invoke("QueryFieldGroupByTitleInTask", new object[] { taskId, fieldGroupTitle });
            return (FieldGroup[])results[0];
        }

        /// <summary>
        /// 取任务的根数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRootFieldGroupsByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldGroup[] GetRootFieldGroupsByTask(int taskId)
        {
            // Returns the root groups of one task. GetRootFieldGroups does the same across the
            // whole service, and deeper levels come from GetChildFieldGroups.
            object[] results = Invoke("GetRootFieldGroupsByTask", new object[] { taskId });
            return (FieldGroup[])results[0];
        }

        /// <summary>
        /// 取全部根数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRootFieldGroups", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldGroup[] GetRootFieldGroups()
        {
            // Takes no arguments; the empty array matches the method's zero parameters.
            object[] results = Invoke("GetRootFieldGroups", new object[0]);
            return (FieldGroup[])results[0];
        }

        /// <summary>
        /// 取子分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetChildFieldGroups", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldGroup[] GetChildFieldGroups(int fieldGroupId)
        {
            // Returns a single level of children. Walking a whole tree means one call, and one
            // blocking request, per group.
            object[] results = Invoke("GetChildFieldGroups", new object[] { fieldGroupId });
            return (FieldGroup[])results[0];
        }

        /// <summary>
        /// 取全部数据项分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetALLFieldGroups", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldGroup[] GetALLFieldGroups()
        {
            // Returns every group in one response, which avoids the per-level round trips of
            // GetChildFieldGroups at the cost of a larger reply.
            object[] results = Invoke("GetALLFieldGroups", new object[0]);
            return (FieldGroup[])results[0];
        }

        /// <summary>
        /// 取数据项所在的分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFieldGroupByFieldId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldGroup[] GetAllFieldGroupByFieldId(int fieldId)
        {
            // Looks up a field's groups by its numeric id. GetAllFieldGroupByFieldCode does the
            // same lookup by code string.
            object[] results = Invoke("GetAllFieldGroupByFieldId", new object[] { fieldId });
            return (FieldGroup[])results[0];
        }

        /// <summary>
        /// 按数据项编码取其所在的分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFieldGroupByFieldCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldGroup[] GetAllFieldGroupByFieldCode(string fieldCode)
        {
            // The code is sent as text, unchanged, and the service resolves it to the groups
            // holding that field.
            object[] results = Invoke("GetAllFieldGroupByFieldCode", new object[] { fieldCode });
            return (FieldGroup[])results[0];
        }

        /// <summary>
        /// 取全部数据项与分组的关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFieldGroupLink", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public GroupDefine[] GetAllFieldGroupLink()
        {
            // The only call here that returns GroupDefine rather than FieldGroup, so the cast
            // requires the response to deserialize as GroupDefine[].
            object[] results = Invoke("GetAllFieldGroupLink", new object[0]);
            return (GroupDefine[])results[0];
        }

        /// <summary>
        /// 取分组内的全部数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFieldsInGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] GetAllFieldsInGroup(int fieldGroupId)
        {
            // Returns the member fields of one group. Like every method here it blocks, so a large
            // group delays the calling thread until the whole array has been received.
            object[] results = Invoke("GetAllFieldsInGroup", new object[] { fieldGroupId });
            return (FieldDefine[])results[0];
        }
    }
}
