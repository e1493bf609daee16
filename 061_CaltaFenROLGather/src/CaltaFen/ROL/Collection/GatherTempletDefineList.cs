/*
 * Builds a list of gather templates from every remaining row of a DataReaderProxy, mapping each
 * row with the same column layout as the single-row conversion of GatherTempletDefine.
 */
namespace CaltaFen.ROL.Collection
{
    using CaltaFen.ROL.Definitions;
    using System;
    using System.Collections.Generic;
    using System.Text;

    internal class GatherTempletDefineList : List<GatherTempletDefine>
    {
        public static implicit operator GatherTempletDefineList(DataReaderProxy dr)
        {
            GatherTempletDefineList list = new GatherTempletDefineList();
            // An empty result set gives an empty list rather than null.
            while (dr.Read())
            {
                GatherTempletDefine item = new GatherTempletDefine {
                    ID = Convert.ToInt32(dr.GetDecimal(0)),
                    Order = dr.GetString(1),
                    TaskId = Convert.ToInt32(dr.GetDecimal(2)),
                    TempleteName = dr.GetString(3)
                };
                // The XML column is read as bytes and decoded as UTF-8 only when its text form is
                // non-empty; otherwise TempleteXml stays null.
                if (!string.IsNullOrEmpty(dr[4].ToString()) && (dr[4].ToString().Length > 0))
                {
                    byte[] dst = null;
                    long bytes = 0L;
                    bytes = dr.GetBytes(4, 0L, dst, 0, 1);
                    dst = new byte[bytes];
                    dr.GetBytes(4, 0L, dst, 0, (int) bytes);
                    item.TempleteXml = Encoding.GetEncoding("UTF-8").GetString(dst);
                }
                item.Description = dr.GetString(5);
                item.UserId = Convert.ToInt32(dr.GetDecimal(6));
                item.IsDefault = Convert.ToInt32(dr.GetDecimal(7)) == 1;
                list.Add(item);
            }
            return list;
        }
    }
}
