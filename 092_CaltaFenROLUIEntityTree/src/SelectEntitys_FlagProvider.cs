/*
 * Property bag implementing ISelectEntitys_FlagProvider for the flag selection state: view, task,
 * mode, index, operation name, entity keys, and the EntityFlag arrays to set and to get. Every
 * member is a plain auto-property with no logic.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class SelectEntitys_FlagProvider : ISelectEntitys_FlagProvider
    {
        public int EntityViewId
        {
            get;
            set;
        }
        public int MaxFlagCount
        {
            get;
            set;
        }
        /// <summary>
        /// RefEntityViewIds, EntityKeys and both EntityFlag arrays start as null rather than empty,
        /// so anything reading them must allow for null.
        /// </summary>
        public List<int> RefEntityViewIds
        {
            get;
            set;
        }

        public int Mode
        {
            get;
            set;
        }
        public int Index
        {
            get;
            set;
        }
        public int TaskId
        {
            get;
            set;
        }

        public string OperateName
        {
            get; 
            set;
        }

        public string[] EntityKeys
        {
            get;
            set;
        }

        public EntityFlag[] SetFlags
        {
            get;
            set;
        }

        public EntityFlag[] GetFlags
        {
            get;
            set;
        }

        public string PrefixModelName { get; set; }
    }
}
