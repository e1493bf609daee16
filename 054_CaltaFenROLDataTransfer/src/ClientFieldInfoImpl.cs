/*
 * Describes one field on the client side, and parses and builds its full name, written as the
 * table code followed by the field code in square brackets, e.g. GT1[B01]. The constructor builds
 * the full name, and JudgeIsEqual then normalises the optional relation name and sets HasRelation.
 * Setting ParentRelationFormCode later can rewrite that relation to point at another table. The
 * static helpers GetFieldCode, GetParentCode and GetFieldFullName split and build the bracket
 * form. ServerFieldInfo derives from this class.
 */
using System;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.Impl;


namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 描述：客户端指标描述信息
    /// </summary>
    public class ClientFieldInfoImpl:IFieldInfo
    {
        private const string ZhongKuoHaoLeft = "[";
        private const string ZhongKuoHaoRight = "]";

        /// <summary>
        /// 对应的电子表格中列的名称
        /// </summary>
        protected string _FieldCode;
        

        /// <summary>
        /// 父关系表编码
        /// </summary>
        private string _parentRelationFormCode;

        protected string _parentCode;

        /// <summary>
        /// 全名称包含表编码
        /// </summary>
        protected string _fieldFullName;
        /// <summary>
        /// 此字段是否有关系
        /// </summary>
        protected bool _hasRelation;
        /// <summary>
        /// 关系指标的全名称
        /// </summary>
        protected string _ralationFieldFullName;

        protected string _filterReason;

        

        /// <summary>
        /// 获取对应的电子表格中列的名称
        /// </summary>
        public string FieldCode
        {
            get { return _FieldCode; }
        }

        public string ParentCode
        {
            get { return _parentCode; }
        }

        public string ParentRelationFormCode
        {
            get { return _parentRelationFormCode; }
            set
            {
                _parentRelationFormCode = value;
                // An empty value is stored but leaves the relation and HasRelation as they were.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                // An existing relation is moved to the new table only when it points into this
                // field's own table: field GT1[B01] with relation GT1[B05] and new value GT9 gets
                // GT9[B05], while a relation GT2[B05] stays as it is. GetParentCode throws if the
                // stored relation has no bracket, which can only come from the
                // RelationFieldFullName setter.
                if (!string.IsNullOrEmpty(_ralationFieldFullName))
                {
                    //存在指标关系，则只更新本身的ParentCode
                    string oldParentCode = GetParentCode(_ralationFieldFullName);
                    string oldFieldCode = GetFieldCode(_ralationFieldFullName);
                    if (oldParentCode == ParentCode)
                    {
                        _ralationFieldFullName = GetFieldFullName(oldFieldCode, _parentRelationFormCode);
                        _hasRelation = true;
                    }
                }
                else
                {
                    // Without a relation, the field is related to the same code in the new table,
                    // e.g. B01 with value GT9 gives GT9[B01].
                    _ralationFieldFullName = GetFieldFullName(_FieldCode, _parentRelationFormCode);
                    _hasRelation = true;
                }
            }
        }

        /// <summary>
        /// 获取指标的全名称
        /// </summary>
        public string FieldFullName
        {
            get { return _fieldFullName; }
        }

        /// <summary>
        /// 是否拥有关系指标
        /// </summary>
        public bool HasRelation
        {
            get { return _hasRelation; }
            set { _hasRelation = value; }
        }

        /// <summary>
        /// 获取关系指标的名称
        /// </summary>
        public string RelationFieldFullName
        {
            get { return _ralationFieldFullName; }
            set { _ralationFieldFullName = value; }
        }
        
        public string FilterReason
        {
            get { return _filterReason; }
            set { _filterReason = value; }
        }


        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="fieldCode">指标的编码</param>
        /// <param name="parentFormCode">父表的编码</param>
        /// <param name="ralationFieldFullName">关系指标的名称 全称</param>
        public ClientFieldInfoImpl(string fieldCode, string parentFormCode, string ralationFieldFullName)
        {
            _FieldCode = fieldCode;
            _parentCode = parentFormCode;
            _fieldFullName = GetFieldFullName(fieldCode, parentFormCode);
            _ralationFieldFullName = ralationFieldFullName;
            
            JudgeIsEqual();
        }
        /// <summary>
        /// 判断此FieldFullName 是否等于关系指标的fieldFullName 
        /// </summary>
        /// <returns></returns>
        private void JudgeIsEqual()
        {
            if (string.IsNullOrEmpty(_ralationFieldFullName))
            {
                _hasRelation = false;                
                return;
            }
            // The relation is compared with the bare field code, not the full name: passing B01
            // for field B01 clears the relation, while passing GT1[B01] keeps it.
            if (string.Equals(_FieldCode, _ralationFieldFullName))
            {
                _ralationFieldFullName = null;
                _hasRelation = false;
                return;
            }
            _hasRelation = true;
            // A relation given without a bracket is taken to be in this field's own table:
            // relation B05 on a field of GT1 becomes GT1[B05].
            if (_ralationFieldFullName.IndexOf(ZhongKuoHaoLeft) == -1)
            {
                //若相等直接返回,若不相等说明有关系指标，并将表名加入前缀如（GT1_B01）          
                _ralationFieldFullName = string.Format("{0}{1}{2}{3}", _parentCode, ZhongKuoHaoLeft, _ralationFieldFullName, ZhongKuoHaoRight);
            }
        }
        /// <summary>
        /// 获取指标编码
        /// </summary>
        /// <param name="fieldFullName"></param>
        /// <returns></returns>
        public static  string GetFieldCode(string fieldFullName)
        {
            int index = fieldFullName.IndexOf(ZhongKuoHaoLeft);
            if (index < 0)
            {
                throw new DataTransfer.PublicClass.DataUpDownLoadException(string.Format("{0} {1}",fieldFullName,"指标全名称解析错误"));
            }
            // Takes the text after the first '[' and drops the last character, assumed to be ']'.
            // For GT1[B01] the index is 3 and the length 8, giving Substring(4, 3) = B01.
            string fieldCode = fieldFullName.Substring(index + 1, fieldFullName.Length - index - 2);
            return fieldCode;
        }

        /// <summary>
        /// 获取父节点编码
        /// </summary>
        /// <param name="fieldFullName"></param>
        /// <returns></returns>
        public static string GetParentCode(string fieldFullName)
        {
            int index = fieldFullName.IndexOf(ZhongKuoHaoLeft);
            if (index < 0)
            {
                throw new DataTransfer.PublicClass.DataUpDownLoadException(string.Format("{0} {1}", fieldFullName, "指标全名称解析错误"));
            }
            // Returns everything before the first '[', e.g. GT1 for GT1[B01]. As in GetFieldCode,
            // a name without '[' throws DataUpDownLoadException.
            return fieldFullName.Substring(0, index);
        }


        /// <summary>
        /// 按照指标编码获取表
        /// </summary>
        /// <param name="fieldStr"></param>
        /// <returns></returns>
        public string GetFormFromFieldCode(string fieldStr)
        {
            int index = fieldStr.IndexOf(ZhongKuoHaoLeft);
            // Unlike GetParentCode, a string without '[' returns null here instead of throwing.
            if (index == -1)
            {
                return null;
            }
            string strFieldName = fieldStr.Substring(0, index);
            string strFieldCode = fieldStr.Substring(index + 1, fieldStr.Length - index - 2);
            return strFieldName;
        }

        public static string GetFieldFullName(string fieldCode, string parentFormCode)
        {
            return string.Format("{0}{1}{2}{3}", parentFormCode, ZhongKuoHaoLeft, fieldCode, ZhongKuoHaoRight);
        }


        public override string ToString()
        {
            return _FieldCode;
        }

        public static bool FieldEquals(IFieldInfo a, IFieldInfo b)
        {
            // string.Equals is an ordinal, case-sensitive comparison of the full names, so
            // GT1[B01] and gt1[B01] differ.
            return string.Equals(a.FieldFullName, b.FieldFullName);
        }

        /// <summary>
        /// 在组合指标中，需要生成相对的服务端比如 a[tableService]b,这时根据表获取 tableService表的b指标
        /// </summary>
        /// <returns></returns>
        public string  GetServerCode()
        {
             // Returns the code inside the relation's brackets, e.g. B05 for relation GT2[B05].
             // Without a relation it returns the field's own code.
             if (string.IsNullOrEmpty(_ralationFieldFullName))
             {
                 return _FieldCode;
             }
             return GetFieldCode(_ralationFieldFullName);
        }

        /// <summary>
        /// Adds a task prefix to table codes that have none: ("GT4[B01]", "GT") gives GT_GT4[B01].
        /// The name comes back unchanged if it has no '[', if its table is DW, if its table code
        /// already contains '_', or if the prefix is empty.
        /// </summary>
        public static string CheckFieldName(string fieldName, string taskFix)
        {
            if (fieldName.IndexOf("[") == -1)
                return fieldName;
            string tableName = GetParentCode(fieldName);
            if (tableName == "DW")
            {
                return fieldName;
            }
            if (tableName.IndexOf("_") == -1 && !string.IsNullOrEmpty(taskFix))
            {
                return string.Format("{0}_{1}",taskFix, fieldName);
            }
            return fieldName;
        }
    }
}
