/*
 * Turns the wizard's collected step data into readable summaries for log lines. Each result class
 * reads one fixed slot of the StepInfo array: 1 holds the task and period, 2 the selected
 * entities, 3 the formula schemes, 4 the forms and 5 the options. Each class casts _info to the
 * shape that step stores, resolves ids to titles through the definition controllers, and builds a
 * Chinese description in ToString. ConvertRolContext puts the current user and time in front of
 * such a description. Missing keys, wrong payload types or unknown ids surface as exceptions from
 * the casts and lookups.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;

using com.miletra;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.TaskSelect;
using System.Collections;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;

using com.miletra.dna.core.def;
using com.miletra.np.core.context;
 
using System.Web.Script.Serialization;
using CaltaFen.ROL.UI;
using com.miletra.il.framework.definitions;
using CaltaFen.ROL.ModelDefine.CheckCal.Check.Model;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.StaticNames.FormulaCheck;
using CaltaFen.Framework;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 数据处理任务描述结果
    /// </summary>
    public class PeriodTaskStepResult
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; private set; }
        /// <summary>
        /// 任务标题
        /// </summary>
        public string TaskTitle { get; private set; }
        /// <summary>
        /// 时期
        /// </summary>
        public string Period { get; private set; }
        /// <summary>
        /// 数据分区ID
        /// </summary>
        public string DataAreaCode { get; private set; }
        /// <summary>
        /// 时期实体表ID
        /// </summary>
        public int PeriodViewId { get; private set; }
        /// <summary>
        /// 时期实体标题
        /// </summary>
        public string PeriodTitle { get; private set; }

        public string PeriodSelectInfo { get; private set; }

        public PeriodTaskStepResult(StepInfo[] allStepInfo)
        {
            // Slot 1 must hold a Dictionary<string, object>, the shape a JSON object takes after
            // StepInfo's string conversion. Each key read below must be present, or the indexer
            // throws KeyNotFoundException.
            object candidate = allStepInfo[1]._info;
            Dictionary<string, object> _taskInfo = (Dictionary<string, object>)candidate;

            // Convert.ToInt32 accepts either the number or the numeric string that JSON produced.
            TaskId = Convert.ToInt32(_taskInfo["TaskId"]);
            IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = runTimeViewController.QueryTaskDefine(TaskId);
            // A task id with no definition is reported as a NullReferenceException with the id in
            // the message.
            if (taskDefine == null)
            {
                throw new NullReferenceException(String.Format("任务{0}不存在", TaskId));
            }
            TaskTitle = taskDefine.Title;
            DataAreaCode = _taskInfo["DataAreaCode"].ToString();
            Period = _taskInfo["PeriodKeyData"].ToString();
            PeriodViewId = Convert.ToInt32(_taskInfo["PeriodViewId"]);
            PeriodTitle = _taskInfo["PeriodTitle"].ToString();
            PeriodSelectInfo = _taskInfo["PeriodEntitySelectInfo"].ToString();
        }

        public override string ToString()
        {
            StringBuilder _result = new StringBuilder(200);
            _result.Append("任务：").Append(TaskTitle).Append("【").Append(TaskId).Append("】，");
            _result.Append("时期：").Append(PeriodTitle).Append("【").Append(Period).Append("】，");
            // An empty or null DataAreaCode is shown as the default data area. Example: title T,
            // id 7, period title P and period key K give 任务：T【7】，时期：P【K】，数据分区：默认数据分区.
            _result.Append("数据分区：").Append(string.IsNullOrEmpty(DataAreaCode) ? "默认数据分区" : DataAreaCode);

            return _result.ToString();
        }
    }


    /// <summary>
    /// 实体描述结果
    /// </summary>
    public class EntityStepResult
    {
        /// <summary>
        /// 实体Key
        /// </summary>
        public List<string> Entitys { get; private set; }
        /// <summary>
        /// 实体Title
        /// </summary>
        public List<string> EntityTitles { get; private set; }

        /// <summary>
        /// 实体表ID
        /// </summary>
        public int EntityViewId { get; private set; }

        public string Period { get; private set; }

        /// <summary>
        /// 实体
        /// </summary>
        /// <param name="allStepInfo"></param>
        public EntityStepResult(StepInfo[] allStepInfo, IContext iContext, string period)
        {

            Period = period;

            // Slot 2 holds a Dictionary<int, List<string>> mapping a view id to entity keys, as
            // WizardManagerImpl.OnFinish fills it.
            object candidate = allStepInfo[2]._info;
            Dictionary<int, List<string>> entitySelected = (Dictionary<int, List<string>>)candidate;

            // One view is expected; if there are several keys, the loop leaves EntityViewId at the
            // last one enumerated. An empty dictionary leaves it at 0, and the lookup below then
            // throws KeyNotFoundException.
            foreach (int key in entitySelected.Keys)
            {
                EntityViewId = key;
            }
            Dictionary<int, IList> entites = new Dictionary<int, IList>();
            entites.Add(EntityViewId, (IList)entitySelected[EntityViewId]);

            Entitys = entitySelected[EntityViewId];
            EntityTitles = GetEntityTitle(Entitys, iContext, EntityViewId);
        }

        private List<string> GetEntityTitle(List<string> entitys, IContext iContext, int entityViewId)
        {
            // No entities gives a null title list, not an empty one.
            if (entitys == null || entitys.Count == 0)
            {
                return null;
            }

            // A context and a non-zero view id are needed only when there are keys to look up.
            if (iContext == null || entityViewId == 0)
            {
                throw new ArgumentException("参数有误，无法获取实体标题");
            }

            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(iContext);
            query.LoadEntityCss = false;
            query.MasterKeys = new com.miletra.expression.common.NameValueSet();
            query.LoadMode = EntityLoadMode.All;
            query.FilterRowByAuthority = true;
            IDataDefinitionsManager factory = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController runtimeController = factory.GetEntityViewRuntimeController();
            EntityViewDefine viewDefine = runtimeController.QueryEntityView(entityViewId);
            query.EntityView = viewDefine;
            query.MasterKeys = new com.miletra.expression.common.NameValueSet();
            // The period master key limits the loaded rows to the period passed to the
            // constructor, so Period must be set before this runs.
            query.MasterKeys["时期"] = Period;

            using (IEntityTable result = query.ExecuteReader(iContext))
            {
                // Titles keep the same order and count as the keys, so ToString can pair them by
                // index.
                List<string> entityTitles = new List<string>(entitys.Count);
                foreach (string entityKey in entitys)
                {
                    IDataRow row = result.FindByEntityKey(entityKey);
                    // FindByEntityKey can return nothing for a key that is outside the filtered
                    // rows; that unit gets an empty title.
                    entityTitles.Add(row == null ? string.Empty : row.RowCaption);
                }
                return entityTitles;
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("实体：");
            int number = 0;//地址引用偏移
            string joinStr = "、";
            foreach (string entityKey in Entitys)
            {
                // Each key is written with the title at the same index. Keys A and B with titles X
                // and Y give 实体：【A】X、【B】Y once the trailing separator is cut off below.
                sb.Append("【").Append(entityKey).Append("】").Append(EntityTitles[number++]).Append(joinStr);
            }
            sb.Length = sb.Length - joinStr.Length;
            return sb.ToString();
        }

    }


    /// <summary>
    /// 公式方案描述结果
    /// </summary>
    public class FormulaStepResult
    {
        /// <summary>
        /// 公式方案集合
        /// </summary>
        public int[] FmlSchemeId { get; private set; }
        /// <summary>
        /// 公式方案名称集合
        /// </summary>
        public string[] FmlSchemeTitle { get; private set; }

        /// <summary>
        /// 公式方案
        /// </summary>
        /// <param name="allStepInfo"></param>
        public FormulaStepResult(StepInfo[] allStepInfo, IContext iContext)
        {

            // Slot 3 is a list of scheme ids in any form Convert.ToInt32 accepts, such as numbers
            // or numeric strings from JSON.
            IList fmlScheme = (IList)allStepInfo[3]._info;
            FmlSchemeId = new int[fmlScheme.Count];
            FmlSchemeTitle = new string[fmlScheme.Count];


            int number = 0;//地址引用偏移
            IFormulaDefinitionsController runtimeController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            foreach (object fmlSchemeId in fmlScheme)
            {
                FmlSchemeId[number] = Convert.ToInt32(fmlSchemeId);
                FmlSchemeTitle[number] = runtimeController.QueryFormulaSchemeDefine(FmlSchemeId[number]).Title;
                number++;
            }
        }

        public override string ToString()
        {
            StringBuilder _result = new StringBuilder(100);
            _result.Append("公式方案：");
            for (int i = 0; i < FmlSchemeId.Length; i++)
            {
                // Example: ids 3 and 8 titled A and B give 公式方案：【3】A，【8】B once the trailing comma
                // is removed.
                _result.Append("【").Append(FmlSchemeId[i]).Append("】").Append(FmlSchemeTitle[i]).Append("，");
            }
            _result.Length -= "，".Length;
            return _result.ToString();
        }

    }

    /// <summary>
    /// 表单方案描述结果
    /// </summary>
    public class FormStepResult
    {

        /// <summary>
        /// 表单集合
        /// </summary>
        public List<int> Forms { get; private set; }
        /// <summary>
        /// 表单代码集合
        /// </summary>
        public List<string> FormCodes { get; private set; }
        /// <summary>
        /// 表单名称集合
        /// </summary>
        public List<string> FormTitles { get; private set; }

        public FormStepResult(StepInfo[] allStepInfo, IContext iContext)
        {
            IRunTimeViewController runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            // Slot 4 is a list of form ids. Forms, FormCodes and FormTitles are filled in
            // parallel, with one entry per id in list order.
            IList forms = (IList)allStepInfo[4]._info;
            Forms = new List<int>(forms.Count);
            FormCodes = new List<string>(forms.Count);
            FormTitles = new List<string>(forms.Count);
            foreach (object formId in forms)
            {
                int formid = Convert.ToInt32(formId);
                Forms.Add(formid);
                // Id 0 is kept as an entry but is not looked up; it gets the fixed code and title
                // 表间公式.
                if (formid == 0)//兼容ReBuild2（增加的表间公式）
                {
                    FormCodes.Add("表间公式");
                    FormTitles.Add("表间公式");
                }
                else
                {
                    FormDefine frm = runtimeController.QueryFormById(formid);
                    FormCodes.Add(frm.Code);
                    FormTitles.Add(frm.Title);
                }
            }
        }

        public override string ToString()
        {
            StringBuilder _result = new StringBuilder();
            int number = 0;//地址引用偏移
            string joinStr = "、";
            _result.Append("表单：");
            foreach (int formid in this.Forms)
            {
                // Writes code【title】 for each form, for example F1【A】、F2【B】 once the last
                // separator is trimmed.
                _result.Append(FormCodes[number]).Append("【").Append(FormTitles[number]).Append("】").Append(joinStr); 
                number++;
            }
            _result.Length = _result.Length - joinStr.Length;
            return _result.ToString();
        }


    }

    /// <summary>
    /// 完成步骤描述结果
    /// </summary>
    class CheckOptionStepResult
    {
        /// <summary>
        /// 错误级别公式检查
        /// </summary>
        public bool IsCheckError { get; private set; }
        /// <summary>
        /// 警告级别公式检查
        /// </summary>
        public bool IsCheckWarning { get; private set; }
        /// <summary>
        /// 提示级别公式检查
        /// </summary>
        public bool IsCheckPrompt { get; private set; }

        /// <summary>
        /// 检查选项
        /// </summary>
        public string CheckTitle { get; private set; }

        public CheckOptionStepResult(StepInfo[] allStepInfo, IContext iContext)
        {
            // Slot 5 must hold an in-process MsgOptionResult here; any other payload, such as a
            // dictionary from JSON, makes the cast throw InvalidCastException.
            object candidate = allStepInfo[5]._info;
            MsgOptionResult checkOption = (MsgOptionResult)candidate;

            CheckTitle = checkOption.StatusTitle;

            Dictionary<string, bool> optionResult = checkOption.OptionResult;
            // All three check box keys must be present in OptionResult.
            IsCheckError = Convert.ToBoolean(optionResult["cbErrorCheck"]);
            IsCheckWarning = Convert.ToBoolean(optionResult["cbWarningCheck"]);
            IsCheckPrompt = Convert.ToBoolean(optionResult["cbInfoCheck"]);
        }

        public override string ToString()
        {
            StringBuilder _result = new StringBuilder(100);
            // Each flag writes 执行 or 不执行 before its kind name. Error on, warning off and hint on
            // give 执行{Error}公式、不执行{Warning}公式、执行{Hint}公式, with the names taken from
            // FormulaCheckKindName.
            _result.Append(IsCheckError ? "" : "不").Append("执行").Append(FormulaCheckKindName.Error).Append("公式、");
            _result.Append(IsCheckWarning ? "" : "不").Append("执行").Append(FormulaCheckKindName.Warning).Append("公式、");
            _result.Append(IsCheckPrompt ? "" : "不").Append("执行").Append(FormulaCheckKindName.Hint).Append("公式");
            return _result.ToString();
        }

    }


    /// <summary>
    /// 完成步骤描述结果
    /// </summary>
    class CalOptionResult
    {
        /// <summary>
        /// 执行自动公式
        /// </summary>
        public bool IsAuto { get; private set; }


        /// <summary>
        /// 执行手动公式
        /// </summary>
        public bool IsNotAuto { get; private set; }

        /// <summary>
        /// 执行选项
        /// </summary>
        public string CalTitle { get; private set; }

        public CalOptionResult(StepInfo[] allStepInfo, IContext iContext)
        {
            // Slot 5 is either a MsgOptionResult object or, after a round trip through JSON, a
            // Dictionary<string, object> with StatusTitle and a nested OptionResult dictionary.
            // Both branches read the same two check box keys.
            MsgOptionResult checkOption = allStepInfo[5]._info as MsgOptionResult;
            if (checkOption != null)
            {
                CalTitle = checkOption.StatusTitle;
                Dictionary<string, bool> optionResult = checkOption.OptionResult;
                IsAuto = Convert.ToBoolean(optionResult["cbAutoMatic"]);
                IsNotAuto = Convert.ToBoolean(optionResult["cbNotAutoMatic"]);
            }
            else
            {
                Dictionary<string, object> checkOptionX = (Dictionary<string, object>)allStepInfo[5]._info;

                CalTitle = checkOptionX["StatusTitle"].ToString();
                Dictionary<string, object> optionResultX = (Dictionary<string, object>)checkOptionX["OptionResult"];
                IsAuto = Convert.ToBoolean(optionResultX["cbAutoMatic"]);
                IsNotAuto = Convert.ToBoolean(optionResultX["cbNotAutoMatic"]);
            }

        }

        public override string ToString()
        {
            StringBuilder _result = new StringBuilder(100);
            // Both flags on give 执行自动公式、执行手动运算公式; a false flag puts 不 before 执行.
            _result.Append(IsAuto ? "" : "不").Append("执行自动公式、");
            _result.Append(IsNotAuto ? "" : "不").Append("执行手动运算公式");
            return _result.ToString();
        }

    }

    /// <summary>
    /// 日志相关的IContext转换
    /// </summary>
    public class ConvertRolContext
    {
        public static string ToString(IContext iContext, string moduleType, string otherTitle)
        {
            ROLContext _ROLContext = Context.GetRolContext(iContext);

            StringBuilder _result = new StringBuilder();
            // The timestamp is the local time at the moment of formatting, written as yyyy-MM-dd
            // HH:mm:ss.
            _result.Append("用户").Append("【").Append(_ROLContext.UserID).Append("】").Append(_ROLContext.UserName)
                .Append("于 ").Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append(" 进行 ")
                .Append(moduleType).Append("，").Append(otherTitle);
            return _result.ToString();
        }
    }
}
