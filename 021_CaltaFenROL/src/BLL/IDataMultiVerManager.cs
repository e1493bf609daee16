using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.Grid;
using System.Web.Security;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.DefinitionImpl;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Class ：MultiDataVerManager.cs
    /// Date  ：2010-11-01
    /// Desc  ：数据多版本逻辑管理类
    /// </summary>
    internal interface IDataMultiVerManager
    {
        #region 版本定义内部方法

        /// <summary>
        ///  获取多版本数据文件数量
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        int GetDataVersionsCount(int taskId, string dataAreaCode, string masterKeys);

        /// <summary>
        ///  获取最大版本号
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        int GetMaxVersionIndex(int taskId, string dataAreaCode, string masterKeys);

        #endregion

        #region 版本定义对外方法

        /// <summary>
        ///  创建新多版本数据定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        DataVersionDefine CreateDataVersionDefine(int taskId, string dataAreaCode, string masterKeys, IContext rolContext);

        /// <summary>
        ///  创建新多版本数据定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="period"></param>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        List<DataVersionDefine> CreateDataVersionDefines(int taskId, string dataAreaCode, string period, string[] entityKeys, IContext rolContext);

        /// <summary>
        /// Looks up a single version definition by its own id.
        /// </summary>
        DataVersionDefine GetDataVersionDefine(int versionId);

        /// <summary>
        /// Looks up a single version definition by task, data area, master keys and version index;
        /// the index counts within that key set, while the version id is unique on its own.
        /// </summary>
        DataVersionDefine GetDataVersionDefine(int taskId, string dataAreaCode, string masterKeys, int versionIndex);

        /// <summary>
        /// Every version for the task, data area and master keys, in descending order.
        /// </summary>
        List<DataVersionDefine> GetAllDataVersionDefinesDesc(int taskId, string dataAreaCode, string masterKeys);

        /// <summary>
        /// Descending version list for the task and master keys across every data area.
        /// </summary>
        List<DataVersionDefine> GetDataVersionDefinesDesc(int taskId, string masterKeys);
        /// <summary>
        ///  获取截至指定版本在内的全部增量信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="versionIndex"></param>
        /// <returns></returns>
        List<DataVersionDefine> GetAllDataVersionDefinesExcept(int taskId, string dataAreaCode, string masterKeys, int versionId);

        /// <summary>
        /// Fixed-table increments lying between the original version and the given one, covering
        /// the versions skipped in between.
        /// </summary>
        List<FixedDataIncrmtDefine> GetFixedDiffFromDataVersions(DataVersionDefine mDataVersionDefineOriginal, DataVersionDefine mDataVersionDefine);
        /// <summary>
        /// Float-table counterpart of the fixed-table difference above.
        /// </summary>
        List<FloatDataIncrmtDefine> GetFloatDiffFromDataVersions(DataVersionDefine mDataVersionDefineOriginal, DataVersionDefine mDataVersionDefine);
        /// <summary>
        /// The single and batch version definition operations that follow are the manager-level
        /// forms of the matching DAO calls.
        /// </summary>
        bool UpdateDataVersionDefine(DataVersionDefine mDataVersionDefine);
        bool InsertDataVersionDefine(DataVersionDefine mDataVersionDefine);
        bool DeleteDataVersionDefine(DataVersionDefine mDataVersionDefine);
        bool DeleteDataVersionDefines(List<DataVersionDefine> mDataVersionDefines);
        bool InsertDataVersionDefines(List<DataVersionDefine> mDataVersionDefines);
        /// <summary>
        /// Per the DAO note, this existence check ignores the version index key and matches only
        /// the remaining keys.
        /// </summary>
        bool IsExistDataVersionDefine(DataVersionDefine mDataVersionDefine);

        #endregion

        #region 固定表增量操作内部方法

        /// <summary>
        ///  获取指定版本指定数据源的固定表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <param name="originalData"></param>
        /// <returns></returns>
        FixedDataIncrmtDefine CreateFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string originalData);
        /// <summary>
        ///  获取指定版本指定数据源的固定表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <param name="originalData"></param>
        /// <returns></returns>
        FixedDataIncrmtDefine CreateFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string dimensionData, string originalData);

        /// <summary>
        ///  获取指定版本指定数据源的固定表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <returns></returns>
        FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId);
        /// <summary>
        ///  获取指定版本指定数据源的固定表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <param name="originalData"></param>
        /// <returns></returns>
        FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string dimensionData);


        /// <summary>
        ///  获取指定版本的全部固定表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, int formId, int dataRegionId, Boolean IsAll);

        /// <summary>
        ///  获取指定版本的全部固定表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, int formId, Boolean IsAll);
        /// <summary>
        /// Fixed-table increments across several versions, limited to a single form.
        /// </summary>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int[] versionIds, int formId, Boolean IsAll);

        /// <summary>
        ///  获取当前版本指定实体键的基于当前版本的固定表增量定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int[] versionIds, Boolean IsAll);
        /// <summary>
        /// Looks up increments by entity key values (task, data area, master keys) rather than by a
        /// version id.
        /// </summary>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefinesByEntityKeys(int taskId, string dataAreaCode, string masterKeys, Boolean IsAll);

        /// <summary>
        ///  获取当前版本指定表的基于当前版本的固定表增量定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="formId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefinesByFormId(int taskId, string dataAreaCode, string masterKeys, int formId, Boolean IsAll);

        /// <summary>
        ///  获取全部固定表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetAllFixedTableIncrmtDefinesByVersionId(int versionId, Boolean IsAll);

        #endregion

        #region 固定表增量操作对外方法

        /// <summary>
        /// 创建单条指定的固定表增量定义
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        bool InsertFixedTableIncrmtDefine(FixedDataIncrmtDefine mFixedTableIncrmtDefine);

        /// <summary>
        ///  删除单条指定的固定表增量定义
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        bool DeleteFixedTableIncrmtDefine(FixedDataIncrmtDefine mFixedTableIncrmtDefine);

        /// <summary>
        ///  批量创建指定的固定表增量定义
        /// </summary>
        /// <param name="mFixedTableIncrmtDefines"></param>
        /// <returns></returns>
        bool InsertFixedTableIncrmtDefines(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines);

        /// <summary>
        ///  批量删除指定的固定表增量定义
        /// </summary>
        /// <param name="mFixedTableIncrmtDefines"></param>
        /// <returns></returns>
        bool DeleteFixedTableIncrmtDefines(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines);

        /// <summary>
        ///  删除制定版本的全部固定表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        bool DeleteFixedTableIncrmtDefines(int versionId);
        /// <summary>
        /// Array form of the delete above, removing fixed-table increments for several versions
        /// together.
        /// </summary>
        bool DeleteFixedTableIncrmtDefines(int[] versionIds);
        /// <summary>
        ///  判断是否存在固定表增量定义
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        bool IsExistFixedTableIncrmtDefines(FixedDataIncrmtDefine mFixedTableIncrmtDefine);

        /// <summary>
        /// Fixed-table increments of one data version restricted to a single data link id.
        /// </summary>
        List<FixedDataIncrmtDefine> QueryFixedDataIncrmtDefines(int dataVersionId, int dataLinkId);
        #endregion

        #region 浮动表增量操作声明内部方法

        /// <summary>
        ///  获取指定版本指定数据源的浮动表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="rowKeys"></param>
        /// <param name="operateType"></param>
        /// <returns></returns>
        FloatDataIncrmtDefine CreateFloatTableIncrmtDefine(int versionId, int formId, int dataRegionId, string rowKeys, OperateType operateType, int dataFromVerId, string originalData);

        /// <summary>
        ///  获取指定版本的指定浮动表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="rowKeys"></param>
        /// <returns></returns>
        FloatDataIncrmtDefine GetFloatTableIncrmtDefine(int versionId, int formId, int dataRegionId, string rowKeys);

        /// <summary>
        ///  获取指定版本指定数据源的浮动表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, int dataRegionId, Boolean IsAll);

        /// <summary>
        ///  获取指定版本指定表的浮动表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, Boolean IsAll);
        /// <summary>
        /// Float-table increments across several versions, limited to a single form.
        /// </summary>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int[] versionIds, int formId, Boolean IsAll);

        /// <summary>
        ///  获取当前版本基于上一个数据版本的，指定实体中的浮动表增量定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int[] versionIds, Boolean IsAll);
        /// <summary>
        /// Looks up float increments by entity key values (task, data area, master keys) rather
        /// than by a version id.
        /// </summary>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefinesByEntityKeys(int taskId, string dataAreaCode, string masterKeys, Boolean IsAll);
       
        
        /// <summary>
        ///  获取当前版本基于上一版本的指定报表的报表增量定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="formId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefinesByFormId(int taskId, string dataAreaCode, string masterKeys, int formId, Boolean IsAll);

        /// <summary>
        ///  获取全部浮动表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetAllFloatTableIncrmtDefinesByVersionId(int versionId, Boolean IsAll);

        #endregion

        #region 浮动表增量操作对外方法

        /// <summary>
        /// 插入单条指定的浮动表增量定义
        /// </summary>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        bool InsertFloatTableIncrmtDefine(FloatDataIncrmtDefine mFloatTableIncrmtDefine);

        /// <summary>
        /// 删除单条指定的浮动表增量定义
        /// </summary>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        bool DeleteFloatTableIncrmtDefine(FloatDataIncrmtDefine mFloatTableIncrmtDefine);

        /// <summary>
        ///  批量创建指定的浮动表增量定义
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines"></param>
        /// <returns></returns>
        bool InsertFloatTableIncrmtDefines(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines);

        /// <summary>
        ///  批量删除指定的浮动表增量定义
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines"></param>
        /// <returns></returns>
        bool DeleteFloatTableIncrmtDefines(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines);

        /// <summary>
        ///  删除制定版本的全部浮动表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        bool DeleteFloatTableIncrmtDefines(int versionId);
        /// <summary>
        /// Array form of the delete above, removing float-table increments for several versions
        /// together.
        /// </summary>
        bool DeleteFloatTableIncrmtDefines(int[] versionIds);

        /// <summary>
        ///  删除指定的浮动表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="rowKeys"></param>
        /// <returns></returns>
        bool DeleteFloatTableIncrmtDefines(int versionId, int formId, int dataRegionId, string rowKeys);

        /// <summary>
        ///  更新指定的浮动表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        bool UpdateFloatTableIncrmtDefine(FloatDataIncrmtDefine mFloatTableIncrmtDefine);

        /// <summary>
        /// 判断是否存在指定的浮动表增量定义
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines"></param>
        /// <returns></returns>
        bool IsExistFloatTableIncrmtDefines(FloatDataIncrmtDefine mFloatTableIncrmtDefine);

        #endregion
    }
}
