/*
 * Provides string-joining helpers and a fuzzy best-title lookup. ArrayJionChar joins any
 * collection with a separator. ArrayJionCharAddOracleChar wraps each item in single quotes and
 * doubles any quote inside it, producing a quoted SQL-style list. GetMaxMatchStr scores each
 * candidate's Title against a given title with FuzzyComparator and returns the best candidate, or
 * default when the best score fails the threshold rule.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Library.Text;
namespace CaltaFen.ROL.Definitions
{
    public class FieldMapingHelper
    {
        /// <summary>
        /// Moves the enumerator in step with Count and appends the separator after every item
        /// except the last; for example, {1,2,3} with "," gives "1,2,3", and an empty collection
        /// gives "".
        /// </summary>
        public static string ArrayJionChar<T>(ICollection<T> array, string joinChar)
        {
            IEnumerator<T> eume = array.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < array.Count; i++)
            {
                eume.MoveNext();
                if (i == array.Count - 1)
                {
                    sb.Append(eume.Current);
                }
                else
                {
                    sb.Append(eume.Current).Append(joinChar);
                }
            }

            return sb.ToString();
        }


        /// <summary>
        /// For example, ["a","b'c"] joined with "," gives 'a','b''c', and an empty list gives "".
        /// </summary>
        public static string ArrayJionCharAddOracleChar<T>(IList<T> array, string joinChar)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < array.Count; i++)
            {
                if (i == array.Count - 1)
                {
                    sb.Append("'").Append(EscapeQuote(array[i])).Append("'");
                }
                else
                {
                    sb.Append("'").Append(EscapeQuote(array[i])).Append("'").Append(joinChar);
                }
            }
            return sb.ToString();
        }

        private static string EscapeQuote<T>(T value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Because the comparison is strict, ties keep the earliest candidate; an empty list leaves
        /// maxMatch at 0, so the method returns default(T).
        /// </summary>
        public static T GetMaxMatchStr<T>(string curObjTitle, IList<T> sourceFieldsArr, bool useThreshold, float maxMatchPoint) where T : BaseDefine
        {
            T copyTo = default(T);
            FuzzyComparator fuzzyComparator = new FuzzyComparator(curObjTitle);

            float maxMatch = 0.0f;
            int maxIndex = 0;
            for (int j = 0; j < sourceFieldsArr.Count; j++)
            {
                float currentMatchSize = fuzzyComparator.CompareTo(sourceFieldsArr[j].Title);
                if (currentMatchSize > maxMatch)
                {
                    maxMatch = currentMatchSize;
                    maxIndex = j;
                }
            }

            if (useThreshold)
            {
                // A maxMatchPoint of 0 selects the 0.8 default; a best score of exactly 0.8 then
                // fails the strict comparison and the method returns default(T).
                float matchSize = maxMatchPoint;
                if (maxMatchPoint == 0.0f)
                {
                    matchSize = FieldMapServiceLocator.GetTitleMatchSize();
                }
                if (maxMatch > matchSize)   //最大匹配点 > 阙值
                {
                    copyTo = sourceFieldsArr[maxIndex];
                }
            }
            else
            {
                // Without a threshold, any positive score wins; if every score is 0, the method
                // returns default(T).
                if (maxMatch != 0)
                {
                    copyTo = sourceFieldsArr[maxIndex];
                }
            }

            return copyTo;
        }

        /// <summary>
        /// Passes 0 as maxMatchPoint, so when a threshold is used it is the 0.8 default.
        /// </summary>
        public static T GetMaxMatchStr<T>(string curObjTitle, IList<T> sourceFieldsArr, bool useDefaultThreshold) where T : BaseDefine
        {
            return GetMaxMatchStr<T>(curObjTitle, sourceFieldsArr, useDefaultThreshold, 0.0f);
        }
    }
}
