/*
 * Wraps a SOAP form service as a synchronous client, where every public method boxes its arguments
 * into an object array, hands them with its own method name to the inherited Invoke, and casts the
 * first element of the returned array to its declared type. Invoke uses that name string to find
 * the method's SoapDocumentMethod attribute and builds a document/literal, wrapped request in the
 * shared namespace, so each name string, argument order and attribute must stay in step. The only
 * state is the inherited connection settings, chiefly Url, which callers set before calling.
 * Create methods fetch blank objects from the server, Insert and Update send them back, and Query
 * or Get methods read them.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 表单服务（webservice/FormService.asmx）的客户端代理：表单、表单分组、数据区域与数据链接定义的增删改查。
    /// Callers point Url at their server: &lt;server&gt;/webservice/FormService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "FormServiceSoap", Namespace = FormService.ServiceNamespace)]
    public class FormService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        /// <summary>
        /// Building a proxy opens no connection; nothing goes over the network until the first
        /// method call, and every call uses whatever Url holds at the moment Invoke runs.
        /// </summary>
        public FormService()
        {
            // The preset address targets the local machine; a caller using another server replaces
            // Url with its own server address ending in the same path, because no method checks or
            // rebuilds the endpoint.
            Url = "http://localhost/webservice/FormService.asmx";
        }

        /// <summary>
        /// 新建一个表单定义（取得新标识与默认值）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFormDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine CreateFormDefine()
        {
            // Invoke looks up this method's attribute by the name string, so the string must equal
            // the C# method name exactly or the call fails before anything is sent. The
            // attribute's action is the namespace constant with the name appended and no separator
            // added, so the constant's trailing slash is what divides the two parts. An empty
            // array is passed because the operation takes no parameters.
            object[] results = Invoke("CreateFormDefine", new object[0]);
            // Invoke places the return value first in the array, followed by any out parameters,
            // of which there are none here; a cast of a null element yields null rather than
            // throwing, so callers must check for it.
            return (FormDefine)results[0];
        }

        /// <summary>
        /// 保存新的表单定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFormDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFormDefine(FormDefine formDefine)
        {
            // The argument array is positional, so its elements are matched to this method's
            // parameters in declaration order when the request is written; adding a parameter
            // means adding its value at the same position here.
            object[] results = Invoke("InsertFormDefine", new object[] { formDefine });
            // Failure reported inside the returned ReturnObject does not throw; only a SOAP fault
            // from the server makes Invoke raise a SoapException, while HTTP or network errors
            // surface as WebException, so callers handle both paths.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存新表单并加入分组，成功时 ErrMessage 为新表单的标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddNewFormDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject AddNewFormDefine(FormDefine formDefine, int ownerFormGroupId)
        {
            // ownerFormGroupId is boxed and sent in the same wrapped request as the form, so
            // saving and grouping take one round trip instead of InsertFormDefine followed by
            // AddFormToGroup.
            object[] results = Invoke("AddNewFormDefine", new object[] { formDefine, ownerFormGroupId });
            // The returned ReturnObject is the caller's only sign of success, since the proxy
            // inspects nothing in it.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新表单定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFormDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFormDefine(FormDefine formDefine)
        {
            // The whole FormDefine is serialized as it stands at call time; the proxy keeps no
            // copy, so edits made to the object after this returns reach the server only when it
            // is sent again.
            object[] results = Invoke("UpdateFormDefine", new object[] { formDefine });
            // As with every cast in this class, the deserializer builds the element from this
            // method's declared return type, so the cast matches unless the name string points at
            // a different method.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新表单中数据项的显示标签
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFormDefineLabels", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFormDefineLabels(FormDefine formDefine, bool updateRuntimeFormTimeStamp)
        {
            // updateRuntimeFormTimeStamp travels as a plain boolean element; the proxy gives it no
            // meaning and forwards it unchanged.
            object[] results = Invoke("UpdateFormDefineLabels", new object[] { formDefine, updateRuntimeFormTimeStamp });
            // A null result here means the response carried no ReturnObject element, which the
            // cast passes through as null.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除表单定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormDefine(int formId, bool delLinkedEntity)
        {
            // Both arguments are value types boxed into the array; delLinkedEntity is forwarded as
            // given and decides nothing on the client side.
            object[] results = Invoke("DeleteFormDefine", new object[] { formId, delLinkedEntity });
            // Same result handling as the other delete calls: the ReturnObject must be read to
            // learn whether anything was removed.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取表单定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine QueryFormDefineById(int formId)
        {
            // Invoke blocks the calling thread until the response arrives or the inherited Timeout
            // elapses, so a slow server stalls the caller; no asynchronous variant is declared in
            // this class.
            object[] results = Invoke("QueryFormDefineById", new object[] { formId });
            // A lookup that yields nothing arrives as null through this cast rather than as an
            // exception, so callers test the result before use.
            return (FormDefine)results[0];
        }

        /// <summary>
        /// 按标识取运行期表单定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryRuntimeFormDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine QueryRuntimeFormDefineById(int formId)
        {
            // Differs from QueryFormDefineById only in the operation name written into the
            // request; argument and result handling are identical.
            object[] results = Invoke("QueryRuntimeFormDefineById", new object[] { formId });
            // The result is a FormDefine of the same type as the design-time query, so callers
            // tell the two apart only by which method they called.
            return (FormDefine)results[0];
        }

        /// <summary>
        /// 按编码取任务中的表单定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormDefineByCodeInTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine QueryFormDefineByCodeInTask(int taskId, string formDefineCode)
        {
            // Arguments go in the order taskId then formDefineCode, matching the parameter list;
            // swapping them would still compile because the array is untyped, and would fail only
            // at run time during serialization.
            object[] results = Invoke("QueryFormDefineByCodeInTask", new object[] { taskId, formDefineCode });
            // Returns a single FormDefine, unlike the task-free QueryFormDefineByCode, which
            // returns an array.
            return (FormDefine)results[0];
        }

        /// <summary>
        /// 按编码取表单定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormDefineByCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[] QueryFormDefineByCode(string formDefineCode)
        {
            // The code string is sent verbatim; the proxy neither trims nor validates it.
            object[] results = Invoke("QueryFormDefineByCode", new object[] { formDefineCode });
            // An array result can be empty or null depending on what the response holds, so a
            // caller checks for null before iterating.
            return (FormDefine[])results[0];
        }

        /// <summary>
        /// 取任务的全部表单定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormDefinesInTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[] GetAllFormDefinesInTask(int taskId)
        {
            // taskId is the only filter; the proxy adds no paging, so the whole set for the task
            // arrives in one response.
            object[] results = Invoke("GetAllFormDefinesInTask", new object[] { taskId });
            // Each FormDefine in the array comes back with its full contents; the
            // WithoutBinaryData variant further down asks for the same set under a different
            // operation name.
            return (FormDefine[])results[0];
        }

        /// <summary>
        /// 取全部表单定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[] GetAllFormDefines()
        {
            // Parameterless calls pass an empty array rather than null, giving Invoke an empty
            // argument list to serialize into an empty wrapper element.
            object[] results = Invoke("GetAllFormDefines", new object[0]);
            // The full list across all tasks arrives in a single response, so memory use on the
            // client grows with the number of forms held by the server.
            return (FormDefine[])results[0];
        }

        /// <summary>
        /// 为表单设置报表数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SetReportDataToForm", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetReportDataToForm(int formId, string reportData)
        {
            // Declared void, so the array Invoke returns is discarded; the call still waits for
            // the server's response, and a fault raised there still throws here, so success is
            // known only by the absence of an exception.
            Invoke("SetReportDataToForm", new object[] { formId, reportData });
        }

        /// <summary>
        /// 新建一个表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateFormGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormGroup CreateFormGroup()
        {
            // Like the other Create calls, this asks the server for the new object instead of
            // constructing it locally, so each new group costs a round trip before it can be
            // filled in and passed to InsertFormGroup.
            object[] results = Invoke("CreateFormGroup", new object[0]);
            // The FormGroup returned exists only on the client until InsertFormGroup sends it
            // back.
            return (FormGroup)results[0];
        }

        /// <summary>
        /// 保存新的表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertFormGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertFormGroup(FormGroup formGroup)
        {
            // The group is sent as a single serialized object; any child groups or forms it refers
            // to are written only as far as FormGroup's own members carry them.
            object[] results = Invoke("InsertFormGroup", new object[] { formGroup });
            // Insert results come back in a ReturnObject rather than as an exception, so a
            // rejected insert must be detected by reading it.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateFormGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateFormGroup(FormGroup formGroup)
        {
            // Sends the full FormGroup as it stands; the proxy does not compare it with any
            // earlier state.
            object[] results = Invoke("UpdateFormGroup", new object[] { formGroup });
            // The ReturnObject is passed straight to the caller without inspection.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteFormGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteFormGroup(int formGroupId)
        {
            // Only the identifier travels; unlike DeleteFormDefine there is no flag for linked
            // entities in this request.
            object[] results = Invoke("DeleteFormGroup", new object[] { formGroupId });
            // Whatever the server does with forms inside the group is reported, if at all, through
            // this ReturnObject.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormGroupById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormGroup QueryFormGroupById(int formGroupId)
        {
            // Same blocking, single-argument pattern as the other by-identifier queries; an
            // unmatched identifier can yield null.
            object[] results = Invoke("QueryFormGroupById", new object[] { formGroupId });
            // The cast gives the caller a FormGroup object or null, never a partial array.
            return (FormGroup)results[0];
        }

        /// <summary>
        /// 按标题取任务中的表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormGroupByTitleInTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormGroup[] QueryFormGroupByTitleInTask(int taskId, string formGroupTitle)
        {
            // Titles are not assumed unique, which is why the result type is an array even within
            // one task.
            object[] results = Invoke("QueryFormGroupByTitleInTask", new object[] { taskId, formGroupTitle });
            // The array may hold several groups sharing the title, so callers needing one group
            // choose among them.
            return (FormGroup[])results[0];
        }

        /// <summary>
        /// 按标题取表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormGroupByTitle", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormGroup[] QueryFormGroupByTitle(string formGroupTitle)
        {
            // Without a task to narrow it, this title lookup can match groups from every task.
            object[] results = Invoke("QueryFormGroupByTitle", new object[] { formGroupTitle });
            // Null and empty results both mean no match from the caller's point of view, but only
            // null needs a guard before iterating.
            return (FormGroup[])results[0];
        }

        /// <summary>
        /// 取任务的根表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRootFormGroupsByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormGroup[] GetRootFormGroupsByTask(int taskId)
        {
            // Returns only the top level for the task; deeper levels come from GetChildFormGroups
            // called per group.
            object[] results = Invoke("GetRootFormGroupsByTask", new object[] { taskId });
            // A caller building a tree starts from this array and recurses through
            // GetChildFormGroups, one round trip per group.
            return (FormGroup[])results[0];
        }

        /// <summary>
        /// 取全部根表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRootFormGroups", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormGroup[] GetRootFormGroups()
        {
            // The task-free counterpart of GetRootFormGroupsByTask, sent with an empty argument
            // list.
            object[] results = Invoke("GetRootFormGroups", new object[0]);
            // Roots across all tasks arrive in one array, so a caller grouping them by task must
            // do that itself.
            return (FormGroup[])results[0];
        }

        /// <summary>
        /// 取表单所在的分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFormGroupsByFormId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormGroup[] GetFormGroupsByFormId(int formId)
        {
            // A form can belong to several groups, which is why an array is returned for one
            // formId.
            object[] results = Invoke("GetFormGroupsByFormId", new object[] { formId });
            // An empty or null result means the form is in no group, or that the identifier
            // matched nothing; the proxy cannot tell these apart.
            return (FormGroup[])results[0];
        }

        /// <summary>
        /// 取分组的子分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetChildFormGroups", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormGroup[] GetChildFormGroups(int formGroupId)
        {
            // Returns one level of children only; walking the hierarchy takes one call per level.
            object[] results = Invoke("GetChildFormGroups", new object[] { formGroupId });
            // Each child FormGroup can be fed back into this method to reach the next level.
            return (FormGroup[])results[0];
        }

        /// <summary>
        /// 取全部表单分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormGroups", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormGroup[] GetAllFormGroups()
        {
            // Returns groups at every level in one flat array, unlike the root and child calls,
            // which return one level at a time.
            object[] results = Invoke("GetAllFormGroups", new object[0]);
            // The flat array carries no nesting itself; any parent relation is only what
            // FormGroup's members hold.
            return (FormGroup[])results[0];
        }

        /// <summary>
        /// 把表单加入分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddFormToGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject AddFormToGroup(int formId, int formGroupId)
        {
            // formId comes first and formGroupId second, the reverse of AddNewFormDefine's order,
            // so call sites must follow this signature rather than the older call's layout.
            object[] results = Invoke("AddFormToGroup", new object[] { formId, formGroupId });
            // Adding a form already in the group is settled by the server and reported, if at all,
            // in the ReturnObject.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 把表单移出分组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "RemoveFormFromGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject RemoveFormFromGroup(int formId, int formGroupId)
        {
            // Arguments mirror AddFormToGroup, so the two calls undo each other on the same
            // identifier pair.
            object[] results = Invoke("RemoveFormFromGroup", new object[] { formId, formGroupId });
            // Removal touches only the link between form and group; the form itself stays, as
            // DeleteFormDefine is the separate call for that.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 取分组内的全部表单
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormsInGroup", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[] GetAllFormsInGroup(int formGroupId)
        {
            // Full form contents are returned; GetAllFormsInGroupWithoutBinaryData is the
            // lighter-request twin further down.
            object[] results = Invoke("GetAllFormsInGroup", new object[] { formGroupId });
            // Each element is a complete FormDefine, so the response size grows with the number
            // and size of forms in the group.
            return (FormDefine[])results[0];
        }

        /// <summary>
        /// 取全部表单与分组的关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormGroupLink", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public GroupDefine[] GetAllFormGroupLink()
        {
            // Returns GroupDefine objects, a type distinct from FormGroup, holding the
            // form-to-group links rather than the groups themselves.
            object[] results = Invoke("GetAllFormGroupLink", new object[0]);
            // The whole link table arrives in one array; callers index it themselves if they need
            // lookups by form or group.
            return (GroupDefine[])results[0];
        }

        /// <summary>
        /// 新建一个数据区域定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateDataRegionDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataRegionDefine CreateDataRegionDefine()
        {
            // One server round trip per new region; CreateDataRegionDefines fetches several at
            // once.
            object[] results = Invoke("CreateDataRegionDefine", new object[0]);
            // The region exists only on the client until passed to InsertDataRegionDefine or
            // InsertDataRegionDefines.
            return (DataRegionDefine)results[0];
        }

        /// <summary>
        /// 新建一组数据区域定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateDataRegionDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataRegionDefine[] CreateDataRegionDefines(int count)
        {
            // count is forwarded unchecked, so a zero or negative value reaches the server as
            // given and the outcome is decided there.
            object[] results = Invoke("CreateDataRegionDefines", new object[] { count });
            // For a count of 5 the caller receives the blank regions in one response instead of
            // five separate CreateDataRegionDefine calls.
            return (DataRegionDefine[])results[0];
        }

        /// <summary>
        /// 保存新的数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertDataRegionDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertDataRegionDefine(DataRegionDefine dataRegionDefine)
        {
            // Saves one region per round trip; for many regions the array overload below sends
            // them in a single request.
            object[] results = Invoke("InsertDataRegionDefine", new object[] { dataRegionDefine });
            // A ReturnObject, not an exception, reports a rejected region.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存一组新的数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertDataRegionDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertDataRegionDefines(DataRegionDefine[] dataRegionDefines)
        {
            // The array is sent as one argument and serialized as a single element containing
            // every region, so all of them travel in one request.
            object[] results = Invoke("InsertDataRegionDefines", new object[] { dataRegionDefines });
            // One ReturnObject covers the whole batch, so the caller cannot tell from the type
            // alone which element failed.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateDataRegionDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateDataRegionDefine(DataRegionDefine dataRegionDefine)
        {
            // Sends the full region as it stands; no change tracking happens on the client.
            object[] results = Invoke("UpdateDataRegionDefine", new object[] { dataRegionDefine });
            // Result handling matches the other update calls.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新一组数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateDataRegionDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateDataRegionDefines(DataRegionDefine[] dataRegionDefines)
        {
            // The batch counterpart of UpdateDataRegionDefine, sent as one request with one
            // ReturnObject back.
            object[] results = Invoke("UpdateDataRegionDefines", new object[] { dataRegionDefines });
            // The ReturnObject is the only record of what the server applied.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteDataRegionDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteDataRegionDefine(int dataRegionId, bool delLinkedEntity)
        {
            // delLinkedEntity is boxed as a boolean and forwarded unchanged, as in
            // DeleteFormDefine.
            object[] results = Invoke("DeleteDataRegionDefine", new object[] { dataRegionId, delLinkedEntity });
            // Whether linked items were removed is known only from the server's reply.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除一组数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteDataRegionDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteDataRegionDefines(int[] dataRegionIds, bool delLinkedEntities)
        {
            // The identifier array and the single flag go as two arguments, so one flag value
            // applies to every identifier in the batch.
            object[] results = Invoke("DeleteDataRegionDefines", new object[] { dataRegionIds, delLinkedEntities });
            // A single ReturnObject answers for all identifiers in the batch.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryDataRegionDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataRegionDefine QueryDataRegionDefineById(int dataRegionId)
        {
            // An unmatched identifier can come back as null through this cast.
            object[] results = Invoke("QueryDataRegionDefineById", new object[] { dataRegionId });
            // The caller receives one region object or null.
            return (DataRegionDefine)results[0];
        }

        /// <summary>
        /// 取表单的全部数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllRegionsInForm", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataRegionDefine[] GetAllRegionsInForm(int formId)
        {
            // All regions of one form arrive in a single response.
            object[] results = Invoke("GetAllRegionsInForm", new object[] { formId });
            // Callers check for null before iterating, as with the other array results.
            return (DataRegionDefine[])results[0];
        }

        /// <summary>
        /// 取单表数据区域
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetDataRegionsBySingleTableID", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataRegionDefine[] GetDataRegionsBySingleTableID(int tableID)
        {
            // The parameter is spelled tableID here, and the name string keeps the method's exact
            // casing, which Invoke's name lookup requires.
            object[] results = Invoke("GetDataRegionsBySingleTableID", new object[] { tableID });
            // The array can hold several regions that share the same table identifier.
            return (DataRegionDefine[])results[0];
        }

        /// <summary>
        /// 新建一个数据链接定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateDataLinkDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataLinkDefine CreateDataLinkDefine()
        {
            // One server round trip per new link; CreateDataLinkDefines fetches several at once.
            object[] results = Invoke("CreateDataLinkDefine", new object[0]);
            // The link exists only on the client until one of the Insert calls sends it back.
            return (DataLinkDefine)results[0];
        }

        /// <summary>
        /// 新建一组数据链接定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateDataLinkDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataLinkDefine[] CreateDataLinkDefines(int count)
        {
            // count is forwarded unchecked, as in CreateDataRegionDefines.
            object[] results = Invoke("CreateDataLinkDefines", new object[] { count });
            // For a count of 3 the caller receives the blank links in one response.
            return (DataLinkDefine[])results[0];
        }

        /// <summary>
        /// 保存新的数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertDataLinkDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            // Saves one link per round trip; the array overload below batches them.
            object[] results = Invoke("InsertDataLinkDefine", new object[] { dataLinkDefine });
            // A rejected link is reported in the ReturnObject, not thrown.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 保存一组新的数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertDataLinkDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertDataLinkDefines(DataLinkDefine[] dataLinkDefines)
        {
            // All links travel as one serialized array argument in a single request.
            object[] results = Invoke("InsertDataLinkDefines", new object[] { dataLinkDefines });
            // One ReturnObject answers for the whole batch.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateDataLinkDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            // The full link object is sent as it stands at call time.
            object[] results = Invoke("UpdateDataLinkDefine", new object[] { dataLinkDefine });
            // Result handling matches the other update calls.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新一组数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateDataLinkDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateDataLinkDefines(DataLinkDefine[] dataLinkDefines)
        {
            // Batch update sent as one request, one ReturnObject back.
            object[] results = Invoke("UpdateDataLinkDefines", new object[] { dataLinkDefines });
            // The proxy passes the reply through untouched.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteDataLinkDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteDataLinkDefine(int dataLinkId)
        {
            // Takes no linked-entity flag, unlike the form and region deletes.
            object[] results = Invoke("DeleteDataLinkDefine", new object[] { dataLinkId });
            // Whether the link existed is known only from this reply.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除一组数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteDataLinkDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteDataLinkDefines(int[] dataLinkIds)
        {
            // The identifier array is the only argument; an empty array is still sent as a
            // request.
            object[] results = Invoke("DeleteDataLinkDefines", new object[] { dataLinkIds });
            // A single ReturnObject covers every identifier in the array.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除数据区域的全部数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteDataLinkDefineByRegionId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteDataLinkDefineByRegionId(int dataRegionId)
        {
            // Deletes by the owning region, so the caller needs no list of link identifiers.
            object[] results = Invoke("DeleteDataLinkDefineByRegionId", new object[] { dataRegionId });
            // The reply covers every link the server removed for the region.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除引用数据项的数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteDataLinkDefinesByFieldId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteDataLinkDefinesByFieldId(ParamObject paramObject, int fieldId)
        {
            // paramObject is serialized first and fieldId second, matching the signature; the
            // proxy does not read either.
            object[] results = Invoke("DeleteDataLinkDefinesByFieldId", new object[] { paramObject, fieldId });
            // The reply is passed through untouched.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除引用一组数据项的数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteDataLinkDefinesByFieldIds", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteDataLinkDefinesByFieldIds(ParamObject paramObject, int[] fieldIds)
        {
            // Batch form of DeleteDataLinkDefinesByFieldId, with the same leading paramObject and
            // an identifier array in place of one identifier.
            object[] results = Invoke("DeleteDataLinkDefinesByFieldIds", new object[] { paramObject, fieldIds });
            // One ReturnObject covers every field identifier in the batch.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryDataLinkDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataLinkDefine QueryDataLinkDefineById(int dataLinkId)
        {
            // An unmatched identifier can come back as null.
            object[] results = Invoke("QueryDataLinkDefineById", new object[] { dataLinkId });
            // The caller receives one link object or null.
            return (DataLinkDefine)results[0];
        }

        /// <summary>
        /// 取表单的全部数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllLinksInForm", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataLinkDefine[] GetAllLinksInForm(int formId)
        {
            // All links in one form arrive in a single response, whatever region they belong to.
            object[] results = Invoke("GetAllLinksInForm", new object[] { formId });
            // Callers check for null before iterating.
            return (DataLinkDefine[])results[0];
        }

        /// <summary>
        /// 取数据区域的全部数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllLinksInRegion", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataLinkDefine[] GetAllLinksInRegion(int dataRegionId)
        {
            // Narrower than GetAllLinksInForm because the request names a single region.
            object[] results = Invoke("GetAllLinksInRegion", new object[] { dataRegionId });
            // The array covers the one region named in the request.
            return (DataLinkDefine[])results[0];
        }

        /// <summary>
        /// 取引用数据项的数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRefrencedDataLinkByField", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataLinkDefine[] GetRefrencedDataLinkByField(int fieldId)
        {
            // The name string keeps the method's spelling exactly, including
            // GetRefrencedDataLinkByField, because Invoke matches it against the C# method name.
            object[] results = Invoke("GetRefrencedDataLinkByField", new object[] { fieldId });
            // The array holds every link returned for the field.
            return (DataLinkDefine[])results[0];
        }

        /// <summary>
        /// 取一组表单中的枚举数据项及引用它们的数据链接
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllEnumsInForms", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EnumSetObject[] GetAllEnumsInForms(FormDefine[] forms)
        {
            // The forms array is serialized whole into the request, so a long array or large forms
            // make a large upload; passing forms fetched without binary data sends whatever they
            // currently hold.
            object[] results = Invoke("GetAllEnumsInForms", new object[] { forms });
            // Results come back as EnumSetObject entries, a type separate from the link and form
            // types.
            return (EnumSetObject[])results[0];
        }

        /// <summary>
        /// 取全部表单定义（不含二进制数据）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormDefinesWithoutBinaryData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[] GetAllFormDefinesWithoutBinaryData()
        {
            // Same shape as GetAllFormDefines; only the operation name differs.
            object[] results = Invoke("GetAllFormDefinesWithoutBinaryData", new object[0]);
            // Members carrying binary data cannot be assumed filled in these objects.
            return (FormDefine[])results[0];
        }

        /// <summary>
        /// 取任务的全部表单定义（不含二进制数据）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormDefinesInTaskWithoutBinaryData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[] GetAllFormDefinesInTaskWithoutBinaryData(int taskId)
        {
            // Task-scoped version of the call above, with taskId as its single argument.
            object[] results = Invoke("GetAllFormDefinesInTaskWithoutBinaryData", new object[] { taskId });
            // Members carrying binary data cannot be assumed filled in these objects.
            return (FormDefine[])results[0];
        }

        /// <summary>
        /// 取分组内的全部表单（不含二进制数据）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormsInGroupWithoutBinaryData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[] GetAllFormsInGroupWithoutBinaryData(int formGroupId)
        {
            // Same request shape as GetAllFormsInGroup, under a different operation name.
            object[] results = Invoke("GetAllFormsInGroupWithoutBinaryData", new object[] { formGroupId });
            // Members carrying binary data cannot be assumed filled in these objects.
            return (FormDefine[])results[0];
        }

        /// <summary>
        /// 按编码取任务中的表单定义（不含二进制数据）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormDefineByCodeInTaskWithoutBinaryData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine QueryFormDefineByCodeInTaskWithoutBinaryData(int taskId, string formDefineCode)
        {
            // Arguments keep the taskId-then-code order of QueryFormDefineByCodeInTask.
            object[] results = Invoke("QueryFormDefineByCodeInTaskWithoutBinaryData", new object[] { taskId, formDefineCode });
            // A single FormDefine or null, as with the full-data variant.
            return (FormDefine)results[0];
        }

        /// <summary>
        /// 按编码取表单定义（不含二进制数据）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormDefineByCodeWithoutBinaryData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[] QueryFormDefineByCodeWithoutBinaryData(string formDefineCode)
        {
            // Like QueryFormDefineByCode, returns an array because no task narrows the match.
            object[] results = Invoke("QueryFormDefineByCodeWithoutBinaryData", new object[] { formDefineCode });
            // Callers check for null before iterating.
            return (FormDefine[])results[0];
        }

        /// <summary>
        /// 按标识取表单定义（不含二进制数据）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryFormDefineByIdWithoutBinaryData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine QueryFormDefineByIdWithoutBinaryData(int formId)
        {
            // Same single-identifier pattern as QueryFormDefineById.
            object[] results = Invoke("QueryFormDefineByIdWithoutBinaryData", new object[] { formId });
            // An unmatched identifier can come back as null.
            return (FormDefine)results[0];
        }

        /// <summary>
        /// 从其他来源取分组的表单
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllFormsFromOther", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[] GetAllFormsFromOther(int formGroupId, bool withoutBinaryData, int sourceKind)
        {
            // The three values are boxed in signature order: group identifier, binary-data flag,
            // then sourceKind; sourceKind is an int forwarded without a range check.
            object[] results = Invoke("GetAllFormsFromOther", new object[] { formGroupId, withoutBinaryData, sourceKind });
            // The same FormDefine array type as the other group queries, so callers handle the
            // result the same way.
            return (FormDefine[])results[0];
        }

        /// <summary>
        /// 取引用各数据项的表单，每个数据项一组
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetFormByField", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FormDefine[][] GetFormByField(FieldDefine[] fieldDefines, int taskId)
        {
            // The field array is sent whole, followed by taskId; the result is a jagged array, an
            // array of FormDefine arrays, serialized as nested array elements.
            object[] results = Invoke("GetFormByField", new object[] { fieldDefines, taskId });
            // Inner arrays can differ in length, and any of them can be empty or null, so each is
            // checked before use.
            return (FormDefine[][])results[0];
        }

        /// <summary>
        /// 同步表单的分析数据
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynachrizeFormDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SynachrizeFormDefine(FormDefine formDefine)
        {
            // The name string keeps the method's spelling, Synachrize, because Invoke looks the
            // method up by that exact name.
            object[] results = Invoke("SynachrizeFormDefine", new object[] { formDefine });
            // The reply is passed through untouched.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 同步表单样式
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SynachrizeFormStyle", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SynachrizeFormStyle(FormDefine formDefine)
        {
            // Same one-object request as SynachrizeFormDefine, under a different operation name.
            object[] results = Invoke("SynachrizeFormStyle", new object[] { formDefine });
            // Success or failure is read from this ReturnObject.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 同步表单的数据项标签
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SyncFormLabels", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SyncFormLabels(FormDefine formDefine)
        {
            // Sends the whole FormDefine, like UpdateFormDefineLabels, but without its timestamp
            // flag.
            object[] results = Invoke("SyncFormLabels", new object[] { formDefine });
            // The last call follows the same pattern as every other: a ReturnObject taken from the
            // first result element.
            return (ReturnObject)results[0];
        }
    }
}
