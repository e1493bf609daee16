/*
 * Groups the form-level error records of one entity within a check, keyed by form id.
 * EntityErrorManagerImpl uses it as the middle level of its entity, form and formula tree.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.FmlCheck
{
    public class EntityErrorInfoImpl : IEntityErrorInfo
    {
        public EntityErrorInfoImpl(Guid checkid, string entityKey, string entityTitle)
        {
            this.CheckId = checkid;
            this.EntityKey = entityKey;
            this.EntityTitle = entityTitle;
            this.FormErrorInfo = new Dictionary<int, IFormErrorInfo>();
        }
        /// <summary>
        /// Keeps the given dictionary itself, so later additions through AddIFormErrorInfo also
        /// appear in the caller's dictionary.
        /// </summary>
        public EntityErrorInfoImpl(Guid checkid, string entityKey, string entityTitle, Dictionary<int, IFormErrorInfo> formErrorInfos)
        {
            this.CheckId = checkid;
            this.EntityKey = entityKey;
            this.EntityTitle = entityTitle;
            this.FormErrorInfo = formErrorInfos;
        }

        public Guid CheckId { get; private set; }

        public string EntityKey { get; private set; }

        public string EntityTitle { get; private set; }

        public Dictionary<int, IFormErrorInfo> FormErrorInfo { get; private set; }

        /// <summary>
        /// The first form stored for an id wins. A later form with the same id is dropped without
        /// merging its formula errors. This is why callers look the form up again by id before
        /// adding errors to it.
        /// </summary>
        public void AddIFormErrorInfo(IFormErrorInfo formInfo)
        {
            if (!FormErrorInfo.ContainsKey(formInfo.FormId))
            {
                FormErrorInfo.Add(formInfo.FormId, formInfo);
            }
        }
    }
}
