/*
 * Keeps formula definitions in a dictionary keyed by formula ID. SetSystemFormulaCache adds a
 * definition unless its ID is already present, and GetFormulaDefine returns the stored definition
 * or null.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    /// <summary>
    /// 实现对枚举校验公式的缓存
    /// </summary>
    class SystemFormulaCache 
    {
        private readonly IDictionary<int, FormulaDefine> _enumCheckFormulas = new Dictionary<int, FormulaDefine>();
        #region 枚举值校验公式相关方法

        /// <summary>
        /// 获取枚举校验公式定义
        /// </summary>
        /// <param name="formulaId">枚举校验公式Id</param>
        /// <returns>返回枚举校验公式，如果不存在返回Null</returns>
        public FormulaDefine GetFormulaDefine(int formulaId)
        {
            FormulaDefine value = null;
            _enumCheckFormulas.TryGetValue(formulaId, out value);
            return value;
        }

        /// <summary>
        /// 将枚举值校验公式加入缓存
        /// </summary>
        /// <param name="formulaDefine">要添加到缓存的校验公式</param>
        public void SetSystemFormulaCache(FormulaDefine formulaDefine)
        {
            // The first definition stored for an ID is kept; a later one with the same ID is
            // ignored rather than replacing it or throwing.
            if (!_enumCheckFormulas.ContainsKey(formulaDefine.ID))
            {
                _enumCheckFormulas.Add(formulaDefine.ID, formulaDefine);
            }
        }

        #endregion
    }
}
