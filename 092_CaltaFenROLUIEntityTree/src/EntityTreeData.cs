/*
 * Carries the settings for querying and rooting an entity tree as plain settable properties. The
 * query version date is stored as a long in DateTime binary form, and GetQueryVersionDate turns it
 * back into a DateTime.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataAccess;
using System;
using CaltaFen.ROL.UI.Query;
using CaltaFen.Nep;
using com.miletra.dna.core.query;
using com.miletra.dna.core;
using com.miletra.dna.core.classification;
using com.miletra.dna.core.common.lang;
using com.miletra.dna.query.relational.impl;
using com.miletra.dna.core.query.resource;
using com.miletra.dna.core.query.relational;
using com.miletra.dna.core.query.relational.meta;
using com.miletra.dna.core.datadict;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class EntityTreeData
    {
        public int EntityGroupId { get; set; }
        public int EntityViewId { get; set; }

        public int TaskId { get; set; }
        public string PeriodId { get; set; }
        public string AreaCode { get; set; }
        public string RowFilter { get; set; }

        public bool HasRootNode { get; set; }
        public string[] RootKeys { get; set; }

        /// <summary>
        /// 查询版本日期
        /// </summary>
        public long QueryVersionDate { get; set; }

        public int AuthorityOperations { get; set; }

        /// <summary>
        /// Turns the stored long back into a date. If DateTime.FromBinary rejects the value, the
        /// result falls back to TableDefine.DateVersionForAll. A zero value does not throw: it
        /// yields DateTime.MinValue, not the fallback.
        /// </summary>
        public DateTime GetQueryVersionDate()
        {
            try
            {
                // FromBinary throws ArgumentException for out-of-range values, which the empty
                // catch absorbs.
                return DateTime.FromBinary(QueryVersionDate);
            }
            catch (Exception)
            { }

            return TableDefine.DateVersionForAll;
        }
    }
}
