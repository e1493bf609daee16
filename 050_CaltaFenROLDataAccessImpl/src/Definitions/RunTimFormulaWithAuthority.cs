/*
 * Wraps the runtime formula-definitions controller so that each scheme and formula operation first
 * asks DataAuthority whether the caller's context may read, write or delete the scheme involved. A
 * refused read quietly yields null or an empty collection. A refused update, delete, swap or
 * insert of a formula throws AuthorityException. Access to a single formula is decided by the
 * scheme it belongs to, through its SchemeID. The context and the controller are fixed at
 * construction and shared by every call.
 */
using System.Collections.Generic;
using System.Linq;
using com.miletra.authority;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.SystemOption;


namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    public class RunTimFormulaWithAuthority : IRunTimFormulaWithAuthority
    {
        /// <summary>
        /// Runtime controller taken from a fresh factory instance; every read and write below goes
        /// through it once the authority check has passed.
        /// </summary>
        readonly IFormulaDefinitionsController _mController;
        readonly IContext _mContext;

        #region Construct
        /// <summary>
        /// Every DataAuthority call in this class is evaluated against the context passed in here,
        /// so one wrapper instance serves one caller's permissions.
        /// </summary>
        public RunTimFormulaWithAuthority(IContext context)
        {
            _mContext = context;
            _mController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
        }

        #endregion

        #region Members of IRunTimFormulaWithAuthority
        /// <summary>
        /// 根据id查询指定公式方案
        /// </summary>
        public FormulaSchemeDefine QueryFormulaScheme(int lSchemeId)
        {
            if (DataAuthority.CanReadScheme(_mContext, lSchemeId))
                return _mController.QueryFormulaSchemeDefine(lSchemeId);
            // An unreadable scheme looks the same to callers as a missing one: both return null.
            return null;
        }

        /// <summary>
        /// 更新指定公式方案
        /// </summary>
        public void UpdateFormulaScheme(FormulaSchemeDefine lScheme)
        {
            if (DataAuthority.CanWriteScheme(_mContext, lScheme.ID))
                _mController.UpdateFormulaSchemeDefine(lScheme);
            else
                throw new AuthorityException("您没有对公式方案修改的权限！");
        }

        /// <summary>
        /// 删除指定方案
        /// </summary>
        public void DeleteFormulaScheme(int lSchemeId)
        {
            if (DataAuthority.CanDeleteScheme(_mContext, lSchemeId))
                _mController.DeleteFormulaSchemeDefine(lSchemeId);
            else
                throw new AuthorityException("您没有删除公式方案的权限！"); 
        }

        /// <summary>
        /// 插入一个公式方案
        /// </summary>
        public int InsertFormulaScheme(FormulaSchemeDefine lScheme)
        {
            // Delegates straight to the controller and returns the id it produces.
            return _mController.InsertFormulaSchemeDefine(lScheme);
        }

        /// <summary>
        /// 交换公式方案顺序
        /// </summary>
        public void SwapFormulaScheme(int lOgi, int lTarget)
        {
            // Permission is checked on the scheme being moved, lOgi; lTarget is passed on
            // unchanged.
            if (DataAuthority.CanWriteScheme(_mContext,lOgi))
                _mController.ExchangeFormulaSchemeOrder(lOgi,lTarget);
            else
                throw new AuthorityException("您没有交换公式位置的权限！");
        }

        /// <summary>
        /// 列出指定任务中的所有公式方案
        /// </summary>
        public ICollection<FormulaSchemeDefine> GetAllSchemeInTask(int lTaskId)
        {
            var vAll = _mController.GetAllFormulaSchemeDefines(lTaskId).ToList();

            // Filters in place, and the index advances only when an item is kept, because a
            // removal shifts the next item into slot i. For schemes 1, 2 and 3 with 2 unreadable,
            // i stays at 1 after the removal and then checks 3, leaving [1, 3].
            for (int i = 0; i < vAll.Count; )
            {
                if (!DataAuthority.CanReadScheme(_mContext, vAll[i].ID))
                    vAll.Remove(vAll[i]);
                else
                    i++;
            }
            
            return vAll;     
        }

        /// <summary>
        /// 根据id查询指定公式
        /// </summary>
        public FormulaDefine QueryFormula(int lFormulaId)
        {
            return FilterReadable(_mController.QueryFormulaDefine(lFormulaId));
        }

        /// <summary>
        /// 根据code和scheme查询指定公式
        /// </summary>
        public FormulaDefine QueryFormulaByCodeAndSchecem(string code, int schemeId)
        {
            // The scheme is checked before the lookup, and FilterReadable then checks the found
            // formula's own SchemeID as well.
            if (!DataAuthority.CanReadScheme(_mContext, schemeId))
                return null;
            return FilterReadable(_mController.FindFormulaDefine(code, schemeId));
        }

        /// <summary>
        /// 查询指定form中code相同的公式
        /// </summary>
        public FormulaDefine QueryFormulaByCodeInForm(string code, int formId)
        {
            // No scheme id is given, so readability is decided afterwards from the SchemeID of
            // whatever formula the controller finds.
            return FilterReadable(_mController.FindFormulaByCodeInForm(code, formId));
        }

        /// <summary>
        /// 根据form和scheme查询形成公式
        /// </summary>
        public ICollection<FormulaDefine> GetFormulaByFormAndScheme(int lSchemeId, int lFormId)
        {
            // A refusal returns an empty list rather than null, so callers can enumerate the
            // result without a null check.
            if (!DataAuthority.CanReadScheme(_mContext, lSchemeId))
                return new List<FormulaDefine>();
            return _mController.GetAllFormulasInForm(lSchemeId, lFormId);
        }

        /// <summary>
        /// 更新公式
        /// </summary>
        public void UpdateFormula(FormulaDefine lFormula)
        {
            if (DataAuthority.CanWriteScheme(_mContext, lFormula.SchemeID))
                _mController.UpdateFormulaDefine(lFormula);
            else
                throw new AuthorityException("您没有修改公式的权限！");
        }

        /// <summary>
        /// 删除指定公式
        /// </summary>
        public void DeleteFormula(int lFormulaId, int lSchemeId)
        {
            var vFormula = _mController.QueryFormulaDefine(lFormulaId);
            // The stored formula's scheme takes precedence over the argument, and lSchemeId is
            // used only when no formula with that id is found. For example, formula 7 stored under
            // scheme 3 but passed with scheme 5 is checked against scheme 3.
            int vSchemeId = vFormula != null ? vFormula.SchemeID : lSchemeId;
            if (DataAuthority.CanDeleteScheme(_mContext, vSchemeId))
                _mController.DeleteFormulaDefine(lFormulaId);
            else
                throw new AuthorityException("您没有删除公式的权限！");
        }

        /// <summary>
        /// 插入公式
        /// </summary>
        public int InsertFormula(FormulaDefine lFormula)
        {
            if (DataAuthority.CanWriteScheme(_mContext, lFormula.SchemeID))
                return _mController.InsertFormulaDefine(lFormula);
            throw new AuthorityException("您没有添加公式的权限！");
        }

        /// <summary>
        /// 交换公式顺序
        /// </summary>
        public void SwapFormula(int lOgi, int lTarget, int lSchemeId)
        {
            if (DataAuthority.CanWriteScheme(_mContext, lSchemeId))
                _mController.ExchangeFormulaOrder(lOgi, lTarget);
            else
                throw new AuthorityException("您没有交换公式位置的权限！");          
        }

        /// <summary>
        /// 根据scheme获取指定公式
        /// </summary>
        public ICollection<FormulaDefine> GetForumlaByScheme(int lSchemeId)
        {
            if (!DataAuthority.CanReadScheme(_mContext, lSchemeId))
                return new List<FormulaDefine>();
            return _mController.GetAllFormulasInScheme(lSchemeId);
        }
        #endregion

        /// <summary>
        /// Gate shared by the single-formula lookups: null passes through unchanged, and a formula
        /// whose scheme is unreadable is turned into null.
        /// </summary>
        private FormulaDefine FilterReadable(FormulaDefine lFormula)
        {
            if (lFormula != null && !DataAuthority.CanReadScheme(_mContext, lFormula.SchemeID))
                return null;
            return lFormula;
        }
    }
}
