/*
 * Declares storage of CttSubItems keyed by a consolidation system info id, with lookups by rule,
 * period, a canCld flag or ProduceType mode.
 */
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface ICttSubItemsDao
    {
        int InsertCttSubItem(CttSubItems cttSubItem);

        void DeleteCttSubItem(int cttSubItemId);

        void DeleteCttSubItems(IList<int> cttSubItemIds);

        IList<CttSubItems> GetCttSubItemsBySysInfoId(int cfsSysInfoId);

        IList<CttSubItems> GetCttSubItemsBySysInfoAndRuleId(int cfsSysInfoId, int ruleId);

        void UpdateCttSubItemStatus(CttSubItems subItems);

        CttSubItems GetCttSubItemById(int cttSubItemId);

        IList<CttSubItems> GetCttSubItemBySysId(int cfsSysInfoId, bool canCld);

        IList<CttSubItems> GetCttSubItemBySysIdAndPeriod(int cfsSysInfoId, string period);

        /// <summary>
        /// In ProduceType, Manual equals manual and 人机交互 equals InputAdjust, so each alias passes
        /// the same value as its partner.
        /// </summary>
        IList<CttSubItems> GetCttSubItemByMode(int cfsSysInfoId, string period, ProduceType mode);
    }
}
