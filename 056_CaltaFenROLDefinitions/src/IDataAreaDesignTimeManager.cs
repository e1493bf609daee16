using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 设计时数据区操作定义
    /// </summary>
    public interface IDataAreaDesignTimeManager
    {
        #region 激活数据区、取消激活数据区

        /// <summary>
        /// 激活数据区
        /// </summary>
        /// <param name="dataArea">数据区</param>
        void ActivateDataArea(DataAreaDefine dataArea);
        /// <summary>
        /// 取消数据区激活
        /// </summary>
        /// <param name="dataArea">数据区</param>
        void DeactivateDataArea(DataAreaDefine dataArea);

        #endregion

        #region  查询、初始化、存储

        /// <summary>
        /// 根据数据区CODE,查找数据区
        /// </summary>
        /// <param name="dataAreaCode">数据去编码</param>
        /// <returns>数据区</returns>
        DataAreaDefine QueryDataAreaByCode(string dataAreaCode);

        /// <summary>
        /// 获取所有已激活的数据区
        /// </summary>
        /// <returns>数据区列表</returns>
        List<DataAreaDefine> GetAllActiveDataAreas();

        /// <summary>
        /// 获取所有数据区
        /// </summary>
        /// <returns>获取所有数据区</returns>
        List<DataAreaDefine> GetAllDataAreas();

        #endregion
    }
}
