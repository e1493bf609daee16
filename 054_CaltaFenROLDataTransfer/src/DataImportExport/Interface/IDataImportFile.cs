using CaltaFen.Nep;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
namespace CaltaFen.ROL.DataTransfer.DataImportExport.Interface
{
    ///<summary>
    /// 数据导入接口
    /// </summary>
    public interface IDataImportFile
    {
        /// <summary>
        /// 完成对DJB数据的一次导入。调用本系统的接口去对数据进行导入。如果导入失败，需要做回退处理。
        /// </summary>
        void Import(IContext context,ImportParaFile importPara);


    }
}
