/*
 * Converts between the four ControlData flags and one hex digit, which is the form each operation
 * takes in a control string. An instance keeps the decoded bits of one digit for a quick execute
 * check.
 */
namespace com.miletra.authority.control
{
    /// <summary>
    /// 控制数据与控制串字符的转换：四个标志各占一位（允许执行、拒绝执行、允许授权、拒绝授权），
    /// 写成一位十六进制字符（'0'～'F'）。
    /// </summary>
    public class ControlDataPacking
    {
        private const string Digits = "0123456789ABCDEF";

        private readonly int _bits;

        /// <summary>一位压缩的控制数据（控制串中一个操作的字符）</summary>
        public ControlDataPacking(char packed)
        {
            _bits = getBits(packed);
        }

        /// <summary>能否操作：允许且未被拒绝</summary>
        public bool isAllowAct()
        {
            return (_bits & 1) != 0 && (_bits & 2) == 0;
        }

        public static char getPackedData(bool allowAct, bool refuseAct, bool allowGrant, bool refuseGrant)
        {
            // Example: FullAccess (allow act and allow grant) gives 1|4 = 5, so '5'. ForbidAccess
            // gives 2|8 = 10, so 'A'. The sum is always 0–15, so the index stays in range.
            int bits = (allowAct ? 1 : 0) | (refuseAct ? 2 : 0) | (allowGrant ? 4 : 0) | (refuseGrant ? 8 : 0);
            return Digits[bits];
        }

        public static char getPackedData(ControlData data)
        {
            return getPackedData(data.AllowAct, data.RefuseAct, data.AllowGrant, data.RefuseGrant);
        }

        /// <summary>字符对应的四位标志；不是十六进制字符时为 0（无任何设置）</summary>
        public static int getBits(char packed)
        {
            int i = Digits.IndexOf(char.ToUpperInvariant(packed));
            return i < 0 ? 0 : i;
        }
    }
}
