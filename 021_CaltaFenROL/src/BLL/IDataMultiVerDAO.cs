using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Class ：MultiDataVerDAO.cs
    /// Date  ：2010-11-05
    /// Desc  ：数据多版本业务逻辑层
    /// </summary>
    public interface IDataMultiVerDAO
    {
        #region 数据版本定义方法

        /// <summary>
        /// 创建数据版本表
        /// </summary>
        /// <returns></returns>
        bool CreateDataVersionTable();

        /// <summary>
        /// 清空数据版本表
        /// </summary>
        /// <returns></returns>
        bool ClearDataVersionTable();

        /// <summary>
        /// 插入数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        bool InsertDataVersion(DataVersionDefine mDataVersionDefine);

        /// <summary>
        ///  批量插入数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefines"></param>
        /// <returns></returns>
        bool InsertDataVersions(List<DataVersionDefine> mDataVersionDefines);

        /// <summary>
        ///  修改数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        bool UpdateDataVersion(DataVersionDefine mDataVersionDefine);

        /// <summary>
        ///  批量修改数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefines"></param>
        /// <returns></returns>
        bool UpdateDataVersions(List<DataVersionDefine> mDataVersionDefines);

        /// <summary>
        ///  删除数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        bool DeleteDataVersion(DataVersionDefine mDataVersionDefine);

        /// <summary>
        ///  批量删除数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefines"></param>
        /// <returns></returns>
        bool DeleteDataVersions(List<DataVersionDefine> mDataVersionDefines);

        /// <summary>
        ///  删除数据版本定义
        /// </summary>
        /// <param name="mTaskId"></param>
        /// <param name="mDataAreaCode"></param>
        /// <param name="mMasterKeys"></param>
        /// <param name="mVersionIndex"></param>
        /// <returns></returns>
        bool DeleteDataVersion(int mTaskId, string mDataAreaCode, string mMasterKeys, string mVersionIndex);

        /// <summary>
        /// 获取数据版本总数
        /// </summary>
        /// <param name="mTaskId"></param>
        /// <param name="mDataAreaCode"></param>
        /// <param name="mMasterKeys"></param>
        /// <returns></returns>
        int GetVersionCount(int mTaskId, string mDataAreaCode, string mMasterKeys);

        /// <summary>
        /// 获取最大数据版本号
        /// </summary>
        /// <param name="mTaskId"></param>
        /// <param name="mDataAreaCode"></param>
        /// <param name="mMasterKeys"></param>
        /// <returns></returns>
        int GetMaxVersionIndex(int mTaskId, string mDataAreaCode, string mMasterKeys);

        /// <summary>
        ///  确定是否存在数据版本定义，与HasRow方法区别在于忽略versionIndex键
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        bool IsExistDataRecord(DataVersionDefine mDataVersionDefine);

        /// <summary>
        ///  查询数据版本定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="versionIndex"></param>
        /// <returns></returns>
        DataVersionDefine GetDataVersionDefine(int taskId, string dataAreaCode, string masterKeys, int versionIndex);

        /// <summary>
        /// Looks up a single version definition by its own id rather than by the task, data area,
        /// master keys and version index that together identify it.
        /// </summary>
        DataVersionDefine GetDataVersionDefine(int versionId);

        /// <summary>
        ///  查询数据版本定义集合
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        List<DataVersionDefine> GetDataVersionDefinesDesc(int taskId, string dataAreaCode, string masterKeys);

        /// <summary>
        /// Same descending list as the overload above, but with no data area filter, so versions
        /// from every data area under the task and master keys are returned.
        /// </summary>
        List<DataVersionDefine> GetDataVersionDefinesDesc(int taskId, string masterKeys);

        /// <summary>
        /// Version definitions for one task, data area and master keys, narrowed by a version id;
        /// which side of that id is kept is not fixed by this signature.
        /// </summary>
        List<DataVersionDefine> GetDataVersionDefines(int taskId, string dataAreaCode, string masterKeys, int versionId);

        /// <summary>
        ///  判断当前数据版本是否最新版本
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        bool IsNewestDataRecord(DataVersionDefine mDataVersionDefine);

        /// <summary>
        /// 判断当前数据版本是否最新版本
        /// </summary>
        /// <param name="mVersionId"></param>
        /// <returns></returns>
        bool IsNewestDataRecord(int mVersionId);

        /// <summary>
        ///  获取最新数据版本定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        DataVersionDefine GetNewestDataRecord(int taskId, string dataAreaCode, string masterKeys);

        #endregion

        #region 固定表增量存储方法

        /// <summary>
        /// 创建固定表增量表
        /// </summary>
        /// <returns></returns>
        bool CreateFixedIncrementTable();

        /// <summary>
        /// 清空固定表增量表
        /// </summary>
        /// <returns></returns>
        bool ClearFixedIncrementTable();

        /// <summary>
        /// 增加固定表增量记录
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        bool InsertFixedIncrement(FixedDataIncrmtDefine mFixedTableIncrmtDefine);

        /// <summary>
        ///  批量增加固定表增量记录
        /// </summary>
        /// <param name="mFixedTableIncrmtDefines"></param>
        /// <returns></returns>
        bool InsertFixedIncrements(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines);

        /// <summary>
        ///  修改固定表增量记录
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        bool UpdateFixedIncrement(FixedDataIncrmtDefine mFixedTableIncrmtDefine);

        /// <summary>
        ///  修改固定表增量记录
        /// </summary>
        /// <param name="mFixedTableIncrmtDefines"></param>
        /// <returns></returns>
        bool UpdateFixedIncrement(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines);

        /// <summary>
        ///  删除固定表增量记录
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        bool DeleteFixedIncrement(FixedDataIncrmtDefine mFixedTableIncrmtDefine);

        /// <summary>
        ///  批量删除固定表增量记录
        /// </summary>
        /// <param name="mFixedTableIncrmtDefines"></param>
        /// <returns></returns>
        bool DeleteFixedIncrements(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines);

        /// <summary>
        ///  删除指定的一条固定表增量记录
        /// </summary>
        /// <param name="mVersionId"></param>
        /// <param name="mFormId"></param>
        /// <param name="mDataRegionId"></param>
        /// <param name="mDataLinkId"></param>
        /// <returns></returns>
        bool DeleteFixedIncrement(int mVersionId, int mFormId, int mDataRegionId, int mDataLinkId);

        /// <summary>
        ///  删除指定版本的全部固定表增量记录
        /// </summary>
        /// <param name="mVersionId"></param>
        /// <returns></returns>
        bool DeleteFixedIncrements(int mVersionId);
        /// <summary>
        /// Array form of the delete above, removing the fixed-table increment records of several
        /// versions in one call; the effect of an empty array is left to the implementation.
        /// </summary>
        bool DeleteFixedIncrements(int[] mVersionIds);

        /// <summary>
        ///  确定是否存在增量文件
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        bool IsExistDataRecord(FixedDataIncrmtDefine mFixedTableIncrmtDefine);

        /// <summary>
        ///  确认是否存在上一版本
        /// </summary>
        /// <returns></returns>
        bool IsExistPreVersionDataRecord();

        /// <summary>
        /// Fixed-table increment records of one data version restricted to a single data link id,
        /// without naming a form or data region.
        /// </summary>
        List<FixedDataIncrmtDefine> QueryFixedDataIncrmtDefines(int dataVersionId, int dataLinkId);

        /// <summary>
        ///  获取全部固定表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <returns></returns>
        FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId);

        /// <summary>
        /// Same lookup as the four-key overload with dimension data added as a fifth key, so one
        /// data link can hold a separate record per dimension value.
        /// </summary>
        FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string dimensionData);

        /// <summary>
        ///  获取固定表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, int formId, int dataRegionId, Boolean IsAll);

        /// <summary>
        ///  获取固定表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, int formId, Boolean IsAll);

        /// <summary>
        ///  根据数据版本ID获取全部固定表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, Boolean IsAll);
        /// <summary>
        /// Fixed-table increments across several versions at once; IsAll carries the same meaning
        /// as in the single-version overloads.
        /// </summary>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int[] versionIds, Boolean IsAll);
        /// <summary>
        /// As the overload above, but limited to a single form.
        /// </summary>
        List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int[] versionIds, int formId, Boolean IsAll);

        #endregion

        #region 浮动表增量存储方法

        /// <summary>
        /// 创建浮动表增量表
        /// </summary>
        /// <returns></returns>
        bool CreateFloatTableIncrementTable();

        /// <summary>
        /// 清空浮动表增量表
        /// </summary>
        /// <returns></returns>
        bool ClearFloatTableIncrementTable();

        /// <summary>
        ///  增加浮动表增量记录
        /// </summary>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        bool InsertFloatTableIncrement(FloatDataIncrmtDefine mFloatTableIncrmtDefine);

        /// <summary>
        ///  批量增加浮动表增量记录
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines"></param>
        /// <returns></returns>
        bool InsertFloatTableIncrements(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines);

        /// <summary>
        ///  修改浮动表增量记录
        /// </summary>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        bool UpdateFloatTableIncrement(FloatDataIncrmtDefine mFloatTableIncrmtDefine);

        /// <summary>
        ///  批量修改浮动表增量记录
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines"></param>
        /// <returns></returns>
        bool UpdateFloatTableIncrements(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines);

        /// <summary>
        ///  删除浮动表增量记录
        /// </summary>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        bool DeleteFloatTableIncrement(FloatDataIncrmtDefine mFloatTableIncrmtDefine);

        /// <summary>
        ///  批量删除浮动表增量记录
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines"></param>
        /// <returns></returns>
        bool DeleteFloatTableIncrements(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines);

        /// <summary>
        ///  删除指定的一条浮动表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="rowKeys"></param>
        /// <returns></returns>
        bool DeleteFloatTableIncrement(int versionId, int formId, int dataRegionId, string rowKeys);

        /// <summary>
        ///  删除指定版本的全部浮动表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        bool DeleteFloatTableIncrements(int versionId);
        /// <summary>
        /// Array form of the delete above, removing the float-table increment records of several
        /// versions together.
        /// </summary>
        bool DeleteFloatTableIncrements(int[] versionIds);

        /// <summary>
        ///  确定是否存在浮动表增量记录
        /// </summary>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        bool IsExistDataRecord(FloatDataIncrmtDefine mFloatTableIncrmtDefine);

        /// <summary>
        ///  获取指定唯一对应的浮动表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="rowKeys"></param>
        /// <returns></returns>
        FloatDataIncrmtDefine GetFloatTableIncrmtDefine(int versionId, int formId, int dataRegionId, string rowKeys);

        /// <summary>
        ///  获取浮动表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, int dataRegionId, Boolean IsAll);

        /// <summary>
        ///  获取浮动表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, Boolean IsAll);

        /// <summary>
        ///  根据数据版本ID获取浮动表增量记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, Boolean IsAll);
        /// <summary>
        /// Float-table increments across several versions at once; IsAll carries the same meaning
        /// as in the single-version overloads.
        /// </summary>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int[] versionIds, Boolean IsAll);
        /// <summary>
        /// As the overload above, but limited to a single form.
        /// </summary>
        List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int[] versionIds, int formId, Boolean IsAll);
        /// <summary>
        /// Hands back the float-table increments of one version as a lazy sequence, so rows can be
        /// consumed as they are read instead of being held in one list.
        /// </summary>
        IEnumerable<FloatDataIncrmtDefine> YieldGetFloatTableIncrmtDefines(int versionId);
        #endregion
    }
}
