using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 分区设置管理
    /// </summary>
    public interface IAreaManager
    {
        /// <summary>
        /// 所有者
        /// </summary>
        string Owner { get; set; }

        /// <summary>
        /// 新增分区设置
        /// </summary>
        /// <param name="areaSetting">分区设置</param>
        /// <returns></returns>
        int InsertArea(AreaSetting areaSetting);

        /// <summary>
        /// 批量新增分区设置
        /// </summary>
        /// <param name="areaSettingList">分区设置列表</param>
        /// <returns></returns>
        int BulkInsertArea(IList<AreaSetting> areaSettingList);

        /// <summary>
        /// 修改分区设置
        /// </summary>
        /// <param name="areaSetting">分区设置</param>
        /// <returns></returns>
        int UpdateArea(AreaSetting areaSetting);

        /// <summary>
        /// 删除分区设置
        /// </summary>
        /// <param name="areaSetting">分区设置</param>
        /// <returns></returns>
        int DeleteArea(AreaSetting areaSetting);

        /// <summary>
        /// 根据分区编码获取分区设置
        /// </summary>
        /// <param name="areaCode">分区编码</param>
        /// <returns>分区设置</returns>
        AreaSetting GetAreaSetting(string areaCode);

        /// <summary>
        /// 获取所有分区设置
        /// </summary>
        /// <returns>以分区编码为键的分区设置</returns>
        Dictionary<string, AreaSetting> GetAllAreaSetting();

        /// <summary>
        /// 获取对象在分区中的全名
        /// </summary>
        /// <param name="areaCode">分区编码</param>
        /// <param name="ObjectName">对象名称</param>
        /// <returns>全名</returns>
        string GetFullName(string areaCode, string ObjectName);

        /// <summary>
        /// 获取分区的用户
        /// </summary>
        /// <param name="areaCode">分区编码</param>
        /// <returns>用户</returns>
        string GetUser(string areaCode);

        /// <summary>
        /// 获取分区的表存储空间
        /// </summary>
        /// <param name="areaCode">分区编码</param>
        /// <returns>表存储空间名称</returns>
        string GetTableSpace(string areaCode);

        /// <summary>
        /// 查找分区设置
        /// </summary>
        /// <param name="areaCode">分区编码</param>
        /// <returns>分区设置</returns>
        AreaSetting FindAreaSetting(string areaCode);
    }
}
