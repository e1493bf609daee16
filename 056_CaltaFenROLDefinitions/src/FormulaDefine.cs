/*
 * Defines a formula record with a scheme, form, code and expression, ';'-separated data and adjust
 * item lists, and four one-byte flags packed in _FuncFlags. CheckAndComplete validates lengths and
 * the ID through DefinitionCheck after the base check. The Add/Del methods edit the item lists as
 * plain strings, and CopyFrom copies every property from another instance. Two implicit
 * conversions from DataReaderProxy build one formula or a FormulaDefineList from a fixed 18-column
 * row layout read by position.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 公式
    /// </summary>
    [Serializable]
    public class FormulaDefine:BaseDefine
    {
        /// <summary>
        /// 所属公式方案
        /// </summary>
        private int _SchemeID;

        /// <summary>
        /// 所属表单
        /// </summary>
        private int _FormID;
    
        /// <summary>
        /// 编号
        /// </summary>
        private string _Code;

        /// <summary>
        /// 表达式
        /// </summary>
        private string _Expression;

        /// <summary>
        /// 规则说明
        /// </summary>
        private string _Description;

        /// <summary>
        /// 相关数据项
        /// 用分号分割
        /// </summary>
        private string _DataItems;

        /// <summary>
        /// 调整项
        /// （支持复合调整）
        /// 用分号分割，取交集
        /// </summary>
        private string _AdjustItems;

        /// <summary>
        /// 功能标志位
        /// </summary>
        private byte[] _FuncFlags = new byte[4];

        /// <summary>
        /// 所属公式方案
        /// </summary>
        public int SchemeID
        {
            get
            {
                return _SchemeID;
            }
            set
            {
                _SchemeID = value;
            }
        }
        /// <summary>
        /// 所属表单
        /// </summary>
        public int FormID
        {
            get
            {
                return _FormID;
            }
            set
            {
                _FormID = value;
            }
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                // Non-empty codes are stored upper-cased, so "ab1" reads back as "AB1"; null and
                // empty values are kept exactly as given.
                if ( string.IsNullOrEmpty(value ) )
                    _Code = value;
                else
                    _Code = value.ToUpper();
            }
        }

        /// <summary>
        /// 表达式
        /// </summary>
        public string Expression
        {
            get
            {
                return _Expression;
            }
            set
            {
                _Expression = value;
            }
        }
        /// <summary>
        /// 规则说明
        /// </summary>
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        /// <summary>
        /// 相关数据项
        /// 用于分隔的字符为';'
        /// </summary>
        public string DataItems
        {
            get
            {
                return _DataItems;
            }
            set
            {
                _DataItems = value;
            }
        }
        /// <summary>
        /// 调整项
        /// （支持复合调整）
        /// 用分号分割，取交集
        /// </summary>
        public string AdjustItems
        {
            get
            {
                return _AdjustItems;
            }
            set
            {
                _AdjustItems = value;
            }
        }

        /// <summary>
        /// 是否自动执行
        /// 存储值为：0-否、1-是
        /// </summary>
        public bool AutoExecute
        {
            get
            {
                // _FuncFlags holds one byte per flag: 0 AutoExecute, 1 UseCalculate, 2 CheckType,
                // 3 UseBalance. Any nonzero byte reads as true.
                return _FuncFlags[0] > 0;
            }
            set
            {
                // Stores only 0 or 1, so copying a flag whose byte held another nonzero value
                // normalises it to 1.
                _FuncFlags[0] = (byte)( value ? 1 : 0 ) ;
            }
        }
        /// <summary>
        /// 使用进度核算
        /// 存储值为：0-否、1-是
        /// </summary>
        public bool UseCalculate
        {
            get
            {
                return _FuncFlags[1] > 0;
            }
            set
            {
                _FuncFlags[1] = (byte)(value ? 1 : 0);
            }
        }
        /// <summary>
        /// 使用审核规则
        /// </summary>
        public bool UseCheck
        {
            get
            {
                // UseCheck has no setter and shares byte 2 with CheckType, so it is true whenever
                // CheckType is set to a nonzero value.
                return _FuncFlags[2] > 0;
            }
        }
        /// <summary>
        /// 审核规则类型
        /// </summary>
        public FormulaCheckKind CheckType
        {
            get
            {
                return (FormulaCheckKind)_FuncFlags[2];
            }
            set
            {
                // The enum value is narrowed to a byte, so only values 0 to 255 survive the round
                // trip through the flag array.
                _FuncFlags[2] = (byte)value;
            }
        }
        /// <summary>
        /// 使用平衡关系
        /// 存储值为：0-否、1-是
        /// </summary>
        public bool UseBalance
        {
            get
            {
                return _FuncFlags[3] > 0;
            }
            set
            {
                _FuncFlags[3] = (byte)(value ? 1 : 0);
            }
        }

        /// <summary>
        /// 公式更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 服务端编号
        /// </summary>
        public string ServerCode { get; set; }
        /// <summary>
        /// 公式级别编码
        /// </summary>
        public string FormulaLevelCode { get; set; }

        /// <summary>
        /// 公式提交后检查实施策略
        /// </summary>
        public SubmitCheckStrategy SubmitCheckStrategy { get; set; }

	

        /// <summary>
        /// 检查数据项并且修正其
        /// </summary>
        public override void CheckAndComplete()
        {
            //基类检查   
            base.CheckAndComplete();

            // Code gets both a 1-to-20 length check and an emptiness check. Expression is limited
            // to 4000 characters, Description to 1000 and Title to 300.
            DefinitionCheck.StringLenCheck(DefinitionResConst.ER_FormulaCheck,
               DefinitionResConst.formulaCode, 1, 20, Code);

            DefinitionCheck.StringEmptyCheck(DefinitionResConst.ER_FormulaCheck,
                DefinitionResConst.formulaCode, Code);

            DefinitionCheck.StringEmptyCheck(DefinitionResConst.ER_FormulaCheck,
                DefinitionResConst.formulaExpression, Expression);

            DefinitionCheck.StringLenCheck(DefinitionResConst.ER_FormulaCheck,
                DefinitionResConst.formulaExpression, 0, 4000, Expression);

            DefinitionCheck.StringLenCheck(DefinitionResConst.ER_FormulaCheck,
                DefinitionResConst.formulaDescription, 0, 1000, Description);

            DefinitionCheck.StringLenCheck(DefinitionResConst.ER_FormulaCheck,
                DefinitionResConst.formulaTitle, 0, 300, Title);

            // The ID is checked with 0 as the lower argument and null as the upper one.
            DefinitionCheck.IntValueCheck(DefinitionResConst.ER_FormulaCheck,
                DefinitionResConst.formulaID, 0, null, this._ID);

     
        }

        /// <summary>
        /// 获取数据项数组
        /// </summary>
        /// <returns></returns>
        public string[] GetDataItemArr()
        {
            // Splits on ';' with no trimming: "a;b" gives ["a","b"] and a trailing ';' adds an
            // empty last entry. A null DataItems throws NullReferenceException here.
            return DataItems.Split( ';' );

        }

        /// <summary>
        /// 添加数据项到数据项集合
        /// </summary>
        /// <param name="item"></param>
        public void AddDataItemIntoSet( string item )
        {
            // A null or empty item throws DataItemsException, whereas the Del methods simply
            // return for the same input.
            if (string.IsNullOrEmpty(item))
                throw new DataItemsException(DefinitionResConst.ER_FormulaCheck + ":" +
                    ResourceRefConst.formulaInsertDataItemNotNull );

            // Trailing ';' are trimmed first so the new item is joined by exactly one separator.
            // Starting from null or empty DataItems this yields ";x", and an item already present
            // is appended again.
            DataItems = ( DataItems ?? "" ).TrimEnd( ';' );
            DataItems += ";" + item;
        }

        /// <summary>
        /// 删除数据项从数据项集合
        /// </summary>
        /// <param name="item"></param>
        public void DelDataItemFromSet( string item )
        {
            if ( string.IsNullOrEmpty ( item) )
                return ;
            // There is nothing to remove from a null or empty list, so DataItems is left as it is.
            if ( string.IsNullOrEmpty( DataItems ) )
                return ;

            // Rebuilds the list without every piece equal to item, compared exactly and
            // case-sensitively, so "a;b;a" minus "a" becomes "b".
            string[] itemArr = DataItems.Split( ';' );

            string strResult = "";
            foreach( string tmpItem in itemArr )
            {
                if ( tmpItem != item )
                    strResult = strResult + tmpItem + ";";
            }

            // The final TrimEnd drops the separator after the last kept piece; removing the only
            // item leaves an empty string, not null.
            DataItems = strResult.TrimEnd( ';' );
        }

        /// <summary>
        /// 添加调整项
        /// </summary>
        /// <param name="item"></param>
        public void AddAdjustItems(string item)
        {
            if (string.IsNullOrEmpty(item))
                throw new DataItemsException(DefinitionResConst.ER_FormulaCheck + ":" +
                    ResourceRefConst.formulaInsertDataItemNotNull);

            // Applies the same joining rule as AddDataItemIntoSet to AdjustItems; an empty item
            // throws before anything changes.
            AdjustItems = (AdjustItems ?? "").TrimEnd(';');
            AdjustItems += ";" + item;
        }

        /// <summary>
        /// 删除调整项
        /// </summary>
        /// <param name="item"></param>
        public void DelAdjustItemFromSet(string item)
        {
            if (string.IsNullOrEmpty(item))
                return;
            if (string.IsNullOrEmpty(AdjustItems))
                return;

            // Works like DelDataItemFromSet: every exact match is dropped, so "x;y" minus "y"
            // becomes "x".
            string[] itemArr = AdjustItems.Split(';');

            string strResult = "";
            foreach (string tmpItem in itemArr)
            {
                if (tmpItem != item)
                    strResult = strResult + tmpItem + ";";
            }

            AdjustItems = strResult.TrimEnd(';');
        }

        /// <summary>
        /// 拷贝和重定义类数据
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyFrom( FormulaDefine targetObj )
        {
            // Copies the ID too, so afterwards both objects carry the same ID; a null targetObj
            // throws NullReferenceException at this line.
            ID = targetObj.ID;

            //标题	否
            Title = targetObj.Title;
            //顺序	否
            Order = targetObj.Order;
            //所属公式方案	否
            //- SchemeID
            SchemeID = targetObj.SchemeID;
            //所属表单	否
            //- FormID
            FormID = targetObj.FormID;

            //编号	否
            //- Code
            Code = targetObj.Code;
            //表达式	否
            Expression = targetObj.Expression;
            //规则说明	是
            Description = targetObj.Description;
            //相关数据项	是
            DataItems = targetObj.DataItems;
            //调整项（支持复合调整）	是
            AdjustItems = targetObj.AdjustItems;
            //是否自动执行	否
            //- AutoExecute
            AutoExecute = targetObj.AutoExecute;
            //使用进度核算	否
            //- UseCalculate
            UseCalculate = targetObj.UseCalculate;
            //审核规则类型	否
            //- CheckType
            CheckType = targetObj.CheckType;
            //使用平衡关系	否
            //- UseBalance
            UseBalance = targetObj.UseBalance;
            
            // UseCheck needs no copy of its own because it derives from CheckType above; these
            // last four are plain auto-properties.
            ServerCode = targetObj.ServerCode;//服务端编号	是
            UpdateTime = targetObj.UpdateTime;//公式更新时间	是
            FormulaLevelCode = targetObj.FormulaLevelCode;//公式级别编码	是
            SubmitCheckStrategy = targetObj.SubmitCheckStrategy;//公式提交后检查实施策略	是
        }

        /// <summary>
        /// 将数据集行读取并且转换为实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static implicit operator FormulaDefine(DataReaderProxy dr)
        {
            // Reads at most one row and returns null when the reader has no more rows. The reader
            // is left open, so closing it stays with the caller.
            FormulaDefine ret = null;

            if (dr.Read())
            {
                ret = new FormulaDefine();

                // Numeric columns are read as decimal and cast to int. A DBNull column becomes 0
                // through the proxy, and a value outside the int range throws OverflowException.
                ret.ID = (int)dr.GetDecimal(0);//主键
                ret.Order = dr.GetString(1);//顺序
                ret.Title = dr.GetString(2);//标题

                ret.SchemeID = (int)dr.GetDecimal(3);//所属公式方案
                ret.FormID = (int)dr.GetDecimal(4);//所属表单

                // A DBNull code comes back from the proxy as "", which the Code setter keeps
                // unchanged; any other text is upper-cased.
                ret.Code = dr.GetString(5);//编号
                ret.Expression = dr.GetString(6);//表达式
                ret.Description = dr.GetString(7);//规则说明

                ret.DataItems = dr.GetString(8);//相关数据项
                ret.AdjustItems = dr.GetString(9);//调整项
                ret.AutoExecute = dr.GetBoolean(10);//是否自动执行
                ret.UseCalculate = dr.GetBoolean(11);//使用进度核算
                // Columns 12 and 17 go through Convert.ToInt32, which rounds a fractional decimal
                // to the nearest integer before the enum cast.
                ret.CheckType = (FormulaCheckKind)Convert.ToInt32(dr.GetDecimal(12));//审核规则类型
                ret.UseBalance = dr.GetBoolean(13);//使用平衡关系

                ret.ServerCode = dr.GetString(14);//服务端编号
                ret.UpdateTime = dr.GetDateTime(15);//公式更新时间
                ret.FormulaLevelCode = dr.GetString(16);//公式级别编码
                ret.SubmitCheckStrategy = (SubmitCheckStrategy)Convert.ToInt32(dr.GetDecimal(17));//公式提交后检查实施策略
            }

            return ret;
        }

        /// <summary>
        /// 判断是否为系统保留公式
        /// 负数ID代表系统保留公式
        /// </summary>
        /// <param name="fmlId"></param>
        /// <returns>系统保留公式 为真</returns>
        public static bool IsSystemFormula( int fmlId ) 
        {
            // 负数是系统保留公式
            if ( fmlId < 0 )
                return true;
            // Only negative IDs count as system formulas; 0 and all positive IDs return false.
            return false;
        }
        
    }

    /// <summary>
    /// 公式实体集合，主要用于数据集的转换
    /// </summary>
    public class FormulaDefineList : List<FormulaDefine>
    {
        /// <summary>
        /// 将数据集转换为List
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static implicit operator FormulaDefineList(DataReaderProxy dr)
        {
            // Unlike the single-item conversion, this never returns null: a reader with no rows
            // gives an empty list.
            FormulaDefineList ret = new FormulaDefineList();

            // Consumes every remaining row. The column layout must stay in sync with
            // FormulaDefine's own conversion, which reads the same 18 positions.
            while (dr.Read())
            {
                FormulaDefine item = new FormulaDefine();

                item.ID = (int)dr.GetDecimal(0);//主键
                item.Order = dr.GetString(1);//顺序
                item.Title = dr.GetString(2);//标题

                item.SchemeID = (int)dr.GetDecimal(3);//所属公式方案
                item.FormID = (int)dr.GetDecimal(4);//所属表单

                item.Code = dr.GetString(5);//编号
                item.Expression = dr.GetString(6);//表达式
                item.Description = dr.GetString(7);//规则说明

                item.DataItems = dr.GetString(8);//相关数据项
                item.AdjustItems = dr.GetString(9);//调整项
                item.AutoExecute = dr.GetBoolean(10);//是否自动执行
                item.UseCalculate = dr.GetBoolean(11);//使用进度核算
                item.CheckType = (FormulaCheckKind)Convert.ToInt32(dr.GetDecimal(12));//审核规则类型
                item.UseBalance = dr.GetBoolean(13);//使用平衡关系
                item.ServerCode = dr.GetString(14);//服务端编号
                item.UpdateTime = dr.GetDateTime(15);//公式更新时间
                item.FormulaLevelCode = dr.GetString(16);//公式级别编码
                item.SubmitCheckStrategy = (SubmitCheckStrategy)Convert.ToInt32(dr.GetDecimal(17));//公式提交后检查实施策略

                ret.Add(item);
            }

            return ret;
        }

	
    }
}
