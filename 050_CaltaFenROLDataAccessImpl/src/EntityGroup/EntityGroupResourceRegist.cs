/*
 * Registers the entity-group resource category with the authority integration, backing it with a
 * string-keyed ControlStringDAOImpl.
 */
using System;
using CaltaFen.Framework;
using CaltaFen.Nep;
using com.miletra.authority;
using CaltaFen.ROL.DataAccess.EntityGroup.Resource;
using CaltaFen.ROL.Authority;
using com.miletra.authority.impl;

namespace CaltaFen.ROL.DataAccess.Impl.EntityGroup
{
    public class EntityGroupResourceRegist : IResIntegrateRegist
    {
		 #region IResIntegrateRegist 成员
        /// <summary>
        /// The category and its data-access object share EntityGroupResourceCategory.Code and the
        /// String key type, so both address the same resources; context is not used.
        /// </summary>
        public void IntegrateRegist(AuthorityIntegration integration, IContext context)
        {
            //实体分组
            integration.register(new EntityGroupResourceCategory(EntityGroupResourceCategory.Code, com.miletra.authority.resources.ResourceKeyType.String,
                new ControlStringDAOImpl(EntityGroupResourceCategory.Code, com.miletra.authority.resources.ResourceKeyType.String)));
        }
        #endregion
	}
}
