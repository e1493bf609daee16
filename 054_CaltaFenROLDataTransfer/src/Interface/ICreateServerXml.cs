using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 创建服务器端xml接口
    /// </summary>
    public interface ICreateServerXml
    {
        /// <summary>
        /// 获取xml
        /// </summary>
        string CreateXml { get; }

        /// <summary>
        /// 创建Table节点下的Table_info对象
        /// </summary>
        /// <param name="tableInfo">创建Table_info对象的封装数据</param>
        void CreateTableInfo(ServerTableInfo tableInfo);
        /// <summary>
        /// 创建Table节点下的Table_info对象
        /// </summary>
        /// <param name="tableInfo">创建Table_info对象的封装数据</param>
        void CreateTableInfo(List<ServerTableInfo> tableInfo, IContext rolContext);
        /// <summary>
        /// 创建指定Table节点下的Table_info对象下的Field_infos
        /// </summary>
        /// <param name="fieldInfo">创建Filed_info对象的封装数据</param>
        /// <param name="tableCode">需要插入的Table_info下的Field_infos的Table_code</param>
        /// <param name="isInsertBeforeFirst">是否在个字段插入</param>
        void CreateFieldInfo(ServerFieldInfo fieldInfo, string tableCode, bool isInsertBeforeFirst);

        /// <summary>
        /// 创建Behavior中Entity_Constraint节点
        /// </summary>
        /// <param name="entityConstraint">创建Entity_Constraint的封装数据</param>
        void CreateEntityConstraint(ServerEntityConstraint entityConstraint);

        /// <summary>
        /// 创建Entity_Constraint下的Form_Constraint节点
        /// </summary>
        /// <param name="tableConstraint">创建Table_Constraint的封装数据</param>
        void CreateTableConstraint(ServerTableConstraintImpl tableConstraint);

        /// <summary>
        /// 创建behavior节点中的Behavior_Info节点
        /// </summary>
        /// <param name="loadRootInfo">创建的Behavior_Info节点的封装数据</param>
        void CreateLoadRootInfo(ServerRootInfo loadRootInfo);

        /// <summary>
        /// 创建behavior节点中的Entitys节点
        /// </summary>
        /// <param name="entityInfo">创建behavior节点中Entitys节点下的Entity对象的封装数据</param>
        void CreateEntityInfo(ServerEntityInfo entityInfo);

        /// <summary>
        /// 创建behavior节点中的Entitys节点
        /// </summary>
        /// <param name="entityDetailInfo">创建behavior节点中Entitys节点下的Entity对象的封装数据</param>
        void CreateEntityInfo(ServerEntityDetailInfo entityDetailInfo);

        /// <summary>
        /// 将xml文件保存到指定的目录下。
        /// </summary>
        /// <param name="xmlFilePath">将xml文件保存的名称和路径</param>
        void SaveXmlIntoFile(string xmlFilePath);

        /// <summary>
        /// 根本实例化本类的对象时初始化该参数。此参数用来区分生成的xml存放路径。
        /// </summary>
        int TaskId { get; set; }

        /// <summary>
        /// 创建的xml的目标fmdmCode
        /// </summary>
        string FmdmCode { get; set; }
    }
}
