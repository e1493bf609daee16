using System;
using System.Collections.Generic;
using System.Collections;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.Controls;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.DefinitionImpl;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.Datas;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Service-level contract for versioned data: it creates and reads version definitions,
    /// computes differences between versions and stores fixed- and float-table increments.
    /// </summary>
    public interface IDataMultiVerServices
    {
        #region 版本定义方法

        /// <summary>
        ///  创建新数据版本定义,并直接保存为产品数据版本
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKeys"></param>
        /// <returns>数据版本定义，包含了新版本的ID，如果是本地化，会数据备份会在本方法中由ROL自行</returns>
        DataVersionDefine CreateDataVersionDirectly(int taskId, string dataAreaCode, NameValueSet entityKeys, IContext rolContext);

        /// <summary>
        ///  创建新数据版本定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        DataVersionDefine CreateDataVersionDefine(int taskId, string dataAreaCode, NameValueSet entityKeys, IContext rolContext);

        /// <summary>
        /// Looks up a single version definition by its own id.
        /// </summary>
        DataVersionDefine GetDataVersionDefine(int versionId);

        #region 处理周期化
        /// <summary>
        /// Creates one version definition per entity key for the given period, using the string-key
        /// form in place of a NameValueSet.
        /// </summary>
        List<DataVersionDefine> CreateDataVersionDefines(int taskId, string dataAreaCode, string period, string[] entityKeys, IContext rolContext);
        /// <summary>
        /// Looks up a single version definition by task, data area, master keys and version index.
        /// </summary>
        DataVersionDefine GetDataVersionDefine(int taskId, string dataAreaCode, string masterKeys, int versionIndex);
        #endregion

        #region 获取数据版本信息

        /// <summary>
        ///  获取数据版本定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        DataVersionDefine GetNewestDataVersionDefine(int taskId, string dataAreaCode, string masterKeys);

        /// <summary>
        ///  获取全部数据版本定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        List<DataVersionDefine> GetAllDataVersionDefines(int taskId, string dataAreaCode, string masterKeys);

        /// <summary>
        ///  获取截至指定版本在内的全部增量信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="versionIndex"></param>
        /// <returns></returns>
        List<DataVersionDefine> GetAllDataVersionDefinesExceptNewest(int taskId, string dataAreaCode, string masterKeys);
        #endregion

        #region 获取全部版本间的差异定义

        /// <summary>
        /// 获取从当前版本到指定版本的固定表差异定义集合
        /// </summary>
        /// <param name="dataVersionDefinesPre"></param>
        /// <param name="dataVersionDefine"></param>
        /// <param name="includeCurrent"></param>
        /// <returns></returns>
        List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, DataVersionDefine[] mDataVersionDefinePres, Boolean includeCurrent);

        /// <summary>
        /// Same as the overload above, but the differences are limited to a single form.
        /// </summary>
        List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, DataVersionDefine[] mDataVersionDefinePres, int formId, Boolean includeCurrent);

        /// <summary>
        /// Supplies the current version explicitly, so the comparison does not have to look up the
        /// newest one.
        /// </summary>
        List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, DataVersionDefine mDataVersionDefineCurr, DataVersionDefine[] mDataVersionDefinePres, Boolean includeCurrent);

        /// <summary>
        /// Explicit current version combined with a single-form filter.
        /// </summary>
        List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, DataVersionDefine mDataVersionDefineCurr, DataVersionDefine[] mDataVersionDefinePres, int formId, Boolean includeCurrent);

        /// <summary>
        /// Previous versions are passed as ids rather than as definition objects.
        /// </summary>
        List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, Int32[] mDataVersionDefineIds, Boolean includeCurrent);
        /// <summary>
        /// Id-based form of the overload above, limited to a single form.
        /// </summary>
        List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, Int32[] mDataVersionDefineIds, int formId, Boolean includeCurrent);

        /// <summary>
        /// 获取从当前版本到指定版本的浮动表差异定义集合
        /// </summary>
        /// <param name="dataVersionDefinesPre"></param>
        /// <returns></returns>
        List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(DataVersionDefine[] mDataVersionDefinePres);

        /// <summary>
        /// Float-table differences limited to a single form.
        /// </summary>
        List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(DataVersionDefine[] mDataVersionDefinePres, int formId);

        /// <summary>
        /// Supplies the current version explicitly for the float-table comparison.
        /// </summary>
        List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(DataVersionDefine mDataVersionDefineCurr, DataVersionDefine[] mDataVersionDefinePres);

        /// <summary>
        /// Explicit current version combined with a single-form filter.
        /// </summary>
        List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(DataVersionDefine mDataVersionDefineCurr, DataVersionDefine[] mDataVersionDefinePres, int formId);

        /// <summary>
        /// Previous versions are passed as ids rather than as definition objects.
        /// </summary>
        List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(Int32[] mDataVersionDefineIds);
        /// <summary>
        /// Id-based form of the overload above, limited to a single form.
        /// </summary>
        List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(Int32[] mDataVersionDefineIds, int formId);
        /// <summary>
        /// 获取从当前版本到指定版本的固定表差异定义集合，包含中间跨过的
        /// </summary>
        /// <param name="mDataVersionDefineOriginal"></param>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetFixedDiffFromDataVersions(DataVersionDefine mDataVersionDefineOriginal, DataVersionDefine mDataVersionDefine);

        /// <summary>
        /// 获取从当前版本到指定版本的固定表差异定义集合，包含中间跨过的
        /// </summary>
        /// <param name="mDataVersionDefineOriginal"></param>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetFloatDiffFromDataVersions(DataVersionDefine mDataVersionDefineOriginal, DataVersionDefine mDataVersionDefine);

        #endregion

        /// <summary>
        ///  修改数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        bool UpdateDataVersionDefine(DataVersionDefine mDataVersionDefine);

        /// <summary>
        /// 插入数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        bool InsertDataVersionDefine(DataVersionDefine mDataVersionDefine);

        /// <summary>
        /// 删除数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        bool DeleteDataVersionDefine(DataVersionDefine mDataVersionDefine);

        /// <summary>
        /// 批量删除数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefines"></param>
        /// <returns></returns>
        bool DeleteDataVersionDefines(List<DataVersionDefine> mDataVersionDefines);

        /// <summary>
        /// 删除指定实体的全部数据版本信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        bool DeleteAllDataVersionDefinesByMasterKeys(int taskId, string dataAreaCode, string masterKeys);
        /// <summary>
        /// Same as the overload above without a data area, so versions of the master keys under
        /// every data area are deleted.
        /// </summary>
        bool DeleteAllDataVersionDefinesByMasterKeys(int taskId, string masterKeys);

        /// <summary>
        /// 批量插入数据版本定义
        /// </summary>
        /// <param name="mDataVersionDefines"></param>
        /// <returns></returns>
        bool InsertDataVersionDefines(List<DataVersionDefine> mDataVersionDefines);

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
        #endregion

        #region 固定表增量操作方法

        /// <summary>
        /// 创建固定表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <param name="originalData"></param>
        /// <returns></returns>                                                                                                                                                                                                                                                                 
        FixedDataIncrmtDefine CreateFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string originalData);

        /// <summary>
        ///  获取固定表增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <param name="originalData"></param>
        /// <returns></returns>
        FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId);
        /// <summary>
        /// Adds dimension data as a fifth key on top of the four-key lookup above.
        /// </summary>
        FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string dimensionData);
        /// <summary>
        ///  获取全部指定报表指定数据区域增量定义
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        Dictionary<int,FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(IContext rolContext, int versionId, int formId, int dataRegionId);

        /// <summary>
        /// 获取全部指定报表增量定义
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        Dictionary<int, FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(IContext rolContext, int versionId, int formId);

        /// <summary>
        ///  根据数据版本ID获取全部固定表增量记录
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        List<FixedDataIncrmtDefine> GetAllFixedTableIncrmtDefinesByVersionId(IContext rolContext, int versionId);

        /// <summary>
        /// 插入单条指定固定表增量定义
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        bool InsertFixedTableIncrmtDefine(IContext rolContext, FixedDataIncrmtDefine mFixedTableIncrmtDefine);

        /// <summary>
        ///  批量插入指定的固定表增量定义
        /// </summary>
        /// <param name="mFixedTableIncrmtDefines"></param>
        /// <returns></returns>
        bool InsertFixedTableIncrmtDefines(IContext rolContext, List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines);

        /// <summary>
        /// Fixed-table increments of one data version restricted to a single data link id.
        /// </summary>
        List<FixedDataIncrmtDefine> QueryFixedDataIncrmtDefines(int dataVersionId, int dataLinkId);
        #endregion

        #region 浮动表增量操作方法

        /// <summary>
        /// 创建浮动表增量定义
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
        /// 获取全部指定版本指定表指定数据区域的浮动表增量定义
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        Dictionary<string, FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, int dataRegionId);

        /// <summary>
        ///  根据数据版本ID获取浮动表增量记录
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        List<FloatDataIncrmtDefine> GetAllFloatTableIncrmtDefinesByVersionId(int versionId);

        /// <summary>
        ///  批量插入浮动表增量定义
        /// </summary>
        /// <param name="context"></param>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        bool InsertFloatTableIncrmtDefine(IContext rolContext, FloatDataIncrmtDefine mFloatTableIncrmtDefine);

        /// <summary>
        ///  批量插入浮动表增量定义
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines"></param>
        /// <returns></returns>
        bool InsertFloatTableIncrmtDefines(IContext rolContext, List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines);
        #endregion

        /// <summary>
        ///  如果返回以下异常，则把该异常再次抛出，让外部调用该方法的地方，向用户提示错误信息，
        ///  DataIncrementInfoException、DataIncrementInfoWarnning、DataIncrementInfoType.BreakVersion。
        ///  第一个包含一整个错误信息，可以直接显示出来，后面的2个，只包含数据版本间的错误信息，需要调用者附加上操作提示等。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="formId"></param>
        /// <param name="includeCurrent"></param>
        /// <returns></returns>
        IDictionary<string, object> QueryIncrementInfoByFormId(IContext rolContext, int taskId, string dataAreaCode, string masterKeys, int formId, bool includeCurrent);
        /// <summary>
        /// Same as the overload above, but only the listed versions are examined.
        /// </summary>
        IDictionary<string, object> QueryIncrementInfoByFormId(IContext rolContext, int taskId, string dataAreaCode, string masterKeys, int formId, bool includeCurrent,int[] versionIds);

        /// <summary>
        /// 如果返回以下异常，则把该异常再次抛出，让外部调用该方法的地方，向用户提示错误信息，
        /// DataIncrementInfoException、DataIncrementInfoWarnning、DataIncrementInfoType.BreakVersion。
        /// 第一个包含一整个错误信息，可以直接显示出来，后面的2个，只包含数据版本间的错误信息，需要调用者附加上操作提示等。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="includeCurrent"></param>
        /// <returns></returns>
        IDictionary<int, IDictionary<string, object>> QueryIncrementInfoByEntityKeys(IContext rolContext, int taskId, string dataAreaCode, string masterKeys, bool includeCurrent);
        /// <summary>
        /// Same as the overload above, but only the listed versions are examined.
        /// </summary>
        IDictionary<int, IDictionary<string, object>> QueryIncrementInfoByEntityKeys(IContext rolContext, int taskId, string dataAreaCode, string masterKeys, bool includeCurrent, int[] versionIds);
    }
}
