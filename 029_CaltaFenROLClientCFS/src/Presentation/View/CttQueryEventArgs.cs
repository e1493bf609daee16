/*
 * Generic event data carrying one value, fixed at construction because the setter is private.
 */
using System;

namespace CaltaFen.ROL.Client.CFS.Presentation.View
{
    /// <summary>
    /// 合并查询界面事件所带的一个值（如点中的科目代码）
    /// </summary>
    public class CttQueryEventArgs<T> : EventArgs
    {
        public CttQueryEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
