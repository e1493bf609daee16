/*
 * Serializable record that links one entity key to one group ID with an update time; its plain
 * properties perform no checks.
 */
using System;
using System.Data;

namespace CaltaFen.ROL.DataAccess.EntityGroup
{
    [Serializable()]
    public class EntityGroupLink
    {
        private int groupid;
        public int GroupID
        {
            get { return groupid; }
            set { groupid = value; }
        }

        private string entityKey;

        public string EntityKey
        {
            get { return entityKey; }
            set { entityKey = value; }
        }

        private DateTime updatetime;

        public DateTime UpdateTime
        {
            get { return updatetime; }
            set { updatetime = value; }
        }
    }
}
