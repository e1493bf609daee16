/*
 * Runs an embedded analysis for one form and unit through an inner IAnalRunner. Prepare does its
 * work once: it builds the analysis parameters and asks EmbeddedAnalUtil for a map from each
 * source entity ID to its data tuples. It creates and prepares the inner runner only when every
 * mapped list has entries. Execute requires that Prepare has finished and found a source. It then
 * passes the stored master keys plus either the prepared map or one rebuilt for a caller-given
 * unit range. Dispose releases the inner runner if one was created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions.View;

namespace CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal
{
    /// <summary>
    /// 表单嵌入式分析单位运行器
    /// </summary>
    /// <remarks>
    ///   仍然是建立在 IAnalRunner 这个接口之上，它有两个层次的执行器：记录级别以及分析单位级别，各种参数之间的关系如下：
    ///   <list type="bullet">
    ///     <item>
    ///       <description>EntityStatement							  =>  每个表单的实体查询语句</description>
    ///     </item>
    ///     <item>
    ///       <description>Dictionary&lt;int, IList&gt; = EntityTuples =>  每个表单中的记录（记录ID）</description>
    ///     </item>
    ///     <item>
    ///       <description>IList&lt;string&gt; = AnalExecuteCell		  =>  计算公式的单元格ID（实体ID以及单元格坐标）</description>
    ///     </item>
    ///   </list>
    /// </remarks>
    public class EmbeddedAnalRunner : IDisposable
    {
        // 是否已经准备过了
        private Boolean _prepared = false;
        // 是否有分析数据来源
        private Boolean _hasSourceEntity = false;
        /// <summary>
        /// 内部的分析执行器
        /// </summary>
        private IAnalRunner _innerRunner = null;
        /// <summary>
        /// 嵌入式分析实体与主键的映射关系
        /// </summary>
        private Dictionary<int, IList> _analSourceEntityInfo = null;
        /// <summary>
        /// 分析实体主定位
        /// </summary>
        private INameValueProvider _analMasterKeys = null;
        /// <summary>
        /// Saved by the first Prepare so that Execute reuses the same context. Together with
        /// _analyzeParams and _unitKey, it lets a unit range be turned into a fresh entity map at
        /// execution time.
        /// </summary>
        private IContext _context = null;
        // 分析参数与当前单位，供指定单位范围时重新生成分析实体
        private AnalyzeParams _analyzeParams = null;
        /// <summary>
        /// The unit passed to the first Prepare. Later Prepare calls do not replace it.
        /// </summary>
        private string _unitKey = null;

        /// <summary>
        /// 准备
        /// </summary>
        /// <param name="context">环境</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期定义</param>
        /// <param name="dataArea">数据区域代码</param>
        /// <param name="unitKey">当前单位主键</param>
        /// <param name="formId">表单ID</param>
        public void Prepare(IContext context, int taskId, string period, string dataArea, string unitKey, int formId)
        {
            // These null checks run on every call, even when the runner is already prepared and
            // the other arguments are ignored.
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }
            if (unitKey == null)
            {
                throw new ArgumentNullException("unitKey");
            }

            // Only the first call does any work. A later call with a different task, period, data
            // area, unit or form leaves the earlier state in place.
            if (!this._prepared)
            {
                this._context = context;
                this._unitKey = unitKey;

                // 生成分析参数
                AnalyzeParams analyzeParams = EmbeddedAnalUtil.CreateAnalyzeParams(taskId, period, dataArea, formId);
                this._analyzeParams = analyzeParams;

                // 创建分析的Lef语句中的实体ID与分析实体的主键的映射
                this._analSourceEntityInfo = EmbeddedAnalUtil.GenerateAnalEntityInfo(context, analyzeParams, unitKey, null);
                // This call must follow the map creation, because the check walks
                // _analSourceEntityInfo.
                this.CheckHasAnalSourceEntity();

                // Without a source, the inner runner and master keys stay null. HasFormula should
                // therefore be read only once HasSourceEntity is true.
                if (this._hasSourceEntity)
                {
                    this._innerRunner = DefaultDataAccessProvider.NewAnalRunner(context);
                    this._analMasterKeys = EmbeddedAnalUtil.CreateAnalyzeNameValueProvider(context, taskId, period, unitKey);   // 分析实体主定位
                    this._innerRunner.Prepare(context, analyzeParams, this._analMasterKeys, period);
                }

                // This flag is set even when no source was found. Execute then fails with the
                // no-source message rather than the not-prepared one.
                this._prepared = true;
            }
        }
        /// <summary>
        /// 分析实体对象是否有来源
        /// </summary>
        private void CheckHasAnalSourceEntity()
        {
            // Starts true and turns false at the first entity whose tuple list is empty, so an
            // empty map still counts as having a source.
            this._hasSourceEntity = true;

            IDictionaryEnumerator e = (IDictionaryEnumerator)this._analSourceEntityInfo.GetEnumerator();
            while (e.MoveNext())
            {
                IList datatuple = (IList)e.Value;
                if (datatuple.Count == 0)
                {
                    this._hasSourceEntity = false;
                    return;
                }
            }
        }

        /// <summary>
        /// 是否包含公式
        /// </summary>
        public Boolean HasFormula
        {
            get
            {
                return this._innerRunner.HasFormula;
            }
        }
        /// <summary>
        /// 是否有分析数据来源
        /// </summary>
        public Boolean HasSourceEntity
        {
            get
            {
                return this._hasSourceEntity;
            }
        }
        /// <summary>
        /// 运行
        /// </summary>
        /// <param name="jobTitle">任务标记</param>
        /// <returns>任务状态</returns>
        public JobState Execute(String jobTitle)
        {
            // 直接调用新的API，传入空则表示未指定单位范围
            return this.Execute(jobTitle, null);
        }
        /// <summary>
        /// 运行
        /// </summary>
        /// <param name="jobTitle">任务标记</param>
        /// <param name="analUnitArea">分析单位范围，传入空或空数组表示使用默认分析单位模式</param>
        /// <returns>任务状态</returns>
        public JobState Execute(String jobTitle, IList<String> analUnitArea)
        {
            // Without a unit range the inner runner works on the entity info built in Prepare; a
            // range is turned into entity info for this run, as EmbeddedAnalUtil allows it.
            if (!this._prepared)
            {
                throw new ExecuteException("分析失败：分析器尚未准备就绪，不能继续执行。");
            }

            if (!this._hasSourceEntity)
            {
                throw new ExecuteException("分析失败：没有找到分析数据来源。");
            }
            Dictionary<int, IList> analEntityInfo = this._analSourceEntityInfo;
            if (analUnitArea != null && analUnitArea.Count > 0)
            {
                // The rebuilt map is used for this call only, and no empty-list check is made on
                // it. _analSourceEntityInfo is not replaced, so the next call without a range goes
                // back to the prepared map.
                analEntityInfo = EmbeddedAnalUtil.GenerateAnalEntityInfo(this._context, this._analyzeParams, this._unitKey, analUnitArea);
            }
            return this._innerRunner.Execute(this._context, this._analMasterKeys, analEntityInfo, jobTitle);
        }

        #region IDisposable 成员

        public void Dispose()
        {
            if (this._innerRunner != null)
            {
                this._innerRunner.Dispose();
            }
        }

        #endregion
    }
}
