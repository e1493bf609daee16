/*
 * Builds the condition objects that DataSheetProcessor queues. Each grouping variant wraps a
 * field, substring, given-order or given-member condition in a StatGroupCondition together with
 * the shared statistic settings. Sort settings become a DataSheetSortCondition. The inner-group
 * variant first turns a string of digits into consecutive 1-based substring ranges and makes one
 * condition per range.
 */
using System.Collections.Generic;
using System.Linq;


namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal class ConditionFactory
    {
        internal static  StatGroupCondition AddFieldGroupConditon(string fieldName,GroupType groupType,
        Dictionary<int,ROL.Definitions.FieldGatherType> statCondition,bool retainTotleRowOnly, int retentionRowNumber)
        {
            return  new StatGroupCondition(new FieldGroupCondition(fieldName), statCondition, retainTotleRowOnly, retentionRowNumber);
        }

        /// <summary>
        /// Produces one condition per digit of conditionStr, in digit order, so each becomes a
        /// separate grouping level keyed on its own slice of the field value. An empty or null
        /// string gives an empty list.
        /// </summary>
        internal static List<StatGroupCondition> AddInnerFieldGroupCondition(string fieldName,string conditionStr, GroupType groupType,
            Dictionary<int, ROL.Definitions.FieldGatherType> statCondition, bool retainTotleRowOnly, int retentionRowNumber)
        {
            var conditions= new List<StatGroupCondition>();
            var fieldProperty = FormatInnerGroupCondition(conditionStr);
            foreach (var fields in fieldProperty.ToList())
            {
                var tempGroupCondition =
                    new StatGroupCondition(new InnerGroupCondition(fieldName, fields.StartPos, fields.FieldSubLength),
                        statCondition, retainTotleRowOnly, retentionRowNumber);
                conditions.Add(tempGroupCondition);

            }
            return conditions;
        }
        internal static StatGroupCondition AddGivenOrderGroupCondition(string fieldName, string conditionStr, GroupType groupType,
            Dictionary<int, ROL.Definitions.FieldGatherType> statCondition, bool retainTotleRowOnly, int retentionRowNumber)
        {
            return new StatGroupCondition(new GivenOrderGroupCondition(fieldName, conditionStr),
                statCondition, retainTotleRowOnly, retentionRowNumber);
        }

        /// <summary>
        /// Each inner list of givenMembers becomes one group, in the order given; AddItem skips a
        /// null inner list.
        /// </summary>
        internal static StatGroupCondition AddGivenMemeberGroupCondition(string fieldName,IList<List<string>> givenMembers, GroupType groupType,
            Dictionary<int, ROL.Definitions.FieldGatherType> statCondition, bool retainTotleRowOnly, int retentionRowNumber)
        {
            var parms = new GivenMemebersGroupCondition(fieldName);
            foreach (var member in givenMembers)
            {
                parms.AddItem(member);
            }
            return new StatGroupCondition(parms, statCondition, retainTotleRowOnly, retentionRowNumber);
        }
        internal static DataSheetSortCondition AddSortConditon(string sortCondition,string sortWay)
        {
            return new DataSheetSortCondition(sortCondition, sortWay);
        }


        /// <summary>
        /// Reads each character as a segment length and lays the segments end to end from position
        /// 1, which is the 1-based start that the DataColumn substring expression expects. For
        /// "213" this gives start 1 length 2, start 3 length 1, then start 4 length 3. A non-digit
        /// character makes int.Parse throw FormatException.
        /// </summary>
        private static IEnumerable<FieldRange> FormatInnerGroupCondition(string conditionStr)
        {

            if (!string.IsNullOrEmpty(conditionStr))
            {
                int startPos = 1;
                int subLength = 0;
                List< FieldRange> fieldProperties=new List<FieldRange>();
                for (int i = 0; i < conditionStr.Length; i++)
                {
                    // The next segment starts right after the previous one; on the first pass
                    // subLength is still 0, so the start stays at 1.
                    startPos =startPos + subLength;
                    subLength = int.Parse(conditionStr[i].ToString());
                    var fieldProperty = new FieldRange();
                    fieldProperty.StartPos = startPos;
                    fieldProperty.FieldSubLength = subLength;
                    fieldProperties.Add(fieldProperty);

                }

                return  fieldProperties;
            }
            return  new List<FieldRange>();
           
        }

        private class FieldRange
        {
            public int StartPos { get; set; }
            public int FieldSubLength { get; set; }
        }
    }
}
