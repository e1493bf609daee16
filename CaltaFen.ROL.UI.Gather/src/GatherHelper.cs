/*
 * Prepares a gathering run for the task whose id is in TaskId, so TaskId must be set before any
 * call. It reads the task's definition, loads the task's default gathering template at runtime
 * parameter level, and extracts that template's float-row settings keyed by data-region id. It can
 * then check those settings against the task definition, and it looks up the task's default entity
 * view. Every call queries again and nothing is cached between calls. GetDefaultTemplet returns
 * the same settings as GetFloatSetting, but with the integer region ids turned into string keys.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.Collection;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Gather;

namespace CaltaFen.ROL.UI.Gather
{
    /// <summary>
    /// 汇总前的准备：任务（TaskId）的默认汇总模板、模板中的浮动行设置及其检测、任务的默认实体视图。
    /// </summary>
    public class GatherHelper
    {
        /// <summary>
        /// Context used by every query here except FindDefaultEntityView, which takes its context
        /// as a parameter.
        /// </summary>
        private readonly IContext _context;

        public GatherHelper(IContext context)
        {
            _context = context;
        }

        /// <summary>当前任务ID</summary>
        public int TaskId { get; set; }

        /// <summary>当前任务的定义</summary>
        public TaskDefine GetCurTaskDefine()
        {
            return GatherParamsGetter.AuthFormCtrl(_context).QueryTaskDefine(TaskId);
        }

        /// <summary>
        /// 任务默认汇总模板的 XML（没有默认模板时为 null），optDic 为其中的浮动行设置（数据区域ID -> 设置）。
        /// </summary>
        public string GetDefaultTemplet(out Dictionary<string, FloatSetting> optDic)
        {
            // QueryDefaultTemplet yields null when the task has no default template; that case is
            // handled on the next line.
            GatherTempletDefine templet = new GatherTempletDAO(_context, ParamType.pt_Runtime).QueryDefaultTemplet(TaskId);
            // With no template the XML stays null and is still passed on to GetFloatSetting.
            string templetXml = templet == null ? null : templet.TempleteXml;
            // optDic is always a new dictionary, so callers never receive null, even when there is
            // no template.
            optDic = new Dictionary<string, FloatSetting>();
            foreach (KeyValuePair<int, FloatSetting> pair in GetFloatSetting(templetXml))
            {
                // Region ids become decimal strings, for example 12 becomes "12"; distinct integer
                // keys give distinct strings, so Add cannot meet a duplicate.
                optDic.Add(pair.Key.ToString(), pair.Value);
            }
            return templetXml;
        }

        /// <summary>模板 XML 中的浮动行设置（数据区域ID -> 设置），空模板没有设置。</summary>
        public Dictionary<int, FloatSetting> GetFloatSetting(string templetXml)
        {
            return new GatherTempletXmlDefine(templetXml).FloatSetting;
        }

        /// <summary>浮动行设置检测，返回每个有误设置的出错信息。</summary>
        public List<string> CheckFloatSetting(IEnumerable<FloatSetting> settings, TaskDefine task)
        {
            List<string> errors = new List<string>();
            foreach (FloatSetting setting in settings)
            {
                // CheckData yields null or an empty string for a valid setting; only non-empty
                // texts are kept.
                string error = setting.CheckData(task);
                if (!string.IsNullOrEmpty(error))
                {
                    errors.Add(error);
                }
            }
            // Holds one message per invalid setting, in the order the settings were enumerated;
            // empty when all pass.
            return errors;
        }

        /// <summary>任务的默认实体视图</summary>
        public EntityViewDefine FindDefaultEntityView(IContext context)
        {
            // Uses the context passed in rather than the one given to the constructor.
            return EntityViewUtil.GetDefaultEntityViewWithoutProfile(context, TaskId);
        }
    }
}
