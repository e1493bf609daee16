using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 字段自动映射策略接口
    /// </summary>
    public interface IFieldAutoMapStrategy
    {
        /// <summary>
        /// 自动映射
        /// </summary>
        /// <param name="field">待映射的字段</param>
        /// <param name="sourceFields">字段列表</param>
        /// <returns></returns>
        FieldDefine GetMapField(FieldDefine field, object[] sourceFields);
    }
}
