/*
 * Carries one region code with its total and grade settings as a plain message object, and every
 * value is a string.
 */
namespace CaltaFen.ROL.UI.DataInput.Plugin.MSG
{
    public class DataInuptTotalSettingMSG
    {
        public string FloadCode
        {
            get;
            set;
        }
        public string FloadTotal
        {
            get;
            set;
        }
        public string FloadGrade
        {
            get;
            set;
        }

        /// <summary>
        /// The parameterless constructor leaves all three properties null.
        /// </summary>
        public DataInuptTotalSettingMSG()
        {

        }
        public DataInuptTotalSettingMSG(string floadCode, string floadTotal, string floadGrade)
        {
            this.FloadCode = floadCode;
            this.FloadTotal = floadTotal;
            this.FloadGrade = floadGrade;
        }
    }
}
