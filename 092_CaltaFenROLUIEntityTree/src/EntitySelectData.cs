/*
 * Serializable holder for a selection of entities, together with the view, task, period, area,
 * version date and authority code they were chosen under.
 */
using System;
using System.Collections;

namespace CaltaFen.ROL.UI.EntityTree
{
    [Serializable]
    public class EntitySelectData
    {
        public int EntityViewId { get; set; }
        public int TaskId { get; set; }
        public string PeriodId { get; set; }
        public string AreaCode { get; set; }
        public long QueryVersionDate { get; set; }
        public ArrayList SelectEntitys { get; set; }
        public int AuthorityOperations { get; set; }
    }
}
