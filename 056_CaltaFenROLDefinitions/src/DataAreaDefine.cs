/*
 * Holds the settings of a data area and of a data area group, two serializable definitions built
 * on shared base classes. A data area's code is stored in upper case, and that code decides both
 * its resource key and whether it counts as a system area. Its active flag changes only through an
 * internal setter or a copy. Groups are keyed by their numeric ID instead.
 */
using System;

namespace CaltaFen.ROL.Definitions

{
    /// <summary>
    /// 数据区域定义
    /// </summary>
    [Serializable]
    public class DataAreaDefine : BaseDefine
    {
        /// <summary>
        /// Starts as "0", so a new area has a non-empty code and uses it as its resource key until
        /// another value is set.
        /// </summary>
        private string _Code = "0";

        /// <summary>
        /// 数据区域代码
        /// </summary>
        public string Code
        {
            get { return _Code; }
            set
            {
                // Null and empty are stored unchanged rather than upper-cased, so a null code
                // stays null and later reads must allow for it.
                if (String.IsNullOrEmpty(value))
                {
                    _Code = value;
                    return;
                }
                // Setting "z01" stores "Z01", which IsSys then treats as a system area.
                _Code = value.ToUpper();
            }
        }

        
        /// <summary>
        /// 备注
        /// </summary>
        private string _Description;


        /// <summary>
        /// Resource key that ResKey returns whenever Code is null or empty.
        /// </summary>
        private String _DefaultAreaResCode = "DefaultAreaResCode";
        
        /// <summary>
        /// 备注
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
    /// 存储的表空间
    /// </summary>
    public string TableSpace
    {
        get;
        set;
    }
    
            /// <summary>
        /// 是否被激活,是否当前区域
        /// </summary>
        private bool _Active;
        /// <summary>
        /// Read-only from outside; InteralSetActive and CopyFrom are the only code here that
        /// changes the backing field.
        /// </summary>
        public bool Active
        {
            get { return _Active; }
        }

        public void InteralSetActive(bool value)
        {
            _Active = value;
        }

        private bool _IsTemporary;
        /// <summary>
        /// 临时数据区域
        /// </summary>
        public bool IsTemporary
        {
            get
            {
                return _IsTemporary;
            }
            set{
                this._IsTemporary = value;
            }
        }

        /// <summary>
        /// 是否为系统数据区域
        /// </summary>
        public bool IsSys
        {
            get
            {
                // Checks the stored, already upper-cased code, so a code entered with a leading z
                // or Z counts; null or empty never does.
                return !String.IsNullOrEmpty(_Code) && _Code.StartsWith("Z");
            }

        }
        private bool _KeepSynchronized;
        /// <summary>
        /// 保持数据区同步(暂时没用)
        /// </summary>
        public bool KeepSynchronized
        {
            get
            {
                return _KeepSynchronized;
            }
            set
            {
                _KeepSynchronized = value;
            }
        }



        /// <summary>
        /// 数据区域类型
        /// </summary>
        public DataAreaType AreaType
        {
            get;
            set;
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
        /// Returns the code itself as the key, for example "A1", and falls back to the default key
        /// only when the code is null or empty.
        /// </summary>
        public override object ResKey
        {
            get {
                if (String.IsNullOrEmpty(Code))
                {
                    return _DefaultAreaResCode;
                }
                return Code;
            }
        }
        
        /// <summary>
        /// 拷贝对象
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyFrom(DataAreaDefine targetObj)
        { 
			ID = targetObj.ID;
			Code = targetObj.Code;
			Title = targetObj.Title;
            this.Description = targetObj.Description;
            // Only a true source flag is carried over; copying from an inactive area leaves this
            // object's own Active value as it was.
            if (targetObj.Active)
            {
                this._Active = true;
            }
			this.IsTemporary = targetObj.IsTemporary;
			this.KeepSynchronized = targetObj.KeepSynchronized;
			AreaType = targetObj.AreaType;
			this.TableSpace = targetObj.TableSpace;
			this.ServerCode = targetObj.ServerCode;
			this.UpdateTime = targetObj.UpdateTime;
        }
    }



    /// <summary>
    /// 数据区域分组
    /// </summary>
    public class DataAreaGroup : GroupDefine
    {
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get;
            set;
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

        public override object ResKey
        {
            get {
                // The group key is the ID as text, for example "7" for ID 7.
                return ID.ToString();
            }
        }
    }
}
