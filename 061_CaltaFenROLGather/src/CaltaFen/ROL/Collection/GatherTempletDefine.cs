/*
 * Holds one stored gather template row and builds it from a DataReaderProxy through an implicit
 * conversion that reads only the first row. Columns 0 to 7 are expected in the order ID, order,
 * task, name, XML, description, user, default flag.
 */
namespace CaltaFen.ROL.Collection
{
    using CaltaFen.ROL.Definitions;
    using System;
    using System.Text;

    public class GatherTempletDefine : CaltaFen.ROL.UI.Controls.Data.DataItem
    {
        public int ID { get; set; }

        public int TaskId { get; set; }

        public string TempleteName { get; set; }

        public string Order { get; set; }

        public string TempleteXml { get; set; }

        public string Description { get; set; }

        public int UserId { get; set; }

        public bool IsDefault { get; set; }

        public static implicit operator GatherTempletDefine(DataReaderProxy dr)
        {
            GatherTempletDefine defaultTemplet = null;
            // With no row, the conversion yields null, so callers must check the result.
            if (dr.Read())
            {
                defaultTemplet = new GatherTempletDefine {
                    ID = Convert.ToInt32(dr.GetDecimal(0)),
                    Order = dr.GetString(1),
                    TaskId = Convert.ToInt32(dr.GetDecimal(2)),
                    TempleteName = dr.GetString(3)
                };
                if (!string.IsNullOrEmpty(dr[4].ToString()) && (dr[4].ToString().Length > 0))
                {
                    byte[] dst = null;
                    long bytes = 0L;
                    // The first call, made with a null buffer, is used only for its returned
                    // length, which sizes dst before the second call copies the whole value.
                    bytes = dr.GetBytes(4, 0L, dst, 0, 1);
                    dst = new byte[bytes];
                    dr.GetBytes(4, 0L, dst, 0, (int) bytes);
                    defaultTemplet.TempleteXml = Encoding.GetEncoding("UTF-8").GetString(dst);
                }
                defaultTemplet.Description = dr.GetString(5);
                defaultTemplet.UserId = Convert.ToInt32(dr.GetDecimal(6));
                // Only a stored value of exactly 1 marks the default template; 0 or any other
                // number gives false.
                defaultTemplet.IsDefault = Convert.ToInt32(dr.GetDecimal(7)) == 1;
            }
            return defaultTemplet;
        }
    }
}
