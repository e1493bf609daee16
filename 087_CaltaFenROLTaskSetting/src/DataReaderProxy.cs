/*
 * Wraps an IDataReader so that mapping code can read typed columns by ordinal without testing for
 * NULL itself. Most typed getters check IsDBNull first and return a default instead: 0 for
 * numbers, an empty string for text, DateTime.MinValue for dates. GetGuid, GetBoolean, GetByte,
 * GetBytes and both indexers pass straight through, so a NULL column there behaves as the wrapped
 * reader does. Read and Close move and end the wrapped reader itself, and the caller keeps owning
 * that reader.
 */
using System;
using System.Text;
using System.Data;

namespace CaltaFen.ROL.TaskSetting
{
     public class DataReaderProxy
    {
        /// <summary>
        /// The wrapped reader; every member delegates to it, so the row position is shared with any
        /// other holder of the same reader.
        /// </summary>
        IDataReader dr;
         public DataReaderProxy(IDataReader dr) {
             this.dr = dr;
         }

         public object this[int i]
         {
             get
             {
                 return dr[i];
             }
         }
         public void Close()
         {
             dr.Close();
         }

         public bool Read()
         {
             return dr.Read();
         }

         public int GetInt32(int i)
         {
             // A database NULL and a stored 0 both come back as 0, so callers cannot tell them
             // apart.
             if (!dr.IsDBNull(i))
                 return dr.GetInt32(i);
             else
                 return 0;
         }
         
        public short GetInt16(int i)
        {
           if (!dr.IsDBNull(i))
                return dr.GetInt16(i);
            else
                return 0;
        }

        public long GetInt64(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetInt64(i);
            else
                return 0;
        }

        public string GetString(int i)
        {
             if (!dr.IsDBNull(i))
                return dr.GetString(i);
            else
                return "";
        }

        public float GetFloat(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetFloat(i);
            else
                return 0;
        }

        public Guid GetGuid(int i)
        {
            return dr.GetGuid(i);
        }

        public DateTime GetDateTime(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetDateTime(i);
            else
                return DateTime.MinValue;
        }

        public decimal GetDecimal(int i)
        {
             if (!dr.IsDBNull(i))
                return dr.GetDecimal(i);
            else
                return 0;
        }

        public double GetDouble(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetDouble(i);
            else
                return 0;
        }

        public bool GetBoolean(int i)
        {
            return dr.GetBoolean(i);
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return dr.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public byte GetByte(int i)
        {
            return dr.GetByte(i);
        }

        /// <summary>
        /// Name lookup goes to the wrapped reader unchanged, so a NULL column yields whatever that
        /// reader returns rather than a default.
        /// </summary>
        public object this[string name]
        {
           get
           {
               return dr[name];
           }
        }
    }
}
