namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// One entry of an FTP directory listing (a line of the LIST answer), in the Unix form
    /// ("drwxr-xr-x 1 owner group 4096 Jan 01 12:00 name") or the Windows form
    /// ("01-01-20 12:00PM &lt;DIR&gt; name").
    /// </summary>
    public class FTPfileInfo
    {
        public enum DirectoryEntryTypes
        {
            File,
            Directory
        }

        private static readonly Regex UnixLine = new Regex(
            @"^(?<type>[\-dl])\S{9}\s+\d+\s+\S+\s+\S+\s+\d+\s+\w+\s+\d+\s+[\d:]+\s+(?<name>.+)$");

        private static readonly Regex WindowsLine = new Regex(
            @"^\d{2}-\d{2}-\d{2,4}\s+\d{1,2}:\d{2}(AM|PM)?\s+(?<dir><DIR>|\d+)\s+(?<name>.+)$",
            RegexOptions.IgnoreCase);

        private readonly string _filename;
        private readonly DirectoryEntryTypes _fileType;

        /// <summary>
        /// Parses one listing line of the directory path.
        /// </summary>
        public FTPfileInfo(string line, string path)
        {
            string text = line.Trim();
            Match match = UnixLine.Match(text);
            if (match.Success)
            {
                _filename = match.Groups["name"].Value;
                _fileType = match.Groups["type"].Value == "d" ? DirectoryEntryTypes.Directory : DirectoryEntryTypes.File;
                return;
            }
            match = WindowsLine.Match(text);
            if (match.Success)
            {
                _filename = match.Groups["name"].Value;
                _fileType = string.Equals(match.Groups["dir"].Value, "<DIR>", StringComparison.OrdinalIgnoreCase)
                    ? DirectoryEntryTypes.Directory
                    : DirectoryEntryTypes.File;
                return;
            }
            throw new ApplicationException("Unable to parse line: " + line);
        }

        public string Filename
        {
            get { return _filename; }
        }

        public DirectoryEntryTypes FileType
        {
            get { return _fileType; }
        }

        /// <summary>
        /// The part of the name after its last dot (without the dot), or "" when it has none.
        /// </summary>
        public string Extension
        {
            get
            {
                int index = _filename.LastIndexOf('.');
                return index >= 0 && index < _filename.Length - 1 ? _filename.Substring(index + 1) : "";
            }
        }
    }
}
