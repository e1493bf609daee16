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
                // Rewinds to the start and reads the full Length, repeating reads as needed,
                // and a stream over 2 GB overflows the int cast.
                BinaryReader read = new BinaryReader(stream);
                stream.Position = 0;
                FileBuffer = read.ReadBytes((int)stream.Length);
            }
        }
    }
}
