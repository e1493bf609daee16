/*
 * Carries the saved formula array exactly as given. The message keeps the caller's array
 * reference, so later changes to that array show through.
 */
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    /// <summary>
    /// 用户公式列表保存后发出，带保存后的全部公式。
    /// </summary>
    public class MSGUserFormulaChanged
    {
        private UserFormulaItem[] _UserFormulaItems;
        public UserFormulaItem[] UserFormulaItems
        {
            get { return _UserFormulaItems; }
        }

        public MSGUserFormulaChanged(UserFormulaItem[] userFormulaItems)
        {
            _UserFormulaItems = userFormulaItems;
        }
    }
}
