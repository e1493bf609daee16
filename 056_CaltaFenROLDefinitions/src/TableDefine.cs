/*
 * Describes a storage table: its code, title, published table name, kind, gather type, key field
 * ids, dictionary tree layout and synchronization data. Business-key field ids live in one
 * semicolon-separated string; BizKeyFieldsStr normalizes it, and BizKeyFieldsID parses it into
 * integers on each read. CheckAndComplete validates the code, title, description and table name
 * through DefinitionCheck. Equals and CopyFrom cover overlapping but different sets of properties.
 */
using System;

using com.miletra.authority.resources;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 存储表定义-
    /// TableDefine的实现
    /// </summary>
    [Serializable]
    public class TableDefine : BaseDefine
    {
        public const int TableOffset = 0x50000000;
        public const String TableResourceKeyPrefix = "td_";
        public const string DateVersionBeginFieldName = "SYS_VER_BEGIN";
        public const string DateVersionEndFieldName = "SYS_VER_END";
        public const string DateStampFieldName = "UPDATETIME";
        public const String DIMENSION_LIST_SPLITER = ";";

        private string _Code;				  //代码
        private string _Description;		  //描述
        private string _TableName;			  //上次发布的表名
        private TableKind _Kind;			  //表的种类
        private bool _UseDataAreas;		      //是否使用数据域
        private int _OwnerGroupID;		      //所属存储表集的标识
        private TableGatherType _GatherType;  //表数据统计类型
        private int _RowIDFieldID;			  //记录标识字段的标识
        private int _PeriodFieldID;			  //记录时间点字段的标识
        /// <summary>
        /// This field is protected, so subclasses may write it directly and bypass the setter's
        /// trimming. The BizKeyFieldsStr getter normalizes again on read.
        /// </summary>
        protected string _BizKeyFieldsID;     //业务键的所有字段标识列表，分隔符为半角分号
        private string _VersionFlag;          // 版本种类

        private bool _NeedSynchronize;        // 是否需要同步

        /// <summary>
        /// 资源标识
        /// </summary>
        public override object ResKey
        {
            // For example, ID 7 gives the key "td_7", which never equals the "fd_" keys of
            // FieldDefine.
            get { return TableResourceKeyPrefix + ID; }
        }

        #region 表级别参数

        /// <summary>
        /// 任务标识
        /// </summary>
        [Obsolete("请勿使用，可能会导致结果不对。")]
        public int TaskId { get; set; }

        #endregion

        #region 属性

        public string Code
        {
            get { return _Code; }

            // Same rule as FieldDefine.Code: non-empty values are upper-cased, and null or empty
            // values are kept as they are.
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    _Code = value;
                }
                else
                {
                    _Code = value.ToUpper();
                }
            }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        public TableKind Kind
        {
            get { return _Kind; }
            set { _Kind = value; }
        }

        public bool UseDataAreas
        {
            get { return _UseDataAreas; }
            set { _UseDataAreas = value; }
        }

        /// <summary>
        /// 是否强制允许余额汇总的流量表创建。(在特定情况下使用)
        /// </summary>
        public bool AllowBalanceGather { get; set; }

        /// <summary>
        /// 是否支持海量记录处理
        /// </summary>
        public bool HugeRecord { get; set; }

        /// <summary>
        /// 是否支持日期版本
        /// </summary>
        public bool SupportDatedVersion { get; set; }

        public int OwnerGroupID
        {
            get { return _OwnerGroupID; }
            set { _OwnerGroupID = value; }
        }

        public TableGatherType GatherType
        {
            get { return _GatherType; }
            set { _GatherType = value; }
        }

        public int RowIDFieldID
        {
            get { return _RowIDFieldID; }
            set { _RowIDFieldID = value; }
        }

        public int PeriodFieldID
        {
            get { return _PeriodFieldID; }
            set { _PeriodFieldID = value; }
        }

        public int BizKeyFieldCount
        {
            // The id string is parsed again on every read, so calling this inside a loop repeats
            // the split each time.
            get { return BizKeyFieldsID.Length; }
        }

        public int[] BizKeyFieldsID
        {
            get
            {
                // Null or empty yields an empty array rather than null, which makes
                // BizKeyFieldCount 0. Otherwise ArrayUtil.SplitIntArr splits the raw string on
                // ';'.
                if (String.IsNullOrEmpty(_BizKeyFieldsID))
                {
                    return new int[0];
                }
                else
                {
                    return ArrayUtil.SplitIntArr(this._BizKeyFieldsID, ';');
                }
            }
        }

        /// <summary>
        /// 版本种类
        /// </summary>
        public string VersionFlag
        {
            get { return _VersionFlag; }
            set { _VersionFlag = value; }
        }

        /// <summary>
        /// 是否需要同步
        /// </summary>
        public bool NeedSynchronize
        {
            get { return _NeedSynchronize; }
            set { _NeedSynchronize = value; }
        }

        /// <summary>
        /// 业务键，用;(半角分号)分隔
        /// </summary>
        public string BizKeyFieldsStr
        {
            get
            {
                if (String.IsNullOrEmpty(_BizKeyFieldsID))
                {
                    return _BizKeyFieldsID;
                }
                // Strips one leading ';' and all trailing ones: ";3;7;" reads as "3;7", while
                // ";;3" still reads as ";3". Null or empty values are returned as stored.
                if (this._BizKeyFieldsID.IndexOf(';') == 0)
                {
                    return this._BizKeyFieldsID.Substring(1).TrimEnd(';');
                }
                else
                    return this._BizKeyFieldsID.TrimEnd(';');
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    _BizKeyFieldsID = value;
                }
                else
                {

                    // The stored form is normalized the same way, so "3;7;;" is saved as "3;7".
                    this._BizKeyFieldsID = value.IndexOf(';') == 0
                        ? value.Substring(1).TrimEnd(';')
                        : value.TrimEnd(';');
                }
            }
        }

        #endregion

        /// <summary>
        /// 数据结构树
        /// </summary>
        public string DictTreeStruct { get; set; }

        /// <summary>
        /// 根据当前结点倒推出各级结点的代码，level为目标所在的级数
        /// </summary>
        /// <param name="curCode">当前结点代码</param>
        /// <param name="level">目标所在的级数</param>
        public String GetDictCodeByLevel(String curCode, int level)
        {
            try
            {
                // DictTreeStruct lists the code length of each level, separated by commas, and
                // level is zero-based. With "2,2,3", level 1 sums 2 + 2 = 4, so "010203" gives
                // "0102". A negative level skips the loop and returns an empty string.
                String[] DictTreeArr = DictTreeStruct.Split(',');
                int curIndex = 0;
                for (int i = 0; i <= level; i++)
                {
                    curIndex = curIndex + int.Parse(DictTreeArr[i]);
                }
                return curCode.Substring(0, curIndex);
            }
            catch
            {
                // Any failure returns null instead of throwing. Examples are a null
                // DictTreeStruct, a non-numeric entry, a level past the last entry, or a code
                // shorter than the summed length.
                return null;
            }
        }

        /// <summary>
        /// 同步的时间戳
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 服务器标识
        /// </summary>
        public string ServerCode { get; set; }

        /// <summary>
        /// 无效的版本日期
        /// </summary>
        public static readonly DateTime DateVersionInvalidValue = DateTime.MinValue;

        /// <summary>
        /// 版本日期最小值
        /// </summary>
        public static readonly DateTime DateVersionMinValue = new DateTime(1900, 1, 1);

        /// <summary>
        /// 版本日期最大值
        /// </summary>
        public static readonly DateTime DateVersionMaxValue = new DateTime(8999, 12, 31);

        /// <summary>
        /// 全局共享日期版本的数据日期设定方式
        /// </summary>
        public static readonly DateTime DateVersionForAll = new DateTime(9000, 1, 1);

        /// <summary>
        /// 全日期版本的提取条件
        /// </summary>
        public static readonly DateTime AllVersionsDate = DateTime.MaxValue;

        /// <summary>
        /// DimensionName and DimensionList are plain storage; both take part in Equals and
        /// CopyFrom.
        /// </summary>
        public String DimensionName { get; set; }

        public String DimensionList { get; set; }

        #region 函数

        #region 按照一定规则修复某些属性,比如字符串前后多余空白的清理等

        /// <summary>
        /// 按照一定规则修复某些属性,比如字符串前后多余空白的清理等
        /// </summary>
        public void FixProperties()
        {
            // Code must be non-null here, or ToUpper throws. Title and Description go through
            // CalcLength with 300 and 1000, the limits checked in CheckAndComplete.
            Code = Code.ToUpper();
            if (!String.IsNullOrEmpty(this.Title))
                Title = DefinitionCheck.CalcLength(this.Title, 300);
            if (!String.IsNullOrEmpty(this.Description))
                Description = DefinitionCheck.CalcLength(this.Description, 1000);
        }

        #endregion

        #region 检查定义对象的正确性

        /// <summary>
        /// 检查定义对象的正确性,如果有非法则抛出异常
        /// </summary>
        public override void CheckAndComplete()
        {
            // The BaseDefine implementation does nothing, so the checks below make up the whole
            // validation.
            base.CheckAndComplete();

            // Code must be non-empty, have a length of 1 to 20 and follow DefCodeCheckRule. Title
            // must be non-empty with a length of at most 300.
            DefinitionCheck.StringEmptyCheck("存储表定义检查错误", "存储表代码", Code);
            DefinitionCheck.StringLenCheck("指标定义检查错误", "存储表代码", 1, 20, Code);
            DefinitionCheck.StringCodeCheck("存储表定义检查错误", "存储表代码", DefinitionCheck.DefCodeCheckRule, Code);

            DefinitionCheck.StringEmptyCheck("存储表定义检查错误", "标题", Title);
            DefinitionCheck.StringLenCheck("指标定义检查错误", "标题", 1, 300, Title);

            // Description and TableName are checked only when non-empty, with maxima of 1000 and
            // 20.
            if (!String.IsNullOrEmpty(Description))
            {
                DefinitionCheck.StringLenCheck("指标定义检查错误", "描述信息", 0, 1000, this.Description);
            }

            if (!String.IsNullOrEmpty(TableName))
            {
                DefinitionCheck.StringLenCheck("指标定义检查错误", "上次发布后的表名", 0, 20, TableName);
            }
        }
        #endregion

        #region 判断两个对象是否相等

        /// <summary>
        /// 判断两个对象是否相等
        /// </summary>
        /// <param name="obj">被比较的对象</param>
        /// <returns>如果相等返回true,否则返回false</returns>
        public override bool Equals(Object obj)
        {
            // Any TableDefine or subclass compares by the listed properties. TaskId,
            // SupportDatedVersion, UpdateTime and ServerCode are left out. Business keys compare
            // in normalized form, so ";3;7" equals "3;7".
            if (obj == null)
                return false;
            if (obj is TableDefine)
            {
                TableDefine targetobj = (TableDefine)obj;
                if (
                    this.ID == targetobj.ID &&
                    this.Title == targetobj.Title &&
                    this.Order == targetobj.Order &&
                    this.Code == targetobj.Code &&
                    this.Description == targetobj.Description &&
                    this.TableName == targetobj.TableName &&
                    this.Kind == targetobj.Kind &&
                    this.UseDataAreas == targetobj.UseDataAreas &&
                    this.AllowBalanceGather == targetobj.AllowBalanceGather &&
                    this.HugeRecord == targetobj.HugeRecord &&
                    this.OwnerGroupID == targetobj.OwnerGroupID &&
                    this.GatherType == targetobj.GatherType &&
                    this.RowIDFieldID == targetobj.RowIDFieldID &&
                    this.PeriodFieldID == targetobj.PeriodFieldID &&
                    this.BizKeyFieldsStr == targetobj.BizKeyFieldsStr &&
                    this.VersionFlag == targetobj.VersionFlag &&
                    this.NeedSynchronize == targetobj.NeedSynchronize &&
                    this.DictTreeStruct == targetobj.DictTreeStruct &&
                    this.DimensionName == targetobj.DimensionName &&
                    this.DimensionList == targetobj.DimensionList)
                    return true;
            }
            return false;
        }
        #endregion

        #endregion

        #region 复制对象

        public void CopyFrom(TableDefine targetObj)
        {
            // Copies TaskId despite its Obsolete mark. Business keys are copied through
            // BizKeyFieldsStr, so the copy holds the normalized string. A null targetObj throws
            // NullReferenceException here.
            this.TaskId = targetObj.TaskId;
            this.ID = targetObj.ID;
            this.Title = targetObj.Title;
            this.Order = targetObj.Order;
            this.Code = targetObj.Code;
            this.Description = targetObj.Description;
            this.TableName = targetObj.TableName;
            this.Kind = targetObj.Kind;
            this.UseDataAreas = targetObj.UseDataAreas;
            this.AllowBalanceGather = targetObj.AllowBalanceGather;
            this.HugeRecord = targetObj.HugeRecord;
            this.OwnerGroupID = targetObj.OwnerGroupID;
            this.GatherType = targetObj.GatherType;
            this.RowIDFieldID = targetObj.RowIDFieldID;
            this.PeriodFieldID = targetObj.PeriodFieldID;
            this.BizKeyFieldsStr = targetObj.BizKeyFieldsStr;
            this.VersionFlag = targetObj.VersionFlag;
            this.NeedSynchronize = targetObj.NeedSynchronize;
            this.DictTreeStruct = targetObj.DictTreeStruct;
            this.SupportDatedVersion = targetObj.SupportDatedVersion;
            this.ServerCode = targetObj.ServerCode;
            this.UpdateTime = targetObj.UpdateTime;
            this.DimensionName = targetObj.DimensionName;
            this.DimensionList = targetObj.DimensionList;
        }
        #endregion
    }
}
