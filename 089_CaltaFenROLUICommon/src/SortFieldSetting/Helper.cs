/*
 * Resolves the field definitions behind a data region and looks up table definitions, using
 * runtime controllers from the view and data definition manager factories. GetFieldInRegion takes
 * the region's data links from the view controller and turns each numeric link expression into a
 * field definition through the data definition controller.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.Common.SortFieldSetting
{
    public class Helper
    {

        #region 外部属性
        public int TaskId { get; set; }
        #endregion

        #region 数据访问
        /// <summary>
        /// This property and DataDefineGatter call their factory again on every read; the class
        /// does not cache the controller.
        /// </summary>
        IRunTimeViewController DataViewGetter
        {
            get
            {
                IViewDefinitionsManager ROL_VIEW_MANAGER = ViewDefinitionsManagerFactory.NewInstance();
                IRunTimeViewController _DataViewer = ROL_VIEW_MANAGER.GetRuntimeViewController();
                return _DataViewer;
            }
        }
        IDataDefinitionsRuntimeController DataDefineGatter
        {
            get
            {
                IDataDefinitionsManager ROL_VIEW_MANAGER = DataDefinitionsManagerFactory.NewInstance();
                IDataDefinitionsRuntimeController DataDefineGatter
                    = ROL_VIEW_MANAGER.GetRuntimeController();
                return DataDefineGatter;
            }
        }
        #endregion

        #region 字段与表定义
        /// <summary>
        /// 获取相应数据区域内的字段定义
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public List<FieldDefine> GetFieldInRegion(int dataRegionId)
        {
            //构造数据区域内的数据集合
            List<FieldDefine> FieldList = new List<FieldDefine>();
            IList<DataLinkDefine> allDataLinksInDataRegion = DataViewGetter
                .GetAllLinksInRegion(dataRegionId);
            int tmp;
            //构建相应的数据
            foreach (DataLinkDefine dataLinkDefineInDataRegion in allDataLinksInDataRegion)
            {
                // A link expression that parses as an integer is treated as a field ID, so "42"
                // looks up field 42. Non-numeric expressions are skipped, which means the result
                // can be shorter than the link list; it keeps the links' order.
                if (int.TryParse(dataLinkDefineInDataRegion.LinkExpression, out tmp))
                {
                    // DataDefineGatter is read inside the loop, so each numeric link goes through
                    // the factory again.
                    FieldDefine fieldDefine = DataDefineGatter.QueryFieldDefine(tmp);
                    FieldList.Add(fieldDefine);
                }
            }
            return FieldList;
        }

        /// <summary>
        /// 获取相应表定义
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public TableDefine GetTableDefineById(int tableId)
        {

            return DataDefineGatter.QueryTableDefine(tableId);
        }

        #endregion
    }

}
