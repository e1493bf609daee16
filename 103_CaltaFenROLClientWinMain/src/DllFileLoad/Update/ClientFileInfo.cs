/*
 * Describes one client file for the update list by name, path, version, MD5 and a registered flag.
 * One constructor measures a real file on disk through the shared ClientFileAttr. The other
 * rebuilds an entry from values read back from the ini file. No member changes the values after
 * construction.
 */
using System;
using System.IO;

namespace CaltaFen.ROL.Client.WinMain.DllFileLoad.Update
{
    public class ClientFileInfo
    {
        private string _fileName;
        private string _filePath;
        private string _fileMd5 = String.Empty;
        private string _fileVersion = String.Empty;
        private bool _isReg;
        public string FileName
        {
            get { return _fileName; }
        }
        public string FilePath
        {
            get { return _filePath; }
        }
        public string FileMd5
        {
            get { return _fileMd5; }
        }
        public string FileVersion
        {
            get { return _fileVersion; }
        }
        public bool IsReg
        {
            get { return _isReg; }
        }
        public ClientFileInfo(string filePath)
        {
            // A null, empty or missing path leaves every field at its default: name and path null,
            // version and MD5 empty, not registered.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            if (!File.Exists(filePath))
            {
                return;
            }
            _fileName = Path.GetFileName(filePath);
            _filePath = filePath;
            _fileVersion = ClientIniFactory.NewFileAttrInstance().GetFileVersion(filePath);
            // The MD5 is computed only for files without a version, so a versioned file is
            // described by its version alone and its MD5 stays empty.
            if (string.IsNullOrEmpty(_fileVersion))
            {
                _fileMd5 = ClientIniFactory.NewFileAttrInstance().GetFileMd5(filePath);
            }
        }

        public ClientFileInfo(string filePath,string fileMd5,string fileVersion,bool isReg)
        {
            _filePath = filePath;
            _fileName = Path.GetFileName(filePath);
            _fileMd5 = fileMd5;
            _fileVersion = fileVersion;
            _isReg = isReg;
        }
    }
}
