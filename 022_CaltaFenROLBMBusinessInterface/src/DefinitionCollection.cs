/*
 * Serializable carriers for business operations: DefinitionOprator holds one operation's type,
 * target table, object ids, a return-entity flag and three raw byte payloads, while
 * DefinitionParaList and DefinitionOpratorList each wrap a private list of parameters or
 * operations. Callers fill the lists one item or one array at a time and read them back as array
 * copies. DefinitionParaList can also fetch a parameter's bytes by its code. Encoding and decoding
 * of the byte payloads happen outside these types.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    [Serializable]
    public class DefinitionOprator
    {


        /// <summary>
        /// 构造函数
        /// </summary>
        public DefinitionOprator()
        {
            // OptType and Table are not set here, so they keep their enum's zero value, and the
            // three byte arrays stay null.
            this.WithEntity = false;
            this.Id = 0;
            this.ObjectId = 0;
        }

        #region 属性
        /// <summary>
        /// 对象的Id,一般用于传输流程插件返回的对象
        /// </summary>
        public int Id { get; set; }
      
        /// <summary>
        /// 操作类型
        /// </summary>
        public DefinitionOpratorType OptType { get; set; }
        /// <summary>
        /// 数据表名称
        /// </summary>
        public DefinitionTableType Table { get; set; }
        /// <summary>
        /// 对象ID
        /// </summary>
        public int ObjectId { get; set; }
        /// <summary>
        /// 是否返回实体
        /// </summary>
        public bool WithEntity { get; set; }
        /// <summary>
        /// 对象
        /// </summary>
        public byte[] ObjectData { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public byte[] ParaData { get; set; }

        /// <summary>
        /// 返回值
        /// </summary>
        public byte[] ReturnData { get; set; }
        #endregion //end 属性

        /// <summary>
        /// 复制另外的值
        /// </summary>
        public void CopyFrom(DefinitionOprator value)
        {
            // A null argument throws NullReferenceException on this first read, before any field
            // is changed.
            this.Id = value.Id;
            this.OptType = value.OptType;
            this.Table = value.Table;
            this.ObjectId = value.ObjectId;
            // The byte arrays are assigned by reference, so both objects share the same buffers
            // afterwards, and editing one's bytes shows in the other.
            this.ObjectData = value.ObjectData;
            this.WithEntity = value.WithEntity;

            this.ParaData = value.ParaData;
            this.ReturnData = value.ReturnData;
        }
    }


    /// <summary>
    /// 操作参数对象
    /// </summary>
    [Serializable]
    public class DefinitionParaObject
    {
        /// <summary>
        /// 是供参数获取的Code
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 供传输的参数
        /// </summary>
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// 对象参数集合
    /// </summary>
    [Serializable]
    public class DefinitionParaList
    {
        private List<DefinitionParaObject> _paraList = new List<DefinitionParaObject>();

        /// <summary>
        /// 增加一个对象
        /// </summary>
        public void Add(DefinitionParaObject value)
        {
            this._paraList.Add(value);
        }
        /// <summary>
        /// 增加
        /// </summary>
        public void Adds(DefinitionParaObject[] values)
        {
            // AddRange keeps the array's order and throws ArgumentNullException for a null array;
            // null elements are added as they are.
            this._paraList.AddRange(values);
        }
        /// <summary>
        /// 清除所有
        /// </summary>
        public void ClearAll()
        {
            this._paraList.Clear();
        }
        /// <summary>
        /// 数量
        /// </summary>
        public int Count
        {
            get { return this._paraList.Count; }
        }
        /// <summary>
        /// 列表
        /// </summary>
        public DefinitionParaObject[] GetItems()
        {
            // Returns a new array, so adding or removing on it leaves the list unchanged, though
            // the items are the same objects.
            return this._paraList.ToArray();
        }
        /// <summary>
        /// 返回参数的数据
        /// </summary>
        /// <param name="code">代码</param>
        public byte[] GetParaData(string code)
        {
            for (int i = 0; i < this._paraList.Count; i++)
            {
                // The match ignores case and returns the first hit, so with codes "Amt" and "AMT"
                // a query for "amt" gets the first one's data; two null codes also compare equal.
                if (string.Compare(this._paraList[i].Code, code, true) == 0)
                {
                    return this._paraList[i].Data;
                }
            }
            // Null here cannot be told apart from a matching item whose Data is null.
            return null;
        }
        /// <summary>
        /// 返回参数的数据
        /// </summary>
        public byte[] GetFirtParaData()
        {
            // An empty list yields null rather than throwing.
            if (this._paraList.Count > 0)
            {
                return this._paraList[0].Data;
            }
            return null;
        }
    }

    /// <summary>
    /// 对象流程操作类型
    /// </summary>
    [Serializable]
    public class DefinitionOpratorList
    {
        private List<DefinitionOprator> _optList = new List<DefinitionOprator>();
        /// <summary>
        /// 增加操作
        /// </summary>
        public void AddOprator(DefinitionOprator Oprator)
        {
            this._optList.Add(Oprator);
        }
        /// <summary>
        /// 增加操作
        /// </summary>
        public void AddOprators(DefinitionOprator[] Oprators)
        {
            // Same ordering and null-array behaviour as DefinitionParaList.Adds.
            this._optList.AddRange(Oprators);
        }
        /// <summary>
        /// 清除所有的操作
        /// </summary>
        public void ClearAll()
        {
            this._optList.Clear();
        }
        /// <summary>
        /// 数量
        /// </summary>
        public int Count
        {
            get { return this._optList.Count; }
        }
        /// <summary>
        /// 返回操作
        /// </summary>
        public DefinitionOprator[] GetOprators()
        {
            return this._optList.ToArray();
        }

        }
}
