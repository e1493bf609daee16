/*
 * Identifies one checked form by entity, formula scheme, period and form id, and carries a pass
 * flag stored as 1 or 0. Equality and hashing use only the combined key string, so two items with
 * different pass flags count as the same set member.
 */
using System.Text;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckStateItem
    {
        private readonly string _key;
        private readonly string _entitySchemeKey;

        public readonly string EntityKey;
        public readonly int FormulaScheme;
        public readonly int FormId;
        private int _isPass;

        /// <summary>
        /// Write-only; any value other than Pass stores 0, as SetIsPassValue does.
        /// </summary>
        public PassOrNoPass IsPass { set { _isPass = value == PassOrNoPass.Pass ? 1 : 0; } }

        public int GetIsPass()
        {
            return _isPass;
        }

        /// <summary>
        /// For entity E1, scheme 3, period P1 and form 9, the entity-scheme key is E1,3,P1 and the
        /// full key is E1,3,P1,9. The period is used only in these keys.
        /// </summary>
        public CheckStateItem(string period, string entityKey, int formuslaScheme, int formId)
        {
            EntityKey = entityKey;
            FormulaScheme = formuslaScheme;
            FormId = formId;
            var sbe = new StringBuilder();
            sbe.Append(EntityKey);
            sbe.Append(",");
            sbe.Append(FormulaScheme);
            sbe.Append(",");
            sbe.Append(period);
            _entitySchemeKey = sbe.ToString();

            sbe.Append(",");
            sbe.Append(FormId);
            _key = sbe.ToString();
        }

        public override string ToString()
        {
            return _key;
        }

        public override bool Equals(object obj)
        {
            var item = obj as CheckStateItem;
            if (item == null)
                return false;
            return _key == item._key;
        }

        public override int GetHashCode()
        {
            return _key.GetHashCode();
        }

        public string GetEntitySchemeKey()
        {
            return _entitySchemeKey;
        }

        public void SetIsPassValue(PassOrNoPass passOrNoPass)
        {
            if (passOrNoPass == PassOrNoPass.Pass)
                _isPass = 1;
            else
                _isPass = 0;
        }
    }
}
