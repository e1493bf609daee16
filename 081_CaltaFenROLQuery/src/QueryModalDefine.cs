/*
 * Serializable query template record holding title, description, group ID, user ID, share type,
 * layout and print data, with validation and copying. The parameterless constructor draws a new ID
 * from QueryResConst.NewId, while the copy constructor takes the source's ID through CopyFrom, so
 * the copy carries the same ID as the template it was made from. GenTreeId gives the key for a
 * template node, next to QueryModalGroup.GenTreeId for group nodes.
 */
using System;

using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.Query
{
    [Serializable]
    public class QueryModalDefine : BaseDefine
    {
        public QueryModalDefine()
        {
            ID = QueryResConst.NewId();
        }
        public QueryModalDefine(QueryModalDefine modalDefine)
        {
            CopyFrom(modalDefine);
        }

        public QueryModalShareType ShareType { get; set; }

        /// <summary>
        /// The key of the template's node in a template tree: a two-character prefix before the ID.
        /// </summary>
        public string GenTreeId()
        {
            // Example: ID 42 gives "m#42".
            return "m#" + ID; // value chosen here: prefix of template nodes, beside "g#" of groups
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        private int _GroupId;
        public int GroupId
        {
            get { return _GroupId; }
            set { _GroupId = value; }
        }

        private int _UserId;
        public int UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }

        private string _PrintData;
        public string PrintData
        {
            get { return _PrintData; }
            set { _PrintData = value; }
        }

        private bool _IsCustTemplate = false;
        public bool IsCustTemplate
        {
            get { return _IsCustTemplate; }
            set { _IsCustTemplate = value; }
        }

        private QueryLayoutType _LayoutType;
        public QueryLayoutType LayoutType
        {
            get { return _LayoutType; }
            set { _LayoutType = value; }
        }

        private int _FunType;
        public int FunType
        {
            get { return _FunType; }
            set { _FunType = value; }
        }

        public bool CanEdit { get; set; }

        /// <summary>
        /// Base checks run first. Then Title must be non-empty and 1 to 255 characters long, and
        /// Description must be 1 to 255 characters long; each of these calls passes the same first
        /// message argument.
        /// </summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("查询模板检查错误", "查询模板标题", Title);
            DefinitionCheck.StringLenCheck("查询模板检查错误", "查询模板标题", 1, 255, Title);
            DefinitionCheck.StringLenCheck("查询模板检查错误", "表单分组描述信息", 1, 255, Description); 
        }

        /// <summary>
        /// Description is copied along with the other fields.
        /// </summary>
        public void CopyFrom(QueryModalDefine Modal)
        {
            _ID = Modal._ID;
            Title = Modal.Title;
            Description = Modal.Description;
            Order = Modal.Order;
            GroupId = Modal.GroupId;
            UserId = Modal.UserId;
            FunType = Modal.FunType;
            ShareType = Modal.ShareType;
            CanEdit = Modal.CanEdit;
            PrintData = Modal.PrintData;
            LayoutType = Modal.LayoutType;
            IsCustTemplate = Modal.IsCustTemplate;
        }
    }
}
