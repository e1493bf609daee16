/*
 * Reads, replaces or appends arrays of user formula items stored under a string key, each call
 * taking a context, while the model domain is a settable property.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    public interface IUserFormulaManager
    {
        ModelDomain Domain
        {
            set;
            get;
        }

        UserFormulaItem[] GetUserFormulaArray(IContext context, string key);

        void SaveUserFormulaArray(IContext context, string key, UserFormulaItem[] userFormulaItems);

        void AppendUserFormula(IContext context, string key, UserFormulaItem[] userFormulaItems);
    }
}
