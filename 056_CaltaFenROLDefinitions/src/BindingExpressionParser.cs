/*
 * Turns a period modifier and a set of dimension restrictions into one comma-separated binding
 * expression string, and parses such a string back into the two parts. LaterBindingDimension is a
 * single shared marker value for a dimension left unbound, and it serializes as '#'. The static
 * constructor of BindingExpressionParser registers that marker with DimValueSet, so '#' is handled
 * once that class is first touched. RemoveSignValue takes the marker back out of a restriction set
 * by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.miletra.expression.common;
using com.miletra.period;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 不绑定维度对象，一般用于批量取数和多期初始化
    /// </summary>
    public class LaterBindingDimension : DimValueSet.IDimValueSerializer
    {
        /// <summary>
        /// The only instance of the marker; the private constructor keeps it unique, so
        /// RemoveSignValue can find it by reference rather than by value.
        /// </summary>
        public static LaterBindingDimension SignValue = new LaterBindingDimension();

        private LaterBindingDimension()
        { }

        #region IDimValueSerializer Members

        /// <summary>
        /// Claims only the marker: it appends '#' and returns true; any other value returns false
        /// and writes nothing, leaving that value to other registered serializers.
        /// </summary>
        public bool Serialize(StringBuilder dest, object value)
        {
            if (value is LaterBindingDimension)
            {
                dest.Append('#');
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inverse of Serialize: only the exact string "#" maps back to the shared marker, and
        /// anything else yields null.
        /// </summary>
        public object Deserialize(string value)
        {
            if ("#".Equals(value))
                return SignValue;

            return null;
        }

        #endregion

        /// <summary>
        /// Gives null when every entry holds the marker, a new set with the marked names set to
        /// null when only some do, and the input itself when none do or it is null or empty.
        /// Example: {A=#, B=1} gives a new set with A null and B=1, while {A=#} gives null.
        /// </summary>
        public static NameValueSet RemoveSignValue(NameValueSet dimensionRestriction)
        {
            if (dimensionRestriction != null && dimensionRestriction.Count > 0)
            {
                // Created only on the first hit, so a set without the marker allocates nothing and
                // falls through to return the input unchanged.
                HashSet<string> names = null;
                for (int i = 0, count = dimensionRestriction.Count; i < count; i++)
                {
                    if (object.ReferenceEquals(SignValue, dimensionRestriction[i]))
                    {
                        if (names == null)
                            names = new HashSet<string>();

                        names.Add(dimensionRestriction.GetName(i));
                    }
                }

                if (names != null)
                {
                    if (names.Count == dimensionRestriction.Count)
                        return null;

                    NameValueSet newSet = new NameValueSet(dimensionRestriction);
                    foreach (String name in names)
                        newSet[name] = null;

                    return newSet;
                }
            }

            return dimensionRestriction;
        }
    }

    /// <summary>
    /// 绑定公式对象解析器
    /// </summary>
    public class BindingExpressionParser
    {
        static BindingExpressionParser()
        {
            // Runs before any static member of this class is used, so the '#' marker is registered
            // with DimValueSet before any encoding or decoding here.
            DimValueSet.RegisterValueParser(LaterBindingDimension.SignValue);
        }

        private BindingExpressionParser()
        { }

        /// <summary>
        /// Writes the period modifier first, then the restrictions as name=value pairs. The comma
        /// goes in only when the modifier reports that it wrote something, so a blank modifier
        /// leaves no leading comma. Returns null when both inputs are null or nothing at all was
        /// written.
        /// </summary>
        public static string EncodeBindingExpression(PeriodModifier periodModifier, NameValueSet dimensionRestriction)
        {
            if (periodModifier == null && dimensionRestriction == null)
                return null;

            StringBuilder buf = new StringBuilder(64);

            bool flag = false;

            if (periodModifier != null)
                flag = periodModifier.ToString(buf);

            if (dimensionRestriction != null)
            {
                if (flag)
                    buf.Append(',');

                dimensionRestriction.ToString(buf, '=', false);
            }

            if (buf.Length > 0)
                return buf.ToString();

            return null;
        }

        /// <summary>
        /// Same layout and rules as the NameValueSet overload, for a DimValueSet restriction.
        /// </summary>
        public static string EncodeBindingExpression(PeriodModifier periodModifier, DimValueSet dimensionRestriction)
        {
            if (periodModifier == null && dimensionRestriction == null)
                return null;

            StringBuilder buf = new StringBuilder(64);

            bool flag = false;

            if (periodModifier != null)
                flag = periodModifier.ToString(buf);

            if (dimensionRestriction != null)
            {
                if (flag)
                    buf.Append(',');

                dimensionRestriction.ToString(buf, '=', false);
            }

            if (buf.Length > 0)
                return buf.ToString();

            return null;
        }

        /// <summary>
        /// Splits on ',' and sorts each part by where its '=' sits. With '=' at index 1 or later
        /// the part is a dimension pair; otherwise (no '=', '=' first, or an empty part) it goes to
        /// the period modifier. Example: "A=1,B=2" yields two pairs and no modifier. Empty results
        /// are reset to null, and the return is true only if a part survives.
        /// </summary>
        public static bool DecodeBindingExpression(string bindingExpression, out PeriodModifier periodModifier, out NameValueSet dimensionRestriction)
        {
            periodModifier = null;
            dimensionRestriction = null;

            if (string.IsNullOrEmpty(bindingExpression))
                return false;

            string[] parts = bindingExpression.Split(new char[] { ',' });
            foreach (string pair in parts)
            {
                int pos;

                pos = pair.IndexOf('=');

                if (pos > 0)
                {
                    if (dimensionRestriction == null)
                        dimensionRestriction = new NameValueSet();

                    dimensionRestriction.ParseNameValuePair(pair);
                }
                else
                {
                    if (periodModifier == null)
                        periodModifier = new PeriodModifier();

                    periodModifier.parsePeriodModifier(pair);
                }
            }

            if (periodModifier != null && periodModifier.IsEmpty)
                periodModifier = null;

            if (dimensionRestriction != null && dimensionRestriction.Count == 0)
                dimensionRestriction = null;

            return periodModifier != null || dimensionRestriction != null;
        }
    }
}
