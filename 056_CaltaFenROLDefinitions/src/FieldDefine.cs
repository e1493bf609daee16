/*
 * Describes one indicator: its code, title, data type, size, expressions and owning storage table.
 * Most boolean flags and the small numeric settings are packed into a five-byte array instead of
 * separate fields. FixProperties tidies Code, Title and Description. CheckAndComplete validates
 * string lengths and the code format through DefinitionCheck, then resets type-dependent settings
 * into a consistent state, so it changes the object. Equals and CopyFrom cover nearly the same
 * properties; CopyFrom also copies UpdateTime.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 指标定义
    /// </summary>
    [Serializable]
    public class FieldDefine : BaseDefine
    {
        public const String FieldResourceKeyPrefix = "fd_";
        private string _Code;			//代码
        private string _Description;	//描述
        private FieldType _Type;		//数据类型
        private int _Size;				//长度
        /// <summary>
        /// 封装的属性字段
        /// </summary>
        private byte[] packedProperties = new byte[5];
        private string _ShowFormat;		//显示格式
        private string _DefaultValue;	//默认值
        private string _Verification;	//校验表达式
        private string _Calculation;	//计算表达式
        private int _OwnerTableID;	    //所属存储表标识,数据库建表过程中包含
        private int _ReferField;		//关键字指标(带出指标所特有的字段)

        private string _TableName;  //所属存储表名称
        private string _FieldName;  //字段名称

        public override object ResKey
        {
            get
            {
                // For example, ID 12 gives the key "fd_12". As a string, a field key never equals
                // a table key ("td_") or the boxed int keys that BaseDefine returns.
                return FieldResourceKeyPrefix + ID.ToString();
            }
        }

        public string Code
        {
            get { return _Code; }
            // Non-empty codes are stored upper-cased, so "amt" becomes "AMT". Null and empty
            // values are stored as they are, since calling ToUpper on null would throw.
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

        public string ObjCaption
        {
            // Builds a display caption from Code and Title; Code "AMT" with Title "Amount" gives
            // 指标“[AMT]Amount”.
            get { return String.Format("指标“[{0}]{1}”", Code, Title); }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public FieldType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public int Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        /// <summary>
        /// Byte 0 of packedProperties holds flags: bit 0 Nullable, bit 1 FixedSize, bit 2
        /// GlobalUnique, bit 3 Temporary, bit 4 IsMoneyMeasure and bit 7 NeedSynchronize; no
        /// property here uses bits 5 and 6. Byte 1 is FractionDigits, byte 2 ValueType, byte 3
        /// GatherType, and byte 4 holds three more flags. For example, Nullable plus IsMoneyMeasure
        /// gives byte 0 = 0x11.
        /// </summary>
        public bool Nullable
        {
            get { return ((packedProperties[0] & (1 << 0)) != 0); }
            set
            {
                // Setting ORs the bit in, and clearing ANDs with the inverted mask. ~(1 << 0) is
                // the int -2, so unchecked is required to cast that constant to the byte 0xFE. The
                // other bits stay untouched.
                if (value)
                    packedProperties[0] |= (byte)(1 << 0);
                else
                    packedProperties[0] &= unchecked((byte)(~(1 << 0)));
            }
        }

        public bool FixedSize
        {
            get { return ((packedProperties[0] & (1 << 1)) != 0); }
            set
            {
                if (value)
                    packedProperties[0] |= (byte)(1 << 1);
                else
                    packedProperties[0] &= unchecked((byte)(~(1 << 1)));
            }
        }

        public bool GlobalUnique
        {
            get { return ((packedProperties[0] & (1 << 2)) != 0); }
            set
            {
                if (value)
                    packedProperties[0] |= (byte)(1 << 2);
                else
                    packedProperties[0] &= unchecked((byte)(~(1 << 2)));
            }
        }

        public bool Temporary
        {
            get { return ((packedProperties[0] & (1 << 3)) != 0); }
            set
            {
                if (value)
                    packedProperties[0] |= (byte)(1 << 3);
                else
                    packedProperties[0] &= unchecked((byte)(~(1 << 3)));
            }
        }

        public bool IsMoneyMeasure
        {
            get { return ((packedProperties[0] & (1 << 4)) != 0); }
            set
            {
                if (value)
                    packedProperties[0] |= (byte)(1 << 4);
                else
                    packedProperties[0] &= unchecked((byte)(~(1 << 4)));
            }
        }

        public bool NeedSynchronize
        {
            get { return ((packedProperties[0] & (1 << 7)) != 0); }
            set
            {
                if (value)
                    packedProperties[0] |= (byte)(1 << 7);
                else
                    packedProperties[0] &= unchecked((byte)(~(1 << 7)));
            }
        }

        /// <summary>
        /// The value is stored as a raw byte, so its range is 0 to 255. CheckAndComplete zeroes it
        /// for most non-numeric types.
        /// </summary>
        public byte FractionDigits
        {
            get { return packedProperties[1]; }
            set { packedProperties[1] = value; }
        }

        public FieldValueType ValueType
        {
            // The enum is stored in one byte, and the cast keeps only the low eight bits, so only
            // values 0 to 255 survive a round trip.
            get { return (FieldValueType)packedProperties[2]; }
            set { packedProperties[2] = (Byte)value; }
        }

        public FieldGatherType GatherType
        {
            get { return (FieldGatherType)packedProperties[3]; }
            set { packedProperties[3] = (Byte)value; }
        }

        /// <summary>
        /// Byte 4 flags: bit 0 is this property, bit 1 is AllowMultSelect and bit 2 is
        /// AllowNotLeafNodeRefer.
        /// </summary>
        public bool AllowUndDeineCode
        {
            get { return ((packedProperties[4] & (1 << 0)) != 0); }
            set
            {
                if (value)
                    packedProperties[4] |= (byte)(1 << 0);
                else
                    packedProperties[4] &= unchecked((byte)(~(1 << 0)));
            }
        }

        public bool AllowMultSelect
        {
            get { return ((packedProperties[4] & (1 << 1)) != 0); }
            set
            {
                if (value)
                    packedProperties[4] |= (byte)(1 << 1);
                else
                    packedProperties[4] &= unchecked((byte)(~(1 << 1)));
            }
        }

        public bool AllowNotLeafNodeRefer
        {
            get { return ((packedProperties[4] & (1 << 2)) != 0); }
            set
            {
                if (value)
                    packedProperties[4] |= (byte)(1 << 2);
                else
                    packedProperties[4] &= unchecked((byte)(~(1 << 2)));
            }
        }


        public string ShowFormat
        {
            get { return _ShowFormat; }
            set { _ShowFormat = value; }
        }

        public string DefaultValue
        {
            get { return _DefaultValue; }
            set { _DefaultValue = value; }
        }

        public string Verification
        {
            get { return _Verification; }
            set { _Verification = value; }
        }

        public string Calculation
        {
            get { return _Calculation; }
            set { _Calculation = value; }
        }

        public int OwnerTableID
        {
            get { return _OwnerTableID; }
            set { _OwnerTableID = value; }
        }

        public int ReferField
        {
            get { return _ReferField; }
            set { _ReferField = value; }
        }

        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        public string FieldName
        {
            get { return _FieldName; }
            set { _FieldName = value; }
        }

        /// <summary>
        /// 同步的时间戳
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 服务器标识
        /// </summary>
        public string ServerCode { get; set; }

        #region 函数
        #region 按照一定规则修复某些属性,比如字符串前后多余空白的清理等

        /// <summary>
        /// 按照一定规则修复某些属性,比如字符串前后多余空白的清理等
        /// </summary>
        public void FixProperties()
        {
            // Code must not be null here, or ToUpper throws NullReferenceException. The Code
            // setter upper-cases again, which gives the same result.
            Code = Code.ToUpper();
            // Title and Description pass through DefinitionCheck.CalcLength with 300 and 1000, the
            // same maxima CheckAndComplete enforces for them. Null or empty values are left alone.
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
            // Each DefinitionCheck call takes an error prefix, a label and the value. The code
            // must be non-empty, have a length of 1 to 20 and match DefCodeCheckRule. The title
            // must be non-empty with a length of 1 to 300.
            DefinitionCheck.StringEmptyCheck("指标定义检查错误", "指标代码", Code);
            DefinitionCheck.StringLenCheck("指标定义检查错误", "指标代码", 1, 20, Code);
            DefinitionCheck.StringCodeCheck("指标定义检查错误", "指标代码", DefinitionCheck.DefCodeCheckRule, Code);

            DefinitionCheck.StringEmptyCheck("指标定义检查错误", "标题", Title);
            DefinitionCheck.StringLenCheck("指标定义检查错误", "标题", 1, 300, Title);

            // Optional strings are length-checked only when they are non-empty, so null or ""
            // always passes and the minimum of 1 never rejects them.
            if (!String.IsNullOrEmpty(Description))
            {
                DefinitionCheck.StringLenCheck("指标定义检查错误", "指标描述", 1, 1000, Description);
            }
            if (!String.IsNullOrEmpty(ShowFormat))
            {
                DefinitionCheck.StringLenCheck("指标定义检查错误", "指标显示格式", 1, 300, ShowFormat);
            }

            if (!String.IsNullOrEmpty(DefaultValue))
            {
                DefinitionCheck.StringLenCheck("指标定义检查错误", "指标默认值", 1, 300, DefaultValue);
            }
            if (!String.IsNullOrEmpty(Verification))
            {
                DefinitionCheck.StringLenCheck("指标定义检查错误", "指标校验表达式", 1, 4000, this.Verification);
            }
            if (!String.IsNullOrEmpty(Calculation))
            {
                DefinitionCheck.StringLenCheck("指标定义检查错误", "指标运算表达式", 1, 4000, this.Calculation);
            }


            // Once validation passes, settings that do not fit the data type are reset rather than
            // rejected.
            switch (Type)
            {
                // Large-object types get no size and are always nullable. They also lose
                // formatting, default value, key field, value type and gather type.
                case FieldType.ft_Text:
                case FieldType.ft_Picture:
                case FieldType.ft_Binary:
                    {
                        Size = 0;
                        Nullable = true;
                        FixedSize = false;
                        GlobalUnique = false;
                        IsMoneyMeasure = false;
                        FractionDigits = 0;
                        ValueType = FieldValueType.fv_Default;
                        GatherType = FieldGatherType.fg_None;

                        ShowFormat = null;
                        DefaultValue = null;
                        ReferField = 0;
                    }
                    break;
                // Date types keep Nullable, ValueType, GatherType, ShowFormat and DefaultValue.
                // They lose size, fixed size, uniqueness, the money flag, fraction digits and
                // ReferField.
                case FieldType.ft_Date:
                case FieldType.ft_DateTime:
                    {
                        Size = 0;
                        FixedSize = false;
                        GlobalUnique = false;
                        IsMoneyMeasure = false;
                        FractionDigits = 0;
                        ReferField = 0;
                    }
                    break;
                // Numeric types keep Size and FractionDigits, but the digits must be below Size.
                // Size 10 with 2 digits passes, Size 10 with 10 digits throws, and Size 0 or 0
                // digits skips the test.
                case FieldType.ft_Float:
                case FieldType.ft_Decimal:
                    {
                        FixedSize = false;
                        GlobalUnique = false;

                        int fractionDigits = Convert.ToInt32(FractionDigits);
                        if (Size > 0 && fractionDigits > 0 && fractionDigits >= Size)
                        {
                            throw new DefinitionCheckException(String.Format("{0}:{1}", "指标定义检查错误", "指标小数位长度必须小于指标长度"));
                        }
                    }
                    break;
                case FieldType.ft_Integer:
                    {
                        FixedSize = false;
                        FractionDigits = 0;
                    }
                    break;
                // Strings keep Size, FixedSize and uniqueness; only the money flag and fraction
                // digits are cleared.
                case FieldType.ft_String:
                    {
                        IsMoneyMeasure = false;
                        FractionDigits = 0;
                    }
                    break;
                // Handled like strings, and any default value is also dropped.
                case FieldType.ft_Guid:
                    {
                        IsMoneyMeasure = false;
                        FractionDigits = 0;
                        DefaultValue = null;
                    }
                    break;
                // Logic fields are fixed at Size 1 and nullable, with no value type or gather
                // type. Unlike large objects, they keep ShowFormat, DefaultValue and ReferField.
                case FieldType.ft_Logic:
                    {
                        Size = 1;
                        Nullable = true;
                        FixedSize = false;
                        GlobalUnique = false;
                        IsMoneyMeasure = false;

                        FractionDigits = 0;
                        ValueType = FieldValueType.fv_Default;
                        GatherType = FieldGatherType.fg_None;
                    }
                    break;
                // ft_Error throws DefinitionCheckException, and so does any value the switch does
                // not list. ft_TimeStamp is accepted and left unchanged.
                case FieldType.ft_Error:
                    throw new DefinitionCheckException(String.Format("{0}:{1}", "指标定义检查错误", "不支持的数据类型"));
                case FieldType.ft_TimeStamp:
                    {
                        break;
                    }
                default:
                    throw new DefinitionCheckException(String.Format("{0}:{1}", "指标定义检查错误", "不支持的数据类型"));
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
            // Any FieldDefine, including a subclass such as FieldDefineEX, compares by the listed
            // properties only. UpdateTime and subclass properties such as OwnerFormCode are not
            // compared, so definitions that differ only there are equal. Strings compare by value
            // with ==, so null and "" differ.
            if (obj == null)
                return false;
            if (obj is FieldDefine)
            {
                FieldDefine targetobj = (FieldDefine)obj;
                if (
                    this.ID == targetobj.ID &&
                    this.Title == targetobj.Title &&
                    this.Order == targetobj.Order &&
                    this.Code == targetobj.Code &&
                    this.Description == targetobj.Description &&
                    this.Type == targetobj.Type &&
                    this.Size == targetobj.Size &&
                    this.Nullable == targetobj.Nullable &&
                    this.FixedSize == targetobj.FixedSize &&
                    this.GlobalUnique == targetobj.GlobalUnique &&
                    this.Temporary == targetobj.Temporary &&
                    this.IsMoneyMeasure == targetobj.IsMoneyMeasure &&
                    this.NeedSynchronize == targetobj.NeedSynchronize &&
                    this.FractionDigits == targetobj.FractionDigits &&
                    this.ValueType == targetobj.ValueType &&
                    this.GatherType == targetobj.GatherType &&
                    this.AllowUndDeineCode == targetobj.AllowUndDeineCode &&
                    this.AllowMultSelect == targetobj.AllowMultSelect &&
                    this.AllowNotLeafNodeRefer == targetobj.AllowNotLeafNodeRefer &&
                    this.ShowFormat == targetobj.ShowFormat &&
                    this.DefaultValue == targetobj.DefaultValue &&
                    this.Verification == targetobj.Verification &&
                    this.Calculation == targetobj.Calculation &&
                    this.OwnerTableID == targetobj.OwnerTableID &&
                    this.ReferField == targetobj.ReferField &&
                    this.TableName == targetobj.TableName &&
                    this.FieldName == targetobj.FieldName &&
                    this.ServerCode == targetobj.ServerCode)
                    return true;
            }
            return false;
        }

        #endregion
        #endregion

        #region 复制对象

        public void CopyFrom(FieldDefine targetObj)
        {
            // Copies every property that Equals compares, plus UpdateTime. A null targetObj throws
            // NullReferenceException here. Code goes through its setter again and stays
            // upper-case.
            this.ID = targetObj.ID;
            this.Title = targetObj.Title;
            this.Order = targetObj.Order;
            this.Code = targetObj.Code;
            this.Description = targetObj.Description;
            this.Type = targetObj.Type;
            this.Size = targetObj.Size;
            this.Nullable = targetObj.Nullable;
            this.FixedSize = targetObj.FixedSize;
            this.GlobalUnique = targetObj.GlobalUnique;
            this.Temporary = targetObj.Temporary;
            this.IsMoneyMeasure = targetObj.IsMoneyMeasure;
            this.NeedSynchronize = targetObj.NeedSynchronize;
            this.FractionDigits = targetObj.FractionDigits;
            this.ValueType = targetObj.ValueType;
            this.GatherType = targetObj.GatherType;
            this.AllowUndDeineCode = targetObj.AllowUndDeineCode;
            this.AllowMultSelect = targetObj.AllowMultSelect;
            this.AllowNotLeafNodeRefer = targetObj.AllowNotLeafNodeRefer;
            this.ShowFormat = targetObj.ShowFormat;
            this.DefaultValue = targetObj.DefaultValue;
            this.Verification = targetObj.Verification;
            this.Calculation = targetObj.Calculation;
            this.OwnerTableID = targetObj.OwnerTableID;
            this.ReferField = targetObj.ReferField;
            this.TableName = targetObj.TableName;
            this.FieldName = targetObj.FieldName;
            this.ServerCode = targetObj.ServerCode;
            this.UpdateTime = targetObj.UpdateTime;
        }
        #endregion
    }
}
