/*
 * Groups fetch formula entries by data region id. It keeps the order in which each id was first
 * added, so regions can be walked by index as well as looked up by id.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.View;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze {
	/// <summary>
	/// 浮动区域的取数公式
	/// </summary>
	class FloatDataRegionFetchFormulas {

		readonly Dictionary<int, List<FetchFormulaInfo>> _formulaSet;
		readonly List<int> _dataRegionIds;

		public FloatDataRegionFetchFormulas()
			: this(10) {
		}

		public FloatDataRegionFetchFormulas(int capacity) {
			_formulaSet = new Dictionary<int, List<FetchFormulaInfo>>(capacity);
			_dataRegionIds = new List<int>();
		}
		/// <summary>
		/// 添加要解释执行的公式
		/// </summary>
		public void AddFormula(int dataRegionId, FetchFormulaInfo formulaInfo) {
			// The id list and the dictionary grow together, so Count also equals the number of
			// ids. Example: adding to 7, then 3, then 7 again gives index 0 → 7 with two entries
			// and index 1 → 3 with one.
			if (!_dataRegionIds.Contains(dataRegionId)) {
				_formulaSet.Add(dataRegionId, new List<FetchFormulaInfo>());
				_dataRegionIds.Add(dataRegionId);
			}

			_formulaSet[dataRegionId].Add(formulaInfo);
		}

		/// <summary>
		/// 数据区域的个数
		/// </summary>
		public int Count {
			get { return _formulaSet.Count; }
		}

		public int GetDataRegionId(int index) {
			// An out-of-range index returns 0 here, whereas the indexer throws.
			if (0 > index || index >= Count) {
				return 0;
			}
			return _dataRegionIds[index];
		}
		public List<FetchFormulaInfo> GetFormula(int dataRegionId) {
			List<FetchFormulaInfo> formulas;
			// An unknown id leaves formulas null, and null is returned.
			_formulaSet.TryGetValue(dataRegionId, out formulas);
			return formulas;
		}

		/// <summary>
		/// 根据索引取得公式
		/// </summary>
		public List<FetchFormulaInfo> this[int index] {
			get {
				if (0 <= index && index < Count) {
					List<FetchFormulaInfo> formulas;
					_formulaSet.TryGetValue(_dataRegionIds[index], out formulas);
					return formulas;
				}
				throw new AnalParseException("未能找到浮动区域取数公式，索引超出了数组长度");
			}
		}
	}
}
