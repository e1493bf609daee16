/*
 * Exposes the form designer's operations as ASMX web methods covering forms, form groups, data
 * regions and data links. Each method converts transfer objects to the local definitions, calls a
 * new IDesignTimeViewController and converts the answer back. Queries and creates go through Run
 * and return the converted value, letting exceptions out. Changes go through Result and come back
 * as a ReturnObject: HasErr with the message on failure, or the result's text in ErrMessage on
 * success. Four private ToWS overloads turn controller collections into transfer arrays, picked by
 * the element type the controller returns. Every conversion and controller call sits inside the
 * lambda given to the inherited Do, so all of it runs within Do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Definitions;
using Ws = CaltaFen.ROL.Client.Webservice.FormService;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 表单服务（webservice/FormService.asmx）：客户端 FormService 代理所调用的服务端，表单、表单分组、数据区域与
    /// 数据链接的各操作交给设计期的视图定义控制器（带调用参数的操作只有它有）。
    /// </summary>
    [System.Web.Services.WebService(Namespace = Ws.FormService.ServiceNamespace)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class FormService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Made anew in each call, inside its context: the DAOs take the current context when made.
        /// </summary>
        private static IDesignTimeViewController Controller
        {
            // Each read builds a new DesignTimeViewController, so no instance outlives a request
            // or is shared between threads. Every web method reads it only inside its lambda.
            get { return new DesignTimeViewController(); }
        }

        /// <summary>
        /// 新建一个表单定义（取得新标识与默认值）
        /// </summary>
        [WebMethod]
        public Ws.FormDefine CreateFormDefine()
        {
            // Run returns the converted definition directly. An exception from the controller or
            // from ToWSFormDefine leaves the web method rather than becoming a ReturnObject.
            return Run(() => Controller.CreateFormDefine().ToWSFormDefine());
        }

        /// <summary>
        /// 保存新的表单定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFormDefine(Ws.FormDefine formDefine)
        {
            // formDefine is converted inside the lambda, so a failing ToDBFormDefine is caught by
            // Result and returned as HasErr like any controller failure.
            return Result(() => Controller.InsertFormDefine(formDefine.ToDBFormDefine()));
        }

        /// <summary>
        /// 保存新表单并加入分组，成功时 ErrMessage 为新表单的标识
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject AddNewFormDefine(Ws.FormDefine formDefine, int ownerFormGroupId)
        {
            // Result turns whatever AddNewFormDefine returns into text, which is how the new
            // form's identifier reaches the client in ErrMessage.
            return Result(() => Controller.AddNewFormDefine(formDefine.ToDBFormDefine(), ownerFormGroupId));
        }

        /// <summary>
        /// 更新表单定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFormDefine(Ws.FormDefine formDefine)
        {
            return Result(() => Controller.UpdateFormDefine(formDefine.ToDBFormDefine()));
        }

        /// <summary>
        /// 更新表单中数据项的显示标签
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFormDefineLabels(Ws.FormDefine formDefine, bool updateRuntimeFormTimeStamp)
        {
            // updateRuntimeFormTimeStamp is passed through unchanged; this layer applies no rule
            // of its own to it.
            return Result(() => Controller.UpdateFormDefineLabels(formDefine.ToDBFormDefine(), updateRuntimeFormTimeStamp));
        }

        /// <summary>
        /// 删除表单定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormDefine(int formId, bool delLinkedEntity)
        {
            // delLinkedEntity goes straight to the controller. Whether linked entities are removed
            // is decided there, not here.
            return Result(() => Controller.DeleteFormDefine(formId, delLinkedEntity));
        }

        /// <summary>
        /// 按标识取表单定义
        /// </summary>
        [WebMethod]
        public Ws.FormDefine QueryFormDefineById(int formId)
        {
            return Run(() => Controller.QueryFormById(formId).ToWSFormDefine());
        }

        /// <summary>
        /// 按标识取运行期表单定义
        /// </summary>
        [WebMethod]
        public Ws.FormDefine QueryRuntimeFormDefineById(int formId)
        {
            // The runtime lookup uses the same ToWSFormDefine conversion as the design-time
            // QueryFormDefineById; only the controller method differs.
            return Run(() => Controller.QueryRuntimeFormDefineById(formId).ToWSFormDefine());
        }

        /// <summary>
        /// 按编码取任务中的表单定义
        /// </summary>
        [WebMethod]
        public Ws.FormDefine QueryFormDefineByCodeInTask(int taskId, string formDefineCode)
        {
            return Run(() => Controller.QueryFormByCodeInTask(taskId, formDefineCode).ToWSFormDefine());
        }

        /// <summary>
        /// 按编码取表单定义
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[] QueryFormDefineByCode(string formDefineCode)
        {
            // The controller's sequence goes through the FormDefine overload of ToWS, which
            // materializes it inside Do before conversion.
            return Run(() => ToWS(Controller.QueryFormsByCode(formDefineCode)));
        }

        /// <summary>
        /// 取任务的全部表单定义
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[] GetAllFormDefinesInTask(int taskId)
        {
            return Run(() => ToWS(Controller.QueryAllFormDefinesByTask(taskId)));
        }

        /// <summary>
        /// 取全部表单定义
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[] GetAllFormDefines()
        {
            return Run(() => ToWS(Controller.QueryAllFormDefines()));
        }

        /// <summary>
        /// 为表单设置报表数据
        /// </summary>
        [WebMethod]
        public void SetReportDataToForm(int formId, string reportData)
        {
            // A void web method: Run(Action) discards the true it hands Do, and a failure is not
            // turned into a ReturnObject, so it reaches the client as an exception.
            Run(() => Controller.SetReportDataToForm(formId, reportData));
        }

        /// <summary>
        /// 新建一个表单分组
        /// </summary>
        [WebMethod]
        public Ws.FormGroup CreateFormGroup()
        {
            return Run(() => Controller.CreateFormGroup().ToWSFormGroup());
        }

        /// <summary>
        /// 保存新的表单分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFormGroup(Ws.FormGroup formGroup)
        {
            // The group is converted inside the lambda, so a conversion failure is reported
            // through HasErr like a controller failure.
            return Result(() => Controller.InsertFormGroup(formGroup.ToDBFormGroup()));
        }

        /// <summary>
        /// 更新表单分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFormGroup(Ws.FormGroup formGroup)
        {
            return Result(() => Controller.UpdateFormGroup(formGroup.ToDBFormGroup()));
        }

        /// <summary>
        /// 删除表单分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFormGroup(int formGroupId)
        {
            return Result(() => Controller.DeleteFormGroup(formGroupId));
        }

        /// <summary>
        /// 按标识取表单分组
        /// </summary>
        [WebMethod]
        public Ws.FormGroup QueryFormGroupById(int formGroupId)
        {
            // A single group is converted directly with ToWSFormGroup; only the collection queries
            // go through ToWS.
            return Run(() => Controller.QueryFormGroup(formGroupId).ToWSFormGroup());
        }

        /// <summary>
        /// 按标题取任务中的表单分组
        /// </summary>
        [WebMethod]
        public Ws.FormGroup[] QueryFormGroupByTitleInTask(int taskId, string formGroupTitle)
        {
            // The result is an array even for a single title, since the controller returns a
            // sequence that the FormGroup overload of ToWS converts one by one.
            return Run(() => ToWS(Controller.QueryFormGroupByTitleInTask(taskId, formGroupTitle)));
        }

        /// <summary>
        /// 按标题取表单分组
        /// </summary>
        [WebMethod]
        public Ws.FormGroup[] QueryFormGroupByTitle(string formGroupTitle)
        {
            return Run(() => ToWS(Controller.QueryFormGroupsByTitle(formGroupTitle)));
        }

        /// <summary>
        /// 取任务的根表单分组
        /// </summary>
        [WebMethod]
        public Ws.FormGroup[] GetRootFormGroupsByTask(int taskId)
        {
            return Run(() => ToWS(Controller.QueryRootGroupsByTask(taskId)));
        }

        /// <summary>
        /// 取全部根表单分组
        /// </summary>
        [WebMethod]
        public Ws.FormGroup[] GetRootFormGroups()
        {
            return Run(() => ToWS(Controller.QueryRootGroups()));
        }

        /// <summary>
        /// 取表单所在的分组
        /// </summary>
        [WebMethod]
        public Ws.FormGroup[] GetFormGroupsByFormId(int formId)
        {
            return Run(() => ToWS(Controller.GetFormGroupsByFormId(formId)));
        }

        /// <summary>
        /// 取分组的子分组
        /// </summary>
        [WebMethod]
        public Ws.FormGroup[] GetChildFormGroups(int formGroupId)
        {
            return Run(() => ToWS(Controller.GetChildFormGroups(formGroupId)));
        }

        /// <summary>
        /// 取全部表单分组
        /// </summary>
        [WebMethod]
        public Ws.FormGroup[] GetAllFormGroups()
        {
            return Run(() => ToWS(Controller.GetAllFormGroups()));
        }

        /// <summary>
        /// 把表单加入分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject AddFormToGroup(int formId, int formGroupId)
        {
            // formId and formGroupId pass through unchecked. Adding a form already in the group,
            // or an unknown identifier, is left to the controller.
            return Result(() => Controller.AddFormToGroup(formId, formGroupId));
        }

        /// <summary>
        /// 把表单移出分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject RemoveFormFromGroup(int formId, int formGroupId)
        {
            return Result(() => Controller.RemoveFormFromGroup(formId, formGroupId));
        }

        /// <summary>
        /// 取分组内的全部表单
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[] GetAllFormsInGroup(int formGroupId)
        {
            // The only difference from the controller call in GetAllFormsFromOther is this false,
            // where that method passes true.
            return Run(() => ToWS(Controller.GetAllFormsInGroup(formGroupId, false)));
        }

        /// <summary>
        /// 取全部表单与分组的关联
        /// </summary>
        [WebMethod]
        public Ws.GroupDefine[] GetAllFormGroupLink()
        {
            // The controller's links are materialized with ToArray inside Do and handed to
            // TransferCopy.CopyAll, typed for Ws.GroupDefine.
            return Run(() => TransferCopy.CopyAll<Ws.GroupDefine>(Controller.GetAllFormGroupLink().ToArray()));
        }

        /// <summary>
        /// 新建一个数据区域定义
        /// </summary>
        [WebMethod]
        public Ws.DataRegionDefine CreateDataRegionDefine()
        {
            return Run(() => Controller.CreateDataRegionDefine().ToWSDataRegion());
        }

        /// <summary>
        /// 新建一组数据区域定义
        /// </summary>
        [WebMethod]
        public Ws.DataRegionDefine[] CreateDataRegionDefines(int count)
        {
            // count is passed through unchecked, so a zero or negative value is left entirely to
            // the controller.
            return Run(() => ToWS(Controller.CreateDataRegionDefines(count)));
        }

        /// <summary>
        /// 保存新的数据区域
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertDataRegionDefine(Ws.DataRegionDefine dataRegionDefine)
        {
            return Result(() => Controller.InsertDataRegionDefine(dataRegionDefine.ToDBDataRegion()));
        }

        /// <summary>
        /// 保存一组新的数据区域
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertDataRegionDefines(Ws.DataRegionDefine[] dataRegionDefines)
        {
            // The values returned by InsertDataRegionDefines are joined with commas before Result
            // turns them into ErrMessage. For example, 12, 13 and 14 arrive as "12,13,14".
            return Result(() => string.Join(",", Controller.InsertDataRegionDefines(dataRegionDefines.ToDBDataRegions())));
        }

        /// <summary>
        /// 更新数据区域
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateDataRegionDefine(Ws.DataRegionDefine dataRegionDefine)
        {
            return Result(() => Controller.UpdateDataRegionDefine(dataRegionDefine.ToDBDataRegion()));
        }

        /// <summary>
        /// 更新一组数据区域
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateDataRegionDefines(Ws.DataRegionDefine[] dataRegionDefines)
        {
            // The whole array is converted in one ToDBDataRegions call and handed over together.
            // Any result goes back through ErrMessage as text.
            return Result(() => Controller.UpdateDataRegionDefines(dataRegionDefines.ToDBDataRegions()));
        }

        /// <summary>
        /// 删除数据区域
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteDataRegionDefine(int dataRegionId, bool delLinkedEntity)
        {
            return Result(() => Controller.DeleteDataRegionDefine(dataRegionId, delLinkedEntity));
        }

        /// <summary>
        /// 删除一组数据区域
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteDataRegionDefines(int[] dataRegionIds, bool delLinkedEntities)
        {
            // delLinkedEntities applies to every identifier in dataRegionIds; the array reaches
            // the controller as sent, duplicates included.
            return Result(() => Controller.DeleteDataRegionDefines(dataRegionIds, delLinkedEntities));
        }

        /// <summary>
        /// 按标识取数据区域
        /// </summary>
        [WebMethod]
        public Ws.DataRegionDefine QueryDataRegionDefineById(int dataRegionId)
        {
            return Run(() => Controller.QueryDataRegionDefine(dataRegionId).ToWSDataRegion());
        }

        /// <summary>
        /// 取表单的全部数据区域
        /// </summary>
        [WebMethod]
        public Ws.DataRegionDefine[] GetAllRegionsInForm(int formId)
        {
            return Run(() => ToWS(Controller.GetAllRegionsInForm(formId)));
        }

        /// <summary>
        /// 取单表数据区域
        /// </summary>
        [WebMethod]
        public Ws.DataRegionDefine[] GetDataRegionsBySingleTableID(int tableID)
        {
            return Run(() => ToWS(Controller.GetDataRegionsBySingleTableID(tableID)));
        }

        /// <summary>
        /// 新建一个数据链接定义
        /// </summary>
        [WebMethod]
        public Ws.DataLinkDefine CreateDataLinkDefine()
        {
            return Run(() => Controller.CreateDataLinkDefine().ToWSDataLink());
        }

        /// <summary>
        /// 新建一组数据链接定义
        /// </summary>
        [WebMethod]
        public Ws.DataLinkDefine[] CreateDataLinkDefines(int count)
        {
            return Run(() => ToWS(Controller.CreateDataLinkDefines(count)));
        }

        /// <summary>
        /// 保存新的数据链接
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertDataLinkDefine(Ws.DataLinkDefine dataLinkDefine)
        {
            // Converted inside the lambda with ToDBDataLink, so a failing conversion also comes
            // back as HasErr.
            return Result(() => Controller.InsertDataLinkDefine(dataLinkDefine.ToDBDataLink()));
        }

        /// <summary>
        /// 保存一组新的数据链接
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertDataLinkDefines(Ws.DataLinkDefine[] dataLinkDefines)
        {
            // Same joining as InsertDataRegionDefines: returned values 3, 8 and 9 reach the client
            // as "3,8,9" in ErrMessage.
            return Result(() => string.Join(",", Controller.InsertDataLinkDefines(dataLinkDefines.ToDBDataLinks())));
        }

        /// <summary>
        /// 更新数据链接
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateDataLinkDefine(Ws.DataLinkDefine dataLinkDefine)
        {
            return Result(() => Controller.UpdateDataLinkDefine(dataLinkDefine.ToDBDataLink()));
        }

        /// <summary>
        /// 更新一组数据链接
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateDataLinkDefines(Ws.DataLinkDefine[] dataLinkDefines)
        {
            return Result(() => Controller.UpdateDataLinkDefines(dataLinkDefines.ToDBDataLinks()));
        }

        /// <summary>
        /// 删除数据链接
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteDataLinkDefine(int dataLinkId)
        {
            return Result(() => Controller.DeleteDataLinkDefine(dataLinkId));
        }

        /// <summary>
        /// 删除一组数据链接
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteDataLinkDefines(int[] dataLinkIds)
        {
            return Result(() => Controller.DeleteDataLinkDefines(dataLinkIds));
        }

        /// <summary>
        /// 删除数据区域的全部数据链接
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteDataLinkDefineByRegionId(int dataRegionId)
        {
            // The web method name and the controller method it reaches differ
            // (DeleteDataLinkByRegionId); search for both when tracing.
            return Result(() => Controller.DeleteDataLinkByRegionId(dataRegionId));
        }

        /// <summary>
        /// 删除引用数据项的数据链接
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteDataLinkDefinesByFieldId(Ws.ParamObject paramObject, int fieldId)
        {
            return Result(() => Controller.DeleteDataLinkDefinesByFieldId(fieldId));
        }

        /// <summary>
        /// 删除引用一组数据项的数据链接
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteDataLinkDefinesByFieldIds(Ws.ParamObject paramObject, int[] fieldIds)
        {
            return Result(() => Controller.DeleteDataLinkDefinesByFieldIds(fieldIds));
        }

        /// <summary>
        /// 按标识取数据链接
        /// </summary>
        [WebMethod]
        public Ws.DataLinkDefine QueryDataLinkDefineById(int dataLinkId)
        {
            return Run(() => Controller.QueryDataLinkDefine(dataLinkId).ToWSDataLink());
        }

        /// <summary>
        /// 取表单的全部数据链接
        /// </summary>
        [WebMethod]
        public Ws.DataLinkDefine[] GetAllLinksInForm(int formId)
        {
            return Run(() => ToWS(Controller.GetAllLinksInForm(formId)));
        }

        /// <summary>
        /// 取数据区域的全部数据链接
        /// </summary>
        [WebMethod]
        public Ws.DataLinkDefine[] GetAllLinksInRegion(int dataRegionId)
        {
            return Run(() => ToWS(Controller.GetAllLinksInRegion(dataRegionId)));
        }

        /// <summary>
        /// 取引用数据项的数据链接
        /// </summary>
        [WebMethod]
        public Ws.DataLinkDefine[] GetRefrencedDataLinkByField(int fieldId)
        {
            // Only ID is set on the FieldDefine handed to the controller, so any other member the
            // controller reads is at its default value.
            return Run(() => ToWS(Controller.GetRefrencedDataLinkByField(new FieldDefine { ID = fieldId })));
        }

        /// <summary>
        /// 取一组表单中的枚举数据项及引用它们的数据链接
        /// </summary>
        [WebMethod]
        public Ws.EnumSetObject[] GetAllEnumsInForms(Ws.FormDefine[] forms)
        {
            // Each transfer form becomes a local FormDefine in a List for the controller. The
            // result is materialized and copied into Ws.EnumSetObject values. forms.Select runs
            // inside the lambda, so a null forms array raises its ArgumentNullException within Do,
            // and Run lets it through.
            return Run(() => TransferCopy.CopyAll<Ws.EnumSetObject>(Controller.GetAllEnumsInForms(forms.Select(f => f.ToDBFormDefine()).ToList()).ToArray()));
        }

        /// <summary>
        /// 取全部表单定义（不含二进制数据）
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[] GetAllFormDefinesWithoutBinaryData()
        {
            // The WithoutBinaryData queries use the same ToWS conversions as their full
            // counterparts; only the controller method differs.
            return Run(() => ToWS(Controller.GetAllFormDefinesWithoutBinaryData()));
        }

        /// <summary>
        /// 取任务的全部表单定义（不含二进制数据）
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[] GetAllFormDefinesInTaskWithoutBinaryData(int taskId)
        {
            return Run(() => ToWS(Controller.GetAllFormDefinesInTaskWithoutBinaryData(taskId)));
        }

        /// <summary>
        /// 取分组内的全部表单（不含二进制数据）
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[] GetAllFormsInGroupWithoutBinaryData(int formGroupId)
        {
            return Run(() => ToWS(Controller.GetAllFormsInGroupWithoutBinaryData(formGroupId)));
        }

        /// <summary>
        /// 按编码取任务中的表单定义（不含二进制数据）
        /// </summary>
        [WebMethod]
        public Ws.FormDefine QueryFormDefineByCodeInTaskWithoutBinaryData(int taskId, string formDefineCode)
        {
            return Run(() => Controller.QueryFormDefineByCodeInTaskWithoutBinaryData(taskId, formDefineCode).ToWSFormDefine());
        }

        /// <summary>
        /// 按编码取表单定义（不含二进制数据）
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[] QueryFormDefineByCodeWithoutBinaryData(string formDefineCode)
        {
            return Run(() => ToWS(Controller.QueryFormDefineByCodeWithoutBinaryData(formDefineCode)));
        }

        /// <summary>
        /// 按标识取表单定义（不含二进制数据）
        /// </summary>
        [WebMethod]
        public Ws.FormDefine QueryFormDefineByIdWithoutBinaryData(int formId)
        {
            return Run(() => Controller.QueryFormDefineByIdWithoutBinaryData(formId).ToWSFormDefine());
        }

        /// <summary>
        /// 从其他来源取分组的表单
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[] GetAllFormsFromOther(int formGroupId, bool withoutBinaryData, int sourceKind)
        {
            // the one caller (the client's recursive GetAllFormsInGroupWithoutBinaryData) asks for the
            // group's forms with those of its subgroups; sourceKind names where they come from (2 there)
            return Run(() => ToWS(withoutBinaryData
                ? Controller.GetAllFormsInGroupWithoutBinaryData(formGroupId, true)
                : Controller.GetAllFormsInGroup(formGroupId, true)));
        }

        /// <summary>
        /// 取引用各数据项的表单，每个数据项一组
        /// </summary>
        [WebMethod]
        public Ws.FormDefine[][] GetFormByField(Ws.FieldDefine[] fieldDefines, int taskId)
        {
            return Run(() =>
            {
                // Each transfer field is copied to a local FieldDefine, and the controller answers
                // with a dictionary keyed by field ID. On the next line the indexer throws
                // KeyNotFoundException for any asked field whose ID is missing from that
                // dictionary, and Run does not catch it. Two fields sharing an ID get the same
                // forms twice.
                Dictionary<int, List<FormDefine>> forms = Controller.GetFormByField(fieldDefines.Select(f => TransferCopy.Copy<FieldDefine>(f)).ToList(), taskId);
                // one array of forms a field, in the order of the fields asked for
                return fieldDefines.Select(f => ToWS(forms[f.ID])).ToArray();
            });
        }

        /// <summary>
        /// 同步表单的分析数据
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject SynachrizeFormDefine(Ws.FormDefine formDefine)
        {
            // The web method names differ from the controller methods they reach:
            // SynachrizeFormDefine calls SyncFormAnalyData, and SynachrizeFormStyle calls
            // SyncFormStyle.
            return Result(() => Controller.SyncFormAnalyData(formDefine.ToDBFormDefine()));
        }

        /// <summary>
        /// 同步表单样式
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject SynachrizeFormStyle(Ws.FormDefine formDefine)
        {
            return Result(() => Controller.SyncFormStyle(formDefine.ToDBFormDefine()));
        }

        /// <summary>
        /// 同步表单的数据项标签
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject SyncFormLabels(Ws.FormDefine formDefine)
        {
            return Result(() => Controller.SyncFormLabels(formDefine.ToDBFormDefine()));
        }

        /// <summary>
        /// Materializes the sequence and converts it with the array extension ToWSFormDefine.
        /// ToArray also makes any deferred query run now, inside Do.
        /// </summary>
        private static Ws.FormDefine[] ToWS(IEnumerable<FormDefine> defines)
        {
            return defines.ToArray().ToWSFormDefine();
        }

        /// <summary>
        /// Groups are converted one by one with ToWSFormGroup. ToArray forces the Select to finish
        /// before Do returns.
        /// </summary>
        private static Ws.FormGroup[] ToWS(IEnumerable<FormGroup> groups)
        {
            return groups.Select(g => g.ToWSFormGroup()).ToArray();
        }

        /// <summary>
        /// Same shape as the FormDefine overload, using the array extension ToWSDataRegions.
        /// </summary>
        private static Ws.DataRegionDefine[] ToWS(IEnumerable<DataRegionDefine> regions)
        {
            return regions.ToArray().ToWSDataRegions();
        }

        /// <summary>
        /// Same shape again, using ToWSDataLinks; the overload is chosen by the static element type
        /// of the controller's result.
        /// </summary>
        private static Ws.DataLinkDefine[] ToWS(IEnumerable<DataLinkDefine> links)
        {
            return links.ToArray().ToWSDataLinks();
        }

        /// <summary>
        /// Hands Do a lambda that ignores its argument c and returns call's value. Nothing is
        /// caught, so failures leave the web method.
        /// </summary>
        private T Run<T>(Func<T> call)
        {
            return Do(c => call());
        }

        /// <summary>
        /// A failure comes back as HasErr with its message (the context of the call has seen it);
        /// what the call gives (an identifier, a count), when any, comes back as ErrMessage.
        /// </summary>
        private Ws.ReturnObject Result(Func<object> call)
        {
            // The try encloses Do as well as the call, so a failure raised by Do itself is
            // reported the same way.
            try
            {
                object value = Do(c => call());
                // On success HasErr is not set and ErrMessage holds the result's ToString(). For
                // example, a returned 7 becomes "7", and null stays null.
                return new Ws.ReturnObject { ErrMessage = value == null ? null : value.ToString() };
            }
            catch (Exception e)
            {
                // Every exception type is caught and only its Message is kept for the client.
                return new Ws.ReturnObject { HasErr = true, ErrMessage = e.Message };
            }
        }

        /// <summary>
        /// A controller method returning nothing binds here. The null it yields leaves ErrMessage
        /// null on success.
        /// </summary>
        private Ws.ReturnObject Result(Action call)
        {
            return Result(() =>
            {
                call();
                return null;
            });
        }

        /// <summary>
        /// Do is given a function, so the action is wrapped to return true. That value is
        /// discarded, and exceptions are not caught.
        /// </summary>
        private void Run(Action call)
        {
            Do(c =>
            {
                call();
                return true;
            });
        }
    }
}
