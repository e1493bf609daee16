/*
 * Holds grading data for a region: an ordered list of grade fields plus several maps supplied by
 * the caller, and derives group flags from them. GradeFlags is built lazily from the number of
 * grade fields. GetGradeLevel uses it to turn a group flag into a position in GradeFields, then
 * looks up that field's configured level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.DataAccess
{
    public sealed class DataRegTotalInfo
    {
        /// <summary>
        /// Starts with empty collections but leaves GradeFieldsLevel null, so GetGradeLevel falls
        /// back to returning the flag it was given.
        /// </summary>
        public DataRegTotalInfo()
        {
            GradeFields = new List<string>();
            GradeTotalFields = new Dictionary<string, int>();
            TotalFieldsUpVal = new Dictionary<int, string>();
            GradeFieldsLen = new Dictionary<string, int>();
            GrpFlagTotalFields = new Dictionary<int, int>();
        }

        /// <summary>
        /// Stores the caller's collections by reference without copying them; GradeFieldsLevel
        /// stays null here.
        /// </summary>
        public DataRegTotalInfo(
            List<String> gradeFields,
            Dictionary<String, int> gradeTotalFields,
            Dictionary<int, String> totalFieldsUpVal,
            Dictionary<String, int> gradeFieldsLen,
            Dictionary<int, int> grpFlagTotalFields)
        {
            GradeFields = gradeFields;
            GradeTotalFields = gradeTotalFields;
            TotalFieldsUpVal = totalFieldsUpVal;
            GradeFieldsLen = gradeFieldsLen;
            GrpFlagTotalFields = grpFlagTotalFields;
        }

        public DataRegTotalInfo(
            List<String> gradeFields,
            Dictionary<String, int> gradeTotalFields,
            Dictionary<int, String> totalFieldsUpVal,
            Dictionary<String, int> gradeFieldsLen,
            Dictionary<int, int> grpFlagTotalFields,
            Dictionary<String, int> gradeFieldsLevel)
        {
            this.GradeFields = gradeFields;
            this.GradeTotalFields = gradeTotalFields;
            this.TotalFieldsUpVal = totalFieldsUpVal;
            this.GradeFieldsLen = gradeFieldsLen;
            this.GrpFlagTotalFields = grpFlagTotalFields;
            this.GradeFieldsLevel = gradeFieldsLevel;
        }

        /// <summary>
        /// Public fields set by the constructors. GradeFlags is cached after its first non-null
        /// read, so grade fields added later do not change it.
        /// </summary>
        public List<String> GradeFields;
        public Dictionary<String, Int32> GradeTotalFields;
        public Dictionary<int, String> TotalFieldsUpVal;
        public Dictionary<String, int> GradeFieldsLen;
        public Dictionary<int, int> GrpFlagTotalFields;
        public Dictionary<string, int> GradeFieldsLevel;

        public int GradeLevel
        {
            get { return GradeFields.Count; }
        }

        private Dictionary<int, int> _gradeFlags;
        /// <summary>
        /// Lazily maps the flag 2^(i-1)-1 to a 1-based index, counting i down from GradeLevel. With
        /// three fields, i=3 gives flag 3 → 1, i=2 gives flag 1 → 2, and i=1 gives flag 0 → 3. With
        /// no fields it returns null and tries again on the next read.
        /// </summary>
        public Dictionary<int, int> GradeFlags
        {
            get
            {
                if (_gradeFlags == null)
                {
                    if (GradeLevel <= 0)
                        return _gradeFlags;

                    _gradeFlags = new Dictionary<int, int>();
                    int idx = 1;
                    for (int i = GradeLevel; i > 0; i--)
                    {
                        int flag = (int)Math.Pow(2, i - 1) - 1;
                        _gradeFlags.Add(flag, idx++);
                    }
                }
                return _gradeFlags;
            }
        }

        /// <summary>
        /// Turns a flag into an index through GradeFlags, takes the grade field at that 1-based
        /// index, and returns that field's entry in GradeFieldsLevel; if any step finds nothing, it
        /// returns the flag itself. For example, with fields A, B, C, flag 1 gives index 2, field
        /// B, and so B's level.
        /// </summary>
        public int GetGradeLevel(int grpFlag)
        {
            int key;
            if (GradeFlags != null && GradeFlags.TryGetValue(grpFlag, out key))
            {
                string gradeField = null;
                // Guards ElementAt, which throws for an index past the end of the list.
                if (GradeFields.Count >= key)
                    gradeField = GradeFields.ElementAt(key - 1);

                int level;
                if (!String.IsNullOrEmpty(gradeField) && GradeFieldsLevel != null)
                {
                    if (GradeFieldsLevel.TryGetValue(gradeField, out level))
                        return level;
                }
            }
            return grpFlag;
        }
    }
}
