/*
 * Declares the import side: IParamImportController reads parameters back from a file, optionally
 * with a recover type and entity data, and IParamImportManager hands out such a controller.
 */
using System;

namespace CaltaFen.ROL.ParamIO
{
    public interface IParamImportController
    {
        bool ImportFromFile(string fileName);

        System.Guid ImportFromFile(string fileName, bool recoverType,
            bool ImportEntityData);

        /// <summary>
        ///  将检查实体记录表 和 相关应任务的数据库配置恢复到默认的设计数据库
        /// </summary>
        System.Guid ImportCheckRecordAndConfigFromFileToTask(string fileName, bool recoverType, int taskID);
    }

    public interface IParamImportManager
    {
        IParamImportController GetImportController();
    }
}
