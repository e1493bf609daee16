/*
 * Ordered chain of formula data handlers in which the first handler to take a read or write wins,
 * so list order sets priority.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess
{
	/// <summary>
	/// <see cref="IFmlDataHandler"/> 的有序列表。
	/// </summary>
    public class FmlDataHandlerList : List<IFmlDataHandler>
    {
        /// <summary>依次调用子对象直到有子对象返回非空值或到达列表末尾。</summary>
        public AbstractData OnReadData(IContext context, ROL.Definitions.FieldDefine fieldDefine, ROL.Definitions.DataLinkDefine dataLink, com.miletra.expression.common.INameValueProvider rowDimValues)
        {
            // Stops at the first non-null result; an empty list, or one where every handler
            // returns null, gives null.
            for (int i = 0, n = this.Count; i < n; i++)
            {
                AbstractData data = this[i].OnReadData(context, fieldDefine, dataLink, rowDimValues);
                if (data != null)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>依次调用子对象直到有子对象返回 <c>true</c> 或到达列表末尾。</summary>
        public bool OnWriteData(IContext context, ROL.Definitions.FieldDefine fieldDefine, ROL.Definitions.DataLinkDefine dataLink, com.miletra.expression.common.INameValueProvider rowDimValues, AbstractData data)
        {
            for (int i = 0, n = this.Count; i < n; i++)
            {
                // Handlers after the first one that returns true are not called; false means no
                // handler accepted the write.
                if (this[i].OnWriteData(context, fieldDefine, dataLink, rowDimValues, data))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
