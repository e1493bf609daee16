/*
 * Carries a numeric check type and three switches for whether errors, warnings and information are
 * checked; the constructor sets all four in that order.
 */
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    public class BatchCheckMsg
    {
        public int CheckType { get; set; }

        public bool IsCheckError { get; set; }

        public bool IsCheckWarnning { get; set; }

        public bool IsCheckInfor { get; set; }

        public BatchCheckMsg(int checkType, bool checkError, bool checkWar, bool checkInfor)
        {
            CheckType = checkType;
            IsCheckError = checkError;
            IsCheckWarnning = checkWar;
            IsCheckInfor = checkInfor;
        }
    }
}
