/*
 * Carries a Guid together with a byte array of export data; unlike the import wrappers, it has no
 * [Serializable] attribute.
 */
using System;

namespace CaltaFen.ROL.ParamIO.Common
{
    public class ExportReturnType
    {
        private Guid _guid;
        public Guid guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        private byte[] _ExportData;
        public byte[] ExportData
        {
            get { return _ExportData; }
            set { _ExportData = value; }
        }

    }
}
