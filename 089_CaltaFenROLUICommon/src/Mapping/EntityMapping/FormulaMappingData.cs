/*
 * Holds, for each form code, the mapping value entered for each formula, kept both per formula
 * scheme and across all schemes. The constructor loads the task's forms and formula schemes. It
 * builds one FormFormulaSchemaMap per form, plus one for the pseudo-form "0" with ID 0, and seeds
 * every formula of every scheme with an empty value. Each FormFormulaSchemaMap holds a per-scheme
 * KeyValueDic, a per-scheme current page and a scheme-independent code map. Its setters write both
 * the scheme map and the code map, so the two stay in step. Reads for an unknown form code return
 * "", null or 0, while the setters index directly and throw KeyNotFoundException.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using System.Text;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    /// <summary>
    /// 用于保存“表单实体”对应的“表单公式方案”的各“公式”对应的“映射值”
    /// </summary>
    public class FormulaMappingData
    {
        #region 嵌套类
        /// <summary>
        /// "表单公式"对应的单个"指标"的"映射值"
        /// </summary>
        private class FormFormulaSchemaMap
        {
            /// <summary>
            /// 表单公式方案和"各'表单公式方案'对应的表单公式的'映射值'映射表"的对应关系.
            /// 键-表单公式方案的ID,值-对应"各公式"的映射关系.
            /// </summary>
            private readonly Dictionary<int, KeyValueDic> _formulaMapInShemes;

            /// <summary>
            /// 表单公式方案和"表单公式方案显示的当前页码"的对应关系。键-表单公式方案的ID,值-对应的当前页码.
            /// </summary>
            private System.Collections.Generic.Dictionary<int, int> _formulaSchemeCurrentPage;

            /// <summary>
            /// 公式代码和映射值的对照关系，即不区分公式方案
            /// </summary>
            private readonly KeyValueDic _formulaCodeMap;
            
            /// <summary>
            /// 设置表单公式方案与其表单公式对应的映射值的当前页码
            /// </summary>
            /// <param name="formulaSchemeId">表单公式方案ID</param>
            /// <param name="currentPage">第几页</param>
            public void SetCurrentPage(int formulaSchemeId, int currentPage)
            {
                // The indexer adds or overwrites. An unknown scheme ID therefore gets a page entry
                // but no mapping dictionary.
                _formulaSchemeCurrentPage[formulaSchemeId] = currentPage;
            }

            public void DelAllData()
            {
                // Each scheme's dictionary is emptied through KeyValueDic.DelAllData, but the
                // scheme entries themselves stay.
                foreach(var item in _formulaMapInShemes)
                {
                    item.Value.DelAllData();
                }
                {
                    // A new dictionary with every page reset to 0 replaces the old one. Writing
                    // into a Dictionary while enumerating it can throw InvalidOperationException.
                    var copy = new Dictionary<int, int>(_formulaSchemeCurrentPage.Count);
                    foreach (var item in _formulaSchemeCurrentPage)
                    {
                        copy.Add(item.Key, 0);
                    }
                    _formulaSchemeCurrentPage = copy;
                    _formulaCodeMap.DelAllData();
                }
            }

            public int GetCurrentPage(int formulaSchemeId)
            {
                int currentPage = 0;
                // TryGetValue sets the out value to 0 when the key is missing, so an unknown
                // scheme reads as page 0.
                _formulaSchemeCurrentPage.TryGetValue(formulaSchemeId, out currentPage);
                return currentPage;
            }

            /// <summary>
            /// 尝试在某个公式方案下获取公式的映射值(code-num映射)
            /// </summary>
            /// <param name="formulaCode">公式code</param>
            /// <param name="formulaScheme">公式方案号id</param>
            /// <param name="mappingValue">公式映射值</param>
            public bool TryGetMappingData(string formulaCode, int formulaScheme, out string mappingValue)
            {
                KeyValueDic schemeKeyValueDic = null;
                // The value is reset to "" first, so a missing scheme returns false with an empty
                // string rather than null.
                mappingValue = string.Empty;
                if (!_formulaMapInShemes.TryGetValue(formulaScheme, out schemeKeyValueDic))
                    return false;
                return schemeKeyValueDic.TryGetValue(formulaCode, out mappingValue);
            }
            /// <summary>
            /// 尝试获取公式的映射值(code-num映射)
            /// </summary>
            /// <param name="formulaCode">公式code</param>
            /// <param name="mappingValue">公式映射值</param>
            public bool TryGetMappingData(string formulaCode, out string mappingValue)
            {
                // This lookup ignores schemes: it gives the value last written for this code in
                // any scheme of the form.
                return _formulaCodeMap.TryGetValue(formulaCode, out mappingValue);
            }

            /// <summary>
            /// 获取某个公式方案下的公式的映射值
            /// </summary>
            /// <param name="formulaCode">公式代码</param>
            /// <param name="formulaScheme">公式方案的ID</param>
            /// <returns>若存在则返回映射值，反之则返回空字符串</returns>
            public string GetMappingData(string formulaCode, int formulaScheme)
            {
                KeyValueDic schemeKeyValueDic = null;
                if (!_formulaMapInShemes.TryGetValue(formulaScheme, out schemeKeyValueDic))
                    return string.Empty;
                return schemeKeyValueDic.GetMappingValue(formulaCode);
            }

            public string GetMappingData(string formulaCode)
            {
                return _formulaCodeMap.GetMappingValue(formulaCode);
            }

            /// <summary>
            /// 获得某个表单公式方案的指定索引的映射值
            /// </summary>
            /// <param name="formulaSchemeId">表单公式方案ID</param>
            /// <param name="rowIndex">本行的绝对索引</param>
            /// <returns>
            /// 若存在，则返回指定行的映射值；
            /// 若不存在指定的表单公式方案ID，则返回null
            /// </returns>
            public KeyValue GetMappingData(int formulaSchemeId, int rowIndex)
            {
                KeyValueDic schemeKeyValueDic = null;
                if (!_formulaMapInShemes.TryGetValue(formulaSchemeId, out schemeKeyValueDic))
                    return null;
                return schemeKeyValueDic.GetMappingValue(rowIndex);
            }

            public void SetMappingData(string formulaCode, int formulaScheme, string mappingFormulaCode)
            {
                // For an unknown scheme ID the indexer throws before the code map is touched, so
                // the two maps never diverge. If two schemes share a formula code, the code map
                // keeps whichever value was set last.
                _formulaMapInShemes[formulaScheme].SetMappingValue(formulaCode, mappingFormulaCode, false);
                _formulaCodeMap.SetMappingValue(formulaCode, mappingFormulaCode, false);
            }

            internal void SetMappingData(int formulaSchemeId, int rowIndex, KeyValue keyValue)
            {
                // Setting by row index returns the formula code found at that row. That code is
                // then used to give the code map the same new value.
                string formulaCode = _formulaMapInShemes[formulaSchemeId].SetMappingValue(rowIndex, keyValue);
                _formulaCodeMap.SetMappingValue(formulaCode, keyValue.Value, false);
            }

            /// <summary>
            /// 检查是否存在公式方案和公式代码关联数据
            /// </summary>
            /// <param name="formulaSchemeId">公式方案ID</param>
            /// <param name="formulaCode">公式代码</param>
            public bool ContainsKey(int formulaSchemeId, string formulaCode)
            {
                KeyValueDic schemeKeyValueDic = null;
                // Short-circuits, so an unknown scheme returns false without a code lookup.
                return _formulaMapInShemes.TryGetValue(formulaSchemeId, out schemeKeyValueDic) && schemeKeyValueDic.ContainsKey(formulaCode);
            }

            /// <summary>
            /// 获取当前表单公式存在多少行数据
            /// </summary>
            /// <param name="formulaSchemeId">表单公式方案ID</param>
            /// <returns>当前表单和当前表单公式方案下指标总共的行数</returns>
            public int GetTotalCount(int formulaSchemeId)
            {
                KeyValueDic schemeKeyValueDic = null;
                if (_formulaMapInShemes.TryGetValue(formulaSchemeId, out schemeKeyValueDic))
                    return schemeKeyValueDic.Count;
                // An unknown scheme ID counts as zero rows.
                return 0;
            }

            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="formId">当前表单ID</param>
            /// <param name="formulaSchemeDefines">表单下的所有表单公式方案</param>
            public FormFormulaSchemaMap(int formId, ICollection<FormulaSchemeDefine> formulaSchemeDefines)
            {
                _formulaMapInShemes = new Dictionary<int, KeyValueDic>();
                _formulaSchemeCurrentPage = new Dictionary<int, int>();
                _formulaCodeMap = new KeyValueDic();
                // The controller is fetched once and then queried once per scheme for this form's
                // formulas.
                var controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
                foreach(var schemes in formulaSchemeDefines)
                {
                    int schemeId = schemes.ID;
                    // Every task scheme gets a dictionary and page 0, even when this form has no
                    // formulas in it. Later setters for any task scheme therefore find their key.
                    _formulaMapInShemes[schemeId] = new KeyValueDic();
                    _formulaSchemeCurrentPage[schemeId] = 0;
                    var formulas = controller.GetAllFormulasInForm(schemeId, formId);
                    if (formulas != null && formulas.Count != 0)
                    {
                        foreach (var formula in formulas)
                        {
                            // Each formula is seeded with an empty value, so it exists as a row
                            // before anything is mapped.
                            _formulaMapInShemes[schemeId].SetMappingValue(formula.Code, "", false);
                            // A formula code that appears in several schemes ends up as one entry
                            // in the code map.
                            _formulaCodeMap.SetMappingValue(formula.Code, "", false);
                        }
                    }
                    
                }
            }

            internal void SetRowValueNull(int formulaSchemeId, int pageCount, List<int> rows)
            {
                int currentPage = GetCurrentPage(formulaSchemeId);
                // The Page object, sized by the page count, converts a display row on the current
                // page into the absolute row index used by the scheme dictionary.
                Page page = new Page(pageCount);
                foreach (var showIndex in rows)
                {
                    int index =  page.GetIndex(currentPage, showIndex);
                    // Clearing the row returns that row's formula code, which is then used to
                    // blank the same code in the code map.
                    string formulaCode = _formulaMapInShemes[formulaSchemeId].SetRowValueNull(index);
                    _formulaCodeMap.SetMappingValue(formulaCode, string.Empty, false);
                }
            }

            internal string GetStringInfo()
            {
                var sb = new StringBuilder();
                foreach(KeyValuePair<int, KeyValueDic> item in _formulaMapInShemes)
                {
                    int schemeId = item.Key;
                    KeyValueDic schemeInfo = item.Value;
                    var keys = schemeInfo.GetAllKeys();
                    string val = string.Empty;
                    string infoI3Arg = string.Empty;
                    // Only non-empty values are written, so seeded rows that were never mapped are
                    // left out. For example, scheme 3, code "F01" and value "X" give the line
                    // "3:F01=X".
                    foreach (var key in keys)
                    {
                        val = schemeInfo.GetMappingValue(key);
                        if (!string.IsNullOrEmpty(val))
                        {
                            infoI3Arg = string.Join(":", schemeId, key);
                            sb.Append(infoI3Arg).Append("=").AppendLine(val);
                        }
                    }
                }
                return sb.ToString();
            }

            internal KeyValueDic GetMappingDataReverse()
            {
                // Built only from the scheme-independent code map, so per-scheme differences for a
                // shared code do not appear.
                return _formulaCodeMap.Reverse(false);
            }
        }
        #endregion

        #region 属性和索引器
        /// <summary>
        /// 表单和其中对应的表单公式代码和映射值的对应关系，其中键表示表单代码,值表示表单中的表单公式代码和映射值对应关系
        /// </summary>
        private readonly Dictionary<string, FormFormulaSchemaMap> _formFormulaSchemaMap;
        #endregion

        public string GetStringInfo()
        {
            var sb = new StringBuilder();
            string stringInfo;
            foreach (var item in this._formFormulaSchemaMap)
            {
                stringInfo = item.Value.GetStringInfo();
                // Forms with no mapped values return "" and get no section. The others produce a
                // "[formCode]" header followed by their "scheme:code=value" lines.
                if (!string.IsNullOrEmpty(stringInfo))
                {
                    sb.Append("[").Append(item.Key).AppendLine("]");
                    // AppendLine after text that already ends in a newline leaves a blank line
                    // between form sections.
                    sb.AppendLine(item.Value.GetStringInfo());
                }
            }
            return sb.ToString();
        }

        public static Dictionary<string, KeyValueDic> GetMappingDataReverse(FormulaMappingData mappingData)
        {
            // A null input returns null rather than an empty dictionary.
            if (mappingData == null)
                return null;
            Dictionary<string, KeyValueDic> ret = new Dictionary<string, KeyValueDic>();
            FormFormulaSchemaMap formulaSchemaMap;
            KeyValueDic docInFormulaSchemeReverseMap;
            foreach (var item in mappingData._formFormulaSchemaMap)
            {
                formulaSchemaMap = item.Value;
                docInFormulaSchemeReverseMap = formulaSchemaMap.GetMappingDataReverse();
                // The keys are the form codes of the source dictionary, so they are unique and Add
                // cannot collide.
                ret.Add(item.Key, docInFormulaSchemeReverseMap);
            }
            return ret;
        }

        #region 访问器
        /// <summary>
        /// 根据公式代码和表单代码获取对应公式方案下的映射值
        /// </summary>
        /// <param name="formCode">表单的代码</param>
        /// <param name="formulaCode">公式的代码</param>
        /// <param name="formulaScheme">表单公式方案的ID</param>
        /// <returns>
        /// 若存在，则返回映射值；若不存在指定的表单代码，则返回空字符串
        /// </returns>
        public string GetMappingData(string formCode, string formulaCode, int formulaScheme)
        {
            FormFormulaSchemaMap formulaSchemaMap = null;
            // An unknown form code yields "", the same as a formula that has no value.
            if (!_formFormulaSchemaMap.TryGetValue(formCode, out formulaSchemaMap))
                return string.Empty;
            return formulaSchemaMap.GetMappingData(formulaCode, formulaScheme);
        }

        public string GetMappingData(string formCode, string formulaCode)
        {
            FormFormulaSchemaMap formulaSchemaMap = null;
            if (!_formFormulaSchemaMap.TryGetValue(formCode, out formulaSchemaMap))
                return string.Empty;
            return formulaSchemaMap.GetMappingData(formulaCode);
        }

        /// <summary>
        /// 尝试获取表单代码和公式代码对应的映射值
        /// </summary>
        /// <param name="formCode">表单代码</param>
        /// <param name="formulaCode">公式代码</param>
        /// <param name="mappingValue">映射值</param>
        /// <returns>true-存在对应的公式代码；false-不存在对应的公式代码</returns>
        public bool TryGetMappingData(string formCode, string formulaCode, out string mappingValue)
        {
            // The lookup ignores schemes: it returns true when the formula code exists in any
            // scheme of the form.
            mappingValue = string.Empty;
            FormFormulaSchemaMap formulaSchemaMap = null;
            if (!_formFormulaSchemaMap.TryGetValue(formCode, out formulaSchemaMap))
                return false;
            return formulaSchemaMap.TryGetMappingData(formulaCode, out mappingValue);
        }

        /// <summary>
        /// 根据公式代码和表单代码和公式方案设置映射值
        /// </summary>
        /// <param name="formCode">表单的代码</param>
        /// <param name="formulaCode">公式的代码</param>
        /// <param name="formulaScheme">表单公式方案的ID</param>
        public void SetMappingData(string formCode, string formulaCode, int formulaScheme, string mappingFormulaCode)
        {
            // An unknown form code throws KeyNotFoundException here, unlike the getters, which
            // return defaults.
            _formFormulaSchemaMap[formCode].SetMappingData(formulaCode, formulaScheme, mappingFormulaCode);
        }

        /// <summary>
        /// 根据表单代码、表单公式方案ID和本行索引设置对应的映射值。
        /// 使用场景：在修改某一行数据时，通过当前修改行的指标代码(keyValue.Key)找到原来对应的映射指标代码(位置-需要一步一步找)，
        /// 替换它的映射值为keyValue.Value。
        /// </summary>
        /// <param name="formCode">表单代码</param>
        /// <param name="formulaSchemeId">表单公式方案ID</param>
        /// <param name="rowIndex">当前修改的行索引</param>
        /// <param name="keyValue">指标键值对，不能为null</param>
        public void SetMappingData(string formCode, int formulaSchemeId, int rowIndex, KeyValue keyValue)
        {
            // An unknown form code throws KeyNotFoundException. An unknown scheme ID also throws,
            // inside the per-form map.
            _formFormulaSchemaMap[formCode].SetMappingData(formulaSchemeId, rowIndex, keyValue);
        }

        /// <summary>
        /// 获取某个表单的某个表单公式方案下的指定行的映射值(等级映射值+公式代码)
        /// </summary>
        /// <param name="formCode">表单代码</param>
        /// <param name="formulaSchemeId">表单公式方案ID</param>
        /// <param name="rowIndex">本行的绝对索引</param>
        /// <returns>
        /// 若存在，则返回指定行的的映射值；
        /// 若不存在指定的表单代码，则返回null
        /// </returns>
        public KeyValue GetMappingData(string formCode, int formulaSchemeId, int rowIndex)
        {
            FormFormulaSchemaMap formulaSchemaMap = null;
            // An unknown form code returns null, as does an unknown scheme ID one level down.
            if (!_formFormulaSchemaMap.TryGetValue(formCode, out formulaSchemaMap))
                return null;
            return formulaSchemaMap.GetMappingData(formulaSchemeId, rowIndex);
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="formCode">表单代码</param>
        /// <param name="formulaSchemeId">表单公式方案ID</param>
        public int GetMappingDataCountInFormFormula(string formCode, int formulaSchemeId)
        {
            FormFormulaSchemaMap formFormulaScheme = null;
            // An unknown form code counts as zero rows.
            if (!_formFormulaSchemaMap.TryGetValue(formCode, out formFormulaScheme))
                return 0;
            return formFormulaScheme.GetTotalCount(formulaSchemeId);
        }
        #endregion

        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="taskId">当前任务ID</param>
        public FormulaMappingData(int taskId)
        {
            _formFormulaSchemaMap = new Dictionary<string, FormFormulaSchemaMap>();
            var _viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            ///1、做参数检查
            {
                // A task with no forms or no formula schemes is rejected with ArgumentException
                // naming taskId.
                var forms = _viewController.QueryAllFormDefinesByTask(taskId);
                if (forms == null || forms.Count == 0)
                {
                    throw new System.ArgumentException(string.Format("任务ID为：{0}的任务下没有任何表单，参数有误", taskId), "taskId");
                }
                var hasFormulaScheme = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().GetAllFormulaSchemeDefines(taskId);
                if (hasFormulaScheme == null || hasFormulaScheme.Count == 0)
                    throw new System.ArgumentException(string.Format("任务{0}下没有任何公式方案，参数有误", taskId), "taskId");
                // The pseudo-form "0" is registered first, with ID 0. A real form whose code is
                // "0" would replace it, because the indexer overwrites.
                _formFormulaSchemaMap[FormulaMappingConst.FormDefine0Code] = new FormFormulaSchemaMap(FormulaMappingConst.FormDefine0Id, hasFormulaScheme);
                foreach (var form in forms)
                {
                    // Every form receives the same task-wide scheme list. The formulas themselves
                    // are fetched per form ID inside FormFormulaSchemaMap.
                    _formFormulaSchemaMap[form.Code] = new FormFormulaSchemaMap(form.ID, hasFormulaScheme);
                }
            }
        }

        public int GetCurrentPage(string formCode, int formulaSchemeId)
        {
            FormFormulaSchemaMap formulaSchemeMap = null;
            // An unknown form code reads as page 0.
            if (!_formFormulaSchemaMap.TryGetValue(formCode, out formulaSchemeMap))
                return 0;
            return formulaSchemeMap.GetCurrentPage(formulaSchemeId);
        }
        public void SetCurrentPage(string formCode, int formulaSchemeId, int currentPage)
        {
            // An unknown form code throws KeyNotFoundException.
            _formFormulaSchemaMap[formCode].SetCurrentPage(formulaSchemeId, currentPage);
        }
        #endregion

        internal void DelAllData()
        {
            foreach(var item in _formFormulaSchemaMap)
            {
                // Covers every form, including the pseudo-form "0".
                item.Value.DelAllData();
            }
        }

        internal void SetRowValueNull(string formCode, int formulaSchemeId, int pageCount, List<int> rows)
        {
            // The rows are display positions on the current page of that form and scheme. An
            // unknown form code throws KeyNotFoundException.
            _formFormulaSchemaMap[formCode].SetRowValueNull(formulaSchemeId, pageCount, rows);
        }

        public int ColCount => 3;
    }
}
