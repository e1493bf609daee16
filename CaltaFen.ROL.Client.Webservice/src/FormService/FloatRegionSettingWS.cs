/*
 * Built the same way as the entity view proxy. Each method places its arguments in an object array
 * in parameter order, the base class's Invoke serializes them as a wrapped document/literal
 * request to Url, and results[0] is cast to the declared return type. Groups, schemes and settings
 * are separate records linked only by int ids: a setting carries SchemeId, and region membership
 * in a group is changed through lists of region and group ids. Beyond what the base class holds,
 * such as Url, no state is kept between calls, so the caller decides their order.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 浮动区域汇总设置服务（webservice/FloatRegionSettingWS.asmx）的客户端代理：浮动区域分组、汇总方案与汇总设置。
    /// Callers point Url at their server: &lt;server&gt;/webservice/FloatRegionSettingWS.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "FloatRegionSettingWSSoap", Namespace = FloatRegionSettingWS.ServiceNamespace)]
    public class FloatRegionSettingWS : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        public FloatRegionSettingWS()
        {
            // Each call posts to Url, so this default applies to every method until the caller
            // assigns its own server address.
            Url = "http://localhost/webservice/FloatRegionSettingWS.asmx";
        }

        /// <summary>
        /// 保存一组浮动区域分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddFloatRegionGroups", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject AddFloatRegionGroups(FloatRegionGroup[] groups)
        {
            // The whole groups array is one parameter element, and the service answers with a
            // single ReturnObject for the batch, not one per group.
            object[] results = Invoke("AddFloatRegionGroups", new object[] { groups });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存一组汇总设置
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddFloatRegionSetting", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject AddFloatRegionSetting(FloatRegionSetting[] settings)
        {
            // Invoke finds this method by the string to read its SoapDocumentMethod attribute, so
            // the string and the method name must stay identical.
            object[] results = Invoke("AddFloatRegionSetting", new object[] { settings });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存汇总方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddFloatReigonScheme", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject AddFloatReigonScheme(FloatRegionScheme scheme)
        {
            // The action string and the Invoke name repeat this method's name as it stands.
            // Changing only one of them breaks either the method lookup or the server's dispatch.
            object[] results = Invoke("AddFloatReigonScheme", new object[] { scheme });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 把数据区域加入分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddRegionToGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject AddRegionToGroup(int[] regionIds, int groupId)
        {
            // The array order must follow the parameter order, regionIds then groupId, because
            // Invoke pairs values with the method's parameters by position and names each element
            // after its parameter.
            object[] results = Invoke("AddRegionToGroup", new object[] { regionIds, groupId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 新建一个浮动区域分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFloatRegionGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FloatRegionGroup CreateFloatRegionGroup()
        {
            // The empty array sends a request with no parameters. results[0] is cast to
            // FloatRegionGroup and is null if the reply carries no group.
            object[] results = Invoke("CreateFloatRegionGroup", new object[0]);
            return (FloatRegionGroup)results[0];
        }

        /// <summary>
        /// 新建一个汇总方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFloatRegionScheme", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FloatRegionScheme CreateFloatRegionScheme()
        {
            // Mirrors CreateFloatRegionGroup, but the reply is cast to FloatRegionScheme.
            object[] results = Invoke("CreateFloatRegionScheme", new object[0]);
            return (FloatRegionScheme)results[0];
        }

        /// <summary>
        /// 删除一组浮动区域分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteReionGroups", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteReionGroups(int[] groupIds)
        {
            // The group ids go as one int array, under the operation name as it stands, which
            // matches the server's action string.
            object[] results = Invoke("DeleteReionGroups", new object[] { groupIds });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按名称取任务中的浮动区域分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFloatRegionGroupByNameInTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FloatRegionGroup GetFloatRegionGroupByNameInTask(string title, int taskId)
        {
            // title and taskId are sent in that order. A reply without a group element yields null
            // through the cast, so the caller should check for null.
            object[] results = Invoke("GetFloatRegionGroupByNameInTask", new object[] { title, taskId });
            return (FloatRegionGroup)results[0];
        }

        /// <summary>
        /// 取任务的浮动区域分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFloatRegionGroupByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FloatRegionGroup[] GetFloatRegionGroupByTaskId(int taskId)
        {
            // Deserialization can return either a null array or an empty one when the task has no
            // groups to report.
            object[] results = Invoke("GetFloatRegionGroupByTaskId", new object[] { taskId });
            return (FloatRegionGroup[])results[0];
        }

        /// <summary>
        /// 按名称取任务中的汇总方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFloatRegionSchemeByNameInTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FloatRegionScheme GetFloatRegionSchemeByNameInTask(string title, int taskId)
        {
            // The same lookup as GetFloatRegionGroupByNameInTask but for schemes. A missing result
            // comes back as null.
            object[] results = Invoke("GetFloatRegionSchemeByNameInTask", new object[] { title, taskId });
            return (FloatRegionScheme)results[0];
        }

        /// <summary>
        /// 取任务的汇总方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFloatRegionSchemeByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FloatRegionScheme[] GetFloatRegionSchemeByTask(int taskId)
        {
            // The scheme IDs returned here are the values the schemeId parameters of
            // GetFloatRegionSettingBySchemeId and RemoveFloatRegionScheme take.
            object[] results = Invoke("GetFloatRegionSchemeByTask", new object[] { taskId });
            return (FloatRegionScheme[])results[0];
        }

        /// <summary>
        /// 取方案的汇总设置
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFloatRegionSettingBySchemeId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FloatRegionSetting[] GetFloatRegionSettingBySchemeId(int schemeId)
        {
            // Settings are fetched one scheme at a time, keyed by the same int each
            // FloatRegionSetting carries in SchemeId.
            object[] results = Invoke("GetFloatRegionSettingBySchemeId", new object[] { schemeId });
            return (FloatRegionSetting[])results[0];
        }

        /// <summary>
        /// 取分组内的数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRegionInGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataRegionDefine[] GetRegionInGroup(int groupId)
        {
            // One of the two calls here whose reply is cast to DataRegionDefine[] rather than to a
            // float region record.
            object[] results = Invoke("GetRegionInGroup", new object[] { groupId });
            return (DataRegionDefine[])results[0];
        }

        /// <summary>
        /// 取任务中不在任何分组的数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRegionNotInAnyGroupByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataRegionDefine[] GetRegionNotInAnyGroupByTask(int taskId)
        {
            // Takes a task id rather than a group id and, like GetRegionInGroup, casts the reply
            // to DataRegionDefine[].
            object[] results = Invoke("GetRegionNotInAnyGroupByTask", new object[] { taskId });
            return (DataRegionDefine[])results[0];
        }

        /// <summary>
        /// 删除汇总方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "RemoveFloatRegionScheme", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject RemoveFloatRegionScheme(int schemeId)
        {
            // Sends only the scheme id. Nothing in the proxy touches that scheme's settings, so
            // any effect on them is up to the server.
            object[] results = Invoke("RemoveFloatRegionScheme", new object[] { schemeId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除一组汇总设置
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "RemoveFloatRegionSettings", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject RemoveFloatRegionSettings(FloatRegionSetting[] settings)
        {
            // Unlike the other removals, this one sends whole FloatRegionSetting objects rather
            // than ids, so every property of each setting is serialized into the request.
            object[] results = Invoke("RemoveFloatRegionSettings", new object[] { settings });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 把数据区域移出分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "RemoveRegionFromGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject RemoveRegionFromGroup(int[] regionIds, int groupId)
        {
            // Same parameter order and shape as AddRegionToGroup, regionIds then groupId, so the
            // two calls mirror each other.
            object[] results = Invoke("RemoveRegionFromGroup", new object[] { regionIds, groupId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新一组汇总设置
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFloatRegionSetting", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFloatRegionSetting(FloatRegionSetting[] settings)
        {
            // Sends the full settings array in the same shape AddFloatRegionSetting uses, so both
            // can take the same list. One ReturnObject covers the whole batch.
            object[] results = Invoke("UpdateFloatRegionSetting", new object[] { settings });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 清空一组分组内的数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "RemoveAllRegionInGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject RemoveAllRegionInGroup(int[] groupIds)
        {
            // Takes group ids rather than region ids, unlike RemoveRegionFromGroup, and sends them
            // all as one array in a single request.
            object[] results = Invoke("RemoveAllRegionInGroup", new object[] { groupIds });
            return (ReturnObject)results[0];
        }
    }
}
