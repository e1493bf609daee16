/*
 * Runs the data-entry attachment upload and download, and the analysis-template choice, against
 * fakes. Reflection swaps the static default instances of the view definitions, data definitions,
 * data access and task dependency managers for FakeInterface proxies, and finally blocks put them
 * back. Models are joined to one EngineDomain by setting their Domain and Context and calling the
 * domain's non-public Add. In the upload test, the attachment form's single BLOB row lives in
 * _stored, which the fake row's SetValue writes and GetValue reads. In the template test, task
 * dependencies live in a dictionary, so a later domain sees the choice made in an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Core.Engine;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.DataInput.New.Global;
using CaltaFen.ROL.UI.Model.Types;
using com.miletra.authority;
using com.miletra.expression.common;
using com.miletra.expression.data;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The data-entry plug-in's attachment upload and download (041 CsDataInputPlugin
    /// file_upload / file_download through UpLoadProcess) as its server model ModelTFileProcess
    /// runs them in the data-entry domain: the attachment editor gives form and entity, the
    /// global services task and data area, and 021's FormFileAccess stores the files as the
    /// attachment form's BLOB. The analysis form's template choice in the same domain.
    /// </summary>
    public class AttachmentUploadDownloadTests
    {
        /// <summary>A task with no master entities (so no period among the entity keys).</summary>
        private class Task : TaskDefine
        {
            public Task() { _MasterEntitiesID = new int[0]; }
        }

        /// <summary>
        /// These ids are shared by the fake definitions and the models; LinkId also keys the BLOB
        /// field returned for the form's links, so link and field match.
        /// </summary>
        private const int TaskId = 7, FormId = 5, LinkId = 11, RegionId = 3;

        /// <summary>The attachment form's one row: its BLOB as the database keeps it (bytes).</summary>
        private byte[] _stored;

        /// <summary>
        /// Every query shares one fake row bound to _stored. Its table reports Count 0 before
        /// anything is stored and 1 afterwards, and both indexing and NewEmptyRow return that same
        /// row, so each write replaces the one BLOB. The authority assist allows every entity, and
        /// simple access answers null to every call.
        /// </summary>
        private IDataAccessProvider DataAccess()
        {
            IDataRow row = FakeInterface.Of<IDataRow>((name, args) =>
            {
                // Each read wraps the current bytes in a new BlobFiles, so the process always sees
                // the bytes of the last SetValue.
                if (name == "GetValue") return new ObjectData(new BlobFiles { DataBytes = _stored });
                // Takes args[1] as the BlobFiles value and keeps only its DataBytes.
                if (name == "SetValue") _stored = ((BlobFiles)args[1]).DataBytes;
                return null;
            });
            return FakeInterface.Of<IDataAccessProvider>((name, args) =>
            {
                if (name == "NewDataQuery")
                {
                    // Declared inside each NewDataQuery call, so AddColumn returns 0, 1, 2… afresh
                    // for every query.
                    int columns = 0;
                    IDataTable table = FakeInterface.Of<IDataTable>((n, a) =>
                        n == "get_Count" ? (_stored == null ? 0 : 1) : n == "get_Item" || n == "NewEmptyRow" ? row : null);
                    return FakeInterface.Of<IDataQuery>((n, a) => n == "AddColumn" ? columns++ : n == "ExecuteQuery" ? table : null);
                }
                if (name == "NewDataAuthAssist") return FakeInterface.Of<IDataAuthAssist>((n, a) => n == "CanOperateEntitys" ? true : null);
                if (name == "NewSimpleAccess") return FakeInterface.Of<ISimpleAccess>((n, a) => null);
                return null;
            });
        }

        /// <summary>
        /// The fake controller returns a task with TaskId and no master entities, and an
        /// attachment-type form FormId. It also returns one link, one region, and a BLOB field
        /// keyed by LinkId; it answers null to every other call.
        /// </summary>
        private static IViewDefinitionsManager Views()
        {
            IRunTimeViewController controller = FakeInterface.Of<IRunTimeViewController>((name, args) =>
            {
                switch (name)
                {
                    case "QueryTaskDefine":
                        return new Task { ID = TaskId };
                    case "QueryFormById":
                        return new FormDefine { ID = FormId, FormType = FormType.FORM_TYPE_ATTACHMENT };
                    case "GetAllLinksInForm":
                        return new List<DataLinkDefine> { new DataLinkDefine { ID = LinkId } };
                    case "GetAllRegionsInForm":
                        return new List<DataRegionDefine> { new DataRegionDefine { ID = RegionId } };
                    case "GetFieldsDictionaryByLinksInRegion":
                        return new Dictionary<int, FieldDefine> { { LinkId, new FieldDefine { Type = FieldType.FIELD_TYPE_BLOB } } };
                }
                return null;
            });
            return FakeInterface.Of<IViewDefinitionsManager>((name, args) => name == "GetRuntimeViewController" ? controller : null);
        }

        /// <summary>
        /// Replaces a non-public static field by name and returns its old value, so the caller can
        /// restore it later; BizServiceTests uses it as well. If no such field exists, GetField
        /// returns null and the next line throws NullReferenceException.
        /// </summary>
        internal static T Swap<T>(Type factory, string field, T value)
        {
            FieldInfo info = factory.GetField(field, BindingFlags.Static | BindingFlags.NonPublic);
            T before = (T)info.GetValue(null);
            info.SetValue(null, value);
            return before;
        }

        /// <summary>
        /// Sets the model's Domain and Context through reflection, then adds it to the domain
        /// through the non-public Add; the template test passes a null context.
        /// </summary>
        private static void Join(EngineDomain domain, CaltaFen.ROL.UI.Core.Model model, IContext context)
        {
            typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("Domain").SetValue(model, domain);
            typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("Context").SetValue(model, context);
            typeof(EngineDomain).GetMethod("Add", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(domain, new object[] { model });
        }

        /// <summary>
        /// Encodes the content as UTF-8, so downloaded bytes can be compared as text.
        /// </summary>
        private static CsFileInfo File(string name, string type, string text)
        {
            return new CsFileInfo { FileName = name, DataType = type, FileBuffer = Encoding.UTF8.GetBytes(text), ModifyTime = "2026-12-14" };
        }

        [Fact]
        public void UploadedAttachmentsComeBackOnDownloadAndASameNamedUploadReplacesTheFile()
        {
            TestConfig.UseClientConfig();
            try
            {
                AppUtils.DoApplicationStart(null, context => { });
            }
            catch (ObjectAlreadyExistsException)
            {
                // another test class started the application first
            }
            // Each swap keeps the previous instance; the finally block below puts all three back
            // even if the procedure throws.
            var views = Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", Views());
            var defs = Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", FakeInterface.Of<IDataDefinitionsManager>((n, a) => null));
            var access = Swap(typeof(DefaultDataAccessProvider), "DefaultProvider", DataAccess());
            // Assigned inside the procedure and asserted only after the real instances are back.
            List<CsFileInfo> downloaded = null;
            try
            {
                AppUtilx.ExecProcedure(ctx =>
                {
                    ctx.Session.Login("attachments-user");
                    // One ticket that answers true to canAct serves both the form and the area
                    // resource keys.
                    AuthorityTicket allowed = FakeInterface.Of<AuthorityTicket>((n, a) => n == "canAct" ? true : null);
                    ctx.GetRolContext().SetAuthorityTicket(DataAuthority.FormResKey, allowed);
                    ctx.GetRolContext().SetAuthorityTicket(DataAuthority.AreaResKey, allowed);

                    var domain = new EngineDomain("DataInput", new Dictionary<string, object>());
                    var services = new GlobalBase();
                    // The process reads the working task and the data area from these global
                    // service values.
                    services.Provider["WorkingTaskId"] = TaskId;
                    services.Provider["DataAreaCode"] = "A1";
                    var keys = new NameValueSet();
                    keys["DWDM"] = "1001";
                    // The editor supplies the form id and the entity keys the files are stored
                    // under.
                    var editor = new AttachmentsFormEditorBase { FormId = FormId, EntityKeys = keys };
                    var process = new ModelTFileProcess();
                    // Services, editor and process all join the same domain before any Action
                    // runs.
                    Join(domain, services, ctx);
                    Join(domain, editor, ctx);
                    Join(domain, process, ctx);

                    // file_upload: two files, then one of them again with new content
                    process.Provider["FileBuffers"] = new List<CsFileInfo> { File("plan", ".txt", "old plan"), File("budget", ".xls", "numbers") };
                    process.Action("UpLoad");
                    process.Provider["FileBuffers"] = new List<CsFileInfo> { File("plan", ".txt", "new plan") };
                    // Same name and type as the earlier "plan", with new content; the assertions
                    // expect it to replace the file rather than add a third.
                    process.Action("UpLoad");

                    // file_download: the rows selected in the attachment list
                    editor.Provider["FileIndexs"] = new[] { 1, 0 };
                    process.Action("DownLoad");
                    downloaded = (List<CsFileInfo>)process.Provider["DownLoadFileInfo"];
                });
            }
            finally
            {
                Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
                Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
                Swap(typeof(DefaultDataAccessProvider), "DefaultProvider", access);
            }

            // Only two files remain after the same-named upload, and "plan" now carries the second
            // upload's content.
            Assert.Equal(new[] { "budget.xls", "plan.txt" }, downloaded.Select(f => f.FileName + f.DataType).ToArray());
            Assert.Equal("numbers", Encoding.UTF8.GetString(downloaded[0].FileBuffer));
            Assert.Equal("new plan", Encoding.UTF8.GetString(downloaded[1].FileBuffer));
        }

        /// <summary>
        /// An analysis form's template: the one chosen for the form (ModelTAnalysisSelectModal's
        /// Submit, kept as the task's dependency) is the one the analysis form's editor publishes
        /// as its QueryModal when it next loads its data.
        /// </summary>
        [Fact]
        public void AnalysisFormLoadsTheTemplateChosenForIt()
        {
            // Dependencies are keyed by FunType, so a second insert of the same type overwrites
            // the first; QueryOneTaskDepend looks up its args[1].
            var depends = new Dictionary<TaskDependFunType, ITaskDepend>();
            ITaskDependRuntimeController controller = null;
            // Declared null first so the lambda can capture it; getRuntimeController then returns
            // this same fake.
            controller = FakeInterface.Of<ITaskDependRuntimeController>((name, args) =>
            {
                ITaskDepend depend = null;
                if (name == "getRuntimeController") return controller;
                if (name == "QueryOneTaskDepend") depends.TryGetValue((TaskDependFunType)args[1], out depend);
                if (name == "TaskDependInsert") depends[((ITaskDepend)args[0]).FunType] = (ITaskDepend)args[0];
                return depend;
            });
            var views = Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", Views());
            var defs = Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", FakeInterface.Of<IDataDefinitionsManager>((n, a) => null));
            var taskDepends = Swap(typeof(TaskDependManagerFactory), "DefaultInstance", controller);
            try
            {
                var domain = new EngineDomain("DataInput", new Dictionary<string, object>());
                var services = new GlobalBase();
                services.Provider["WorkingTaskId"] = TaskId;
                var choice = new AnalysisSelectModalModel();
                var shown = new AnalysisFormEditorBase();
                typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("Name").SetValue(shown, "ModelNAnalysis");
                Join(domain, services, null);
                Join(domain, choice, null);
                Join(domain, shown, null);
                // Submit takes the form id and template 3 from the choice's provider; a null
                // AlertMsg afterwards means no alert was raised.
                choice.Provider["FormId"] = FormId;
                choice.Provider["ModalId"] = 3;
                choice.Action("Submit");
                Assert.Null(choice.Provider["AlertMsg"]);

                // the next request: the analysis form loads its data
                domain = new EngineDomain("DataInput", new Dictionary<string, object>());
                services = new GlobalBase();
                services.Provider["WorkingTaskId"] = TaskId;
                var editor = new AnalysisFormEditorBase();
                Join(domain, services, null);
                Join(domain, editor, null);
                // The form is loaded before its data.
                editor.LoadForm(FormId);
                editor.LoadData();
                // Reads the template id from the fixed part of the FormData the editor publishes.
                Assert.Equal(3, ((JsonObject)((FormData)editor.Provider["FormData"]).Fixed)["QueryModal"]);
            }
            finally
            {
                // Restores the three swapped instances whether or not the assertions above passed.
                Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
                Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
                Swap(typeof(TaskDependManagerFactory), "DefaultInstance", taskDepends);
            }
        }
    }
}
