/*
 * Exposes the single data-upload implementation through two static properties, and splits the
 * entities a user is authorised for into pages. The paging method builds the same
 * authority-filtered entity query as the utility class. It then fills an array of ordered
 * dictionaries with at most max entries each, and also gathers every key and caption into one flat
 * dictionary.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataState.DataUploadManageImpl;
using CaltaFen.ROL.DataState.Type;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;




namespace CaltaFen.ROL.DataState
{

    /// <summary>
    /// 数据报送工具类
    /// </summary>
    public class DataUploadManager 
    {
        /// <summary>
        /// Kept equal to the area constant in DataUploadExtendImpl.
        /// </summary>
        internal const string UpLoadArea = "";

        public const string RootEntityKey = "";


        /// <summary>
        /// 数据上报实现类实例
        /// </summary>
        public static IDataUpload Instance
        {
            // Instance and ExtendInstance return the same object, typed as the basic and the
            // extended interface.
            get { return DefaultDataUploadExtendImpl; }
        }

        /// <summary>
        /// 数据上报方法扩展接口
        /// </summary>
        /// <remarks>这里面是一些没有公开的方法，是平台数据上报分析报告时所用到的功能，对于
        /// 系统来讲这是扩展的功能</remarks>
        public static IDataUploadExtend ExtendInstance
        {
            get { return DefaultDataUploadExtendImpl; }
        }


        /// <summary>
        /// 对于一个实体的特定表单的附加信息的操作码
        /// </summary>
        public const int FormIdInvalid = 0;

        /// <summary>
        /// Created once, when the type is initialised, and shared by every caller of both
        /// properties.
        /// </summary>
        private static readonly IDataUploadExtend DefaultDataUploadExtendImpl = new DataUploadExtendImpl();


        /// <summary>
        /// 获取分页数据结果集
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="context">上下文</param>
        /// <param name="parentEntityKeyData">树形结果集的顶级实体编码</param>
        /// <param name="getAllChildren">查询是否递归查询所有的子节点</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">地区</param>
        /// <param name="max">指定每页的大小</param>
        /// <param name="allEntityKeys">此返回值指定子结果集中返回的实体键和显示字段</param>
        /// <returns></returns>
        public static EntityKeyAndTitleOrderlyDic[] GetAuthDataKeyInfo(int taskid, CaltaFen.Nep.IContext context,
                                                                string parentEntityKeyData, bool getAllChildren, string period, string dataAreaCode, double max, out Dictionary<string, string> allEntityKeys)
        {
            allEntityKeys = new Dictionary<string, string>();
            EntityViewDefine entityDefine = DataUploadManageUtil.GetDefaultEntityViewDefine(taskid, context);
            IEntityQuery entityQuery = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.MasterKeys = new com.miletra.expression.common.NameValueSet();
            entityQuery.LoadMode = CaltaFen.ROL.DataAccess.EntityLoadMode.All;

            entityQuery.FilterRowByAuthority = true;

            entityQuery.EntityView = entityDefine;
            entityQuery.DataAreaCode = dataAreaCode;
            entityQuery.MasterKeys["时期"] = period;
            entityQuery.DefaultTaskId = taskid;
            using (IEntityTable entityTable = entityQuery.ExecuteReader(context))
            {
                IList<IDataRow> rs;
                bool wasGetAll = false;
                // With an empty parent key there is no parent row to show, so wasGetAll stops the
                // extra slot from being counted below.
                if (parentEntityKeyData == "")
                {
                    rs = getAllChildren ? entityTable.GetAllRows() : entityTable.GetRootRows();
                    wasGetAll = true;
                }
                else
                {
                    rs = getAllChildren ? entityTable.GetAllChildRows(parentEntityKeyData) : entityTable.GetChildRows(parentEntityKeyData);
                }
                int groupCount = 1;//当前的分组总数
                double count = rs.Count;//子结果集的总数
                // A max of zero or less turns paging off, and everything goes into a single group.
                if (max > 0)
                {
                    if (!wasGetAll)
                    {
                        // One slot is reserved for the parent row, which is placed at the front of
                        // group 0.
                        count++;
                    }
                    if (count > max && count > 0 && max > 0)
                    {
                        // Example: a parent with 5 children and max 2 gives count 6 and 3 groups:
                        // [parent, c1], [c2, c3], [c4, c5]. Five root rows with max 2 give
                        // ceil(2.5) = 3 groups.
                        double groups = count / max;
                        groupCount = (int)System.Math.Ceiling(groups);
                    }
                }
                EntityKeyAndTitleOrderlyDic[] groupCollection = new EntityKeyAndTitleOrderlyDic[groupCount];

                int groupIndex = 0;
                int countItem = 0;
                if (parentEntityKeyData != "")
                {
                    IDataRow rowdata = entityTable.FindByEntityKey(parentEntityKeyData);
                    if (rowdata != null)
                    {
                        groupCollection[0] = new EntityKeyAndTitleOrderlyDic();
                        groupCollection[0].Add(rowdata.EntityKeyData, rowdata.RowCaption);
                        allEntityKeys.Add(rowdata.EntityKeyData, rowdata.RowCaption);
                        // The parent row fills the first slot of group 0, so the loop treats that
                        // group as already holding one entry.
                        countItem = 1;
                    }
                }
                foreach (IDataRow row in rs)
                {
                    // A new group starts only when the current one is full. The check comes before
                    // the add, so a group never holds more than max entries.
                    if (countItem == max && max > 0)
                    {
                        countItem = 0;
                        groupIndex++;
                    }
                    if (groupCollection[groupIndex] == null)
                    {
                        groupCollection[groupIndex] = new EntityKeyAndTitleOrderlyDic();
                    }
                    groupCollection[groupIndex].Add(row.EntityKeyData, row.RowCaption);
                    // Uses Dictionary.Add, so a key that appears twice would throw
                    // ArgumentException.
                    allEntityKeys.Add(row.EntityKeyData, row.RowCaption);
                    countItem++;
                }
                return groupCollection;
            }
        }
    }

    /// <summary>
    /// 数据报送时，所采用的服务器缓存的异常
    /// </summary>
    internal class DataStateDataBaseExeception : Exception
    {
        /// <summary>
        /// 服务器缓存异常的构造函数
        /// </summary>
        internal DataStateDataBaseExeception()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// 服务器缓存异常的构造函数
        /// </summary>
        internal DataStateDataBaseExeception(string message)
            :
            base("数据" + StaticName.Upload + "系统数据库数据逻辑异常。" + message)
        {
        }
    }
}
