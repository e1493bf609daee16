/*
 * Plain settable holder for the three-administrator mode: a step-by-step flag and three user keys,
 * with no checks on the values.
 */
namespace com.miletra.authority.impl
{
    /// <summary>
    /// 三员管理模式的设置：是否逐级管理，以及根单位的系统管理员、安全管理员与安全审计员用户的 key。
    /// </summary>
    public class ThreeMgerAuthorityModeAttributes
    {
        public bool IsStepByStepManagement { get; set; }

        public int RootSysAdminUserKey { get; set; }

        public int RootSecuAdminUserKey { get; set; }

        public int RootSecuAuditorUserKey { get; set; }
    }
}
