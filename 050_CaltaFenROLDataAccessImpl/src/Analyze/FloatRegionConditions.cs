/*
 * Parses the list condition and list filter of every floating row in a form analysis definition
 * into one FloatRegionCondition per region number. It then exposes that pair for the region
 * selected by PositionCondition. ParserFormulas must run before PositionCondition, which reads the
 * dictionary it creates. The collecting methods read only the current list filter values, so the
 * region has to be positioned first; the current list condition values are set but not read by
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.View;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze {
	/// <summary>
	/// 处理浮动区域的取数条件
	/// </summary>
	class FloatRegionConditions {

		/// <summary>
		/// Keyed by FloatingRowListProp.Num. It stays null until ParserFormulas finds floating
		/// rows.
		/// </summary>
		private Dictionary<int, FloatRegionCondition> _floatRegionConditions;

		private readonly FormAnalDefine _formAnalDefine;

		public RegionExecutor CurrentListFliterExectuor { get; private set; }
		public EvalItem CurrentListFliterEvalItem { get; private set; }
		public RegionExecutor CurrentListConditionExectuor { get; private set; }
		public EvalItem CurrentListConditionEvalItem { get; private set; }
		public bool CurrentListFliterIsFloat { get; private set; }
		public bool CurrentListConditionIsFloat { get; private set; }

		public FloatRegionConditions(FormAnalDefine formAnalDefine) {
			_formAnalDefine = formAnalDefine;
		}

		private void InitCondition(int capacity) {
			_floatRegionConditions = new Dictionary<int, FloatRegionCondition>(capacity);

			ClearCurrentCondition();
		}

		/// <summary>
		/// Each run replaces the dictionary and clears the current values. With no definition or no
		/// floating rows, nothing changes. Two rows with the same Num make Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		public void ParserFormulas(Parser parser, ExprExecNetwork network, IParserErrorHandler errorHandler, QueryAllocator queryAllocator) {
			if (null != _formAnalDefine && null != _formAnalDefine.FloatingRows) {
				int count = _formAnalDefine.FloatingRows.Count;
				InitCondition(count);

				for (int i = 0; i < count; ++i) {
					FloatingRowListProp prop = _formAnalDefine.FloatingRows[i];

					// Parsing, field allocation and arrangement run the same way for the condition
					// and the filter. A missing result at any step leaves that executor and item
					// null.
					Expression listConditionNode = Util.ParserEvalExpression(prop.ListCondition, parser, errorHandler);
					if (null != listConditionNode) {
						listConditionNode.AllocAllQueryFields(queryAllocator);
					}
					RegionExecutor listConditionExecutor = null == listConditionNode ? null : network.ArrangeCondExpressionForRegion(listConditionNode);
					EvalItem listConditionEvalItem = null == listConditionExecutor ? null : listConditionExecutor.EvalExecutor[listConditionExecutor.EvalExecutor.Count - 1];

					Expression listFilterNode = Util.ParserEvalExpression(prop.ListFilter, parser, errorHandler);
					if (null != listFilterNode) {
						listFilterNode.AllocAllQueryFields(queryAllocator);
					}
					RegionExecutor listFilterExecutor = null == listFilterNode ? null : network.ArrangeCondExpressionForRegion(listFilterNode);
					EvalItem listFilterEvalItem = null == listFilterExecutor ? null : listFilterExecutor.EvalExecutor[listFilterExecutor.EvalExecutor.Count - 1];

					FloatRegionCondition condition = new FloatRegionCondition(prop.Num, listFilterExecutor, listFilterEvalItem, listConditionExecutor, listConditionEvalItem);
					_floatRegionConditions.Add(prop.Num, condition);
				}
			}
		}
		private void ClearCurrentCondition() {
			CurrentListFliterExectuor = null;
			CurrentListFliterEvalItem = null;
			CurrentListConditionExectuor = null;
			CurrentListConditionEvalItem = null;

			CurrentListFliterIsFloat = CurrentListConditionIsFloat = false;
		}

		/// <summary>
		/// An unknown number leaves every current value cleared, so both collecting methods then
		/// add nothing.
		/// </summary>
		public void PositionCondition(int floatNum) {
			ClearCurrentCondition();

			FloatRegionCondition condition;
			_floatRegionConditions.TryGetValue(floatNum, out condition);
			if (null != condition) {
				CurrentListFliterExectuor = condition.ListFliterExecutor;
				CurrentListFliterEvalItem = condition.ListFliterEvalItem;
				CurrentListConditionExectuor = condition.ListConditionExecutor;
				CurrentListConditionEvalItem = condition.ListConditionEvalItem;
				CurrentListFliterIsFloat = condition.ListFliterIsFloat;
				CurrentListConditionIsFloat = condition.ListConditionIsFloat;
			}
		}

		/// <summary>
		/// 收集节点公式
		/// </summary>
		public void CollectFloatExpressions(AnalExecRegion analRegion) {
			// Only a floating list filter is collected. Its item is added only when the node count
			// now exceeds the item count, which keeps the two lists aligned.
			if (null != CurrentListFliterExectuor && CurrentListFliterIsFloat) {
				analRegion.AllExpressions.Add(CurrentListFliterEvalItem.EvalNode);

				if (analRegion.AllExpressions.ChildCount > analRegion.AllExpressionItems.Count) {
					analRegion.AllExpressionItems.Add(CurrentListFliterEvalItem);
				}
			}
		}

		public void CollectFloatExecutor(AnalExecRegion analRegion, ArrayList fixRollbackRegions, ArrayList regionPrecursors, bool listSourceIsFloat) {
			if (listSourceIsFloat) {
				// The branch tests the list filter's float flag and adds the list filter's item
				// and executor.
				if (null != CurrentListFliterEvalItem && CurrentListFliterIsFloat) {
					analRegion.DoListConditions.Add(CurrentListFliterEvalItem);
				} else if (null != CurrentListFliterEvalItem) {
					analRegion.RollBackConditions.Add(CurrentListFliterEvalItem);
					fixRollbackRegions.Add(CurrentListFliterExectuor);
				}
			} else {
				// With a fixed list source, any present filter is added both as a region precursor
				// and as a list condition, whether floating or not.
				if (null != CurrentListFliterEvalItem) {//加入m条件全局的前体
					regionPrecursors.Add(CurrentListFliterExectuor);
					analRegion.DoListConditions.Add(CurrentListFliterEvalItem);
				}
			}
		}
	}
}
