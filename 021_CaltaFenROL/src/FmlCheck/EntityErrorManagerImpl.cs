/*
 * Builds a tree of check errors: entity key, then form id, then formula error id.
 * AddEntityErrorInfo places one formula error. A new entity is stored together with the given form
 * and error. A known entity gains the form if it is missing. A known form gains the error if its
 * id is new. Passed entity and form objects are stored only when their key is new; otherwise the
 * error goes into the objects already held.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.FmlCheck
{
    public class EntityErrorManagerImpl : IEntityErrorManager
    {
        public EntityErrorManagerImpl()
        {
            this.EntityErrorInfo = new Dictionary<string, IEntityErrorInfo>();
        }

        public Dictionary<string, IEntityErrorInfo> EntityErrorInfo { get; private set; }

        public void AddEntityErrorInfo(IEntityErrorInfo entityErrorInfo, IFormErrorInfo formErrorInfo, IFormulaErrorInfo formulaErrorInfo)
        {
            IEntityErrorInfo info = null;
            // This lookup decides which of the three placement cases applies.
            if (!this.EntityErrorInfo.TryGetValue(entityErrorInfo.EntityKey, out info))
            {
                entityErrorInfo.AddIFormErrorInfo(formErrorInfo);
                // The form is read back by id rather than used directly, because AddIFormErrorInfo
                // keeps an older form with the same id. The error must go into whichever form is
                // actually stored.
                entityErrorInfo.FormErrorInfo[formErrorInfo.FormId].AddFormulaErrorInfo(formulaErrorInfo);
                this.EntityErrorInfo.Add(entityErrorInfo.EntityKey, entityErrorInfo);
            }
            else
            {
                IFormErrorInfo info2 = null;
                if (!info.FormErrorInfo.TryGetValue(formErrorInfo.FormId, out info2))
                {
                    // The known entity gains this form, and the error goes into the form that is
                    // then stored under the id.
                    this.EntityErrorInfo[entityErrorInfo.EntityKey].AddIFormErrorInfo(formErrorInfo);
                    this.EntityErrorInfo[entityErrorInfo.EntityKey].FormErrorInfo[formErrorInfo.FormId].AddFormulaErrorInfo(formulaErrorInfo);
                }
                else
                {
                    // The same ErrorId under the same entity and form throws ApplicationException.
                    // Callers must give each error an id that is unique within its entity and
                    // form.
                    if (!info2.FormulaErrorInfo.ContainsKey(formulaErrorInfo.ErrorId))
                    {
                        info2.AddFormulaErrorInfo(formulaErrorInfo);
                    }
                    else
                        throw new ApplicationException("不应该即含有实体，又含有表单，还含有ErrorId");
                }

            }
        }
    }
}
