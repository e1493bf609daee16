/*
 * Holds five built-in expression variables about a running process: the sponsor, a start time, the
 * executant of a work item, and the action result of a past work item as both a code and a title.
 * ReadSystemVariables fills them from a WorkflowExprEnv. Scope decides whether they describe the
 * process as a whole or the most recent work item of one named node. FindHistoryWorkItem supplies
 * the past work item whose action gives the result values.
 */
using System.Collections;
using System.Collections.Generic;

using com.miletra.dna.workflow.define;
using com.miletra.expression;
using com.miletra.expression.var;
using com.miletra.expression.data;

namespace com.miletra.dna.workflow.engine.env
{
	public sealed class SystemVariables : VariableManager
	{
		public const string VarShowGroup = "流程变量";
		
		/**
		 * 执行结果
		 */
		public Variable RESULT { get; private set; }

        /**
         * 执行结果值
         */
		public Variable RESULTVALUE { get; private set; }

        /**
         * 发起人
         */
		public Variable SPONSOR { get; private set; }

        /**
         * 发起时间
         */
		public Variable STARTTIME { get; private set; }

        /**
         * 活动执行人
         */
		public Variable EXECUTANT { get; private set; }

		public SystemVariables()
		{
            RESULT = new Variable("RESULT", 2, "动作结果", true);
            RESULT.ShowGroup = VarShowGroup;
			add(RESULT);

            RESULTVALUE = new Variable("RESULTVALUE", 3, "动作结果值", true);
            add(RESULTVALUE);

            SPONSOR = new Variable("SPONSOR", 2, "发起人", true);
			add(SPONSOR);

            STARTTIME = new Variable("STARTTIME", 6, "发起时间", true);
			add(STARTTIME);

            EXECUTANT = new Variable("EXECUTANT", 2, "活动执行人", true);
			add(EXECUTANT);
		}

        /// <summary>
        /// 流程变量计算范围
        /// </summary>
        public string Scope { get; set; }

		/// <summary>
		/// 根据作用范围取系统的流程变量值
		/// </summary>
		public void ReadSystemVariables(WorkflowExprEnv exprEnv)
		{
            // exprEnv.Instance is read without a check, so it must be non-null. Values are only
            // overwritten and never cleared, so a variable that a branch below skips keeps
            // whatever an earlier call stored.
            WorkItem workItem = exprEnv.WorkItem;

			SPONSOR.Value = exprEnv.Instance.Sponsor;

            if (string.IsNullOrEmpty(Scope))
            {
                STARTTIME.Value = exprEnv.Instance.StartTime;

                // Without a current work item, the last entry of the instance's active works is
                // used, and EXECUTANT becomes an empty string when there is none.
                if (workItem == null)
                {
                    IList activeWorks = exprEnv.Instance.activeWorks();
                    if (activeWorks != null && activeWorks.Count > 0)
                    {
                        workItem = (WorkItem)activeWorks[activeWorks.Count - 1];
                    }
                }
                EXECUTANT.Value = (workItem != null ? workItem.getLockedUser() : string.Empty);
            }
            else
            {
                // With a scope set, a node that has no work item leaves STARTTIME and EXECUTANT
                // unchanged.
                workItem = exprEnv.Instance.findLastWorkItem(Scope);
                if (workItem != null)
                {
                    STARTTIME.Value = workItem.getStartTime();
                    EXECUTANT.Value = workItem.getLockedUser();
                }
            }

            WorkItem historyWorkItem = FindHistoryWorkItem(exprEnv);
            if (historyWorkItem != null)
            {
                int preActionId = historyWorkItem.getActionId();
                RESULTVALUE.Value = preActionId;
                // An action id of zero or less means no action, so RESULT is emptied while
                // RESULTVALUE still holds the raw id. Otherwise the built-in actions are tried
                // first, then the node's own action list, and RESULT is null when neither knows
                // the id.
                if (preActionId <= 0)
                {
                    RESULT.Value = string.Empty;
                }
                else
                {
                    DefaultAction da = DefaultAction.findByValue(preActionId);
                    if (da != null)
                    {
                        RESULT.Value = da.title();
                    }
                    else
                    {
                        // 从定义处获取动作定义
                        var node = historyWorkItem.getActiveNode();
                        var action = node.Actions.find(preActionId);
                        RESULT.Value = action == null ? null : action.Title;
                    }
                }
            }
		}

        /// <summary>
        /// 根据流程变量的计算范围查找历史办理
        /// 如果计算范围取不到信息办理，则取流程变量的定义的缺省范围办理
        /// </summary>
        private WorkItem FindHistoryWorkItem(WorkflowExprEnv exprEnv)
        {
            WorkItem workItem = null;
            IList histories = exprEnv.Instance.Histories;
            if (string.IsNullOrEmpty(Scope))
            {
                if (exprEnv.WorkItem != null)
                    workItem = exprEnv.WorkItem; //缺省查使用的环节的处理信息
                else if (histories.Count > 0)
                    workItem = (WorkItem)histories[histories.Count - 1]; //默认的查询就是使用最近的办理
            }
            else
            {
                // Walks the history from newest to oldest and stops at the first node whose name
                // matches Scope ignoring case, so with histories [a, b, A] and Scope "a" the last
                // entry wins; the result is null when no node matches.
                for (int i = histories.Count - 1; i >= 0; i--)
                {
                    var temp = (WorkItem)histories[i];
                    var node = temp.getActiveNode();
                    if (string.Compare(Scope, node.Name, true) == 0)
                    {
                        workItem = temp;
                        break;
                    }   
                }
            }
            return workItem;
        }
	}

}
