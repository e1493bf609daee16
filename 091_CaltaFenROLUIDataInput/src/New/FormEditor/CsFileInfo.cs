using System;
using System.IO;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    [Serializable]
    public class CsFileInfo
    {
        public byte[] FileBuffer { get; set; }

        public string FileName { get; set; }

        public string DataType { get; set; }

        public string Description { get; set; }

        public string ModifyTime { get; set; }

        /// <summary>
        /// Returns null, not an empty stream, when no bytes are held, so callers must check for
        /// null.
        /// </summary>
        public Stream GetStream()
        {
            if (FileBuffer == null || FileBuffer.Length == 0)
            {
                return null;
            }
            MemoryStream res = new MemoryStream(FileBuffer);
            return res;
        }

        public void SetStream(Stream stream)
        {
            if (stream == null)
            {
                // A null stream leaves an empty buffer rather than null, so GetStream then returns
                // null.
                FileBuffer = new byte[0];
            }
            else
            {
                // Reads from the current position yet sizes the buffer by the full Length, so the
                // stream should be at its start. One Read call may return fewer bytes than asked,
                // and a stream over 2 GB overflows the int cast.
                BinaryReader read = new BinaryReader(stream);
                FileBuffer = new byte[stream.Length];
                read.Read(FileBuffer, 0, (int)stream.Length);
            }
        }
    }
}
