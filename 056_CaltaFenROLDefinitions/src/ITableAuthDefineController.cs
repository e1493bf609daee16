/*
 * Manages table authority definitions singly and in batches: create, insert, update, delete and
 * query by id, by an id array or all at once. Single and batch insert and update return nothing,
 * so no id comes back from these calls.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    public interface ITableAuthDefineController
    {
        TableAuthorityDefine CreateTableAuthDefine();

        void InsertTableAuthDefine(TableAuthorityDefine tableAuthDefine);

        void UpdateTableAuthDefine(TableAuthorityDefine tableAuthDefine);

        void DeleteTableAuthDefine(int tableAuthDefineId);

        TableAuthorityDefine QueryTableAuthDefineById(int tableAuthDefineId);

        List<TableAuthorityDefine> CreateTableAuthDefines(int count);

        void InsertTableAuthDefines(TableAuthorityDefine[] tableAuthDefines);

        void UpdateTableAuthDefines(TableAuthorityDefine[] tableAuthDefines);

        void DeleteTableAuthDefines(int[] tableAuthDefineIds);

        List<TableAuthorityDefine> GetAllTableAuthDefines();

        List<TableAuthorityDefine> GetTableAuthDefinesByIds(int[] tableAuthDefineIds);
    }
}
