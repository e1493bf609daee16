/*
 * Serializable group of query templates with title, description, parent ID, function type, share
 * type and a dictionary of report properties. A new group gets an ID from QueryResConst.NewId,
 * while the copy constructor takes the source's ID and fields through CopyFrom. GenTreeId supplies
 * the group's tree key, and CheckAndComplete validates the title and description.
 */
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Query
{
    [Serializable]
    public class QueryModalGroup : GroupDefine
    {
        public QueryModalGroup()
        {
            ID = QueryResConst.NewId();
        }

        public QueryModalGroup(QueryModalGroup group)
        {
            CopyFrom(group);
        }

        public void CopyFrom(QueryModalGroup group)
        {
            _ID = group._ID;
            Title = group.Title;
            Order = group.Order;
            Description = group.Description;
            ParentID = group.ParentID;
            FunType = group.FunType;
            ShareType = group.ShareType;
            // Reading group.ReportProperty creates an empty dictionary on the source if it had
            // none, so the constructor never receives null; the copy is a new dictionary whose
            // values are shared with the source.
            ReportProperty = new Dictionary<string, object>(group.ReportProperty);
        }

        public QueryModalShareType ShareType { get; set; }

        /// <summary>
        /// The key of the group's node in a template tree: a two-character prefix before the ID,
        /// which the tree reads back when the node is expanded.
        /// </summary>
        public string GenTreeId()
        {
            // Example: ID 7 gives "g#7".
            return "g#" + ID; // value chosen here: prefix of group nodes, beside the root key "0#"
        }

        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("查询模板分组检查错误", "查询分组标题", Title);
            DefinitionCheck.StringLenCheck("查询模板分组检查错误", "查询分组标题", 1, 255, Title);
            DefinitionCheck.StringLenCheck("查询模板分组检查错误", "表单分组描述信息", 1, 255, Description);
        }

        private string _Description;
        private int _ParentID;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        private int _FunType;
        public int FunType
        {
            get { return _FunType; }
            set { _FunType = value; }
        }
        Dictionary<string, object> _reportProperty;
        public Dictionary<string, object> ReportProperty
        {
            // The dictionary is created on first read and recreated after a null assignment, so
            // the getter never returns null.
            get
            {
                if (_reportProperty == null)
                {
                    _reportProperty = new Dictionary<string, object>();
                }
                return _reportProperty;
            }
            set { _reportProperty = value; }
        }
    }
}
