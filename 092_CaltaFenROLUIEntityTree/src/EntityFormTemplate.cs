/*
 * Describes the layout of Excel import and export text for an entity table: fields are split by
 * '|', there is no master field, and the field count is taken from the table's own field count.
 * GetValue turns empty cells into null.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// Excel客户端导入导出模版中上级指针。
    /// </summary>
    public class EntityFormTemplate : IFormTemplate
    {
        private IEntityTable __EntityTable //表数据，本身已经包括上级指针和主输入信息（__EntityTable.MasterInputFields）
        {
            get;
            set;
        }

        /// <summary>
        /// 实体表参数模版构造函数
        /// </summary>
        /// <param name="entityTable">区域定义，实体视图定义，查询版本日期</param>
        public EntityFormTemplate( IEntityTable entityTable )
        {
            this.__EntityTable = entityTable;

            this.FieldSperator = '|';
            // -1 marks that no column is used as the master field.
            this.MasterFieldIndex = -1;
            this.FieldsCount = this.__EntityTable.FieldsInfo.FieldCount; //因为合并了上级指针行，所以这里的固定字段数是表的字段数（Excel导入数据时客户端传递过来的是两行数据，第一行为实体父级吉针的关联实体键，第二行才是表的实际数据）
        }

        //实现接口

        #region IFormTemplate Members

        public char FieldSperator
        {
            get;
            set;
        }

        public int MasterFieldIndex
        {
            get;
            set;
        }

        public object GetValue( int rowIndex, int colIndex, string aValue )
        {
            // rowIndex and colIndex are ignored; "" becomes null, and any other text, including a
            // single space, is returned unchanged.
            if ( aValue == "" )
                return null;
            return aValue;
        }

        public int FieldsCount
        {
            get;
            set;
        }

        #endregion
    }
}
