/*
 * Four ICheckEntitys implementations that describe which entities a formula check covers. Each one
 * exposes the entity keys through Entitys, a caption for them through GetCheckEntityInfo, and
 * settable IsWorkFlow and FormulaCheckKind values. CheckEntity and CheckEntitysForSequence query
 * the entity table in their constructors to fetch the caption of one named entity, and throw when
 * it cannot be found. The sequence variant then expands that entity into its direct or all
 * descendants through EntityViewUtil. CheckEntitys and CheckEntityForUpload only hold keys passed
 * in, and every constructor sets IsWorkFlow to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 检查一张表的一个单位。
    /// </summary>
    class CheckEntity : ICheckEntitys
    {
        /// <summary>
        /// Caption of the single entity, set once in either constructor and returned unchanged by
        /// GetCheckEntityInfo.
        /// </summary>
        readonly string _entityTitle;

        /// <summary>
        /// Looks up entityKey for the given data area, filtered by authority, as of the start date
        /// of the period's duration in the task, so the caption is the one valid for that period.
        /// </summary>
        internal CheckEntity(IContext context, int taskId, string period, string dataAreaCode, string entityKey)
        {
            Entitys = new List<string>(1) { entityKey };

            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.DefaultTaskId = taskId;
            query.EntityView = CheckDataAccessImpl.GetEntityViewDefine(taskId, context);
            query.FilterRowByAuthority = true;
            query.LoadMode = EntityLoadMode.AllChildren;
            query.DataAreaCode = dataAreaCode;

            query.MasterKeys = new com.miletra.expression.common.NameValueSet();
            // Keys the query on the task's entity dimension with entityKey, so only that entity is
            // expected back.
            query.MasterKeys[CheckDataAccessImpl.GetEntityDimension(taskId, context)] = entityKey;
            query.QueryVersionDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period).StartDate;

            using (IEntityTable entitys = query.ExecuteReader(context))
            {
                // Zero rows, such as a key filtered out by the query, and more than one row are
                // both treated as failure; the using block disposes the table either way.
                if (entitys.Count != 1)
                {
                    throw new ROLDataException(String.Format("无法查询到单位【{0}】。", entityKey));
                }

                _entityTitle = entitys[0].RowCaption;
            }

            IsWorkFlow = false;
        }

        /// <summary>
        /// Builds the same single-entity scope without a query when the caller already has the
        /// caption; the key is taken as given.
        /// </summary>
        internal CheckEntity(string entityKey, string entityTitle)
        {
            Entitys = new List<string>(1) { entityKey };
            _entityTitle = entityTitle;

            IsWorkFlow = false;
        }
        #region ICheckEntitys 成员

        public IList<string> Entitys
        {
            get;
            private set;
        }

        public string GetCheckEntityInfo()
        {
            return _entityTitle;
        }

        public bool IsWorkFlow
        {
            get;
            set;
        }

        /// <summary>
        /// 审核公式类型
        /// </summary>
        public FormulaCheckKind FormulaCheckKind
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// 检查若干表的若多个单位。
    /// </summary>
    class CheckEntitys : ICheckEntitys
    {
        /// <summary>
        /// Size of the full set the keys were chosen from; zero is treated as unknown and shown as
        /// all entities.
        /// </summary>
        readonly int _totalCount;

        internal CheckEntitys(List<string> entityKeys, int totalCount)
        {
            if (entityKeys.Count > totalCount)
            {
                throw new ArgumentException(String.Format("totalCount的值不合法，{0}小于entityKeys的个数{1}。", totalCount, entityKeys.Count));
            }

            _totalCount = totalCount;
            // Stores the caller's list reference, so later changes to that list also change
            // Entitys and the counts in the caption.
            Entitys = entityKeys;

            IsWorkFlow = false;
        }

        #region ICheckEntitys 成员

        public IList<string> Entitys
        {
            get;
            private set;
        }

        public virtual string GetCheckEntityInfo()
        {
            // For example, 3 keys out of 10 gives 部分单位【3/10】, while 10 of 10, or any count with
            // totalCount 0, gives 所有单位.
            if (_totalCount == 0 || Entitys.Count == _totalCount)
            {
                return "所有单位";
            }

            return "部分单位【" + Entitys.Count.ToString() + "/" + _totalCount.ToString() + "】";
        }

        public bool IsWorkFlow
        {
            get;
            set;
        }

        /// <summary>
        /// 审核公式类型
        /// </summary>
        public FormulaCheckKind FormulaCheckKind
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// 检查表的一批单位[数据上传时的状态]
    /// </summary>
    class CheckEntityForUpload : ICheckEntitys
    {
        #region ICheckEntitys 成员

        public IList<string> Entitys
        {
            get;
            private set;
        }

        internal CheckEntityForUpload(IList<string> entityKeys)
        {
            // Keeps the given key list as it is; the caption reports its count at call time, so 25
            // keys gives 数据上传的有权限的【25】家单位。
            Entitys = entityKeys;
            IsWorkFlow = false;
        }


        public string GetCheckEntityInfo()
        {
            return "数据上传的有权限的【" + Entitys.Count + "】家单位。";
        }

        public bool IsWorkFlow
        {
            get;
            set;
        }

        /// <summary>
        /// 审核公式类型
        /// </summary>
        public FormulaCheckKind FormulaCheckKind
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// 检查若干表的一个单位的直接下级或所有下级
    /// </summary>
    class CheckEntitysForSequence : ICheckEntitys
    {
        readonly string _entityTitle;
        readonly bool _isAllChild;

        /// <summary>
        /// Resolves the caption of entityKey for the period, then fills Entitys with its
        /// descendants; entityViewID and entityGroupId go only to the EntityViewUtil lookups, while
        /// the caption query uses the task's entity view from CheckDataAccessImpl.
        /// </summary>
        internal CheckEntitysForSequence(IContext context, int taskId, int entityViewID, int entityGroupId, string period, string dataAreaCode, string entityKey, bool isAllChild)
        {
            _isAllChild = isAllChild;
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.DefaultTaskId = taskId;
            query.EntityView = CheckDataAccessImpl.GetEntityViewDefine(taskId, context);
            query.FilterRowByAuthority = true;
            query.LoadMode = EntityLoadMode.AllChildren;
            query.DataAreaCode = dataAreaCode;
            query.MasterKeys = new com.miletra.expression.common.NameValueSet();
            // Here the master key is the period under 时期 rather than the entity itself, so the
            // table holds the entities for that period and the wanted one is searched within it.
            query.MasterKeys["时期"] = period;
            using (IEntityTable entitys = query.ExecuteReader(context))
            {
                // A key that is absent for that period, or filtered out by the query, raises
                // ArgumentException naming the task and the period.
                IDataRow entity = entitys.FindByEntityKey(entityKey);
                if (entity == null)
                {
                    throw new ArgumentException(String.Format("单位【{0}】在任务【{1}】时期【{2}】中不存在。", entityKey, taskId, period));
                }

                _entityTitle = entitys.FindByEntityKey(entityKey).RowCaption;
            }


            // isAllChild chooses descendants at every depth or direct children only; the same flag
            // picks the caption wording in GetCheckEntityInfo.
            if (isAllChild)
                Entitys = EntityViewUtil.GetAllChildrenKeys(entityKey, context, taskId, entityGroupId, entityViewID, period);
            else
                Entitys = EntityViewUtil.GetChildrenKeys(entityKey, context, taskId, entityGroupId, entityViewID, period);
            
            IsWorkFlow = false;
        }

        #region ICheckEntitys 成员

        public IList<string> Entitys
        {
            get;
            private set;
        }

        public string GetCheckEntityInfo()
        {
            if (_isAllChild)
            {
                return String.Format("【{0}】的所有下级", _entityTitle);
            }
            else
            {
                return String.Format("【{0}】的直接下级", _entityTitle);
            }
        }

        public bool IsWorkFlow
        {
            get;
            set;
        }

        /// <summary>
        /// 审核公式类型
        /// </summary>
        public FormulaCheckKind FormulaCheckKind
        {
            get;
            set;
        }
        #endregion
    }
}
