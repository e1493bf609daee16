/*
 * Loads the error explanations recorded for one entity, formula and data position once, when the
 * object is built, through CheckDataAccessImpl, and keeps them as a snapshot keyed by string.
 * HasErrorExplain and ToString read only that snapshot, so later database changes are not seen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 错误说明信息组织与获取
    /// </summary>
    public class CheckErrorExplainInfoStr
    {
        /// <summary>
        /// Same flag that was passed to the data-access query as getAllUserExplain; it also chooses
        /// the text format that ToString returns.
        /// </summary>
        readonly bool _sysOptionErrorExplain;
        readonly Dictionary<string, CheckErrorExplainInfo> _checkErrorExplainInfos;

        internal CheckErrorExplainInfoStr(IContext context, string entityKey, int fmlId, string dataKeyInfo, string wildcardNumInfo, bool getAllUserExplain)
        {
            _sysOptionErrorExplain = getAllUserExplain;

            CheckDataAccessImpl checkDataAccessImpl = new CheckDataAccessImpl(context.Dao);

            _checkErrorExplainInfos = checkDataAccessImpl.GetErrorExplain(entityKey, fmlId, dataKeyInfo, wildcardNumInfo, getAllUserExplain);
        }

        public bool HasErrorExplain
        {
            get { return _checkErrorExplainInfos != null && _checkErrorExplainInfos.Count != 0; }
        }

        public override string ToString()
        {
            if (_checkErrorExplainInfos != null && _checkErrorExplainInfos.Count > 0)
            {
                // With the flag set, every explanation becomes one line "UserCode：ErrorDesc". For
                // example, two entries give two lines, each ended by a line break.
                if (_sysOptionErrorExplain)
                {
                    var strBuilder = new StringBuilder();
                    foreach (var kvp in _checkErrorExplainInfos)
                    {
                        var checkErrorExplainInfo = kvp.Value;
                        strBuilder.Append(checkErrorExplainInfo.UserCode).Append("：").Append(checkErrorExplainInfo.ErrorDesc).AppendLine();
                    }
                    return strBuilder.ToString();
                }
                else
                {
                    // Otherwise only the ErrorDesc of the first entry enumerated is returned,
                    // because the loop exits on its first pass.
                    foreach (var kvp in _checkErrorExplainInfos)
                    {
                        return kvp.Value.ErrorDesc;
                    }
                }
            }

            // A null or empty snapshot yields an empty string.
            return string.Empty;
        }
    }
}
