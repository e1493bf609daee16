/*
 * Holds field names, type values and dimension titles shared by data access code. Its two helpers
 * parse a key string into a NameValueSet to read, or blank, the period dimension.
 */
using System.Text;
using CaltaFen.JavaLib;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataAccess
{
    public class DataConsts
    {
        public const string BblxFieldName = "BBLX";

        /// <summary>
        /// 因为原代码一直使用DWLX作为版本类型，带来概念混乱，换回BBLX登录时会有1格式错误的问题
        /// </summary>
        public const string BblxFieldName1 = "DWLX";

        /// <summary>
        /// BBLX type values as characters: self is 0, differ is 1 and combined is 9.
        /// </summary>
        public const char BblxSelfValue = '0';

        public const char BblxDifferValue = '1';

        public const char BblxCombinedValue = '9';

        public const string PRE_DESIGN_TIME = "DES_";

        public const string PeriodDimension = "时期";

        public const string OrderDimension = "序号";

        public const string VersionDimension = "版本";

        public const string VersionFieldCode = "VERSION";

        /// <summary>
        /// 私有构造函数，禁止new
        /// </summary>
        private DataConsts() 
        {
        }

        public static string ExtractPeriodValue(string keyData)
        {
            NameValueSet key = new NameValueSet();
            key.ParseString(keyData);
            // Returns the period dimension's value cast to string.
            return (string)key[PeriodDimension];
        }

        public static string ExcludePeriodKey(string keyData)
        {
            NameValueSet key = new NameValueSet();
            key.ParseString(keyData);
            // The period entry is set to null before the set is written back with ':' and false
            // passed to ToString. A comma is then appended, so the result always ends with one.
            key[PeriodDimension] = null;
            StringBuilder buff = new StringBuilder(32);
            key.ToString(buff, ':', false);
            buff.Append(',');
            return buff.ToString();
        }
    }
}
