/*
 * Holds SQL statements for a login-template table, and picks that table's name from a ParamType
 * when constructed. The statements use @T where the table name belongs and colon-prefixed
 * parameters for values. The public methods return fixed values: 1 for insert, update and delete,
 * 0.0 for the version, and null for every query.
 */
using System.Data;
using System.Data.Common;

using CaltaFen.Framework;
using CaltaFen.Library.Cache;
using CaltaFen.JavaLib.text;

using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;


namespace CaltaFen.ROL.UI.Common
{
	public class LoginTemplateDao
	{
	    #region sql script
		private const string InsertStr = "insert into @T (LT_ID,LT_NAME,LT_TYPE,LT_DATA,LT_VERSION,LT_ISCURRENT) values(:LT_ID,:LT_NAME,:LT_TYPE,:LT_DATA,:LT_VERSION,:LT_ISCURRENT)";
		private const string UpdateByIdStr = "update @T set LT_NAME=:LT_NAME,LT_TYPE=:LT_TYPE,LT_DATA=:LT_DATA,LT_VERSION=:LT_VERSION,LT_ISCURRENT=:LT_ISCURRENT where LT_ID=:LT_ID";
		private const string DeleteByIdStr = "delete from @T where LT_ID=:LT_ID ";
		private const string QueryOneStr = "select LT_ID,LT_NAME,LT_TYPE,LT_DATA,LT_VERSION,LT_ISCURRENT from @T where LT_ID=:LT_ID";
		private const string QueryAllStr = "select LT_ID,LT_NAME,LT_TYPE,LT_DATA,LT_VERSION,LT_ISCURRENT from @T where LT_TYPE=:LT_TYPE";
        private const string QueryOneByTypeStr = "select LT_ID,LT_NAME,LT_TYPE,LT_DATA,LT_VERSION,LT_ISCURRENT from @T where LT_TYPE=:LT_TYPE";
		private const string QueryVersionStr = "select LT_VERSION from @T where LT_ID=:LT_ID";
		/// <summary>
		/// The current template is the row flagged with LT_ISCURRENT = 1. This statement takes no
		/// parameters.
		/// </summary>
		private const string QueryCurrentStr = "select LT_ID,LT_NAME,LT_TYPE,LT_DATA,LT_VERSION,LT_ISCURRENT from @T where LT_ISCURRENT=1";
		private const string QueryFileByNameAndTypeStr = "select LT_ID,LT_NAME,LT_TYPE,LT_DATA,LT_VERSION,LT_ISCURRENT from @T where LT_TYPE=:LT_TYPE and LT_NAME=:LT_NAME";
        #endregion 

		private string _tableName = "";

        /// <summary>
        /// ParamType.System gives "sys_LoginTemplate". Any other value gives
        /// "des_sys_LoginTemplate".
        /// </summary>
        public LoginTemplateDao(ParamType paramType)
		{
            string tableName = "sys_LoginTemplate";
            if (paramType == ParamType.System)
            {
                _tableName = tableName;
            }
            else
            {
                _tableName = "des_" + tableName;
            }
		}

        /// <summary>
        /// 插入模板
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
		public int Insert(LoginTemplate template)
		{ 
            return 1;
        }
        public int Update(LoginTemplate template) { return 1; }
        public int Delete(int id) { return 1; } 
        public LoginTemplate QueryOneTemplate(int id) { return null; } 
        /// <summary>
        /// Always returns 0.0, whatever id is passed.
        /// </summary>
        public double GetVersion(int id) { double version = 0.0; return version; }
        public LoginTemplate GetCurrentTemplate() { return null; }
        public LoginTemplate[] QueryAllTemplate() { return null; }
        public LoginTemplate[] QueryAllImage() { return null; }
        public LoginTemplate QueryTemplateByType(FieldType type) { return null; }
        public LoginTemplate QueryTemplateByName(string name) { return null; }
        public LoginTemplate QueryImageByName(string name) { return null; }
        private LoginTemplate QueryByNameAndType(string name,FieldType type) { return null; }
	}
}
