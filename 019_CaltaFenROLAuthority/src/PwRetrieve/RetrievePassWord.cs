using System;

namespace CaltaFen.ROL.Authority.PwRetrieve
{
    /// <summary>
    /// 找回密码记录（表 RETRIEVEPWS 的一行），由找回密码管理按随机码存取。
    /// </summary>
    [Serializable]
    public class RetrievePassWord
    {
    }
}
