using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 规则检查接口[SQL]
    /// </summary>
    public interface ICheckRegulationUseSQL
    {
        /// <summary>
        /// 获取指标所属的表不存在的
        /// </summary>
        /// <returns></returns>
        IList<FieldDefine> Fc_GetFieldOwnerTableNotExists();

        /// <summary>
        /// 获取引用了不存在指标的指标  字段ts_recver
        /// </summary>
        /// <returns></returns>
        IList<FieldDefine> Fc_GetFieldRefFieldNotExists();

        /// <summary>
        /// 获取指标所属表ID与表名不相等的记录
        /// </summary>
        /// <returns></returns>
        IList<FieldDefine> Fc_GetFieldOwnerTableIDNotEqualTableName();

        /// <summary>
        /// 表分类节点不存在的
        /// </summary>
        /// <returns></returns>
        IList<TableDefine> Tc_GetTableOwnerGroupNotExists();

        /// <summary>
        /// 表编码没有隔离的
        /// </summary>
        /// <returns></returns>
        IList<TableDefine> Tc_GetTableCodeNotUnique();

        /// <summary>
        /// 实体表视图所属的表不存在
        /// </summary>
        /// <returns></returns>
        IList<EntityViewDefine> Ev_GetEntityViewOwnTableNotExists();

        /// <summary>
        /// 链接所属数据区不存在
        /// </summary>
        /// <returns></returns>
        IList<DataLinkDefine> Dl_GetDataLinkOwnerRegionNotExists();

        /// <summary>
        /// 引用实体，但实体的视图维度为0
        /// </summary>
        /// <returns></returns>
        IList<DataLinkDefine> Dl_GetLinkFieldZeroSelectedViewNotZero();

        /// <summary>
        /// 链接的实体与选择的视图所属的实体不相符
        /// </summary>
        /// <returns></returns>
        IDictionary<int, int> Dl_GetLinkIDLinkEntityNotEqualSelectedViewOwnerEntity();

        /// <summary>
        /// 根据链接ID列表查找链接对象列表（用于验证修改是否影响）
        /// </summary>
        /// <param name="linkIds">链接ID列表</param>
        /// <returns>链接对象列表</returns>
        IList<DataLinkDefine> QueryDataLinkByIds(IList<int> linkIds);

        /// <summary>
        /// 数据区域的所有者表单不存在
        /// </summary>
        /// <returns></returns>
        IList<DataRegionDefine> Dr_GetRegionOwnerFormNotExists();

        /// <summary>
        /// 表单所属的任务不存在
        /// </summary>
        /// <returns></returns>
        IList<FormDefine> Fm_GetFormOwnerTaskNotExists();

        /// <summary>
        /// 表单显示面积的异常
        /// </summary>
        /// <returns></returns>
        IList<FormDefine> Fm_GetFormAppearanceError();

        /// <summary>
        /// 获取被引用指标列表
        /// </summary>
        /// <returns>指标列表</returns>
        IList<FieldDefine> GetFieldsUsedAsRefField();

        /// <summary>
        /// 获取所有有效的引用指标列表（指标所属表的fc_refNumber>0）
        /// </summary>
        /// <returns>指标列表</returns>
        IList<FieldDefine> GetFieldsRefNotZero();

        /// <summary>
        /// 获得同一个表的所有指标
        /// </summary>
        /// <param name="fieldID">指标定义ID</param>
        /// <returns>指标集合</returns>
        IList<FieldDefine> GetFieldsInSameTable(int fieldID);

        /// <summary>
        /// 获取链接对象集合
        /// </summary>
        /// <param name="linkExp">链接表达式</param>
        /// <returns>链接对象集合</returns>
        IList<DataLinkDefine> GetLinksInSameRegion(string linkExp);

        /// <summary>
        /// 获取链接对象集合
        /// </summary>
        /// <param name="selectedViewId">选择的视图ID</param>
        /// <returns>链接对象集合</returns>
        IList<DataLinkDefine> GetLinksInSameRegionByViewID(int selectedViewId);


        /// <summary>
        /// 获取公式方案中归属视图不存在的公式
        /// </summary>
        /// <returns></returns>
        List<FormulaDefine> Fml_GetFormulaOwnSchemeNotExists();

        /// <summary>
        /// 获取公式方案中归属任务不存在的公式方案
        /// </summary>
        /// <returns></returns>
        List<FormulaSchemeDefine> FmlSc_GetFmlSchemeOwnTaskNotExists();

        /// <summary>
        /// 获取打印模板中归属的方案不存在的打印模板
        /// </summary>
        /// <returns></returns>
        List<PrintTemplet> Pt_GetPrintTempletOwnSchemeNotExists();

        /// <summary>
        /// 获取打印模板中归属的表单不存在的打印模板
        /// </summary>
        /// <returns></returns>
        List<PrintTemplet> Pt_GetPrintTmepletOwnFormNotExists();
    }
}
