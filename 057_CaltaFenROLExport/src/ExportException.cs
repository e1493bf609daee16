using System;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 导出错误信息
    /// </summary>
    public class ExportException:ApplicationException
    {
        /// <summary>
        /// 表格数据保存成文件失败
        /// </summary>
        public const string ExGridToDat = "表格数据保存成文件失败";

        /// <summary>
        /// Excel文件生成失败
        /// </summary> 
        public const string ExExcelFileNotFound = "Excel文件生成失败";

        /// <summary>
        /// Zip文件压缩失败
        /// </summary>
        public const string ExZipFileNotFound = "Zip文件压缩失败";

        /// <summary>
        /// 构造导出异常的方法
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="megs">错误信息</param>
        public ExportException(string fileName,string megs)
            : base(megs)
        {
            // Message hides the base property, so code that reads it through an Exception
            // reference gets the base message; both are set to the same text here.
            FileName = fileName;
            Message = megs;
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        
        /// <summary>
        /// 错误信息
        /// </summary>
        public new string Message { get; set; }
    }
}
