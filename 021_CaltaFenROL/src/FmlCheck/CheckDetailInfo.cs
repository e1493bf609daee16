/*
 * Collects check-detail entries for one task, period and data area as a three-level map from
 * entity to formula to a set of wildcard strings. AddItem builds the missing levels on demand, and
 * CheckResultDetailDb reads the whole map through GetCheckDetails to write or delete rows.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckDetailInfo
    {
        private readonly Dictionary<string, Dictionary<int, HashSet<string>>> _details;

        public int TaskId { get; private set; }
        public string Period { get; private set; }
        public string DataArea { get; private set; }

        public CheckDetailInfo(int taskId, string period, string dataArea)
        {
            TaskId = taskId;
            Period = period;
            DataArea = dataArea;
            _details = new Dictionary<string, Dictionary<int, HashSet<string>>>();
        }

        /// <summary>
        /// Adding the same entity, formula and wildcard twice leaves one entry, since the innermost
        /// level is a set.
        /// </summary>
        public void AddItem(string entity, int formula, string wildcard)
        {
            Dictionary<int, HashSet<string>> values;
            if (_details.TryGetValue(entity, out values))
            {
                HashSet<string> valueList;
                if (values.TryGetValue(formula, out valueList))
                {
                    if (!valueList.Contains(wildcard))
                        valueList.Add(wildcard);
                    return;
                }
                    valueList = new HashSet<string>() {wildcard};
                    values.Add(formula, valueList);
                    return;
            }
            values = new Dictionary<int, HashSet<string>>();
            var num = new HashSet<string>() {wildcard};
            values.Add(formula, num);
            _details.Add(entity, values);
        }

        /// <summary>
        /// Returns the internal dictionary itself, so edits by the caller change this object.
        /// </summary>
        public Dictionary<string, Dictionary<int, HashSet<string>>> GetCheckDetails()
        {
            return _details;
        }
    }
}
