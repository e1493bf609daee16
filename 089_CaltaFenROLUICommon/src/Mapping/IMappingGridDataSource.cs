using com.miletra.grid;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.UI.Common.Mapping
{
    /// <summary>
    /// 实现复杂映射数据源
    /// </summary>
    public interface IMappingGridDataSource : IGridDataSource,ITDAttributeAdapter
    {
        /// <summary>
        /// 设置数据集
        /// </summary>
        /// <param name="mappingData"></param>
        void SetMappingData(IMappingDataGeneral mappingData);

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="gridModel"></param>
        void SetModel(MappingTableGridModel gridModel);


        /// <summary>
        /// 加载需要显示的数据
        /// </summary>
        FormData LoadFormData();

        /// <summary>
        /// 保存修改的数据
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        bool SaveFormData(FormData formData);

        /// <summary>
        /// 获得当前页
        /// </summary>
        /// <returns></returns>
        int GetCurrentPage();

        /// <summary>
        /// 获得总页数
        /// </summary>
        /// <returns></returns>
        int GetPageCount();

        /// <summary>
        /// 获得表格的Id
        /// </summary>
        /// <returns></returns>
        int GetFormId();
    }
}
