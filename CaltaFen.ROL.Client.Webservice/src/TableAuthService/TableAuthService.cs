/*
 * Wraps the table authority service as a SOAP client. Each method forwards its arguments in
 * declared order to the inherited Invoke under its own name, which posts one blocking
 * wrapped-literal request to Url and returns the decoded response parts. Every call sends a
 * ParamObject first. Create and query calls cast element 0 to TableAuthorityDefine or an array of
 * them. Insert, update and delete calls return nothing, so their only failure signal is an
 * exception from Invoke, such as a SoapException for a service fault.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.TableAuthService
{
    /// <summary>
    /// 数据表权限服务（webservice/TableAuthService.asmx）的客户端代理：数据表权限定义的增删改查。
    /// Callers point Url at their server: &lt;server&gt;/webservice/TableAuthService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "TableAuthServiceSoap", Namespace = TableAuthService.ServiceNamespace)]
    public class TableAuthService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        /// <summary>
        /// Uses the same default-endpoint pattern as the print template client, so set Url before
        /// calling.
        /// </summary>
        public TableAuthService()
        {
            // A fresh instance targets the local machine; each call posts to whatever Url holds at
            // call time.
            Url = "http://localhost/webservice/TableAuthService.asmx";
        }

        /// <summary>
        /// 新建一个数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateTableAuthDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableAuthorityDefine CreateTableAuthDefine(ParamObject paramObject)
        {
            // The ParamObject is the first argument of every call in this class; the server-built
            // definition comes back as element 0.
            object[] results = Invoke("CreateTableAuthDefine", new object[] { paramObject });
            return (TableAuthorityDefine)results[0];
        }

        /// <summary>
        /// 新建一组数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateTableAuthDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableAuthorityDefine[] CreateTableAuthDefines(ParamObject paramObject, int count)
        {
            // count is sent unchecked; the returned array's length and contents are up to the
            // service.
            object[] results = Invoke("CreateTableAuthDefines", new object[] { paramObject, count });
            return (TableAuthorityDefine[])results[0];
        }

        /// <summary>
        /// 保存新的数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertTableAuthDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void InsertTableAuthDefine(ParamObject paramObject, TableAuthorityDefine tableAuthDefine)
        {
            // Invoke's result array is discarded, so success is only the absence of an exception;
            // there is no ReturnObject to inspect.
            Invoke("InsertTableAuthDefine", new object[] { paramObject, tableAuthDefine });
        }

        /// <summary>
        /// 保存一组新的数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertTableAuthDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void InsertTableAuthDefines(ParamObject paramObject, TableAuthorityDefine[] tableAuthDefines)
        {
            // All definitions go in one request; an exception means the call failed as a whole,
            // and no per-item status comes back.
            Invoke("InsertTableAuthDefines", new object[] { paramObject, tableAuthDefines });
        }

        /// <summary>
        /// 更新数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTableAuthDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UpdateTableAuthDefine(ParamObject paramObject, TableAuthorityDefine tableAuthDefine)
        {
            // Only the object identifies the record to change; no separate key or status travels,
            // and errors show up as exceptions.
            Invoke("UpdateTableAuthDefine", new object[] { paramObject, tableAuthDefine });
        }

        /// <summary>
        /// 更新一组数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTableAuthDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UpdateTableAuthDefines(ParamObject paramObject, TableAuthorityDefine[] tableAuthDefines)
        {
            // Batch form of UpdateTableAuthDefine in one round trip; an empty array still sends a
            // request.
            Invoke("UpdateTableAuthDefines", new object[] { paramObject, tableAuthDefines });
        }

        /// <summary>
        /// 删除数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteTableAuthDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteTableAuthDefine(ParamObject paramObject, int tableAuthDefineId)
        {
            // Argument order is ParamObject, then the id; with no return value, a missing record
            // can only surface as an exception if the service raises a fault.
            Invoke("DeleteTableAuthDefine", new object[] { paramObject, tableAuthDefineId });
        }

        /// <summary>
        /// 删除一组数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteTableAuthDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteTableAuthDefines(ParamObject paramObject, int[] tableAuthDefineIds)
        {
            // The ids go as one int array; duplicates or an empty array are not filtered before
            // sending.
            Invoke("DeleteTableAuthDefines", new object[] { paramObject, tableAuthDefineIds });
        }

        /// <summary>
        /// 按标识取数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTableAuthDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableAuthorityDefine QueryTableAuthDefineById(ParamObject paramObject, int tableAuthDefineId)
        {
            // Element 0 is cast to the definition type; an empty reply yields null, so check
            // before use.
            object[] results = Invoke("QueryTableAuthDefineById", new object[] { paramObject, tableAuthDefineId });
            return (TableAuthorityDefine)results[0];
        }

        /// <summary>
        /// 取全部数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllTableAuthDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableAuthorityDefine[] GetAllTableAuthDefines(ParamObject paramObject)
        {
            // The cast yields null when the response holds no array element, and an empty array
            // when the element is present but empty.
            object[] results = Invoke("GetAllTableAuthDefines", new object[] { paramObject });
            return (TableAuthorityDefine[])results[0];
        }

        /// <summary>
        /// 按标识取一组数据表权限定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetTableAuthDefinesByIds", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TableAuthorityDefine[] GetTableAuthDefinesByIds(ParamObject paramObject, int[] tableAuthDefineIds)
        {
            // Nothing here pairs results with tableAuthDefineIds, so do not assume the returned
            // array has the same length or order as the ids sent.
            object[] results = Invoke("GetTableAuthDefinesByIds", new object[] { paramObject, tableAuthDefineIds });
            return (TableAuthorityDefine[])results[0];
        }
    }
}
