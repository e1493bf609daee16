/*
 * Message pairing a selected position with the formula array it indexes. Both are set once in the
 * constructor and cannot change afterwards.
 */
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    /// <summary>
    /// 选择了用户公式：Index 为所选公式在 UserFormulaItems 中的位置，-1 表示没有选择。
    /// </summary>
    public class MSGUserFormulaSelect
    {
        private int _Index;
        public int Index
        {
            get { return _Index; }
        }

        private UserFormulaItem[] _UserFormulaItems;
        public UserFormulaItem[] UserFormulaItems
        {
            get { return _UserFormulaItems; }
        }

        /// <summary>
        /// Nothing checks index against the array, so a receiver reading UserFormulaItems[Index]
        /// must handle -1 and the array length itself.
        /// </summary>
        public MSGUserFormulaSelect(int index, UserFormulaItem[] userFormulaItems)
        {
            _Index = index;
            _UserFormulaItems = userFormulaItems;
        }
    }
}
