using System;
using System.Data;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 表示一个数据驱动程序参数对象集合。
    /// </summary>
    public interface IDaParameterCollection
    {
        /// <summary>
        /// 按索引获取参数对象。
        /// </summary>
        /// <param name="index">
        /// 参数对象的索引值。
        /// </param>
        /// <returns>
        /// 按索引返回的参数对象（如果有的话）。
        /// </returns>
        IDaParameter this[int index] { get; set; }

        /// <summary>
        /// 按参数名称获取参数对象。
        /// </summary>
        /// <param name="parameterName">
        /// 参数对象的名称。
        /// </param>
        /// <returns>
        /// 按名称返回的参数对象（如果有的话）。
        /// </returns>
        IDaParameter this[string parameterName] { get; set; }

        /// <summary>
        /// 向当前参数对象集合尾部添加一个参数对象。
        /// </summary>
        /// <param name="daParameter">
        /// 要添加的参数对象。
        /// </param>
        void Add(IDaParameter daParameter);

        /// <summary>
        /// 新建一个参数对象并添加到集合尾部。
        /// </summary>
        /// <param name="parameterName">
        /// 参数对象的名称。
        /// </param>
        /// <param name="dbType">
        /// 参数对象的数据类型。
        /// </param>
        /// <param name="parameterValue">
        /// 参数对象的值。
        /// </param>
        void Add(string parameterName, DbType dbType, object parameterValue);

        /// <summary>
        /// 从当前集合中清除所有的参数对象。
        /// </summary>
        void Clear();

        /// <summary>
        /// 判断当前集合中是否有指定名称的参数对象。
        /// </summary>
        /// <param name="parameterName">
        /// 指定的参数对象名称。
        /// </param>
        /// <returns>
        /// 如果有则返回真；否则返回假。
        /// </returns>
        bool Contains(string parameterName);
 
        /// <summary>
        /// 将当前集合中的参数对象复制到指定数组中的某位置。
        /// </summary>
        /// <param name="array">
        /// 用来接收复制参数对象的数组。
        /// </param>
        /// <param name="index">
        /// 从该索引位置开始执行复制，如果是多维数组那么第一维索引。
        /// </param>
        void CopyTo(Array array, int index);

        /// <summary>
        /// 获取当前集合中参数对象的数量。
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 获取指定名称参数对象的索引。
        /// </summary>
        /// <param name="parameterName">
        /// 指定的参数对象名称。
        /// </param>
        /// <returns>
        /// 该名称参数对象的索引（如果该名称参数对象在集合中存在）；否则返回(-1)。
        /// </returns>
        int IndexOf(string parameterName);

        /// <summary>
        /// 移除指定索引处的参数对象。
        /// </summary>
        /// <param name="index">
        /// 指定的参数对象索引。
        /// </param>
        void RemoveAt(int index);

        /// <summary>
        /// 移除指定名称的参数对象。
        /// </summary>
        /// <param name="parameterName">
        /// 指定的参数对象名称。
        /// </param>
        void RemoveAt(string parameterName);
    }
}
