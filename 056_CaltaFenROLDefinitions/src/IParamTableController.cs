namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 参数表序列器存取接口
    /// </summary>
    public interface IParamTableController
    {
        /// <summary>
        /// 返回指定表的SeqValue值
        /// </summary>
        /// <param name="tableType">表类型</param>
        /// <returns>SeqValue值</returns>
        int GetSeqValueForNext(ParamTableType tableType);
    }
}
