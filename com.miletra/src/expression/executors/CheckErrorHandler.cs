using com.miletra.expression.common;
using com.miletra.expression.nodes;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 处理一条审核不通过的记录：当前维度值、不通过的审核表达式、出错的数据说明。
    /// </summary>
    public delegate void CheckErrorHandler(INameValueProvider currentDimValues, CheckExpression expression, string errorData);
}
