using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Storage contract for data area definitions.
    /// </summary>
    internal interface IDataAreaDefineDAO
    {
        /// <summary>
        /// 根据编码判断是否已有定义
        /// </summary>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        int GetCountByCode(string dataAreaCode);

        /// <summary>
        /// 新增查询区定义
        /// </summary>
        /// <returns>返回新增加的查询区的ID</returns>
        int InsertDataArea(DataAreaDefine dataAreaDefine);
        /// <summary>
        /// 更新查询区定义
        /// </summary>
        /// <param name="dataAreaDefine"></param>
        void UpdateDataArea(DataAreaDefine dataAreaDefine);
        /// <summary>
        /// 删除查询区定义
        /// </summary>
        /// <param name="dataAreaDefineId"></param>
        void DelDataAreaById(int dataAreaDefineId);
        /// <summary>
        /// 根据Code删除查询区定义
        /// </summary>
        /// <param name="dataAreaDefineCode"></param>
        void DelDataAreaByCode(string dataAreaDefineCode);
        /// <summary>
        /// 交互查询区FORMAT
        /// </summary>
        /// <param name="areaId1"></param>
        /// <param name="areaId2"></param>
        void ExchangeDataArea(Int32 areaId1, Int32 areaId2);
        /// <summary>
        /// 根据ID获取查询区定义
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        DataAreaDefine GetDataAreaById(int id);
        /// <summary>
        /// 根据编码获取查询区定义
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        DataAreaDefine GetDataAreaByCode(string code);
        /// <summary>
        /// 根据标题获取查询区定义列表
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        List<DataAreaDefine> GetDataAreaByTitle(string title);

		/// <summary>
		/// 根据标题获取查询区定义列表 增加 id为0时作为新增进行判断 否则 作为编辑时进行判断
		/// </summary>
		/// <param name="title"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		List<DataAreaDefine> GetDataAreaByTitle(string title, int id);

        /// <summary>
        /// 获取所有查询区列表
        /// </summary>
        /// <returns></returns>
        List<DataAreaDefine> GetAllDataArea();
        /// <summary>
        /// 获取所有的可用查询区。包括分组的和未分组的
        /// </summary>
        /// <returns></returns>
        List<DataAreaDefine> GetAllActiveDataAreas();
        /// <summary>
        /// 获取所有的未分组的可用查询区
        /// </summary>
        /// <returns></returns>
        List<DataAreaDefine> GetAllUnGroupedDataAreas();

        /// <summary>
        /// Returns the highest existing code among data areas matching the given property.
        /// </summary>
        string GetMaxCode(DataAreaProperty property);

        /// <summary>
        /// 获取当前服务器上的查询区信息
        /// </summary>
        /// <param name="servers"></param>
        /// <returns></returns>
        List<DataAreaDefine> GetAllAreaByServer(List<Server> servers);
    }
}
