/*
 * Runs consistency checks over stored definitions, plus a few related lookups. Each check returns
 * the definitions that fail a rule, such as a form, field, table, formula or print template whose
 * owner or referenced item is missing, or a table code that is not unique. Every method forwards
 * its call and arguments unchanged to the CheckRegulationUseSQLDAO held in dao and returns its
 * result as is. The only decision made here is which parameter period that DAO reads: the
 * parameterless constructor fixes design time, and the other takes it from the caller. Nothing is
 * filtered, cached or combined, so behavior on empty input or missing rows is entirely the DAO's.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 校验规则和用途管理的SQ(存储过程)执行器类
    /// </summary>
    public class CheckRegulationUseSQController : ICheckRegulationUseSQL {
        /// <summary>
        /// Typed as the same interface this class implements, so each public method maps one to one
        /// onto a DAO method of the same name.
        /// </summary>
        private ICheckRegulationUseSQL dao;

        /// <summary>
        /// 默认(设计期)构造器
        /// </summary>
        public CheckRegulationUseSQController() {
            // Design-time tables are the default, so callers wanting runtime data must use the
            // ParamType constructor.
            dao = new CheckRegulationUseSQLDAO(ParamType._designTime);
        }
        /// <summary>
        /// 供内部和上层工具使用的构造器
        /// </summary>
        /// <param name="type">期间参数</param>
        public CheckRegulationUseSQController(ParamType type) {
            // The period is fixed for the lifetime of this instance; the DAO is created once and
            // reused by every call.
            dao = new CheckRegulationUseSQLDAO(type);
        }

        /// <summary>
        /// ***,已废弃
        /// 查询数据联系的拥有者是否存在---已废弃 V3.0
        /// 数据连接参照数据区域,数据区域参照远程数据域和本地数据域,而这两类数域的查询条件完全一致,故以下查询可以转移至编辑器批量查询进行
        /// </summary>
        /// <returns>数据联系的拥有者不存在</returns>
        public IList<DataLinkDefine> Dl_GetDataLinkOwnerRegionNotExists() {
            // Kept so the interface stays implemented; it still runs the DAO query when called.
            return dao.Dl_GetDataLinkOwnerRegionNotExists();
        }

        /// <summary>
        /// ***,已废弃
        /// 数据区域的拥有者是否存在--已废弃 V3.0
        /// 数据区域和窗体的查询条件完全一致,故可以转移至编辑器批量查询进行
        /// </summary>
        /// <returns>拥有者(窗体)不存在</returns>
        public IList<DataRegionDefine> Dr_GetRegionOwnerFormNotExists() {
            return dao.Dr_GetRegionOwnerFormNotExists();
        }

        /// <summary>
        /// 实体视图的所属表是否存在
        /// </summary>
        /// <returns>实体视图不存在</returns>
        public IList<EntityViewDefine> Ev_GetEntityViewOwnTableNotExists() {
            return dao.Ev_GetEntityViewOwnTableNotExists();
        }

        /// <summary>
        /// 字段所属表的ID与表名是否不一致
        /// </summary>
        /// <returns></returns>
        public IList<FieldDefine> Fc_GetFieldOwnerTableIDNotEqualTableName() {
            return dao.Fc_GetFieldOwnerTableIDNotEqualTableName();
        }

        /// <summary>
        /// 字段所属的表是否存在
        /// </summary>
        /// <returns></returns>
        public IList<FieldDefine> Fc_GetFieldOwnerTableNotExists() {
            return dao.Fc_GetFieldOwnerTableNotExists();
        }

        /// <summary>
        /// 字段所引用的字段是否存在
        /// </summary>
        /// <returns></returns>
        public IList<FieldDefine> Fc_GetFieldRefFieldNotExists() {
            return dao.Fc_GetFieldRefFieldNotExists();
        }

        /// <summary>
        /// 悬浮窗的外观是否异常
        /// </summary>
        /// <returns></returns>
        public IList<FormDefine> Fm_GetFormAppearanceError() {
            // Result semantics come entirely from the DAO; this method only exposes it.
            return dao.Fm_GetFormAppearanceError();
        }

        /// <summary>
        /// 窗体所属的任务是否存在
        /// </summary>
        /// <returns></returns>
        public IList<FormDefine> Fm_GetFormOwnerTaskNotExists() {
            return dao.Fm_GetFormOwnerTaskNotExists();
        }


        /// <summary>
        /// 数据表的code是否唯一
        /// </summary>
        /// <returns></returns>
        public IList<TableDefine> Tc_GetTableCodeNotUnique() {
            return dao.Tc_GetTableCodeNotUnique();
        }

        /// <summary>
        /// 数据表的所在数据分组是否存在
        /// </summary>
        /// <returns></returns>
        public IList<TableDefine> Tc_GetTableOwnerGroupNotExists() {
            return dao.Tc_GetTableOwnerGroupNotExists();
        }

        /// <summary>
        /// ***,已废弃
        /// 连接字段为0是的非0(通过SelectedViewId有效)查询--已废弃V3.0
        /// 数据连接转入数据区域下,而该查询条件未区分数据域类型,可以转移至编辑器批量查询进行
        /// </summary>
        /// <returns>连接字段为0时,SelectedViewId有效的数据连接.</returns>
        public IList<DataLinkDefine> Dl_GetLinkFieldZeroSelectedViewNotZero() {
            // Like the other marked methods, still forwards to the DAO rather than returning an
            // empty result.
            return dao.Dl_GetLinkFieldZeroSelectedViewNotZero();
        }

        /// <summary>
        /// 数据联系中的LinkEntity不等于SelectedView的OwnerEntity
        /// </summary>
        /// <returns>LinkIDLinkEntity的集合</returns>
        public IDictionary<int, int> Dl_GetLinkIDLinkEntityNotEqualSelectedViewOwnerEntity() {
            // The dictionary comes straight from the DAO; this layer neither builds nor checks its
            // keys.
            return dao.Dl_GetLinkIDLinkEntityNotEqualSelectedViewOwnerEntity();
        }

        /// <summary>
        /// 查询数据连接
        /// </summary>
        /// <param name="linkIds">数据联系的ID</param>
        /// <returns>数据联系的集合</returns>
        public IList<DataLinkDefine> QueryDataLinkByIds(IList<int> linkIds) {
            // The id list is passed through without a null or empty check, so how an empty list
            // behaves depends on the DAO.
            return dao.QueryDataLinkByIds(linkIds);
        }

        /// <summary>
        /// 查询被外键引用不为空得字段集合
        /// </summary>
        /// <returns>字段结合</returns>
        public IList<FieldDefine> GetFieldsRefNotZero() {
            return dao.GetFieldsRefNotZero();
        }

        /// <summary>
        /// 查询在数据表中被引用的字段集合
        /// </summary>
        /// <returns></returns>
        public IList<FieldDefine> GetFieldsUsedAsRefField() {
            return dao.GetFieldsUsedAsRefField();
        }

        /// <summary>
        ///  查询fieldID所属的字段以及fieldID的外键是FieldID的字段
        /// </summary>
        /// <param name="fieldID"></param>
        /// <returns>字段集合</returns>
        public IList<FieldDefine> GetFieldsInSameTable(int fieldID) {
            // The lookup by fieldID, including any referencing fields, is done by the DAO.
            return dao.GetFieldsInSameTable(fieldID);
        }

        /// <summary>
        /// 根据linkExp截取相关参数,查询具体的数据连接集合
        /// </summary>
        /// <param name="linkExp"></param>
        /// <returns>数据连接的集合</returns>
        public IList<DataLinkDefine> GetLinksInSameRegion(string linkExp) {
            // Any splitting of linkExp into parameters happens inside the DAO, not here.
            return dao.GetLinksInSameRegion(linkExp);
        }

        /// <summary>
        /// 根据ViewID获取同一数据区域下与之关联的数据连接
        /// </summary>
        /// <param name="selectedViewId"></param>
        /// <returns></returns>
        public IList<DataLinkDefine> GetLinksInSameRegionByViewID(int selectedViewId) {
            // selectedViewId is passed through unchecked, so a 0 or unknown id yields whatever the
            // DAO returns for it.
            return dao.GetLinksInSameRegionByViewID(selectedViewId);
        }

        /// <summary>
        /// 公式方案所属的任务不存在
        /// </summary>
        /// <returns></returns>
        public List<FormulaSchemeDefine> FmlSc_GetFmlSchemeOwnTaskNotExists() {
            // Returns a concrete List rather than IList, matching the DAO signature for the
            // formula and print template checks.
            return dao.FmlSc_GetFmlSchemeOwnTaskNotExists();
        }

        /// <summary>
        /// 公式所属的方案不存在
        /// </summary>
        /// <returns></returns>
        public List<FormulaDefine> Fml_GetFormulaOwnSchemeNotExists() {
            return dao.Fml_GetFormulaOwnSchemeNotExists();
        }

        /// <summary>
        /// 打印模板的所属方案不存在
        /// </summary>
        /// <returns></returns>
        public List<PrintTemplet> Pt_GetPrintTempletOwnSchemeNotExists() {
            return dao.Pt_GetPrintTempletOwnSchemeNotExists();
        }

        /// <summary>
        /// 打印模板的所属窗体不存在
        /// </summary>
        /// <returns></returns>
        public List<PrintTemplet> Pt_GetPrintTmepletOwnFormNotExists() {
            // Last of the orphan checks; the method name is spelled as the DAO's is, so renaming
            // it means changing both.
            return dao.Pt_GetPrintTmepletOwnFormNotExists();
        }


    }
}
