/*
 * Static factory for import and export helpers. It hands out the file and intermediate-database
 * import helpers, the intermediate-database DAO, and an exporter chosen by the configured import
 * type. Each call returns a new instance.
 */
using CaltaFen.ROL.DataTransfer.DataImportExport.Interface;
using CaltaFen.ROL.DataTransfer.DataImportExport.Service;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;

namespace CaltaFen.ROL.DataTransfer.DataImportExport
{
    public class ImportExportManagerFactory
    {
        /// <summary>
        /// 获取本地文件导入帮助类
        /// </summary>
        /// <returns></returns>
        public static IDataImportFile GetFileImport()
        {
            return new FileDataImport();
        }

        /// <summary>
        /// 获取从中间库导入帮助类
        /// </summary>
        /// <returns></returns>
        public static IDataImportMiddleBase GetMiddleBaseImport()
        {
            return new DbDataImport();
        }
        

        /// <summary>
        /// 获取到处帮助类
        /// </summary>
        /// <param name="configInfo">配置文件</param>
        /// <returns>帮助类</returns>
        public static IDataExport GetExport(ConfigInfo configInfo)
        {
            IDataExport exportDao = null;

            // The middle-database type gets DbDataExport and the file type gets FileDataExport.
            // Any other value returns null, and a null configInfo throws NullReferenceException.
            // Both exporters' Export methods throw NotSupportedException.
            if (configInfo.ImportType == ImportType.ImportTypeMiddleDb)
            {
                exportDao = new DbDataExport(); //如果是导入库，就是导入库从
            }
            if (configInfo.ImportType == ImportType.ImportTypeFile)
            {
                exportDao = new FileDataExport();
            }

            return exportDao;
        }

        /// <summary>
        /// 获取中间库帮助类
        /// </summary>
        /// <returns></returns>
        public static IMiddleBaseDao GetMiddleBaseDao()
        {
            return new MiddleBaseDao();
        }
    }
}
