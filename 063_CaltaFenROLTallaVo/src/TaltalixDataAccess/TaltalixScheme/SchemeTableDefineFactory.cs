/*
 * Turns rows from a scheme table reader into TaltalixSchemeBaseInfo objects, either the first row
 * only or every row, reading each column by the names held in TaltalixSchemeTableHelper.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme
{
    internal class SchemeTableDefineFactory : ITableDataFactory
    {

        public ITableData CreateTableData(IDaReader dataReader, Table table)
        {
            // Consumes only the first row and returns null when the reader has no rows.
            if (dataReader.Read())
            {
                return NewTaltalixSchemeBaseInfo(dataReader);
            }
            return null;
        }

        public IList<ITableData> CreateTableDatas(IDaReader dataReader, Table table)
        {
            List<ITableData> datas = new List<ITableData>();
            // An empty result gives an empty list, never null.
            while (dataReader.Read())
            {
                datas.Add(NewTaltalixSchemeBaseInfo(dataReader));
            }
            return datas;
        }

        private TaltalixSchemeBaseInfo NewTaltalixSchemeBaseInfo(IDaReader dataReader)
        {
            string title = dataReader[TaltalixSchemeTableHelper.FieldSchemeTitle.Name].ToString();
            int roTaskId = Convert.ToInt32(dataReader[TaltalixSchemeTableHelper.FieldRoTaskId.Name]);
            // Guid columns are stored as raw bytes, and new Guid(byte[]) needs exactly 16 of them.
            Guid nbTaskGuid = new Guid((byte[])dataReader[TaltalixSchemeTableHelper.FieldNbTaskGuid.Name]);
            Guid transTaskGuid = new Guid((byte[])dataReader[TaltalixSchemeTableHelper.FieldTransTaskGuid.Name]);
            string nbTransScript = dataReader[TaltalixSchemeTableHelper.FieldNbTransScript.Name].ToString();
            DateTime schemeLastTime = (DateTime)dataReader[TaltalixSchemeTableHelper.FieldSchemeLastTime.Name];
            string serverCode = dataReader[TaltalixSchemeTableHelper.FieldSchemeServerCode.Name].ToString();
            Guid schemeGuid = new Guid((byte[])dataReader[TaltalixSchemeTableHelper.FieldSchemeGuid.Name]);

            // Using the constructor with serverCode means rows from other servers get a display
            // title with that server's title appended.
            TaltalixSchemeBaseInfo taltalixSchemeInfo = new TaltalixSchemeBaseInfo(schemeGuid, title, roTaskId, nbTaskGuid, transTaskGuid, nbTransScript, schemeLastTime, serverCode);
            return taltalixSchemeInfo;
        }
    }
}
