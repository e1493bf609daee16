/*
 * Builds ITableData for a given table from rows read through a Nep data reader, either one at a
 * time or as a list.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess
{
    /// <summary>
    /// 根据表获取DataTable的工厂类
    /// </summary>
    public interface ITableDataFactory
    {
        ITableData CreateTableData(IDaReader dataReader, Table table);

        IList<ITableData> CreateTableDatas(IDaReader dataReader, Table table);
    }
}
