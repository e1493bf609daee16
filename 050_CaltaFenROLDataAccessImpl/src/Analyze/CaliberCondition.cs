/*
 * Turns the row and column filter expressions of a form analysis definition into condition
 * executors. It keeps them per row index and per column index, then serves the pair for one cell
 * at a time. ParserFormulas must run first. PositionCondition then copies the row entry at posY
 * and the column entry at posX into the Current properties, and PositionListCondition picks one of
 * the two as the list condition. The append and collect methods read only these Current values, so
 * each cell has to be positioned before they are called. A condition counts as floating when its
 * executor has at least one region dimension.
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
	/// 处理报表页面的横纵向表间取数条件
	/// </summary>
	class CaliberCondition {
		/// <summary>
		/// Parallel arrays indexed by row position: the executor, its eval item and the floating
		/// flag share an index. A slot stays null or false where the expression was empty or did
		/// not parse.
		/// </summary>
		private RegionExecutor[] _rowExecutors;
		private EvalItem[] _rowEvalItems;

		private RegionExecutor[] _colExecutors;
		private EvalItem[] _colEvalItems;

		private bool[] _rowConditionIsFloat;
		private bool[] _colConditionIsFloat;

		private readonly FormAnalDefine _formAnalDefine;


		public RegionExecutor CurrentRowExecutor { get; private set; }
		public EvalItem CurrentRowEvalItem { get; private set; }
		public RegionExecutor CurrentColExecutor { get; private set; }
		public EvalItem CurrentColEvalItem { get; private set; }


		public bool CurrentRowConditionIsFloat { get; private set; }
		public bool CurrentColConditionIsFloat { get; private set; }


		/// <summary>
		/// Holds a copy of either the row or the column current values. PositionCondition does not
		/// clear or refresh it, so it has to be positioned again after each move.
		/// </summary>
		public RegionExecutor CurrentListExecutor { get; private set; }
		public EvalItem CurrentListEvalItem { get; private set; }
		public bool CurrentListConditionIsFloat { get; private set; }

		public CaliberCondition(FormAnalDefine formAnalDefine) {
			_formAnalDefine = formAnalDefine;
		}

		private void InitRowCondition(int capacity) {
			_rowExecutors = new RegionExecutor[capacity];
			_rowEvalItems = new EvalItem[capacity];
			_rowConditionIsFloat = new bool[capacity];
		}

		private void InitColCondition(int capacity) {
			_colExecutors = new RegionExecutor[capacity];
			_colEvalItems = new EvalItem[capacity];
			_colConditionIsFloat = new bool[capacity];
		}

		/// <summary>
		/// Each call rebuilds both arrays and clears all Current values. With no definition it
		/// returns without touching anything. A null RowCondition or ColCondition list gives
		/// zero-length arrays, so every later lookup on that axis misses.
		/// </summary>
		public void ParserFormulas(Parser parser, ExprExecNetwork network, IParserErrorHandler errorHandler, QueryAllocator queryAllocator) {
			if (null == _formAnalDefine) {
				return;
			}

			ClearCaliberConditon();
			ClearListCondition();

			#region 解析行纵向条件

			if (null != _formAnalDefine.RowCondition) {
				int size = _formAnalDefine.RowCondition.Count;
				InitRowCondition(size);
				for (int i = 0; i < size; ++i) {
					string filterExpression = _formAnalDefine.RowCondition[i];
					if (string.IsNullOrEmpty(filterExpression)) {
						continue;
					}

					// A null parse result flows through to the executor and eval item, leaving
					// this slot empty. The last EvalExecutor entry is the item later appended to
					// stat items and collected into regions.
					Expression node = Util.ParserEvalExpression(filterExpression, parser, errorHandler);

					if (null != node) {
						node.AllocAllQueryFields(queryAllocator);
					}

					RegionExecutor executor = null == node ? null : network.ArrangeCondExpressionForRegion(node);
					EvalItem evalItem = null == executor ? null : executor.EvalExecutor[executor.EvalExecutor.Count - 1];

					_rowExecutors[i] = executor;
					_rowEvalItems[i] = evalItem;

					if (null != executor) {
						// Example: an executor with two region dimensions is floating. With none,
						// the flag stays false and the condition is treated as fixed.
						_rowConditionIsFloat[i] = (executor.RegionDimensions.Count > 0);
					}
				}
			} else {
				InitRowCondition(0);
			}

			#endregion

			#region 解析列横向条件

			if (null != _formAnalDefine.ColCondition) {
				int size = _formAnalDefine.ColCondition.Count;
				InitColCondition(size);
				for (int i = 0; i < size; ++i) {
					string filterExpression = _formAnalDefine.ColCondition[i];
					if (string.IsNullOrEmpty(filterExpression)) {
						continue;
					}

					Expression node = Util.ParserEvalExpression(filterExpression, parser, errorHandler);
					if (null != node) {
						node.AllocAllQueryFields(queryAllocator);
					}

					RegionExecutor executor = null == node ? null : network.ArrangeCondExpressionForRegion(node);
					EvalItem evalItem = null == executor ? null : executor.EvalExecutor[executor.EvalExecutor.Count - 1];

					_colExecutors[i] = executor;
					_colEvalItems[i] = evalItem;

					if (null != executor) {
						_colConditionIsFloat[i] = (executor.RegionDimensions.Count > 0);
					}
				}
			} else {
				InitColCondition(0);
			}

			#endregion
		}

		private void ClearCaliberConditon() {
			CurrentRowExecutor = null;
			CurrentRowEvalItem = null;
			CurrentColExecutor = null;
			CurrentColEvalItem = null;
			CurrentRowConditionIsFloat = CurrentColConditionIsFloat = false;
		}

		private void ClearListCondition() {
			CurrentListExecutor = null;
			CurrentListEvalItem = null;
			CurrentListConditionIsFloat = false;
		}

		public void PositionCondition(DataLinkDefine dataLink) {
			if (null == dataLink) {
				ClearCaliberConditon();
				return;
			}

			PositionCondition(dataLink.PosX, dataLink.PosY);
		}

		/// <summary>
		/// Row conditions are looked up by posY and column conditions by posX. A position past the
		/// end of an array leaves that side cleared. Example: with three row conditions and posY 5,
		/// CurrentRowExecutor is null while the column side is still read at posX.
		/// </summary>
		public void PositionCondition(int posX, int posY) {
			ClearCaliberConditon();

			if (null != _rowExecutors && _rowExecutors.Length > posY) {
				CurrentRowExecutor = _rowExecutors[posY];
				CurrentRowEvalItem = _rowEvalItems[posY];
				CurrentRowConditionIsFloat = _rowConditionIsFloat[posY];
			}

			if (null != _colExecutors && _colExecutors.Length > posX) {
				CurrentColExecutor = _colExecutors[posX];
				CurrentColEvalItem = _colEvalItems[posX];
				CurrentColConditionIsFloat = _colConditionIsFloat[posX];
			}
		}

		/// <summary>
		/// Must follow PositionCondition, since it copies whatever row or column values are current
		/// at that moment.
		/// </summary>
		public void PositionListCondition(bool isListRow) {
			ClearListCondition();
			if (isListRow) {
				CurrentListExecutor = CurrentRowExecutor;
				CurrentListEvalItem = CurrentRowEvalItem;
				CurrentListConditionIsFloat = CurrentRowConditionIsFloat;
			} else {
				CurrentListExecutor = CurrentColExecutor;
				CurrentListEvalItem = CurrentColEvalItem;
				CurrentListConditionIsFloat = CurrentColConditionIsFloat;
			}
		}

		/// <summary>
		/// 不浮动的条件放到此方法进来
		/// </summary>
		public void AppandToStatItem(AnalFunctionNode analNode, StatItem statItem, List<RegionExecutor> fixConditionRegions) {
			// A floating condition goes only on the passed stat item. A fixed one is added to
			// every stat item of the node, and its executor is recorded in fixConditionRegions.
			if (null != CurrentRowExecutor) {
				if (CurrentRowConditionIsFloat) {
					statItem.AppendCondition(CurrentRowEvalItem);
				} else {
					for (int j = 0, count = analNode.StatItems.Count; j < count; j++) {
						StatItem tempItem = (StatItem)analNode.StatItems[j];
						tempItem.AppendCondition(CurrentRowEvalItem);
					}

					//记录下固定不需要执行的条件
					if (null == fixConditionRegions) {
						fixConditionRegions = new List<RegionExecutor>();
					}
					fixConditionRegions.Add(CurrentRowExecutor);
				}
			}

			if (null != CurrentColExecutor) {
				if (CurrentColConditionIsFloat) {
					statItem.AppendCondition(CurrentColEvalItem);
				} else {
					for (int j = 0, count = analNode.StatItems.Count; j < count; j++) {
						StatItem tempItem = (StatItem)analNode.StatItems[j];
						tempItem.AppendCondition(CurrentColEvalItem);
					}

					//记录下固定不需要执行的条件
					if (null == fixConditionRegions) {
						fixConditionRegions = new List<RegionExecutor>();
					}
					fixConditionRegions.Add(CurrentColExecutor);
				}
			}
		}

		/// <summary>
		/// 收集浮动取数的公式
		/// </summary>
		public void CollectFloatExpressions(AnalExecRegion analRegion) {
			// The eval node is added first. The item is then added only if the node count now
			// exceeds the item count, which keeps AllExpressions and AllExpressionItems aligned.
			// Example: 3 children and 2 items adds the item; 2 and 2 adds none.
			if (null != CurrentListExecutor && CurrentListConditionIsFloat) {
				analRegion.AllExpressions.Add(CurrentListEvalItem.EvalNode);

				if (analRegion.AllExpressions.ChildCount > analRegion.AllExpressionItems.Count) {
					analRegion.AllExpressionItems.Add(CurrentListEvalItem);
				}
			}
		}

		/// <summary>
		/// 收集表组执行节点
		/// </summary>
		public void CollectFloatExecutor(AnalExecRegion analRegion, ArrayList fixRollbackRegions, ArrayList regionPrecursors, bool listSourceIsFloat) {
			// When the list source floats, a floating condition joins DoListConditions, and a
			// fixed one becomes a rollback condition with its executor in fixRollbackRegions.
			// Otherwise any present condition joins DoListConditions and its executor becomes a
			// region precursor.
			if (listSourceIsFloat) {
				if (CurrentListConditionIsFloat) {
					analRegion.DoListConditions.Add(CurrentListEvalItem);
				} else if (null != CurrentListEvalItem) {
					analRegion.RollBackConditions.Add(CurrentListEvalItem);
					fixRollbackRegions.Add(CurrentListExecutor);
				}
			} else {
				if (null != CurrentListEvalItem) {//加入m条件全局的前体
					regionPrecursors.Add(CurrentListExecutor);
					analRegion.DoListConditions.Add(CurrentListEvalItem);
				}
			}
		}
	}
}
