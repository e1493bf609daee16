using System.Collections.Generic;


namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Storage contract for data link definitions. They are queried by form, region, task, field or
    /// server, and deleted at the same scopes.
    /// </summary>
    public interface IDataLinkDAO
    {
        /// <summary>
        /// 插入一个DataLinkDefine
        /// </summary>
        /// <param name="dataLinkDefine"></param>
        /// <returns>返回插入的DataLinkDefine的Id</returns>
        int InsertDataLinkDefine(DataLinkDefine dataLinkDefine);
        /// <summary>
        /// 更新数据链接定义
        /// </summary>
        /// <param name="dataLinkDefine"></param>
        void UpdateDataLinkDefine(DataLinkDefine dataLinkDefine);
        /// <summary>
        /// 删除一个DataLinkDefine
        /// </summary>
        /// <param name="dataLinkId"></param>
        void DeleteDataLinkDefine(int dataLinkId);
        /// <summary>
        /// 根据Id返回一个DataLinkDefine
        /// </summary>
        /// <param name="dataLinkId"></param>
        /// <returns></returns>
        DataLinkDefine QueryDataLinkDefine(int dataLinkId);
        /// <summary>
        /// 根据表单Id返回该表单下的所有DataLink
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        List<DataLinkDefine> GetAllLinksInForm(int formId);
        /// <summary>
        /// 获取表单中包含的枚举数据
        /// </summary>
        /// <param name="forms"></param>
        /// <returns></returns>
        List<CaltaFen.ROL.Definitions.Common.EnumSetObject> GetAllEnumsInForms(List<FormDefine> forms);

        /// <summary>
        /// 得到指定数据区域的所有数据链接定义
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        List<DataLinkDefine> GetAllLinksInRegion(int dataRegionId);
        /// <summary>
        /// 得到指定数据区域的所有数据链接定义并按照所属根区域过滤
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkEditMode"></param>
        /// <returns></returns>
        List<DataLinkDefine> GetAllLinksInRegionFilterBySelectorViewId(int dataRegionId, DataLinkEditMode dataLinkEditMode);
        /// <summary>
        /// 获取任务的所有数据链接定义
        /// </summary>
        /// <returns></returns>
        List<DataLinkDefine> GetAllLinks();
        /// <summary>
        /// 删除所有数据链接定义
        /// </summary>
        void DeleteAllDataLinkDefines();
        /// <summary>
        /// 删除指定表单的所有数据链接定义
        /// </summary>
        /// <param name="formId"></param>
        void DeleteAllDataLinkDefineByForm(int formId);
        /// <summary>
        /// Deletes every data link definition that belongs to the given task.
        /// </summary>
        void DeleteAllDataLinkDefineByTask(int taskId);
        /// <summary>
        /// 删除指定字段相关的所有数据链接定义
        /// </summary>
        /// <param name="fieldid"></param>
        void DeleteAllDataLinkDefineByFieldId(int fieldid);

        /// <summary>
        /// 根据数据项查询其引用的数据链接信息
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        List<DataLinkDefine> GetRefrencedDataLinkByField(FieldDefine field);

        /// <summary>
        /// 删除指定数据区域的所有数据链接定义
        /// </summary>
        /// <param name="dataRegionId"></param>
        void DeleteDataLinkByRegionId(int dataRegionId);

        /// <summary>
        /// 获取数据区域中引用的数据项
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        List<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId);
        /// <summary>
        /// 获取数据区域中引用的数据项以字典形式获取
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        Dictionary<int,FieldDefine> GetFieldsDictionaryByLinksInRegion(int dataRegionId);

        /// <summary>
        /// 获取指定服务器下的任务涉及的数据链接
        /// </summary>
        /// <param name="servers"></param>
        /// <returns></returns>
        List<DataLinkDefine> GetAllDataLinkByServer(List<Server> servers);
    
        /// <summary>
        /// 获取某个数据链接的数据定义集合，返回字典集(KEY  ：   Field数据项的ID  Value：被引用的DataLink的集合)
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <returns></returns>
        Dictionary<int, List<DataLinkDefine>> GetDataLinkByField(List<FieldDefine> fieldDefines, List<FormDefine> formDefines, int taskId);
    }
}
