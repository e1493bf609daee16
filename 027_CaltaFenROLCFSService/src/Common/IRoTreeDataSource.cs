using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 通用树形控件数据源
    /// </summary>
    public interface IRoTreeDataSource
    {

        /// <summary>
        /// 获取根节点
        /// </summary>
        /// <returns></returns>
        List<IRoTreeNode> GetRootNodes();


        /// <summary>
        /// 获取子节点
        /// </summary>
        /// <param name="pNode">父节点</param>
        /// <returns></returns>
        List<IRoTreeNode> GetChildrenNodes(IRoTreeNode pNode);



    }
}
