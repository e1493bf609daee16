/*
 * Turns each public method into a synchronous SOAP document/literal call on the entity view
 * service, through the base class's Invoke. Each method packs its arguments into an object array
 * in parameter order. Invoke serializes that array as children of a wrapped request element, posts
 * it to Url and deserializes the reply. The method then casts results[0] to its declared return
 * type. Apart from settings the base class holds, such as Url, no state is shared between calls,
 * and server faults surface as SoapException from Invoke rather than inside ReturnObject.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.EntityViewService
{
    /// <summary>
    /// 实体视图服务（webservice/EntityViewService.asmx）的客户端代理：实体视图定义的增删改查。
    /// Callers point Url at their server: &lt;server&gt;/webservice/EntityViewService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "EntityViewServiceSoap", Namespace = EntityViewService.ServiceNamespace)]
    public class EntityViewService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        /// <summary>
        /// Every operation posts to Url, so each call uses this default unless the caller replaces
        /// it before calling.
        /// </summary>
        public EntityViewService()
        {
            Url = "http://localhost/webservice/EntityViewService.asmx";
        }

        /// <summary>
        /// 新建一个实体视图定义（未保存）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateEntityView", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EntityViewDefine CreateEntityView()
        {
            // Invoke looks up this method by the name string to read its SoapDocumentMethod
            // settings, so the string must equal the method name. The empty array sends a request
            // with no parameters.
            object[] results = Invoke("CreateEntityView", new object[0]);
            // If the reply carries no definition element, results[0] is null and the cast passes
            // the null through.
            return (EntityViewDefine)results[0];
        }

        /// <summary>
        /// 保存新的实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertEntityView", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertEntityView(EntityViewDefine entityView)
        {
            // The one argument becomes the wrapped request's child element, named after the C#
            // parameter, so renaming entityView changes the message.
            object[] results = Invoke("InsertEntityView", new object[] { entityView });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateEntityView", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateEntityView(EntityViewDefine entityView)
        {
            // Same message shape as InsertEntityView; only the action the server dispatches on
            // differs.
            object[] results = Invoke("UpdateEntityView", new object[] { entityView });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteEntityView", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteEntityView(int entityViewId)
        {
            // The id travels as a plain int element, and zero or negative values are sent
            // unchanged.
            object[] results = Invoke("DeleteEntityView", new object[] { entityViewId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按ID取实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryEntityViewById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EntityViewDefine QueryEntityViewById(int entityViewId)
        {
            // The cast throws InvalidCastException only if the deserializer produced some other
            // type; a null reply comes back as null.
            object[] results = Invoke("QueryEntityViewById", new object[] { entityViewId });
            return (EntityViewDefine)results[0];
        }

        /// <summary>
        /// 取全部实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllEntityView", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EntityViewDefine[] GetAllEntityView()
        {
            // An absent array element deserializes as null, so a caller can get null as well as an
            // empty array.
            object[] results = Invoke("GetAllEntityView", new object[0]);
            return (EntityViewDefine[])results[0];
        }

        /// <summary>
        /// 取某实体表的实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetEntityViewByTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EntityViewDefine[] GetEntityViewByTable(int tableId)
        {
            // Sends a single int, where GetEntityViewsByTable sends an int array; both return an
            // array.
            object[] results = Invoke("GetEntityViewByTable", new object[] { tableId });
            return (EntityViewDefine[])results[0];
        }

        /// <summary>
        /// 取多个实体表的实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetEntityViewsByTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EntityViewDefine[] GetEntityViewsByTable(int[] tableIds)
        {
            // The whole tableIds array is one entry in the object array, so it is serialized as a
            // single array element rather than as several arguments.
            object[] results = Invoke("GetEntityViewsByTable", new object[] { tableIds });
            return (EntityViewDefine[])results[0];
        }

        /// <summary>
        /// 批量保存新的实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertEntityViewDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertEntityViewDefines(EntityViewDefine[] entityViewDefines)
        {
            // A batch form of InsertEntityView. One ReturnObject comes back for the whole array,
            // not one per definition.
            object[] results = Invoke("InsertEntityViewDefines", new object[] { entityViewDefines });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 批量更新实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateEntityViewDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateEntityViewDefines(EntityViewDefine[] entityViewDefines)
        {
            // The whole array goes in a single request, so the batch takes one round trip.
            object[] results = Invoke("UpdateEntityViewDefines", new object[] { entityViewDefines });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 批量删除实体视图定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteEntityViewDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteEntityViewDefines(int[] entityViewIds)
        {
            // The ids are sent as one int array, and one ReturnObject reports the outcome for all
            // of them.
            object[] results = Invoke("DeleteEntityViewDefines", new object[] { entityViewIds });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 新建若干实体视图定义（未保存）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateDataRegionDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EntityViewDefine[] CreateDataRegionDefines(int count)
        {
            // count is the only argument. The reply is cast to EntityViewDefine[], so the
            // CreateDataRegionDefines operation must answer with entity view definitions for the
            // cast to succeed.
            object[] results = Invoke("CreateDataRegionDefines", new object[] { count });
            return (EntityViewDefine[])results[0];
        }
    }
}
