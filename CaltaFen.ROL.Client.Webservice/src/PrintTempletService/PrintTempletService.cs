/*
 * Wraps the print template service as a SOAP client. Every public method packs its arguments, in
 * declared order, into an object array and hands it to the inherited Invoke under its own method
 * name. Invoke sends one blocking wrapped-literal request to Url and returns the decoded response
 * parts, and element 0 is cast to the return type. Instances share only base-class state such as
 * Url, Timeout and credentials, so Url must be set before the first call. Create calls return
 * server-built objects, write calls return a ReturnObject, Synchonous calls return an int, and
 * service faults arrive as a SoapException from Invoke.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.PrintTempletService
{
    /// <summary>
    /// 打印模板服务（webservice/PrintTempletService.asmx）的客户端代理：打印模板与打印模板分组的增删改查和同步。
    /// Callers point Url at their server: &lt;server&gt;/webservice/PrintTempletService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "PrintTempletServiceSoap", Namespace = PrintTempletService.ServiceNamespace)]
    public class PrintTempletService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        /// <summary>
        /// ServiceNamespace prefixes each SOAPAction and qualifies the wrapped request and response
        /// elements and ReturnObject's XML type, so it must match the server exactly.
        /// </summary>
        public PrintTempletService()
        {
            // Points at a service on the local machine; callers on any other host overwrite Url
            // after construction, because every Invoke posts to whatever Url holds at call time.
            Url = "http://localhost/webservice/PrintTempletService.asmx";
        }

        /// <summary>
        /// 新建一个打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreatePrintTemplet", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTemplet CreatePrintTemplet()
        {
            // The empty argument array matches the empty parameter list; the name passed to Invoke
            // must equal this C# method's name, since the base class finds the SOAP metadata by
            // that name and fails otherwise.
            object[] results = Invoke("CreatePrintTemplet", new object[0]);
            // Element 0 of the response is the return value; if the service returns no template,
            // the cast gives null rather than throwing.
            return (PrintTemplet)results[0];
        }

        /// <summary>
        /// 新建一组打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreatePrintTemplets", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTemplet[] CreatePrintTemplets(int count)
        {
            // count is sent unchecked, so zero or a negative number reaches the server as is; the
            // length of the returned array is whatever the server decides.
            object[] results = Invoke("CreatePrintTemplets", new object[] { count });
            return (PrintTemplet[])results[0];
        }

        /// <summary>
        /// 保存新的打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertPrintTemplet", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertPrintTemplet(PrintTemplet printTemplet)
        {
            // The template is serialized by XmlSerializer under the service namespace; nothing is
            // validated locally before sending, so the server decides how a bad argument is
            // handled.
            object[] results = Invoke("InsertPrintTemplet", new object[] { printTemplet });
            // Failures can come back two ways, as HasErr in this object or as an exception thrown
            // by Invoke, so callers check both.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存一组新的打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertPrintTemplets", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertPrintTemplets(PrintTemplet[] printTemplets)
        {
            // All templates travel in one request and one ReturnObject answers for the whole
            // array, so the result is not broken down per item.
            object[] results = Invoke("InsertPrintTemplets", new object[] { printTemplets });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdatePrintTemplet", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdatePrintTemplet(PrintTemplet printTemplet)
        {
            // Sends the whole template object; no separate key is passed, so the object's own
            // contents are all the server gets to find the record.
            object[] results = Invoke("UpdatePrintTemplet", new object[] { printTemplet });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新一组打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdatePrintTemplets", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdatePrintTemplets(PrintTemplet[] printTemplets)
        {
            // Array form of UpdatePrintTemplet in one round trip; an empty array still makes a
            // request.
            object[] results = Invoke("UpdatePrintTemplets", new object[] { printTemplets });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeletePrintTemplet", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeletePrintTemplet(int printTempletId)
        {
            // Only the integer key travels; how an unknown id is reported is up to the service, so
            // read HasErr rather than assume success.
            object[] results = Invoke("DeletePrintTemplet", new object[] { printTempletId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除一组打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeletePrintTemplets", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeletePrintTemplets(int[] printTempletIds)
        {
            // The ids go as one int array in a single request; duplicates and an empty array are
            // not filtered here.
            object[] results = Invoke("DeletePrintTemplets", new object[] { printTempletIds });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除分组中表单的运行期打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteRuntimePrintTempletByFormId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteRuntimePrintTempletByFormId(int groupId, int formId)
        {
            // Arguments are positional, groupId first and then formId; both are int, so swapping
            // them compiles but addresses other records.
            object[] results = Invoke("DeleteRuntimePrintTempletByFormId", new object[] { groupId, formId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryPrintTempletById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTemplet QueryPrintTempletById(int printTempletId)
        {
            // A reply without a template casts to null, so check the result before use.
            object[] results = Invoke("QueryPrintTempletById", new object[] { printTempletId });
            return (PrintTemplet)results[0];
        }

        /// <summary>
        /// 取分组中表单的打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryPrintTempletByFormId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTemplet QueryPrintTempletByFormId(int groupId, int formId)
        {
            // Same groupId-then-formId order as DeleteRuntimePrintTempletByFormId; a reply without
            // a template casts to null.
            object[] results = Invoke("QueryPrintTempletByFormId", new object[] { groupId, formId });
            return (PrintTemplet)results[0];
        }

        /// <summary>
        /// 取分组的全部打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetPrintTempletByGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTemplet[] GetPrintTempletByGroup(int printTempletGroupId)
        {
            // XmlSerializer gives null when the array element is absent and an empty array when it
            // is present but empty, so treat both as no templates.
            object[] results = Invoke("GetPrintTempletByGroup", new object[] { printTempletGroupId });
            return (PrintTemplet[])results[0];
        }

        /// <summary>
        /// 取分组的全部打印模板（不含打印数据）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetPrintTempletByGroupWithoutPrintData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTemplet[] GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId)
        {
            // Same call shape and cast as GetPrintTempletByGroup; only the operation name sent
            // differs, and that name alone selects the service behaviour.
            object[] results = Invoke("GetPrintTempletByGroupWithoutPrintData", new object[] { printTempletGroupId });
            return (PrintTemplet[])results[0];
        }

        /// <summary>
        /// 取分组中一组表单的打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetPrintTempletInGroupByFormId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTemplet[] GetPrintTempletInGroupByFormId(ParamObject paramObject, int printTempletGroupId, int[] formIds, bool hasData)
        {
            // Unlike the group queries above, this one also sends a ParamObject, first; hasData
            // lets one operation serve both with and without print data, and formIds goes as one
            // array.
            object[] results = Invoke("GetPrintTempletInGroupByFormId", new object[] { paramObject, printTempletGroupId, formIds, hasData });
            return (PrintTemplet[])results[0];
        }

        /// <summary>
        /// 删除分组的全部打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DelPrintTempletByGroupId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DelPrintTempletByGroupId(ParamObject paramObject, int groupId)
        {
            // The Del calls send a ParamObject before the key, while the Delete calls send bare
            // ids; one request removes every template of the group.
            object[] results = Invoke("DelPrintTempletByGroupId", new object[] { paramObject, groupId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除表单的全部打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DelAllPrintTempletByFormId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DelAllPrintTempletByFormId(ParamObject paramObject, int formId)
        {
            // Removes a form's templates regardless of group, unlike
            // DeleteRuntimePrintTempletByFormId, which is limited to one group.
            object[] results = Invoke("DelAllPrintTempletByFormId", new object[] { paramObject, formId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除任务的全部打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DelAllPrintTempletByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DelAllPrintTempletByTaskId(ParamObject paramObject, int taskId)
        {
            // Scope is a task id; as with the other Del calls, the ParamObject must come before
            // the key in the argument array.
            object[] results = Invoke("DelAllPrintTempletByTaskId", new object[] { paramObject, taskId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除一组表单的全部打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DelAllPrintTempletByFormIds", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DelAllPrintTempletByFormIds(ParamObject paramObject, int[] formIds)
        {
            // Plural of DelAllPrintTempletByFormId: all form ids go in one array and one
            // ReturnObject answers for the lot.
            object[] results = Invoke("DelAllPrintTempletByFormIds", new object[] { paramObject, formIds });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 新建一个打印模板分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreatePrintTempletGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTempletGroup CreatePrintTempletGroup()
        {
            // Group counterpart of CreatePrintTemplet with no arguments; InsertPrintTempletGroup
            // is the separate call that stores a group.
            object[] results = Invoke("CreatePrintTempletGroup", new object[0]);
            return (PrintTempletGroup)results[0];
        }

        /// <summary>
        /// 保存新的打印模板分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertPrintTempletGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            // Sends the group object as the single wrapped parameter; the outcome comes back only
            // through the ReturnObject or an exception.
            object[] results = Invoke("InsertPrintTempletGroup", new object[] { printTempletGroup });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新打印模板分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdatePrintTempletGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdatePrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            // As with UpdatePrintTemplet, no key is sent apart from the object itself.
            object[] results = Invoke("UpdatePrintTempletGroup", new object[] { printTempletGroup });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除打印模板分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeletePrintTempletGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeletePrintTempletGroup(int printTempletGroupId)
        {
            // Takes the bare group id; templates of the group are not touched by this client, and
            // DelPrintTempletByGroupId is the separate call that removes them.
            object[] results = Invoke("DeletePrintTempletGroup", new object[] { printTempletGroupId });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取打印模板分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryPrintTempletGroupById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTempletGroup QueryPrintTempletGroupById(int printTempletGroupId)
        {
            // Group lookup by key; a reply without a group casts to null.
            object[] results = Invoke("QueryPrintTempletGroupById", new object[] { printTempletGroupId });
            return (PrintTempletGroup)results[0];
        }

        /// <summary>
        /// 取全部打印模板分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllPrintTempletGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintTempletGroup[] GetAllPrintTempletGroup()
        {
            // No arguments; as with the other array results, a null array means the service sent
            // none.
            object[] results = Invoke("GetAllPrintTempletGroup", new object[0]);
            return (PrintTempletGroup[])results[0];
        }

        /// <summary>
        /// 把打印模板同步到运行期
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynchonousPrintTemplet", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int SynchonousPrintTemplet(PrintTemplet printTemplet)
        {
            // Returns a bare int instead of a ReturnObject; the value is unboxed from element 0
            // and passed back without being interpreted here.
            object[] results = Invoke("SynchonousPrintTemplet", new object[] { printTemplet });
            return (int)results[0];
        }

        /// <summary>
        /// 把分组的一组打印模板同步到运行期，nullForms 为没有模板的表单
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynchonousPrintTemplets", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int SynchonousPrintTemplets(int printTempletGroupId, int[] nullForms, PrintTemplet[] printTemplets)
        {
            // All three arguments go in one request, so the templates and the list of
            // template-less forms reach the service together for the same group.
            object[] results = Invoke("SynchonousPrintTemplets", new object[] { printTempletGroupId, nullForms, printTemplets });
            return (int)results[0];
        }

        /// <summary>
        /// 把打印模板分组同步到运行期
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynchonousPrintTempletGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int SynchonousPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            // Sends one whole group object; the int result, like that of the other Synchonous
            // calls, is handed back unchanged.
            object[] results = Invoke("SynchonousPrintTempletGroup", new object[] { printTempletGroup });
            return (int)results[0];
        }

        /// <summary>
        /// 同步全部打印方案
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynchonousAllSchemes", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int SynchonousAllSchemes()
        {
            // No arguments and one blocking round trip for everything; a long run on the server
            // counts against the base class Timeout, which ends the call with an exception.
            object[] results = Invoke("SynchonousAllSchemes", new object[0]);
            return (int)results[0];
        }
    }
}
