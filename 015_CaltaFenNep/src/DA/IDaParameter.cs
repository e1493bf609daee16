using System;
using System.Data;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 表示一个数据驱动程序参数对象。
    /// </summary>
    /// <remarks>
    /// 由 <see cref="IDao.CreateParameter()" /> 等方法创建，交给 <see cref="IDao" /> 的执行方法使用；
    /// 名称、类型、方向、值、精度、小数位数与长度同 <see cref="IDbDataParameter" />。
    /// </remarks>
    public interface IDaParameter : IDbDataParameter
    {
    }
}
