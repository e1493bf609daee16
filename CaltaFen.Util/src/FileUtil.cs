using System.IO;
using System.Text;

namespace CaltaFen.Util
{
    /// <summary>
    /// Helpers for file names.
    /// </summary>
    public static class FileUtil
    {
        /// <summary>Characters that Windows does not allow in a file name.</summary>
        private const string WindowsInvalidChars = "\"<>|:*?\\/";

        /// <summary>
        /// The name with every character that may not stand in a file name (on Windows or on
        /// this system) replaced by '_'.
        /// </summary>
        public static string ReplaceInvalidCharsInFilename(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            char[] invalid = Path.GetInvalidFileNameChars();
            var result = new StringBuilder(fileName.Length);
            foreach (char c in fileName)
            {
                bool bad = c < ' ' || WindowsInvalidChars.IndexOf(c) >= 0 || System.Array.IndexOf(invalid, c) >= 0;
                result.Append(bad ? '_' : c);
            }
            return result.ToString();
        }
    }
}
