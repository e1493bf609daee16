using System;
using CaltaFen.ROL.UI.Core.Client;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 接收引擎处理结果的输出。
    /// </summary>
    public interface IResponse
    {
        /// <summary>写入引擎的应答。</summary>
        void Write(Response response);

        /// <summary>直接写入一个数据项，由 callback 指定的回调函数接收。</summary>
        void Write(String callback, Data.DataItem dataItem);

        /// <summary>输出完毕。</summary>
        void Flush();
    }
}
