/*
 * Contract for an importer that loads rows from a stream or file, optionally with a FileType. It
 * exposes the loaded rows, their field names and their count.
 */
using System.Collections.Generic;
using System.IO;

namespace CaltaFen.ROL.FormDataIO
{
    public interface IImport
    {
        bool Loaded { get; }

        List<IFormDataRow> Rows { get; }

        IFormDataAdapter DataAdapter { get; set; }

        void LoadFromStream(Stream dataStream);

        void LoadFromStream(Stream dataStream, FileType fileType);

        void LoadFromFile(string path);

        int RowCount { get; }

        string[] FieldNames { get; }
    }
}
