using System;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 处理执行中的异常：cause 是出错的对象（如表达式附加的公式信息），处理者可以记录后继续，也可以再抛出。
    /// </summary>
    public delegate void ExceptionHandler(object cause, Exception exception);
}
