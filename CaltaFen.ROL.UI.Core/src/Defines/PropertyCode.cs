using System;

namespace CaltaFen.ROL.UI.Core.Defines
{
    /// <summary>
    /// 属性的传送方向：Get 随请求送往引擎，Set 由应答写回提供器。
    /// </summary>
    [Flags]
    public enum PropertyCode
    {
        None = 0,
        Get = 1,
        Set = 2,
        GetSet = Get | Set
    }
}
