/*
 * Forwards create, read, insert, update and delete operations for TableAuthorityDefine objects to
 * a TableAuthDefineLocalDAO built from the ParamType given to the constructor. The plural methods
 * loop over their input and call the matching single-item method once per element. Each element
 * therefore takes its own DAO call, and an exception part-way leaves the earlier elements already
 * passed to the DAO.
 */
using System.Collections.Generic;
namespace CaltaFen.ROL.Definitions
{
    public class TableAuthDefineController : ITableAuthDefineController
    {
        /// <summary>
        /// This DAO is created once in the constructor, shared by every method, and never replaced
        /// afterwards.
        /// </summary>
        private ITableAuthDefineDAO _tableAuthDao;

        public TableAuthDefineController(ParamType type)
        {
            _tableAuthDao = new TableAuthDefineLocalDAO(type);
        }

        #region ITableAuthDefineController 成员

        /// <summary>
        /// A count of zero or less returns an empty list; the objects are only constructed here,
        /// and nothing is stored until they are inserted.
        /// </summary>
        public List<TableAuthorityDefine> CreateTableAuthDefines(int count)
        {
            List<TableAuthorityDefine> tableAuthDefines = new List<TableAuthorityDefine>();
            for (int i = 0; i < count; i++)
            {
                tableAuthDefines.Add(CreateTableAuthDefine());
            }
            return tableAuthDefines;
        }

        public TableAuthorityDefine CreateTableAuthDefine()
        {
            TableAuthorityDefine tableAuthDefine = new TableAuthorityDefine();
            return tableAuthDefine;
        }

        public void DeleteTableAuthDefine(int tableAuthDefineId)
        {
            _tableAuthDao.DelTableAuthDefine(tableAuthDefineId);
        }

        public void DeleteTableAuthDefines(int[] tableAuthDefineIds)
        {
            // A null id array throws NullReferenceException at the foreach before any delete is
            // made.
            foreach (int id in tableAuthDefineIds)
            {
                this.DeleteTableAuthDefine(id);
            }
        }

        public List<TableAuthorityDefine> GetAllTableAuthDefines()
        {
            return _tableAuthDao.GetAllTableAuthDefine();
        }

        public List<TableAuthorityDefine> GetTableAuthDefinesByIds(int[] tableAuthDefineIds)
        {
            List<TableAuthorityDefine> tableAuthDefines = new List<TableAuthorityDefine>();
            // Results keep the order of the given ids, one DAO lookup per id, and whatever the DAO
            // returns for an unknown id is added unchanged.
            foreach (int tableAuthDefineId in tableAuthDefineIds)
            {
                tableAuthDefines.Add(this.QueryTableAuthDefineById(tableAuthDefineId));
            }
            return tableAuthDefines;
        }

        public void InsertTableAuthDefine(TableAuthorityDefine tableAuthDefine)
        {
            _tableAuthDao.InsertTableAuthDefine(tableAuthDefine);
        }

        public void InsertTableAuthDefines(TableAuthorityDefine[] tableAuthDefines)
        {
            foreach (TableAuthorityDefine tableAuthDefine in tableAuthDefines)
            {
                InsertTableAuthDefine(tableAuthDefine);
            }
        }

        public TableAuthorityDefine QueryTableAuthDefineById(int tableAuthDefineId)
        {
            return _tableAuthDao.GetTableAuthDefine(tableAuthDefineId);
        }

        public void UpdateTableAuthDefine(TableAuthorityDefine tableAuthDefine)
        {
            _tableAuthDao.UpdateTableAuthDefine(tableAuthDefine);
        }

        public void UpdateTableAuthDefines(TableAuthorityDefine[] tableAuthDefines)
        {
            foreach (TableAuthorityDefine tableAuthDefine in tableAuthDefines)
            {
                UpdateTableAuthDefine(tableAuthDefine);
            }
        }

        #endregion
    }
}
