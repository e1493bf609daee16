using System;
using System.IO;
using System.Text;

namespace CaltaFen.JavaLib.src.util
{
    /// <summary>
    /// Helpers for files and folders.
    /// </summary>
    public class FilesUtil
    {
        /// <summary>Characters that Windows does not allow in a file name.</summary>
        private const string WindowsInvalidChars = "\"<>|:*?\\/";

        /// <summary>
        /// The name without the characters that may not stand in a file name (on Windows or on
        /// this system).
        /// </summary>
        public string FilterInValidCharInFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            char[] invalid = Path.GetInvalidFileNameChars();
            var result = new StringBuilder(fileName.Length);
            foreach (char c in fileName)
            {
                if (c >= ' ' && WindowsInvalidChars.IndexOf(c) < 0 && Array.IndexOf(invalid, c) < 0)
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Deletes, with their contents, the folders directly under path that were made before
        /// the given time. Nothing happens when path does not exist.
        /// </summary>
        public void DeleteChildDirectorys(string path, DateTime createdBefore)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (string child in Directory.GetDirectories(path))
            {
                if (Directory.GetCreationTime(child) < createdBefore)
                {
                    Directory.Delete(child, true);
                }
            }
        }
    }
}
