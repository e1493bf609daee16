/*
 * Exposes the data multi-version limit as a system option in the group 其它. The getter reads it
 * from SystemOptionManager by key and group on every access, and nothing is cached in this class.
 */
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// System options of the data versions (数据多版本).
    /// </summary>
    public static class DataMultSysOption
    {
        private const string GroupName = "其它";
        private const string DataMultiVerMaxNumStr = "DATAMULTIVERMAXNUM";

        /// <summary>
        /// 每个单位最多保留的数据版本数；超出时最早的版本被删除。
        /// </summary>
        [SystemOption(DataMultiVerMaxNumStr, "数据多版本最大保留版本数", GroupName, 5,
            CaltaFen.ROL.SystemOption.Control.RadioListStyle.EditText)]
        public static int DataMultiVerMaxNum
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>(DataMultiVerMaxNumStr, GroupName); }
        }
    }
}
