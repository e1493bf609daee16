/*
 * Shows an import log in a dialog and, when the user confirms, loads the imported values into
 * session mapping data for one of four mapping kinds. OnLoad reads the log file found by the
 * provider's GUID on the first request and deletes it. Command handles OnOk by reading the
 * matching value file, choosing a handler by MappingType, storing rebuilt data in session and
 * sending refresh messages, then deleting the file and closing the window. OnCancel deletes the
 * value file without applying it, and GetUrl and PopWindow build and open the dialog.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.FieldMapping
{
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Common.Mapping;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
    using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
    using CaltaFen.ROL.UI.Common.Mapping.Msg;
    using CaltaFen.ROL.UI.Common.Mapping.Tool;
    using CaltaFen.ROL.UI.Model.Common;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Web;

    [ModelAttribute]
    public partial class MappingImportLogModel : WebForm<IImportLogProvider>
    {
        /// <summary>
        /// The GUID is written with the "N" format in upper case, as 32 hex digits without hyphens,
        /// which new Guid(string) accepts when GuidInfo is parsed back.
        /// </summary>
        public static string GetUrl(string domain, Guid guid, string type)
        {
            return string.Format("~/Modules/Common/Mapping/FieldMapping/FieldMappingImportLog.ascx?Domain={0}&GuidInfo={1}&Type={2}", domain, guid.ToString("N").ToUpper(), type);
        }
        public MappingImportLogModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope) : base(name, scope)
        {
        }
        public override void OnLoad(HttpContext context)
        {
            // The log is read only on the first request because it is deleted right after. Reading
            // it again on a postback would throw FileNotFoundException.
            if (!this.IsPostBack)
            {
                Guid guid = new Guid(base.Provider.GuidInfo);
                string importLogPath = MappingConst.GetImportLogPath(guid);
                base.Provider.LogInfo = File.ReadAllText(importLogPath);
                File.Delete(importLogPath);
            }
        }
        public override void Command()
        {
            Guid guid;
            string name;
            string importValuePath;
            // A null command name does nothing, and names other than OnOk and OnCancel also fall
            // through without effect.
            if ((name = base.Provider.CommandName) != null)
            {
                if (name == "OnOk")
                {
                    guid = new Guid(base.Provider.GuidInfo);
                    importValuePath = MappingConst.GetImportValuePath(guid);
                    // If MappingType matches none of the four kinds, nothing is applied, but the
                    // value file is still deleted and the window still closes.
                    if (base.Provider.MappingType == BaseMappingConst.EntityMappingConst.Type)
                    {
                        this.EntityMappingSet(importValuePath);
                    }
                    else if (base.Provider.MappingType == BaseMappingConst.FormMappingConst.Type)
                    {
                        this.FormMappingSet(importValuePath);
                    }
                    else if (base.Provider.MappingType == BaseMappingConst.FormulaMappingConst.Type)
                    {
                        this.FormulaMappingSet(importValuePath);
                    }
                    else if (base.Provider.MappingType == "FieldMapType")
                    {
                        this.FieldMappingSet(importValuePath);
                    }
                    // The value file is removed once it has been applied, so an import can be
                    // applied only once.
                    File.Delete(importValuePath);
                    base.Provider.CloseWindow = "Close";
                }
                else if (name == "OnCancel")
                {
                    base.Provider.CloseWindow = "Close";
                    // Cancelling discards the import by deleting its value file unread. The log
                    // file was already removed in OnLoad.
                    guid = new Guid(base.Provider.GuidInfo);
                    importValuePath = MappingConst.GetImportValuePath(guid);
                    File.Delete(importValuePath);
                }
            }
        }
        /// <summary>
        /// Requires the current init params to be a FormInitParam. It keeps their TaskId but
        /// replaces the values with those from the file's IniSection, then stores the updated data
        /// in session and redraws the form grid.
        /// </summary>
        private void FormMappingSet(string valuePath)
        {
            BaseMappingConst formMappingConst = BaseMappingConst.FormMappingConst;
            IMappingDataGeneral mappingData = formMappingConst.GetMappingData();
            FormInitParam formInitParam = mappingData.GetInitParams() as FormInitParam;
            List<KeyValue> sectionValues = null;
            IniReader iniReader = new IniReader(valuePath);
            sectionValues = iniReader.GetSectionValues(formMappingConst.IniSection);
            FormInitParam param = new FormInitParam(formInitParam.TaskId, sectionValues);
            mappingData.SetInitParams(param, base.Context);
            base.HttpContext.Session[formMappingConst.SessionSource] = mappingData;
            base.SendMessage(new MsgRefreshTable(formMappingConst.GetTableGridName()));
        }
        /// <summary>
        /// Follows the same steps as FormMappingSet but with EntityInitParam and the entity section
        /// of the file.
        /// </summary>
        private void EntityMappingSet(string valuePath)
        {
            BaseMappingConst entityMappingConst = BaseMappingConst.EntityMappingConst;
            IMappingDataGeneral mappingData = entityMappingConst.GetMappingData();
            EntityInitParam entityInitParam = mappingData.GetInitParams() as EntityInitParam;
            List<KeyValue> sectionValues = null;
            IniReader iniReader = new IniReader(valuePath);
            sectionValues = iniReader.GetSectionValues(entityMappingConst.IniSection);
            EntityInitParam param = new EntityInitParam(entityInitParam.TaskId, sectionValues);
            mappingData.SetInitParams(param, base.Context);
            base.HttpContext.Session[entityMappingConst.SessionSource] = mappingData;
            base.SendMessage(new MsgRefreshTable(entityMappingConst.GetTableGridName()));
            // Entity mapping is paged, so the pager is also refreshed, using the CurrentPage and
            // TotalPage that hold after SetInitParams.
            base.SendMessage(new MsgRefreshPage(mappingData.CurrentPage, mappingData.TotalPage, entityMappingConst.ModelName));
        }
        private void FormulaMappingSet(string valuePath)
        {
            BaseMappingConst formulaMappingConst = BaseMappingConst.FormulaMappingConst;
            FormulaInitParam formulaInitParam = (FormulaInitParam)formulaMappingConst.GetInitParam();
            // Formula mapping reads every section of the file (one per form code) and replaces
            // the session data of the task completely.
            FormulaMappingData value = FormulaMappingDataManager.GetDataFormFile(valuePath, formulaInitParam.TaskId);
            base.HttpContext.Session[formulaMappingConst.SessionSource] = new FormulaInitParam(formulaInitParam.TaskId, value);
            base.SendMessage(new MsgRefreshTable(formulaMappingConst.GetTableGridName()));
        }
        /// <summary>
        /// Unlike the other handlers, this one takes every value in the file rather than one
        /// section. It stores the result under a fixed session key instead of a constant's
        /// SessionSource.
        /// </summary>
        private void FieldMappingSet(string valuePath)
        {
            IniReader iniReader = new IniReader(valuePath);
            FieldMappingData value = new FieldMappingData(iniReader.ReturnAllValues());
            base.HttpContext.Session["SessionFieldMappingData"] = value;
            base.SendMessage(new MsgRefreshTable(FieldMappingConst.GetFieldJqrnGridModelName()));
        }
        /// <summary>
        /// Opens url, resolved against the given model, as a resizable 570 by 400 window by sending
        /// a window-open message through that model.
        /// </summary>
        internal static void PopWindow(CaltaFen.ROL.UI.Model.Common.Model model, string url, string title)
        {
            WebWindowDefine msg = new WebWindowDefine(string.Empty, model.ResolveControlUrl(url), true)
            {
                Width = 570,
                Height = 400,
                Title = title,
                Resizable = true
            };
            model.SendMessage(new MSGWindowOpen(msg));
        }

    }
}
