/*
 * Server-side field definition. On top of the client field's name and relation handling, it keeps
 * the table code, title, database column name, length, storage type, uniqueness, nullability,
 * precision, default value, primary-key flag and optional enum file settings. ToString(split)
 * turns these into one comma-separated record. ToStringByEqual gives the key ServerTableInfo uses
 * to detect repeated fields. TransportToFieldDefine looks the field up in the runtime definitions
 * by its bare code and a table id.
 */
using System;
using System.Linq;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 描述：服务端指标信息
    /// </summary>
    public class ServerFieldInfo : ClientFieldInfoImpl
    {
        private string _tableCode;//指标对应的表编码
        private string _Title;//指标对应的中文名称
        private int _Len;//指标的长度
        private FieldInfoDbType.Type _DbType;//指标对应的数据库字段类型
        private bool _Unique;//指标的唯一性
        private bool _CanNull;//指标是否可空
        private string _DbFieldName;//指标对应的数据库字段名称
        /// <summary>
        /// 指标的精度
        /// </summary>
        private string _Precise;

        private string _defaultValue;//设置指标的默认值

        /// <summary>
        /// 获取指标对应的表
        /// </summary>
        public string TableCode
        {
            get { return _tableCode; }
        }



        /// <summary>
        /// 获取指标对应的中文标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
        }

        /// <summary>
        /// 获取指标的长度
        /// </summary>
        public int Len
        {
            get { return _Len; }
        }

        /// <summary>
        /// 获取指标在数据库中对应的数据的存储类型
        /// </summary>
        public FieldInfoDbType.Type DbType
        {
            get { return _DbType; }
        }

        /// <summary>
        /// 获取指标的唯一性
        /// </summary>
        public bool Unique
        {
            get { return _Unique; }
        }

        /// <summary>
        /// 获取指标是否能为空
        /// </summary>
        public bool CanNull
        {
            get { return _CanNull; }
        }

       


        /// <summary>
        /// 获取指标对应的数据库字段名
        /// </summary>
        public string DbFieldName
        {
            get { return _DbFieldName; }
        }

        /// <summary>
        /// 获取指标的精度
        /// </summary>
        public string Precise
        {
            get { return _Precise; }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
        }
        

    

        public ServerFieldInfo(string fieldCode, string parentFormCode, string relationFieldName, string tableCode, string title, string dbFieldName, int len, string dbType, bool unique, bool canNull, string precise, string defaultValue)
            : base(fieldCode, parentFormCode, relationFieldName)
        {
            _tableCode = tableCode;
            _Title = title;
            _DbFieldName = dbFieldName;
            _Len = len;
            // The type arrives as its number in text, e.g. "2" for ft_String. A non-numeric string
            // throws FormatException, and a null one converts to 0, which is ft_Error.
            _DbType = FieldInfoDbType.StringToDbType(dbType);
            _Unique = unique;
            _CanNull = canNull;
            _Precise = precise;
            _defaultValue = defaultValue;

            // These are defaults for the properties that only the longer constructor fills in.
            // With these defaults, ToString(split) writes the shorter record.
            EnumFileName = string.Empty;
            IsEnumContentRelation = false;
            IsPrimary = false;
            

        }

        /// <summary>
        /// 新增属性，表明该指标是否为主键
        /// </summary>
        public bool IsPrimary { get; set; }

        /// <summary>
        /// 新增属性，表明该指标带有枚举值
        /// </summary>
        public string EnumFileName { get; private set; }

        /// <summary>
        /// 新增属性，表明是否显示值和内容
        /// </summary>
        public bool IsEnumContentRelation { get; private set; }

        public ServerFieldInfo(string fieldCode, string parentFormCode, string relationFieldName, string tableCode, string title, string dbFieldName, int len, string dbType, bool unique, bool canNull, string precise, string defaultValue, string enumFile, bool isRelationEnumContent)
            : this(fieldCode, parentFormCode, relationFieldName, tableCode, title, dbFieldName, len, dbType, unique, canNull, precise, defaultValue)
        {
            EnumFileName = enumFile;
            IsEnumContentRelation = isRelationEnumContent;
            // Both constructors leave IsPrimary false, so it must be set afterwards for a key
            // field.
            IsPrimary = false;
        }

        /// <summary>
        /// 转换成指标定义格式
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public FieldDefine TransportToFieldDefine(int tableId)
        {
            // Looks up by FieldCode, the bare code such as B01, not by the full name, so only
            // tableId identifies the table.
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldByCodeInTable(FieldCode, tableId);
        }

        /// <summary>
        /// 描述：将类的唯一性指标信息转换为字符串，字段间以逗号分隔
        /// </summary>
        /// <returns></returns>
        public string ToString(string split)
        {
            // Fields, in order: full name, relation full name, length, can-null 1/0, type number,
            // unique 1/0, default value, primary 1/0. string.Join writes a null entry as empty.
            // For GT1[B01] with no relation, Len 10, nullable, ft_String, not unique, a null
            // default and not primary, this gives GT1[B01],,10,1,2,0,,0.
            if (!IsEnumContentRelation)
            {
                return string.Join(",", new string[] { FieldFullName, RelationFieldFullName, Len.ToString(), CanNull == true ? "1" : "0", FieldInfoDbType.DbTypeToString(DbType), Unique == true ? "1" : "0", DefaultValue, IsPrimary == true ? "1" : "0" });
            }
            else
            {
                // With enum content, the record gains two more fields: the value of
                // TransferConfig.EnumShowContent and the enum file name.
                return string.Join(",", new string[] { FieldFullName, RelationFieldFullName, Len.ToString(), CanNull == true ? "1" : "0", FieldInfoDbType.DbTypeToString(DbType), Unique == true ? "1" : "0", DefaultValue, IsPrimary == true ? "1" : "0", TransferConfig.EnumShowContent, EnumFileName });
            }
        }

        /// <summary>
        /// 描述：将类的全字段信息可以判断是否存在关系 一个指标的额判定
        /// 通过这种方式判断两个指标是否相当很粗放，但是不知道更好的方式
        /// 传进来一个关系名字
        /// </summary>
        /// <returns></returns>
        public  string ToStringByEqual()
        {
            // The key follows the HasRelation flag, not whether a relation name is stored. Field
            // GT1[B01] related to GT2[B05] gives GT2[B05], so two fields related to the same
            // target give the same key.
            if (!HasRelation)
            {
                return FieldFullName ;
            }
            else
            {
                return RelationFieldFullName;
            }
        }
    }
}
