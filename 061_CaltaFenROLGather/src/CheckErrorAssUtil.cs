/*
 * Reorders a list of check errors to follow an entity tree and fills in each error's entity title.
 * UpdateTitleAndOrder groups the errors by row key, loads the entity view for the task and the
 * optional period, and calls UpdateTitleAndOrderSub once on the start key. That method walks the
 * tree depth-first, parent before children, and appends matching errors in visiting order with a
 * running order number. The caller's list is then replaced by the new list, so errors whose row is
 * never visited are dropped.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using com.miletra.dna.core.misc;
using com.miletra.dna.core;

namespace CaltaFen.ROL.Gather
{
    class CheckErrorAssUtil
    {
        internal static void UpdateTitleAndOrder(IContext context, CaltaFen.ROL.Definitions.EntityViewDefine entityView, string entityKey, bool isRecursive, ref List<CheckErrorItem> checkErrorList,string period, int taskId)
        {
            #region 参数校验

            // A null or empty list is returned untouched, and no entity query is run.
            if (checkErrorList == null || checkErrorList.Count == 0)
            {
                return;
            }

            // Groups errors by EntityRowKey so each tree node can find its errors in one lookup;
            // errors sharing a key keep their input order.
            Dictionary<string, List<CheckErrorItem>> errorFinder = new Dictionary<string, List<CheckErrorItem>>();
            List<CheckErrorItem> temp;
            foreach (var it in checkErrorList)
            {
                if (!errorFinder.TryGetValue(it.EntityRowKey, out temp))
                {
                    temp = new List<CheckErrorItem>();
                    errorFinder.Add(it.EntityRowKey, temp);
                }
                temp.Add(it);
            }

            #endregion
            List<CheckErrorItem> result = new List<CheckErrorItem>();

            // The query runs with row authority filtering off, so titles resolve even for rows the
            // user could not otherwise see; the period goes in under the master key 时期 only when
            // one is given.
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.EntityView = entityView;
            query.FilterRowByAuthority = false;
            query.DefaultTaskId = taskId;

            if (!string.IsNullOrEmpty(period))
            {
                query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                query.MasterKeys["时期"] = period;
            }

            using (IEntityTable reader = query.ExecuteReader(context))
            {
                // The full tree is needed only when children will be walked; without recursion
                // only the start entity's errors survive.
                if (isRecursive)
                {
                    reader.BuildFullTree();
                }
                UpdateTitleAndOrderSub(reader, entityKey, isRecursive, ref result, errorFinder, 0);

                // Replaces the caller's reference through ref, so the original list object keeps
                // its old content.
                checkErrorList = result;
            }
        }

        /// <summary>
        /// Returns the next free order number so sibling subtrees keep counting. Example: two
        /// errors on the start row get "0" and "1", one error on its first child gets "2", and the
        /// function returns 3.
        /// </summary>
        private static int UpdateTitleAndOrderSub(IEntityTable entityTable, string entityKey, bool isRecursive, ref List<CheckErrorItem> result, Dictionary<string, List<CheckErrorItem>> errorFinder, int order)
        {
            IDataRow dataRow = entityTable.FindByEntityKey(entityKey);
            List<CheckErrorItem> temp;
            if (errorFinder.TryGetValue(dataRow.EntityKeyData, out temp))
            {
                foreach (CheckErrorItem ets in temp)
                {
                    ets.EntityTitle = dataRow.Title;
                    // The post-increment hands out consecutive numbers across all errors, stored
                    // as text.
                    ets.Order = Convert.ToString(order++);
                    result.Add(ets);
                }
            }

            if (isRecursive)
            {
                foreach (IDataRow childRow in entityTable.GetChildRows(entityKey))
                {
                    // Each child's returned counter feeds the next child, so numbering follows a
                    // depth-first, parent-first traversal.
                    order = UpdateTitleAndOrderSub(entityTable, childRow.EntityKeyData, true, ref result, errorFinder, order);
                }
            }

            return order;
        }
    }
}
