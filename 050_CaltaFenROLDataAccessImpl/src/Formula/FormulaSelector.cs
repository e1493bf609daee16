/*
 * Bundles the three filters that decide which formulas a run uses: a scheme ID filter, a form ID
 * filter and a formula filter. The calculation and check constructors build the scheme and form
 * filters the same way from the shared run parameters and differ only in the formula filter. The
 * internal constructor picks one scheme and accepts every form and formula. ID filters accept all
 * IDs, one ID or a set of IDs. Formula filters either accept everything or narrow first by an
 * optional ID list and then by calculation mode or check severity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    /// <summary>
    /// 公式选择器
    /// </summary>
    public class FormulaSelector
    {
        /// <summary>
        /// 任务标识
        /// </summary>
        public int TaskId { get; private set; }

        /// <summary>
        /// 方案过滤器（在指定的方案中筛选）
        /// </summary>
        public IIdFilter SchemeFilter { get; private set; }

        /// <summary>
        /// 表单过滤器（在指定的表单中筛选）
        /// </summary>
        public IIdFilter FormFilter { get; private set; }

        /// <summary>
        /// 公式类型过滤器（在公式类型内部中筛选）
        /// </summary>
        public IFormulaFilter FmlTypeFilter { get; private set; }

        /// <summary>
        /// 以公式计算参数构建公式选择器
        /// </summary>
        /// <param name="calcParams">公式计算参数</param>
        public FormulaSelector(FmlCalcParams calcParams)
        {
            // Each Create method sets its own property; TaskId is set inside CreateSchemeFilter.
            CreateSchemeFilter(calcParams);
            CreateFormFilter(calcParams);
            CreateFormulaFilter(calcParams);
        }

        /// <summary>
        /// 以公式校验参数构建公式选择器
        /// </summary>
        /// <param name="checkParams">公式校验参数</param>
        public FormulaSelector(FmlCheckParams checkParams)
        {
            CreateSchemeFilter(checkParams);
            CreateFormFilter(checkParams);
            CreateFormulaFilter(checkParams);
        }

        /// <summary>
        /// 创建一个公式选择器
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="schemeId">方案标识</param>
        internal FormulaSelector(int taskId, int schemeId)
        {
            TaskId = taskId;
            SchemeFilter = new SingleIdFilter(schemeId);
            // Every form and formula is accepted, and FreedomFormulaFilter reports the FORMULAS
            // check job kind.
            FormFilter = new FreedomIdFilter();
            FmlTypeFilter = new FreedomFormulaFilter();
        }

        #region private
        /// <summary>
        /// Shared by both public constructors, which pass their calculation or check parameters in
        /// as FmlRunParams.
        /// </summary>
        private void CreateSchemeFilter(FmlRunParams runParams)
        {
            TaskId = runParams.TaskId;
            // A null RunSchemeIds selects only FormulaSchemeId. Otherwise the list replaces it
            // entirely, and an empty list selects no scheme.
            if (runParams.RunSchemeIds == null)
            {
                SchemeFilter = new SingleIdFilter(runParams.FormulaSchemeId);
            }
            else
            {
                SchemeFilter = new MultipleIdFilter(runParams.RunSchemeIds);
            }
        }

        private void CreateFormFilter(FmlRunParams runParams)
        {
            // The rules apply in order. A negative RunFormId with no list accepts every form; no
            // list selects RunFormId alone; any list takes precedence over RunFormId. For example,
            // RunFormId -1 with RunFormIds null accepts all forms, while RunFormId 7 with
            // RunFormIds [3, 4] accepts only 3 and 4.
            if (runParams.RunFormId < 0 && runParams.RunFormIds == null)
            {
                FormFilter = new FreedomIdFilter();
                return;
            }

            if (runParams.RunFormIds == null)
            {
                FormFilter = new SingleIdFilter(runParams.RunFormId);
                return;
            }
            
            FormFilter = new MultipleIdFilter(runParams.RunFormIds);
        }

        private void CreateFormulaFilter(FmlCalcParams calcParams)
        {
            FmlTypeFilter = new CalcFormulaFilter(calcParams.RunAutoCalc, calcParams.RunManualCalc, calcParams.RunFormulaIds);
        }

        /// <summary>
        /// Passes the three severity flags, the job kind and the optional formula IDs straight
        /// through.
        /// </summary>
        private void CreateFormulaFilter(FmlCheckParams checkParams)
        {
            FmlTypeFilter = new CheckFormulaFilter(checkParams.RunErrorCheck, 
                                                   checkParams.RunWarnningCheck, 
                                                   checkParams.RunInfoCheck, 
                                                   checkParams.RunJobKind,
                                                   checkParams.RunFormulaIds);
        }
        #endregion

        /// <summary>
        /// 值过滤器
        /// </summary>
        public interface IIdFilter
        {
            /// <summary>
            /// 指定的值是否被选中
            /// </summary>
            /// <param name="filterId">待过滤的值</param>
            /// <returns>值是否被选中。返回true表示被选中。</returns>
            bool IsSelected(int filterId);
        }

        /// <summary>
        /// Accepts every ID; used where forms or schemes are not restricted.
        /// </summary>
        private class FreedomIdFilter : IIdFilter
        {
            #region IIdFilter 成员
            /// <summary>
            /// 指定的Id是否被选中
            /// </summary>
            /// <param name="filterId">待过滤的Id</param>
            /// <returns>Id是否被选中。返回true表示被选中。</returns>
            public bool IsSelected(int filterId)
            {
                return true;
            }
            #endregion
        }

        /// <summary>
        /// Accepts exactly one ID, by plain equality.
        /// </summary>
        private class SingleIdFilter : IIdFilter
        {
            private readonly int _id;
            public SingleIdFilter(int id)
            {
                _id = id;
            }

            #region IIdFilter 成员
            /// <summary>
            /// 指定的Id是否被选中
            /// </summary>
            /// <param name="filterId">待过滤的Id</param>
            /// <returns>Id是否被选中。返回true表示被选中。</returns>
            public bool IsSelected(int filterId)
            {
                return _id == filterId;
            }
            #endregion
        }

        private class MultipleIdFilter : IIdFilter
        {
            private readonly HashSet<int> _ids;
            public MultipleIdFilter(IEnumerable<int> ids)
            {
                // Copied into a set so each IsSelected call is a hash lookup; duplicate IDs
                // collapse into one entry.
                _ids = new HashSet<int>(ids);
            }

            #region IIdFilter 成员
            /// <summary>
            /// 指定的Id是否被选中
            /// </summary>
            /// <param name="filterId">待过滤的Id</param>
            /// <returns>Id是否被选中。返回true表示被选中。</returns>
            public bool IsSelected(int filterId)
            {
                // An empty set accepts nothing.
                return _ids.Contains(filterId);
            }
            #endregion
        }

        /// <summary>
        /// 公式过滤器
        /// </summary>
        public interface IFormulaFilter
        {
            /// <summary>
            /// 指定的公式是否被选中
            /// </summary>
            /// <param name="formula">待过滤的公式</param>
            /// <returns>公式是否被选中。返回true表示被选中。</returns>
            bool IsSelected(FormulaDefine formula);
        }

        /// <summary>
        /// 自由公式过滤器
        /// </summary>
        public class FreedomFormulaFilter : IFormulaFilter, ICheckJobKindQuery
        {
            #region IFormulaFilter 成员
            /// <summary>
            /// 指定的公式是否被选中
            /// </summary>
            /// <param name="formula">待过滤的公式</param>
            /// <returns>公式是否被选中。返回true表示被选中。</returns>
            public bool IsSelected(FormulaDefine formula)
            {
                return true;
            }

            /// <summary>
            /// Reports FORMULAS as the check job kind, so a selector built with the internal
            /// constructor still answers ICheckJobKindQuery.
            /// </summary>
            public CheckJobKind RunJobKind 
            { 
                get
                {
                    return CheckJobKind.FORMULAS;
                }
            }
            #endregion
        }

        /// <summary>
        /// 计算公式过滤器
        /// </summary>
        public class CalcFormulaFilter : IFormulaFilter
        {
            private readonly bool _doAuto;
            private readonly bool _doManual;
            private readonly HashSet<int> _fmlIds;

            public CalcFormulaFilter(bool doAuto, bool doManual, IEnumerable<int> fmlIds)
            {
                _doAuto = doAuto;
                _doManual = doManual;
                // A null list leaves _fmlIds null, which IsSelected reads as no restriction. An
                // empty list instead rejects every formula.
                if (fmlIds != null)
                {
                    _fmlIds = new HashSet<int>(fmlIds);
                }
            }

            #region IFormulaFilter 成员
            /// <summary>
            /// 指定的公式是否被选中
            /// </summary>
            /// <param name="formula">待过滤的公式</param>
            /// <returns>公式是否被选中。返回true表示被选中。</returns>
            public bool IsSelected(FormulaDefine formula)
            {
                // The ID list is only a first gate; a listed formula still has to match the mode
                // flags below.
                if (_fmlIds != null)
                {
                    if (!_fmlIds.Contains(formula.ID))
                    {
                        return false;
                    }
                }

                // A formula must be a calculation formula and match a requested mode: manual
                // formulas need _doManual and automatic ones need _doAuto. For example, doAuto
                // true with doManual false selects only formulas with both UseCalculate and
                // AutoExecute true.
                return formula.UseCalculate && ((_doManual && !formula.AutoExecute) || 
                                                (_doAuto && formula.AutoExecute));
            }
            #endregion
        }

        /// <summary>
        /// 校验公式过滤器
        /// </summary>
        public class CheckFormulaFilter : IFormulaFilter, ICheckJobKindQuery
        {
            private readonly bool _doError;
            private readonly bool _doWarnning;
            private readonly bool _doInformation;
            /// <summary>
            /// Used only by the RunJobKind property; it plays no part in IsSelected.
            /// </summary>
            private readonly CheckJobKind _runJobKind;
            private readonly HashSet<int> _fmlIds;

            public CheckFormulaFilter(bool doError, bool doWarnning, bool doInformation, CheckJobKind runJobKind, IEnumerable<int> fmlIds)
            {
                _doError = doError;
                _doWarnning = doWarnning;
                _doInformation = doInformation;
                _runJobKind = runJobKind;

                // The same null-versus-empty rule as in CalcFormulaFilter applies here.
                if (fmlIds != null)
                {
                    _fmlIds = new HashSet<int>(fmlIds);
                }
            }

            #region IFormulaFilter 成员
            /// <summary>
            /// 指定的公式是否被选中
            /// </summary>
            /// <param name="formula">待过滤的公式</param>
            /// <returns>公式是否被选中。返回true表示被选中。</returns>
            public bool IsSelected(FormulaDefine formula)
            {
                if (_fmlIds != null)
                {
                    if (!_fmlIds.Contains(formula.ID))
                    {
                        return false;
                    }
                }

                // Each severity maps to its own flag, and any other CheckType is rejected. For
                // example, doError true with doWarnning false accepts ERROR formulas and rejects
                // WARNNING ones.
                switch (formula.CheckType)
                {
                    case FormulaCheckKind.ERROR:
                        return _doError;
                    case FormulaCheckKind.WARNNING:
                        return _doWarnning;
                    case FormulaCheckKind.INFORMATION:
                        return _doInformation;
                }
                return false;
            }

            public CheckJobKind RunJobKind
            {
                get
                {
                    return _runJobKind;
                }
            }
            #endregion
        }

        /// <summary>
        /// 查询校验任务类型接口
        /// </summary>
        public interface ICheckJobKindQuery
        {
            /// <summary>
            /// Implemented by FreedomFormulaFilter and CheckFormulaFilter; CalcFormulaFilter does
            /// not implement it.
            /// </summary>
            CheckJobKind RunJobKind
            { 
                get; 
            }
        }
    }
}
