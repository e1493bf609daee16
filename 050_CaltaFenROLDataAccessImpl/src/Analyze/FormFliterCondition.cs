/*
 * Parses the fetch condition of one form, looked up by id through the runtime view controller,
 * into a single executor and eval item. It then adds that condition to stat items or analysis
 * regions. ParserFormulas must run first. A form that is not found leaves earlier values
 * untouched, and an empty fetch condition leaves none.
 */
using System.Collections;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze {
	/// <summary>
	/// 页面的数据取数条件
	/// </summary>
	class FormFliterCondition {
		private readonly int _formId;

		public RegionExecutor Executor { get; private set; }
		public EvalItem EvalItem { get; private set; }
		public bool ConditionIsFloat { get; private set; }

		public FormFliterCondition(int formId) {
			_formId = formId;
		}

		private void InitCondition() {
			Executor = null;
			EvalItem = null;
			ConditionIsFloat = false;
		}

		public void ParserFormulas(Parser parser, ExprExecNetwork network, IParserErrorHandler errorHandler, QueryAllocator queryAllocator) {
			var runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			FormDefine form = runtimeController.QueryFormById(_formId);
			if (null == form) {
				return;
			}

			InitCondition();
			if (!string.IsNullOrEmpty(form.FetchCondition)) {
				Expression node = Util.ParserEvalExpression(form.FetchCondition, parser, errorHandler);
				if (null != node) {
					node.AllocAllQueryFields(queryAllocator);
				}
				Executor = null == node ? null : network.ArrangeCondExpressionForRegion(node);
				EvalItem = null == Executor ? null : Executor.EvalExecutor[Executor.EvalExecutor.Count - 1];
			}

			if (null != Executor) {
				// Floating means the executor has at least one region dimension. Without an
				// executor, the flag stays false from InitCondition.
				ConditionIsFloat = Executor.RegionDimensions.Count > 0;
			}
		}
		/// <summary>
		/// 不浮动的条件放到此方法进来
		/// </summary>
		public void AppandToStatItem(AnalFunctionNode analNode, StatItem statItem, System.Collections.Generic.List<RegionExecutor> fixConditionRegions) {
			// A floating condition is added to the given stat item and the method returns. A fixed
			// one is added to all stat items of the node, and its executor is recorded in
			// fixConditionRegions.
			if (null != Executor) {
				if (ConditionIsFloat) {
					statItem.AppendCondition(EvalItem);
					return;
				}

				for (int j = 0, count = analNode.StatItems.Count; j < count; j++) {
					StatItem tempItem = (StatItem)analNode.StatItems[j];
					tempItem.AppendCondition(EvalItem);
				}

				//记录下固定不需要执行的条件
				if (null == fixConditionRegions) {
					fixConditionRegions = new System.Collections.Generic.List<RegionExecutor>();
				}
				fixConditionRegions.Add(Executor);
			}
		}
		/// <summary>
		/// 收集条件
		/// </summary>
		public void CollectFloatExpressions(AnalExecRegion analRegion) {
			if (null != Executor && ConditionIsFloat) {
				analRegion.AllExpressions.Add(EvalItem.EvalNode);

				// Adds the item only if adding the node raised the node count above the item
				// count, which keeps both lists aligned.
				if (analRegion.AllExpressions.ChildCount > analRegion.AllExpressionItems.Count) {
					analRegion.AllExpressionItems.Add(EvalItem);
				}
			}
		}

		/// <summary>
		/// 收集表组执行节点
		/// </summary>
		public void CollectFloatExecutor(AnalExecRegion analRegion, ArrayList fixRollbackRegions, ArrayList regionPrecursors, bool listSourceIsFloat) {
			// With a floating source, a floating condition runs per list and a fixed one becomes a
			// rollback condition. With a fixed source, the condition is added as a precursor and
			// as a list condition either way.
			if (listSourceIsFloat) {
				if (ConditionIsFloat) {
					analRegion.DoListConditions.Add(EvalItem);
				} else if (null != EvalItem) {
					analRegion.RollBackConditions.Add(EvalItem);
					fixRollbackRegions.Add(Executor);
				}
			} else {
				if (null != EvalItem) {//加入m条件全局的前体
					regionPrecursors.Add(Executor);
					analRegion.DoListConditions.Add(EvalItem);
				}
			}
		}
	}
}
