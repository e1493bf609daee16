/*
 * Parses the fetch condition of every form group the form belongs to into parallel arrays of
 * executors, eval items and floating flags. These are indexed by the group's position in the
 * returned list. ParserFormulas must run before the other methods, which walk the arrays. Groups
 * with an empty condition or a failed parse keep null slots, and each method skips them.
 */
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze {

	/// <summary>
	/// 表组的取数条件
	/// </summary>
	class FormGroupFliterCondition {

		/// <summary>
		/// Parallel to Executors and EvalItems. An entry is true where the group's executor has at
		/// least one region dimension.
		/// </summary>
		private bool[] _conditionIsFloat;
		private readonly int _formId;

		public RegionExecutor[] Executors { get; private set; }
		public EvalItem[] EvalItems { get; private set; }
		public int Count { get; private set; }

		public FormGroupFliterCondition(int formId) {
			_formId = formId;
		}

		/// <summary>
		/// Sizes all three arrays from Count, so Count has to be set before this is called.
		/// </summary>
		private void InitCondition() {
			Executors = new RegionExecutor[Count];
			EvalItems = new EvalItem[Count];
			_conditionIsFloat = new bool[Count];
		}

		public void ParserFormulas(Parser parser, ExprExecNetwork network, IParserErrorHandler errorHandler, QueryAllocator queryAllocator) {
			var runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

			IList<FormGroup> formGrous = runtimeController.GetFormGroupsByFormId(_formId);
			// With no groups, Count is 0 and the arrays are created empty, so later calls that
			// read Executors.Length see no entries.
			if (null == formGrous) {
				Count = 0;
				InitCondition();
				return;
			}

			Count = formGrous.Count;
			InitCondition();

			for (int i = 0; i < Count; i++) {
				string filterExpression = formGrous[i].FetchCondition;
				if (string.IsNullOrEmpty(filterExpression)) {
					continue;
				}

				Expression node = Util.ParserEvalExpression(filterExpression, parser, errorHandler);

				if (null != node) {
					node.AllocAllQueryFields(queryAllocator);
				}
				RegionExecutor executor = null == node ? null : network.ArrangeCondExpressionForRegion(node);
				EvalItem evalItem = null == executor ? null : executor.EvalExecutor[executor.EvalExecutor.Count - 1];

				Executors[i] = executor;
				EvalItems[i] = evalItem;

				if (null != executor) {
					_conditionIsFloat[i] = (executor.RegionDimensions.Count > 0);
				}
			}
		}
		/// <summary>
		/// 不浮动的条件放到此方法进来
		/// </summary>
		public void AppandToStatItem(AnalFunctionNode analNode, StatItem statItem, List<RegionExecutor> fixConditionRegions) {
			// Each group is handled separately: a floating one is added to the given stat item
			// only. A fixed one is added to every stat item of the node, and its executor is
			// recorded in fixConditionRegions. Example: one floating and one fixed group on a node
			// with three stat items give one append to statItem and three across the node's items.
			for (int i = 0, n = Executors.Length; i < n; i++) {
				RegionExecutor executor = Executors[i];
				EvalItem evalItem = EvalItems[i];
				if (null != executor) {
					if (_conditionIsFloat[i]) {
						statItem.AppendCondition(evalItem);
						continue;
					}

					for (int j = 0, count = analNode.StatItems.Count; j < count; j++) {
						StatItem tempItem = (StatItem)analNode.StatItems[j];
						tempItem.AppendCondition(evalItem);
					}

					//记录下固定不需要执行的条件
					if (null == fixConditionRegions) {
						fixConditionRegions = new List<RegionExecutor>();
					}
					fixConditionRegions.Add(executor);
				}
			}
		}
		/// <summary>
		/// 收集条件
		/// </summary>
		public void CollectFloatExpressions(AnalExecRegion analRegion) {
			for (int i = 0, n = Executors.Length; i < n; i++) {
				RegionExecutor executor = Executors[i];
				if (null != executor) {
					var item = EvalItems[i];
					if (_conditionIsFloat[i]) {
						analRegion.AllExpressions.Add(item.EvalNode);

						// The item is added only when adding the node raised the node count above
						// the item count.
						if (analRegion.AllExpressions.ChildCount > analRegion.AllExpressionItems.Count) {
							analRegion.AllExpressionItems.Add(item);
						}
					}
				}
			}
		}
		/// <summary>
		/// 收集表组执行节点
		/// </summary>
		public void CollectFloatExecutor(AnalExecRegion analRegion, ArrayList fixRollbackRegions, ArrayList regionPrecursors, bool listSourceIsFloat) {
			// With a floating source, floating groups run per list and fixed ones become rollback
			// conditions. With a fixed source, every group with an item is added as a precursor
			// and as a list condition.
			if (listSourceIsFloat) {
				for (int i = 0; i < Count; ++i) {
					if (_conditionIsFloat[i]) {
						analRegion.DoListConditions.Add(EvalItems[i]);
					} else if (null != EvalItems[i]) {
						analRegion.RollBackConditions.Add(EvalItems[i]);
						fixRollbackRegions.Add(Executors[i]);
					}
				}
			} else {
				for (int i = 0; i < Count; ++i) {
					if (null != EvalItems[i]) {//加入m条件全局的前体
						regionPrecursors.Add(Executors[i]);
						analRegion.DoListConditions.Add(EvalItems[i]);
					}
				}
			}
		}
	}
}
