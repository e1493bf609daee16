using System.Collections.Generic;


using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 运行时数据区操作定义
    /// </summary>
    public interface IDataAreaRuntimeManager
    {
        #region 对数据区分组相关的操作

        /// <summary>
        /// 查找根节点
        /// </summary>
        /// <returns>根节点列表</returns>
        List<DataAreaGroup> GetRootGroup();

        /// <summary>
        /// 查找所有不为空的节点
        /// </summary>
        /// <returns>不为空的节点列表</returns>
        List<DataAreaGroup> GetAllGroup();

        /// <summary>
        /// 查找相应节点的所有孩子节点
        /// </summary>
        /// <param name="parentGroupId">父节点Id</param>
        /// <returns>子节点列表</returns>
        List<DataAreaGroup> GetChildGroup(int parentGroupId);

        /// <summary>
        /// 交换节点
        /// </summary>
        /// <param name="groupId1">数据区分组ID</param>
        /// <param name="groupId2">数据区分组ID</param>
        void ExchangeGroup(int groupId1, int groupId2);

        /// <summary>
        /// 根据节点的Id查找节点
        /// </summary>
        /// <param name="groupId">数据区的Id</param>
        /// <returns>相应的节点定义</returns>
        DataAreaGroup QueryGroupById(int groupId);

        /// <summary>
        /// 根据节点的标题查找节点
        /// </summary>
        /// <param name="title">父节点标题</param>
        /// <returns>子节点Id列表</returns>
        List<DataAreaGroup> QueryGroupByTitle(string title);

        /// <summary>
        ///  根据节点的名称查找相应节点的孩子节点
        /// </summary>
        /// <param name="title">父节点标题</param>
        /// <param name="pId">父节点分组ID</param>
        /// <returns>子节点Id列表</returns>
        List<DataAreaGroup> QueryChildGroupByTitle(string title, int pId);

        /// <summary>
        /// 新增节点
        /// </summary>
        /// <param name="group">数据区分组对象</param>
        /// <returns>数据区的Id</returns>
        int InsertGroup(DataAreaGroup group);

        /// <summary>
        /// 修改节点
        /// </summary>
        /// <param name="group">数据区分组对象</param>
        void UpdateGroup(DataAreaGroup group);

        /// <summary>
        /// 根据节点的Id删除节点
        /// </summary>
        /// <param name="groupId">数据区分组Id</param>
        void DelGroup(int groupId);

        #endregion

        #region 对数据区进行增删改查

        /// <summary>
        /// 创建新的数据区
        /// </summary>
        /// <param name="dataAreaProperty">表的属性</param>
        /// <returns>新的数据区对象</returns>
        DataAreaDefine NewDataArea(DataAreaProperty dataAreaProperty);

        /// <summary>
        /// 生成新的数据区Code
        /// </summary>
        /// <param name="dataAreaProperty">表的属性</param>
        /// <returns>新的数据区编码</returns>
        string GenerateNewCode(DataAreaProperty dataAreaProperty);

        /// <summary>
        /// 插入实例
        /// </summary>
        /// <param name="dataAreaDefine">数据区对象</param>
        /// <returns>最新的数据区的Id</returns>
        int InsertDataArea(DataAreaDefine dataAreaDefine);

        /// <summary>
        ///  更新数据库中的实例
        /// </summary>
        /// <param name="dataAreaDefine">数据区对象</param>
        void UpdateDataArea(DataAreaDefine dataAreaDefine);

        /// <summary>
        ///  从数据库删除实例
        /// </summary>
        /// <param name="id">数据区Id</param>
        void DelDataAreaById(int id);

        /// <summary>
        /// 从数据库删除实例
        /// </summary>
        /// <param name="code">数据区分组标识码</param>
        void DelDataAreaByCode(string code);

        /// <summary>
        /// 节点交换
        /// </summary>
        /// <param name="id1">实体一个标识ID</param>
        /// <param name="id2">实体另外一个标识ID</param>
        void ExchangeDataArea(int id1, int id2);

        /// <summary>
        /// 根据数组的Id查找相应对象数组
        /// </summary>
        /// <param name="groupId">数据区分组Id</param>
        /// <returns>数据区对象列表</returns>
        List<DataAreaDefine> GetChildAreasByGroup(int groupId);

        /// <summary>
        /// 根据分组ID查找相应的数据区
        /// </summary>
        /// <param name="groupId">分组ID</param>
        /// <param name="isRecursive">是否循环</param>
        /// <returns></returns>
        List<DataAreaDefine> GetChildAreasByGroup(int groupId, bool isRecursive);

        /// <summary>
        /// 根据数组的标题查找相应对象数组
        /// </summary>
        /// <param name="title">数据区分组标题</param>
        /// <returns>数据区对象列表</returns>
        List<DataAreaDefine> QueryDataAreaByTitle(string title);

        /// <summary>
        /// 根据数据区分组ID和数据区分组标题 查找相应的数据区
        /// </summary>
        /// <param name="title">数据区分组标题</param>
        /// <param name="id">数据区Id</param>
        /// <returns>数据区对象列表</returns>
        List<DataAreaDefine> QueryDataAreaInGroupByTitle(string title, int id);

        /// <summary>
        /// 根据数据区的Id查找数据区
        /// </summary>
        /// <param name="id">数据区的Id</param>
        /// <returns>数据区对象</returns>
        DataAreaDefine QueryDataAreaById(int id);

        /// <summary>
        /// 为数据区添加分组关联
        /// </summary>
        /// <param name="areaId">数据区的Id</param>
        /// <param name="groupId">数据区分组Id</param>
        void AddAreaToGroup(int areaId, int groupId);

        /// <summary>
        /// 删除数据区的分组关联
        /// </summary>
        /// <param name="areaId">数据区的Id</param>
        /// <param name="groupId">数据区分组Id</param> 
        void RemoveAreaFormGroup(int areaId, int groupId);

        /// <summary>
        /// 根据数据区的Id删除相应的分组关联
        /// </summary>
        /// <param name="areaId">数据区的Id</param>
        void RemoveAllLinkByArea(int areaId);

        /// <summary>
        /// 删除数据区分组关联
        /// </summary>
        /// <param name="groupId">数据区分组Id</param>
        void RemoveAllLinkByGroup(int groupId);

        /// <summary>
        /// 根据数据区的Id查找相应数据区分组集合
        /// </summary>
        /// <param name="areaId">数据区的Id</param>
        /// <returns>数据区的分组Id结合</returns>
        List<int> GetAllLinkGroupIdByAreaId(int areaId);

        /// <summary>
        /// 根据数据区Id查找相应数据区分组对象集合
        /// </summary>
        /// <param name="areaId">数据区的Id</param>
        /// <returns>数据区分组对象列表</returns>
        List<DataAreaGroup> GetAllLinkGroupByAreaId(int areaId);

        #endregion

        #region 激活数据区、取消激活数据区

        /// <summary>
        /// 激活数据区
        /// </summary>
        /// <param name="dataArea">数据区对象</param>
        void ActivateDataArea(DataAreaDefine dataArea);

        /// <summary>
        /// 取消数据区激活
        /// </summary>
        /// <param name="dataArea">数据区对象</param>
        void DeactivateDataArea(DataAreaDefine dataArea);

        #endregion

        #region 从数据库获取数据, 保存到数据库，合并到正式数据

        /// <summary>
        /// 根据数据区编码查找数据区
        /// </summary>
        /// <param name="dataAreaCode">数据区编码</param>
        /// <returns>数据区</returns>
        DataAreaDefine QueryDataAreaByCode(string dataAreaCode);

        /// <summary>
        /// 获取已激活的数据区
        /// </summary>
        /// <returns>已激活的数据区集合</returns>
        List<DataAreaDefine> GetAllActiveDataAreas();

        /// <summary>
        /// 获取所有的数据区
        /// </summary>
        /// <returns>所有数据区列表</returns>
        List<DataAreaDefine> GetAllDataAreas();

        /// <summary>
        /// 获取未分区的数据区
        /// </summary>
        /// <returns>所有未分区数据区列表</returns>
        List<DataAreaDefine> GetAllUnGroupedDataAreas();

        #endregion

        #region 辅助函数

        /// <summary>
        /// 初始化所有的表
        /// </summary>
        /// <param name="area">数据区的定义对象</param>
        /// <param name="clearData">制定是否清楚数据</param>
        void InitAllTable(DataAreaDefine area, bool clearData);

        /// <summary>
        /// 设置数据表是否具有主键约束
        /// </summary>
        /// <param name="area">数据区的定义对象</param>
        /// <param name="enable">是否支持数据约束</param>
        void SetAllTableKeyEnable(DataAreaDefine area, bool enable);

        /// <summary>
        /// 获取数据区的表存储空间名称
        /// </summary>
        /// <returns>表存储空间名称集合</returns>
        List<string> GetAllTableSpace();
        #endregion
    }
}
