/*
 * Gives a table's fields as a list of type T, its code, and a filter reason.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataTransfer.Interface
{
    public interface ITableInfo<T>
    {
        /// <summary>
        /// 获取表字段
        /// </summary>
        List<T> Fields
        {
            get;
        }
        /// <summary>
        /// 获取表CODE
        /// </summary>
        String Code
        {
            get;
        }
        /// <summary>
        /// The only writable member, so implementers must store whatever callers set here.
        /// </summary>
        String FilterReason
        {
            get; set;
        }
    }
}
