/*
 * Shared helpers for the formula-run and check wizards. They resolve defaults (all forms of a
 * task, the auto-executed formula scheme), tag entities by write permission for the task period,
 * and build a warning naming entities the user may not write. Permission checks go through
 * DataAuthority and through run-time view controllers built from the caller's context, so every
 * result depends on that context's user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Framework;
using CaltaFen.Framework.Function;
using CaltaFen.Framework.Business;

using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.FmlRun.CS.Check;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.DataQuery;

namespace CaltaFen.ROL.FmlRun.CS
{
    /// <summary>
    /// 常量
    /// </summary>
    public static class FmlRunConstMethod
    {
        public static AuthorityOfDataDic<string, int> FilterEntitys(IContext context, string[] entityKeys, int taskId, string period, string DataAreaCode)
        {
            // Write permission is checked for each key against the task's entity view and the
            // start and end dates of the chosen period.
            var viewDefine = QueryCommon.GetEntityViewDefine(taskId, context);
            var dataSchemeEntity = new AuthorityOfDataDic<String, int>(entityKeys.Length);
            var taskPeriodDurDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
            var endDate = taskPeriodDurDefine.EndDate;
            var startDate = taskPeriodDurDefine.StartDate;
            foreach (var key in entityKeys)
            {
                // Each key in the input is added in order, tagged 1 when writable and -1
                // otherwise; callers such as EntityCheck select by that tag.
                if (DataAuthority.CanWriteEntity(context, viewDefine, DataAreaCode, key, startDate, endDate))
                {
                    dataSchemeEntity.AddData(new AuthorityOfData<string, int>(key, 1));
                }
                else
                {
                    dataSchemeEntity.AddData(new AuthorityOfData<string, int>(key, -1));
                }
            }
            return dataSchemeEntity;
        }

        /// <summary>
        /// 获取所有表单
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="context"></param>
        /// <returns> 
        /// </returns>
        public static List<int> GetDefaultForms(int taskId, IContext context)
        {
            // The controller is set to write authority before forms are listed; a null or empty
            // result gives an empty list, never null.
            var runtimeView = GetRunTimeViewController(true, context);

            var formDefines = runtimeView.GetAllFormByTask(taskId);

            var list = new List<int>();
            if (formDefines != null && formDefines.Count > 0)
            {
                foreach (var formDefine in formDefines)
                {
                    list.Add(formDefine.ID);
                }
            }
            return list;
        }


        public static int GetDefaultFml(int taskId, IContext context)
        {
            var formulaSchemeDefines = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context)
                .GetAllFormulaSchemeDefines(taskId);
            var temp = new List<FormulaSchemeDefine>();
            // Three failures share one exception type and message style: no schemes listed, none
            // readable by the user, or none marked AutoExecute. Callers show the message to the
            // user.
            if (formulaSchemeDefines == null || formulaSchemeDefines.Count == 0)
            {
                throw new NullReferenceException("错误：用户对所有公式方案都没有权限");
            }
            foreach (var d in formulaSchemeDefines)
            {
                if (DataAuthority.CanReadScheme(context, d.ID))
                {
                    temp.Add(d);
                }
            }
            if (temp.Count == 0)
            {
                throw new NullReferenceException("错误：用户对所有公式方案都没有权限");
            }
            // Returns the first readable scheme with AutoExecute set, in listed order. Example:
            // readable schemes A (false), B (true), C (true) stop the loop at index 1 and return
            // B's id; if none is true, index reaches temp.Count and the last exception is thrown.
            var index = 0;
            foreach (FormulaSchemeDefine formulaSchemeDefine in temp)
            {
                if (formulaSchemeDefine.AutoExecute)
                {
                    break;
                }
                index++;
            }
            if (index == temp.Count)
            {
                throw new NullReferenceException("错误：没有默认的公式方案");
            }
            return temp.ElementAt(index).ID;
        }

        /// <summary>
        /// 获取允许的运行时视图控制器
        /// </summary>
        /// <param name="isonlywrite"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static IRunTimeViewCtlWithAuthority GetRunTimeViewController(bool isonlywrite, IContext context)
        {
            var runtimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            // True selects write authority and false selects read authority.
            if (isonlywrite)
            {
                runtimeView.Authority = AuthorityOptions.Write;
            }
            else
            {
                runtimeView.Authority = AuthorityOptions.Read;
            }
            return runtimeView;
        }

        /// <summary>
        /// 获取没有权限的实体的warning
        /// </summary>
        /// <param name="warningObjects"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetNoWriteEntityWarning(List<string> warningObjects, int taskId, IContext context)
        {
            // Returns null, not an empty string, when there is nothing to report.
            if (warningObjects == null || warningObjects.Count == 0)
            {
                return null;
            }
            var view = QueryCommon.GetEntityViewDefine(taskId, context);
            // The entity table is disposed when the using block ends, after the captions have been
            // copied out.
            using (var entityTable = GetDataTable(view, context))
            {
                var result = new string[warningObjects.Count];
                for (var i = 0; i < warningObjects.Count; i++)
                {
                    // Captions keep the order of warningObjects. Example: keys with captions X and
                    // Y produce the prefix text, then X;Y, then a full-width exclamation mark.
                    result[i] = entityTable.FindByEntityKey(warningObjects[i]).RowCaption;
                }

                var sb = new StringBuilder();
                sb.Append("以下实体由于没有权限不能进行运算：").Append(string.Join(";", result)).Append("！");
                return sb.ToString();
            }
        }

        /// <summary>
        /// 获取实体集
        /// </summary>
        /// <param name="define"></param>
        /// <returns></returns>
        private static IEntityTable GetDataTable(EntityViewDefine define, IContext context)
        {
            var entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            // Only captions are loaded and rows are filtered by the caller's authority; the caller
            // owns and disposes the returned table.
            entityQuery.LoadMode = EntityLoadMode.CaptionOnly;
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = define;
            return entityQuery.ExecuteReader(context);
        }
    }
}
