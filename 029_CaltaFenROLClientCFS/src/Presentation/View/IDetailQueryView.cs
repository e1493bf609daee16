using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.Client.CFS.Presentation.View
{
    /// <summary>
    /// 合并明细查询界面：按合并体系加载抵销明细
    /// </summary>
    public interface IDetailQueryView
    {
        /// <summary>
        /// 合并体系
        /// </summary>
        int CldSys { get; set; }

        /// <summary>
        /// 加载数据
        /// </summary>
        void LoadData(List<CttSubItems> cttSubItemses);
    }
}
