/*
 * Resolves the fields and tables behind a data region. GetFieldInRegion asks the runtime view
 * controller for every link in the region. It keeps only links whose expression is a plain integer
 * and looks each one up as a field id through the data-definitions runtime controller. Both
 * controllers come from their factories each time their property is read, so the methods share no
 * state; neither method reads TaskId.
 */
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.Common.SortFieldSetting
{
    public class Helper
    {
        /// <summary>
        /// 任务Id 以为排序字段设置是作用于任务的 所有做了任务过滤
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 运行视图控制器
        /// </summary>
        private IRunTimeViewController DataViewGetter
        {
            get
            {
                IViewDefinitionsManager ViewDefinitionsManager =
                            ViewDefinitionsManagerFactory.NewInstance();
                return ViewDefinitionsManager.GetRuntimeViewController();
            }
        }
        
        /// <summary>
        /// Like DataViewGetter, this builds a new manager through its factory on every read, so
        /// GetFieldInRegion creates one for each link it looks up.
        /// </summary>
        private IDataDefinitionsRuntimeController DataDefineGatter
        {
            get
            {
                IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
                return dataDefinitionsManager.GetRuntimeController();
            }
        }
        
        /// <summary>
        /// 获取域中包含的字段
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public List<FieldDefine> GetFieldInRegion(int dataRegionId)
        {
            List<FieldDefine> list = new List<FieldDefine>();
            //获取域中所有链接配置
            IList<DataLinkDefine> values = DataViewGetter.GetAllLinksInRegion(dataRegionId);
            int fieldId;
            FieldDefine fieldDefine;
            foreach (DataLinkDefine item in values)
            {
                //判断linkexpress中是fieldid还是公式
                if (Int32.TryParse(item.LinkExpression, out fieldId))
                {
                    // A link expression such as "1024" is taken as field id 1024 and queried; a
                    // formula fails the parse and the link is skipped. The result is added exactly
                    // as the query returns it.
                    fieldDefine = DataDefineGatter.QueryFieldDefine(fieldId);
                    list.Add(fieldDefine);
                }
            }
            // An empty list means the region has no links holding a plain field id.
            return list;
        }

        /// <summary>
        /// 根据表格Id获取相应的表格定义
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public TableDefine GetTableDefineById(int tableId)
        {
            return DataDefineGatter.QueryTableDefine(tableId);
        }
    }
}
