/*
 * Holds a table's code, its type and an ordered list of field objects of any type T, and is the
 * shared base for the client and server table definitions. The constructor creates the empty list.
 * AddFieldInfo, RemoveAllFieldInfo and GetFieldsCode all work on that one list, and Dispose clears
 * it and sets it to null. GetFieldsCode and ToString rely on each item's and the table's ToString,
 * so the codes they return depend on how T overrides it.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataTransfer.Impl;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 表定义的基类
    /// </summary>
     public class BaseTableInfo<T>: ITableInfo<T>, IDisposable
    {
        protected List<T> _Fields;
        //表编码
        private string _Code;
        //表类型
        protected UpLoadFormType _tableType;

        protected string _filterReason; //上报解析的原因或者录入不符合约束的原因（暂时没用）

        /// <summary>
        /// 表中包含的指标
        /// </summary>
        public List<T> Fields
        {
            get { return _Fields; }
        }

        /// <summary>
        /// 表编码
        /// </summary>
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        /// <summary>
        /// 获取或设置表格类型
        /// </summary>
        public UpLoadFormType TableType
        {
            get { return _tableType; }
            set { _tableType = value; }
        }

        /// <summary>
        /// 添加字段信息
        /// </summary>
        /// <param name="fieldInfo"></param>
        public void AddFieldInfo(T fieldInfo)
        {
            _Fields.Add(fieldInfo);
        }

        /// <summary>
        /// 添加字段列表
        /// </summary>
        /// <param name="fieldInfos"></param>
        public void AddFieldInfo(List<T> fieldInfos)
        {
            // If the list is null, which happens only after Dispose, the caller's list itself is
            // adopted, so later changes through either reference are seen by both. Otherwise the
            // caller's items are appended.
            if (_Fields == null)
            {
                _Fields = fieldInfos;
            }
            else
            {
                _Fields.AddRange(fieldInfos);
            }
        }

        public void RemoveAllFieldInfo()
        {
            _Fields.Clear();
        }

        /// <summary>
        /// 添加一个表信息
        /// </summary>
        /// <param name="tableCode"></param>
        public BaseTableInfo(string tableCode)
        {
            _Code = tableCode;
            _Fields = new List<T>();
        }

        public BaseTableInfo(string tableCode, UpLoadFormType formType)
            : this(tableCode)
        {
            _tableType = formType;
        }

        /// <summary>
        /// 获取指标的编码列表
        /// </summary>
        /// <returns></returns>
        public string[] GetFieldsCode()
        {
            // The array has one slot per field in list order, each filled by the item's ToString.
            // For ClientFieldInfoImpl that is the bare field code, e.g. B01 rather than GT1[B01].
            // An empty list gives an empty array.
            string[] FieldsCode = new string[_Fields.Count];
            int i = 0;
            foreach (T tInfo in _Fields)
            {
                FieldsCode[i++] = tInfo.ToString();
            }
            return FieldsCode;
        }

        public override string ToString()
        {
            return _Code;
        }


        public virtual void Dispose()
        {
            // After this, Fields returns null, and AddFieldInfo(T), RemoveAllFieldInfo and
            // GetFieldsCode throw until AddFieldInfo(List) supplies a new list.
            if (_Fields != null)
            {
                _Fields.Clear();
                _Fields = null;
            }

        }


        /// <summary>
        /// 过滤原因
        /// </summary>
        public string FilterReason
        {
            get { return _filterReason; }
            set { _filterReason = value; }
        }


    }
}
