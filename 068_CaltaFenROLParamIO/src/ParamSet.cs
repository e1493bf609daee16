/*
 * Holds one package's parameter definitions as plain lists, one per category, plus dictionary data
 * text keyed by table code. Load fills a set from the design-time or runtime DAOs, and AddForms
 * and OfServers narrow a loaded set. The import side fills the same lists from text files and
 * writes them back in order. Every list starts out empty, so a category that is never filled is
 * just skipped by consumers.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.BusinessConfig;

namespace CaltaFen.ROL.ParamIO
{
    /// <summary>
    /// 一个参数包所带的参数定义
    /// </summary>
    public class ParamSet
    {
        /// <summary>
        /// Empty initializers are relied on: both Load's null fallbacks and the task-bound import
        /// leave these lists empty rather than null.
        /// </summary>
        public List<TaskDefine> Tasks = new List<TaskDefine>();
        public List<TaskLinkDefine> TaskLinks = new List<TaskLinkDefine>();
        public List<FieldGroup> FieldGroups = new List<FieldGroup>();
        public List<TableDefine> Tables = new List<TableDefine>();
        public List<FieldDefine> Fields = new List<FieldDefine>();
        public List<EntityViewDefine> Views = new List<EntityViewDefine>();
        public List<FormulaSchemeDefine> Schemes = new List<FormulaSchemeDefine>();
        public List<FormulaDefine> Formulas = new List<FormulaDefine>();
        public List<BusinessConfigIOProxy> Configs = new List<BusinessConfigIOProxy>();
        public List<FormGroup> FormGroups = new List<FormGroup>();
        public List<FormDefine> Forms = new List<FormDefine>();
        public List<GroupDefine> FormGroupLinks = new List<GroupDefine>();
        public List<DataRegionDefine> Regions = new List<DataRegionDefine>();
        public List<DataLinkDefine> Links = new List<DataLinkDefine>();
        public List<PrintTempletGroup> PrintGroups = new List<PrintTempletGroup>();
        public List<PrintTemplet> Prints = new List<PrintTemplet>();
        public List<FormulaScriptDefine> Scripts = new List<FormulaScriptDefine>();
        /// <summary>
        /// 导入的实体数据：按存储表代码，其数据文本
        /// </summary>
        public Dictionary<string, TextManager.TextFileLoader> EntityData = new Dictionary<string, TextManager.TextFileLoader>();

        /// <summary>
        /// 设计时或运行时的全部参数
        /// </summary>
        public static ParamSet Load(bool designTime)
        {
            // One ParamType picks the design-time or runtime storage for every DAO below.
            ParamType type = designTime ? ParamType.pt_DesignTime : ParamType.pt_Runtime;
            ParamSet set = new ParamSet();
            // A null from the DAO keeps the empty list, so SelectMany and ForEach on it later
            // never meet null.
            set.Tasks = new TaskDAO(type).GetAllTasks() ?? set.Tasks;
            TaskLinkDao links = new TaskLinkDao(type);
            // Links are gathered per loaded task, so links of tasks not returned by GetAllTasks
            // are never loaded; a null per-task result counts as none.
            set.TaskLinks = set.Tasks.SelectMany(t => links.QueryLinksByTask(t.ID) ?? new List<TaskLinkDefine>()).ToList();
            set.FieldGroups = new FieldGroupLocalDAO(type).GetAllFieldGroups() ?? set.FieldGroups;
            set.Tables = new TableDefineLocalDAO(type).GetAllTableDefines() ?? set.Tables;
            set.Fields = new FieldLocalDAO(type).GetAllField() ?? set.Fields;
            set.Views = new EntityViewDefineLocalDAO(type).GetAllEntityView() ?? set.Views;
            FormulaDAO formulas = new FormulaDAO(type);
            set.Schemes = formulas.GetAllFormulaSchemes() ?? set.Schemes;
            set.Formulas = formulas.GetAllFormulas() ?? set.Formulas;
            set.Scripts = formulas.GetAllFormulaScriptDefines() ?? set.Scripts;
            set.FormGroups = new FormGroupDAO(type).GetAllFormGroups() ?? set.FormGroups;
            set.Forms = new FormDAO(type).GetAllFormDefines() ?? set.Forms;
            set.FormGroupLinks = new FormGroupLinkDAO(type).GetAllFormGroupLink() ?? set.FormGroupLinks;
            DataRegionDAO regions = new DataRegionDAO(type);
            // Regions come only from loaded forms, so Forms must be filled before this line.
            set.Regions = set.Forms.SelectMany(f => regions.GetAllRegionsInForm(f.ID) ?? new List<DataRegionDefine>()).ToList();
            set.Links = new DataLinkDAO(type).GetAllLinks() ?? set.Links;
            set.PrintGroups = new PrintTempletGroupLocalDAO(type).GetAllPrtTmpGroup() ?? set.PrintGroups;
            PrintTempletLocalDAO prints = new PrintTempletLocalDAO(type);
            // Templates are collected group by group, so a template whose group was not loaded is
            // left out; PrintGroups must be filled first.
            set.Prints = set.PrintGroups.SelectMany(g => prints.GetPrintTempletByGroup(g.ID) ?? new List<PrintTemplet>()).ToList();
            return set;
        }

        /// <summary>
        /// 所列表单，及其数据区域、数据链接与所属表单分组的关联
        /// </summary>
        public void AddForms(ParamSet all, HashSet<int> formIds)
        {
            // Replaces this set's form-related lists with a subset of all, following forms to
            // regions to links. E.g. formIds {5} keeps form 5, its regions (say 11 and 12) and
            // only the data links whose DataRegionID is 11 or 12.
            Forms = all.Forms.Where(f => formIds.Contains(f.ID)).ToList();
            Regions = all.Regions.Where(r => formIds.Contains(r.FormID)).ToList();
            HashSet<int> regionIds = new HashSet<int>(Regions.Select(r => r.ID));
            Links = all.Links.Where(l => regionIds.Contains(l.DataRegionID)).ToList();
            // A group link's ID is the form ID here, matching the import, which calls
            // AddFormToGroup(link.ID, link.ParentID).
            FormGroupLinks = all.FormGroupLinks.Where(l => formIds.Contains(l.ID)).ToList();
        }

        /// <summary>
        /// 只留下所列服务器的参数（及不属于任何服务器的）；未列服务器时不筛选
        /// </summary>
        public ParamSet OfServers(List<string> serverCode)
        {
            // With no server list the same instance is returned, not a copy, so later changes by
            // the caller alter this set.
            if (serverCode == null || serverCode.Count == 0)
                return this;
            HashSet<string> codes = new HashSet<string>(serverCode);
            // Items with a null or empty ServerCode are kept for every server list; e.g. list
            // ["S1"] keeps "S1", "" and null, and drops "S2".
            System.Func<string, bool> keep = code => string.IsNullOrEmpty(code) || codes.Contains(code);
            // Configs, FormGroupLinks and Scripts are passed through unfiltered and share the
            // original list instances; EntityData starts fresh and empty.
            return new ParamSet
            {
                Tasks = Tasks.Where(t => keep(t.ServerCode)).ToList(),
                TaskLinks = TaskLinks.Where(l => keep(l.ServerCode)).ToList(),
                FieldGroups = FieldGroups.Where(g => keep(g.ServerCode)).ToList(),
                Tables = Tables.Where(t => keep(t.ServerCode)).ToList(),
                Fields = Fields.Where(f => keep(f.ServerCode)).ToList(),
                Views = Views.Where(v => keep(v.ServerCode)).ToList(),
                Schemes = Schemes.Where(s => keep(s.ServerCode)).ToList(),
                Formulas = Formulas.Where(f => keep(f.ServerCode)).ToList(),
                Configs = Configs,
                FormGroups = FormGroups.Where(g => keep(g.ServerCode)).ToList(),
                Forms = Forms.Where(f => keep(f.ServerCode)).ToList(),
                FormGroupLinks = FormGroupLinks,
                Regions = Regions.Where(r => keep(r.ServerCode)).ToList(),
                Links = Links.Where(l => keep(l.ServerCode)).ToList(),
                PrintGroups = PrintGroups.Where(g => keep(g.ServerCode)).ToList(),
                Prints = Prints.Where(p => keep(p.ServerCode)).ToList(),
                Scripts = Scripts
            };
        }
    }
}
