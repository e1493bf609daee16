/*
 * Imports users from an uploaded spreadsheet. The constructor parses the file into
 * ImportExportData straight away. Import then hands that data and the operator key to
 * AddUserUtil.Add, which records problems in ErrorInfo.
 */
using System;
using System.Text;

using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;

using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UserService;

namespace CaltaFen.ROL.Authority.ImportExport
{
    /// <summary>
    /// 用户导入工具类
    /// </summary>
    public class ImportUserUtil
    {
        /// <summary>
        /// 获取导入时产生的错误信息
        /// </summary>
        public StringBuilder ErrorInfo { get; private set; }

        /// <summary>
        /// 记录导入时是否出错
        /// </summary>
        public bool HasError { get { return ErrorInfo.Length > 0; } }

        private readonly ImportExportData _data;
        private readonly int _operatorKey;

        /// <summary>
        /// ImportUserUtil 构造函数
        /// </summary>
        /// <param name="operatorKey">操作员</param>
        /// <param name="fileSection">所上传的文件</param>
        public ImportUserUtil(int operatorKey, UploadFileStream.Section fileSection)
        {
            // Parsing errors such as an unsupported file type are not caught, so they escape from
            // this constructor; a null section leaves _data null.
            _data = null == fileSection ? null : UserDataReader.ReadFromFile(fileSection);
            _operatorKey = operatorKey;
        }

        /// <summary>
        /// 导入
        /// </summary>
        public bool Import()
        {
            ErrorInfo = new StringBuilder();

            #region 导入已读入的数据

            try
            {
                AddUserUtil.Add(_operatorKey, _data, ErrorInfo);
            }
            catch (Exception e)
            {
                ErrorInfo.Append(e.Message);
                return false;
            }

            #endregion

            // Returns true only when Add left ErrorInfo empty. HasError reads the same builder and
            // can be used only after Import has created it.
            return ErrorInfo.Length == 0;
        }
    }
}
