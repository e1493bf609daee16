using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.Library;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Common.Mapping
{
    /// <summary>
    /// Mapping data is set up once with its initial parameters and a context before any other use.
    /// </summary>
    public interface IMappingData
    {
        void SetInitParams(object initParams, IContext rolContext);

        object GetInitParams();
    }

    /// <summary>
    /// Paged, grid-shaped set of key/value mappings. Row and column indexes are assumed to refer to
    /// the current page, selected by CurrentPage.
    /// </summary>
    public interface IMappingDataGeneral : IMappingData
    {
        #region 映射后数据处理方法
        /// <summary>
        /// 映射后的数据
        /// </summary>
        List<KeyValue> MappingValues { get;}

        /// <summary>
        /// 判断该列值是否可以修改
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        bool CanEdit(int col);

        /// <summary>
        /// 获得某个值
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        string GetCellValue(int row, int col);

        /// <summary>
        /// 添加一组映射值
        /// </summary>
        /// <param name="keyValues"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        bool AddValues(List<KeyValue> keyValues, IContext rolContext);

        /// <summary>
        /// 删除指定行
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        bool DelValues(List<int> rows);

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="keyValues"></param>
        /// <param name="rolContext"></param>
        /// <param name="isNew">该keyValues是否是数据库中没有的新值</param>
        /// <returns></returns>
        bool SetValue(List<KeyValue> keyValues, IContext rolContext, bool isNew);


        /// <summary>
        /// 当前页
        /// </summary>
        int CurrentPage { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        int TotalPage { get; }

        /// <summary>
        /// 显示列数
        /// </summary>
        int ColNum { get; }

        /// <summary>
        /// 显示行数
        /// </summary>
        int RowNum { get; }
        
        /// <summary>
        /// 获得数据集的值，返回该数值在当前数据集的位置
        /// </summary>
        /// <param name="value"></param>
        /// <param name="currentPlace">当前位置，会在下一列搜索或搜索下一个值</param>
        /// <returns></returns>
        int[] GetPlaceByValue(string value, int[] currentPlace);

        /// <summary>
        /// 删除数据集中保存的表名所有的映射关系
        /// </summary>
        /// <returns></returns>
        bool DelAllValues();

        /// <summary>
        /// 获得数据集日志
        /// </summary>
        string LogInfo { get; }
        #endregion
    }
}
