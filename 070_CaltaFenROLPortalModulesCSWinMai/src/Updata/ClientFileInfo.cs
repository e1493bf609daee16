/*
 * Holds the fingerprint of one update file: its name, path, version, MD5 and registration flag.
 * One constructor reads these from a file on disk; the other takes values already read from an ini
 * section. Only IsReg can change afterwards.
 */
using System.IO;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain.Updata {
    /// <summary>
    /// 客户端要更新文件的信息
    /// </summary>
    public class ClientFileInfo {
        private string _fileName;
        private string _filePath;
        /// <summary>
        /// MD5 and version start empty rather than null, so a skipped file compares as having
        /// neither.
        /// </summary>
        private string _fileMd5 = string.Empty;
        private string _fileVersion = string.Empty;
        private bool _isReg;

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName {
            get {
                return _fileName;
            }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath {
            get {
                return _filePath;
            }
        }

        /// <summary>
        /// 文件MD5
        /// </summary>
        public string FileMd5 {
            get {
                return _fileMd5;
            }
        }

        /// <summary>
        /// 文件版本
        /// </summary>
        public string FileVersion {
            get {
                return _fileVersion;
            }
        }

        /// <summary>
        /// 是否注册文件
        /// </summary>
        public bool IsReg {
            get {
                return _isReg;
            }
            set {
                _isReg = value;
            }
        }

        /// <summary>
        /// 文件信息(文件不存在时不读取任何信息)
        /// </summary>
        /// <param name="filePath"></param>
        public ClientFileInfo(string filePath) {
            // A null, empty or missing path leaves every field at its default, so FileName stays
            // null.
            if (string.IsNullOrEmpty(filePath)) {
                return;
            }
            if (!File.Exists(filePath)) {
                return;
            }
            _fileName = Path.GetFileName(filePath);
            _filePath = filePath;
            _fileVersion = ClientIniFactory.NewFileAttrInstance().GetFileVersion(filePath);
            // MD5 is computed only when the file has no version string, so a versioned file always
            // has an empty FileMd5 and is compared by version alone.
            if (string.IsNullOrEmpty(_fileVersion)) {
                _fileMd5 = ClientIniFactory.NewFileAttrInstance().GetFileMd5(filePath);
            }
        }

        /// <summary>
        /// 文件信息(该方法不会处理文件是否存在)
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileMd5"></param>
        /// <param name="fileVersion"></param>
        /// <param name="isReg"></param>
        public ClientFileInfo(string fileName, string fileMd5, string fileVersion,bool isReg) {
            // Values are taken as given, for example from an ini section, and FilePath stays null.
            _fileName = fileName;
            _fileMd5 = fileMd5;
            _fileVersion = fileVersion;
            _isReg = isReg;
        }
    }
}
