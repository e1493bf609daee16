/*
 * Rows come back as IDataRow, either all at once or looked up by an entity key given as an object
 * or as key data text.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Design
{
    /// <summary>
    /// 设计时的实体表
    /// </summary>
    public interface IDesignEntityTable : IDesignDataTable
    {
        IList<IDataRow> GetAllRows();

        IDataRow FindByEntityKey(object entityKey);

        IDataRow FindByEntityKey(string entityKeyData);
    }
}
