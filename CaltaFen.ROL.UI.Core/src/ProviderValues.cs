/*
 * A Hashtable that also serves as IProvider; both indexers use the same store, and a missing key
 * reads as null.
 */
using System;
using System.Collections;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 引擎模型的数据提供器：请求送来的值与模型设置的值，按名称存放；没有的名称读出 null。
    /// </summary>
    public class ProviderValues : Hashtable, IProvider
    {
        Object IProvider.this[String key]
        {
            get { return this[key]; }
            set { this[key] = value; }
        }
    }
}
