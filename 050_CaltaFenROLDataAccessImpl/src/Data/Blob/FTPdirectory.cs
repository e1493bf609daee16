/*
 * Holds one FTP directory listing as a list of FTPfileInfo entries and filters it by name, entry
 * type and extension; GetParentDirectory works on a path string only, not on the list.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    using System;
    using System.Collections.Generic;

    public class FTPdirectory : List<FTPfileInfo>
    {
        public FTPdirectory()
        {
        }

        public FTPdirectory(string dir, string path)
        {
            // Removes "\n" and splits on "\r", so each listing line becomes one entry and blank
            // pieces, such as the one after a final "\r\n", are skipped; path is handed to every
            // entry.
            string[] strArray = dir.Replace("\n", "").Split(new char[] { Convert.ToChar('\r') });
            foreach (string str in strArray)
            {
                if (str != "")
                {
                    base.Add(new FTPfileInfo(str, path));
                }
            }
        }

        public bool FileExists(string filename)
        {
            foreach (FTPfileInfo info in this)
            {
                if (info.Filename == filename)
                {
                    return true;
                }
            }
            return false;
        }

        public FTPdirectory GetDirectories()
        {
            return this.GetFileOrDir(FTPfileInfo.DirectoryEntryTypes.Directory, "");
        }

        private FTPdirectory GetFileOrDir(FTPfileInfo.DirectoryEntryTypes type, string ext)
        {
            FTPdirectory directory = new FTPdirectory();
            foreach (FTPfileInfo info in this)
            {
                if (info.FileType == type)
                {
                    // An empty ext means no extension filter; otherwise only entries whose
                    // Extension equals ext exactly are kept.
                    if (ext == "")
                    {
                        directory.Add(info);
                    }
                    else if (ext == info.Extension)
                    {
                        directory.Add(info);
                    }
                }
            }
            return directory;
        }

        public FTPdirectory GetFiles(string ext)
        {
            return this.GetFileOrDir(FTPfileInfo.DirectoryEntryTypes.File, ext);
        }

        public string GetParentDirectory(string dir)
        {
            // "/a/b/" trims to "/a/b" and returns "/a"; for "/a" the last "/" is at index 0 and
            // for "a" there is none, so both throw.
            string str = dir.TrimEnd(new char[] { '/' });
            int index = str.LastIndexOf('/');
            if (index <= 0)
            {
                throw new ApplicationException("No parent for root");
            }
            return str.Substring(0, index);
        }
    }
}
