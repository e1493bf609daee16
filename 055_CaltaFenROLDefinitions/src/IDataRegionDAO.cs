using System.Collections.Generic;
using System.Data.Common;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Storage contract for data region definitions, queried and deleted by id, form, task or
    /// server.
    /// </summary>
    public interface IDataRegionDAO
    {
        /// <summary>
        /// 插入数据区域Define
        /// </summary>
        /// <param name="dataRegionDefine"></param>
        /// <returns>返回新插入的Id</returns>
        int InsertDataRegionDefine(DataRegionDefine dataRegionDefine);

        /// <summary>
        /// 更新数据区域Define
        /// </summary>
        /// <param name="dataRegionDefine"></param>
        void UpdateDataRegionDefine(DataRegionDefine dataRegionDefine);

        /// <summary>
        /// 删除数据区域
        /// </summary>
        /// <param name="dataRegionId"></param>
        void DeleteDataRegionDefine(int dataRegionId);

        /// <summary>
        /// 查询数据区域
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        DataRegionDefine QueryDataRegionDefine(int dataRegionId);

        /// <summary>
        /// 查询表单下的数据区域列表
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        List<DataRegionDefine> GetAllRegionsInForm(int formId);

        /// <summary>
        /// 删除所有数据区域
        /// </summary>
        void DeleteAllDataRegionDefine();

        /// <summary>
        /// 删除指定任务下的所有数据区域
        /// </summary>
        /// <param name="taskId"></param>
        void DeleteAllDataRegionDefineByTask(int taskId);

        /// <summary>
        /// 删除指定表单下所有数据区域
        /// </summary>
        /// <param name="formId"></param>
        void DeleteAllDataRegionDefineByForm(int formId);

        /// <summary>
        /// 获取指定服务器的所有数据区域
        /// </summary>
        /// <param name="servers"></param>
        /// <returns></returns>
        List<DataRegionDefine> GetAllRegionByServer(List<Server> servers);

        /// <summary>
        /// 根据数据项定义查询数据区域定义集合 返回字典集(KEY 为数据链接的ID  List<DataRegionDefine> 为数据区域定义的集合)
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        Dictionary<int, List<DataRegionDefine>> GetDataRegionByField(List<FieldDefine> fieldDefines, int taskId);

        /// <summary>
        /// Returns the data regions tied to the table with the given id.
        /// </summary>
        List<DataRegionDefine> GetDataRegionsBySingleTableID(int tableID);
    }
}
