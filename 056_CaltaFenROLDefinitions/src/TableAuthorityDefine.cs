/*
 * Defines how an entity table is authorised: an authorisation mode plus the field IDs that
 * authority is derived from. Those IDs are held as an int array but exchanged as a ';'-separated
 * string. A helper class returns the table-authority controller from a new definitions manager
 * factory instance.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体表授权定义
    /// </summary>
    [Serializable]
    public class TableAuthorityDefine
    {
        private int _TableID=0;
        private TableAuthMode _AuthMode;
        /// <summary>
        /// Has no initializer, so it stays null until AuthDeriveFieldsStr is set;
        /// AuthDeriveFieldCount and AuthDeriveFieldsStr read it directly.
        /// </summary>
        private int[] _AuthDeriveFieldsID;

        /// <summary>
        /// 实体表ID
        /// </summary>
        /// <remarks>
        /// 注意:
        ///     与DataFieldDefine.TableID关联，不能与数据表实际TableID号混淆。
        /// </remarks>
        public int TableID
        {
            get 
            { 
                return _TableID; 
            }
            set 
            { 
                _TableID=value; 
            }
        }
        /// <summary>
        /// 授权模式
        /// </summary>
        public TableAuthMode AuthMode
        {
            get 
            { 
                return _AuthMode; 
            }
            set 
            { 
                _AuthMode=value; 
            }
        }

        /// <summary>AuthDeriveFieldCount
        /// 派生授权字段数量
        /// </summary>
        public int AuthDeriveFieldCount
        {
            get 
            { 
                return _AuthDeriveFieldsID.Length; 
            }
        }

        /// <summary>AuthDeriveFieldsID
        /// 
        /// </summary>
        public int[] AuthDeriveFieldsID
        {
            get 
            { 
                return _AuthDeriveFieldsID; 
            }
        }
        /// <summary>
        /// 继承自继承指标派生授权字段列表（字符串）
        /// </summary>
        public string AuthDeriveFieldsStr
        {
            get
            {
                // Joins with ';', so {3, 8} gives "3;8"; the setter replaces the whole array with
                // the parsed result.
                return ArrayUtil.JoinIntArr(this._AuthDeriveFieldsID, ';'.ToString() );
            }
            set
            {
                _AuthDeriveFieldsID = ArrayUtil.SplitIntArr(value, ';');
            }
        }

        /// <summary>
        /// 此定义的更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get;
            set;
        }

        /// <summary>
        /// 服务器代码
        /// </summary>
        public string ServerCode
        {
            get;
            set;
        }

        /// <summary>
        /// 拷贝对象
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyFrom(TableAuthorityDefine targetObj)
        {
            this.TableID = targetObj.TableID;
            this.AuthMode = targetObj.AuthMode;
            // Goes through the joined string form rather than assigning the source's array
            // reference.
            this.AuthDeriveFieldsStr = targetObj.AuthDeriveFieldsStr;
            this.ServerCode = targetObj.ServerCode;
            this.UpdateTime = targetObj.UpdateTime;
        }
    }
    public class TableAuthDefineHelper
    {
        /// <summary>GetTableAuthController
        /// 
        /// </summary>
        public static ITableAuthDefineController GetTableAuthController(ParamObject paramObject)
        {
            // A null parameter object is handled the same way as design mode.
            if (paramObject == null || paramObject.IsDesign)
            {
                return DataDefinitionsManagerFactory.NewInstance().GetTableAuthDesignTimeController();
            }
            else
            {
                return DataDefinitionsManagerFactory.NewInstance().GetTableAuthDesignTimeController();
            }
        }
    }
}
