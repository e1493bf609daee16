/*
 * Validated list of form ids for a formula check, where id 0 stands for cross-form formulas. Every
 * nonzero id must resolve through the runtime view controller, or construction fails. IsAllForm
 * may be true only when 0 ends up in the list. The two list constructors differ in how 0 gets
 * there: one copies it from the input, the other appends it when a flag is set.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 公式审核的表单列表处理类
    /// </summary>
    internal class CheckForms : ICheckForms
    {
        /// <summary>
        /// 所有审核表单集，公式审核分批次审核时，此属性包括一批中所有表单Id.
        /// </summary>
        public List<int> FormIds { get; private set; }

        /// <summary>
        /// 表示非部分单位而是全部单位
        /// </summary>
        public bool IsAllForm { get; private set; }

        /// <summary>
        /// 公式审核的表单列表处理类的实例
        /// </summary>
        /// <param name="formIds"></param>
        /// <param name="isAllForm"></param>
        internal CheckForms(IEnumerable<int> formIds, bool isAllForm)
        {
            // Null input is rejected; an empty sequence is accepted and yields an empty list.
            if (formIds == null) throw new ArgumentNullException("formIds");

            bool containNull = false;

            var viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            FormIds = new List<int>();
            // Input order is kept and duplicates are not removed.
            foreach (var formId in formIds)
            {
                //表间公式会传一个0
                if (formId == 0)
                {
                    FormIds.Add(0);
                    containNull = true;
                    continue;
                }

                FormDefine formDefine;
                formDefine = viewController.QueryFormById(formId);
                if (formDefine == null)
                {
                    throw new ArgumentException(string.Format("表单【{0}】不存在。", formId));
                }
                // The stored id is the one taken from the form definition.
                FormIds.Add(formDefine.ID);
            }

            // Example: ids {5, 0} with isAllForm true pass, while ids {5} with isAllForm true
            // throw.
            if (!containNull && isAllForm)
            {
                throw new ArgumentException(string.Format("前后矛盾，传入的表单列表中不包括表间公式，但传入参数表示单位列表为单位下所有表单！"));
            }

            IsAllForm = isAllForm;
        }

        internal CheckForms()
        {
            // This constructor leaves FormIds null, so readers must handle null.
            FormIds = null;
            IsAllForm = false;
        }
        internal CheckForms(IEnumerable<int> formIds, bool isCheckForms, bool isAllForm)
        {
            if (formIds == null) throw new ArgumentNullException("formIds");

            bool containNull = false;

            var viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            FormIds = new List<int>();
            // Zeros in the input are dropped here, so whether 0 appears depends only on
            // isCheckForms.
            foreach (var formId in formIds)
            {
                //表间公式会传一个0
                if (formId==0)
                {
                    continue;
                }

                FormDefine formDefine;
                formDefine = viewController.QueryFormById(formId);
                if (formDefine == null)
                {
                    throw new ArgumentException(string.Format("表单【{0}】不存在。", formId));
                }
                FormIds.Add(formDefine.ID);
            }
            // 0 is appended after the real forms; for example, {5, 0, 8} with isCheckForms true
            // gives {5, 8, 0}.
            if (isCheckForms)
            {
                FormIds.Add(0);
                containNull = true;
            }

            // Hence isAllForm true requires isCheckForms true.
            if (!containNull && isAllForm)
            {
                throw new ArgumentException(string.Format("前后矛盾，传入参数表示不包括表间公式，但却表示此单位下的所有表单！"));
            }

            IsAllForm = isAllForm;
        }

    }
}
