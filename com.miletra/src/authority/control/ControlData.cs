/*
 * Holds the four permission flags for one operation on one resource, with presets for common
 * cases. It can be built from booleans or from one control-string character. Allow and refuse are
 * stored as separate flags, and the isAllow methods combine them so that a refusal wins.
 * ControlDataPacking converts between the flags and the character in both directions.
 */
using System;

namespace com.miletra.authority.control
{
    /// <summary>
    /// 对一个资源的一种操作的控制：执行与授权各可设为允许或拒绝（拒绝优先）。
    /// </summary>
    [Serializable]
    public class ControlData
    {
        /// <summary>可执行也可授权</summary>
        public static readonly ControlData FullAccess = new ControlData(true, false, true, false);
        /// <summary>只可执行</summary>
        public static readonly ControlData ActAccess = new ControlData(true, false, false, false);
        /// <summary>只可授权（管理）</summary>
        public static readonly ControlData AdminAccess = new ControlData(false, false, true, false);
        /// <summary>拒绝执行与授权</summary>
        public static readonly ControlData ForbidAccess = new ControlData(false, true, false, true);

        /// <summary>没有任何设置</summary>
        public ControlData()
        {
        }

        public ControlData(bool allowAct, bool refuseAct, bool allowGrant, bool refuseGrant)
        {
            AllowAct = allowAct;
            RefuseAct = refuseAct;
            AllowGrant = allowGrant;
            RefuseGrant = refuseGrant;
        }

        /// <summary>由控制串中的一个字符构造</summary>
        public ControlData(char packed)
        {
            // Goes through the PackedData setter, so this constructor and the property decode in
            // exactly the same way.
            PackedData = packed;
        }

        public bool AllowAct { get; private set; }

        public bool RefuseAct { get; private set; }

        public bool AllowGrant { get; private set; }

        public bool RefuseGrant { get; private set; }

        /// <summary>允许管理，即允许授权</summary>
        public bool AllowAdmin
        {
            get { return AllowGrant; }
        }

        /// <summary>拒绝管理，即拒绝授权</summary>
        public bool RefuseAdmin
        {
            get { return RefuseGrant; }
        }

        /// <summary>控制串中的一个字符：四个标志打包（见 ControlDataPacking）</summary>
        public char PackedData
        {
            get { return ControlDataPacking.getPackedData(this); }
            set
            {
                // Bit 1 is allow-act, 2 is refuse-act, 4 is allow-grant and 8 is refuse-grant.
                // Example: 'B' gives 11 = 1+2+8, so AllowAct, RefuseAct and RefuseGrant become
                // true. A non-hex character gives 0, which clears all four flags.
                int bits = ControlDataPacking.getBits(value);
                AllowAct = (bits & 1) != 0;
                RefuseAct = (bits & 2) != 0;
                AllowGrant = (bits & 4) != 0;
                RefuseGrant = (bits & 8) != 0;
            }
        }

        /// <summary>能否执行：允许且未被拒绝</summary>
        public bool isAllowAct()
        {
            // Both flags can be set at once; a 'B' character then answers false here, because the
            // refusal takes precedence.
            return AllowAct && !RefuseAct;
        }

        /// <summary>能否授权：允许且未被拒绝</summary>
        public bool isAllowGrant()
        {
            return AllowGrant && !RefuseGrant;
        }
    }
}
