/*
 * Server-side table definition holding the database table and temporary table names, primary key,
 * data name, type and a list of ServerFieldInfo objects. AddFieldInfo(fieldInfo, isCheckUnique)
 * adds a field only if its ToStringByEqual key is new, keeping the list and the key dictionary in
 * step. Fields added through the base AddFieldInfo overloads skip the dictionary. ToString(split)
 * writes the table's own values, and Dispose clears the dictionary before the base clears the
 * field list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.DataTransfer.Impl;


namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 描述：表所有约束信息
    /// </summary>
    public class ServerTableInfo : BaseTableInfo<ServerFieldInfo>, IDisposable
    {
        private string _Primary;//返回表的主键
        private string _DbTableName;//返回表对应的数据库名称
        /// <summary>
        /// 导入过程中用到的临时表表名，由于存储过程不能执行 DDL语句
        /// </summary>
        private string _DbTempTableName;

        private string _DataName;
        /// <summary>
        /// This holds keys from ToStringByEqual so repeat adds can be found quickly. It is
        /// created by every constructor.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ServerFieldInfo> _fieldInfoDic;
        /// <summary>
        /// 获取表的主键
        /// </summary>
        public string Primary
        {
            get { return _Primary; }
        }

        /// <summary>
        /// 获取表对应的数据库表名
        /// </summary>
        public string DbTableName
        {
            get { return _DbTableName; }
            set
            {
                _DbTableName = value;
            }
        }

       
        /// <summary>
        /// 获取表对应的数据库临时表名
        /// </summary>
        public string DbTempTableName
        {
            get { return _DbTempTableName; }
            set { _DbTempTableName = value; }
        }

        public string DataName
        {
            get { return _DataName; }
        }

        /// <summary>
        /// 构造类
        /// </summary>
        public ServerTableInfo(string tableCode, string primary, string dbTableName, string dataName, string dbTempTableName)
            : base(tableCode)
        {
            _Primary = primary;
            _DbTableName = dbTableName;
            _DataName = dataName;
            _DbTempTableName = dbTempTableName;
            _fieldInfoDic = new System.Collections.Generic.Dictionary<string, ServerFieldInfo>();
        }

        /// <summary>
        /// 构造方法
        /// tabletype[为0表示普通类表;为1表示附表]
        /// </summary>
        /// <param name="tableCode"></param>
        /// <param name="primary"></param>
        /// <param name="dbTableName"></param>
        /// <param name="dataName"></param>
        /// <param name="tableType"></param>
        public ServerTableInfo(string tableCode, string primary, string dbTableName, string dataName, string dbTempTableName, string tableType)
            : this(tableCode, primary, dbTableName, dataName, dbTempTableName)
        {
            //表类型
            if (string.IsNullOrEmpty(tableType))
            {
                // An empty type string means Normal. Otherwise the number is parsed, and a
                // non-numeric value throws FormatException.
                _tableType = UpLoadFormType.Normal;
            }
            else
            {
                _tableType =(UpLoadFormType)(byte)Convert.ToInt32(tableType);
            }
            _fieldInfoDic = new System.Collections.Generic.Dictionary<string, ServerFieldInfo>();

        }

        public ServerTableInfo(string tableCode, string primary, string dbTableName, string dataName, string dbTempTableName, UpLoadFormType tableType)
            : this(tableCode, primary, dbTableName, dataName, dbTempTableName)
        {
            //表类型            
            _tableType = tableType;

            _fieldInfoDic = new System.Collections.Generic.Dictionary<string, ServerFieldInfo>();

        }




        /// <summary>
        /// 新增一个指标
        /// </summary>
        /// <param name="fieldInfo">指标信息</param>
        /// <param name="isCheckUnique">是否进行检查重复</param>
        public void AddFieldInfo(ServerFieldInfo fieldInfo, bool isCheckUnique)
        {
            // The key is the relation full name for related fields and the full name otherwise,
            // e.g. GT2[B05] or GT1[B01]. If the key is already in the dictionary, the call does
            // nothing in either mode.
            string key = fieldInfo.ToStringByEqual();
            if (!_fieldInfoDic.ContainsKey(key))
            {
                if (!isCheckUnique)
                {
                    // Without the check, the field is added to the list and its key recorded. This
                    // happens even if another field with the same full name but a different key is
                    // already present.
                    AddFieldInfo(fieldInfo);
                    _fieldInfoDic.Add(key, fieldInfo);
                }
                else
                {
                    bool hasExists = false;
                    // With the check, an existing field with the same full name blocks the add. If
                    // the new field has a relation, that relation name is copied onto the existing
                    // field and the scan stops. The dictionary is left unchanged in that case.
                    foreach (ServerFieldInfo serverFieldInfo in Fields)
                    {
                        if (serverFieldInfo.FieldFullName == fieldInfo.FieldFullName)
                        {
                            hasExists = true;
                            if (fieldInfo.HasRelation)
                            {
                                serverFieldInfo.RelationFieldFullName = fieldInfo.RelationFieldFullName;
                                break;
                            }
                        }
                    }
                    if (!hasExists)
                    {
                        AddFieldInfo(fieldInfo);
                        _fieldInfoDic.Add(key, fieldInfo);
                    }
                }
            }
        }

        public string ToString(string split)
        {
            // Order: code, primary key, database table name, temporary table name, then the table
            // type as its byte number. DataName and the fields are not included.
            return string.Join(split,
                               new string[]
                                   {
                                       Code,
                                       Primary,
                                       DbTableName,
                                       DbTempTableName,
                                       ((byte) TableType).ToString()
                                   });
        }

        public override void Dispose()
        {
            // Clears the dictionary first, then lets the base clear the field list. Afterwards
            // AddFieldInfo(fieldInfo, isCheckUnique) throws because the dictionary is null.
            if (_fieldInfoDic != null)
            {
                _fieldInfoDic.Clear();
                _fieldInfoDic = null;
            }
            base.Dispose();
        }
    }
}
