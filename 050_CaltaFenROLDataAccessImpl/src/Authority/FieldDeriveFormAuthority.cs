/*
 * Derives authority on form fields from authority on the forms that show them, mapping the form's
 * first two operations onto the field's first two. Going up, a field key is turned into a field ID
 * and looked up in a FormFieldLinkCache to get the IDs of the forms linking that field. Going
 * down, each form key is resolved through the form category's DefinitionsCache, and every data
 * link bound to a field adds that field's resource key.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Framework;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using com.miletra.authority;
using com.miletra.authority.resources;


namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 窗体继承来的字段资源关联窗体资源
    /// </summary>
    public class FieldDeriveFormAuthority : ResourceCategoryDerive
    {
        /// <summary>
        /// Only read here, so parent lookups depend on BuildCache having already been run on this
        /// instance.
        /// </summary>
        private FormFieldLinkCache _formFieldLinkCache;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formFieldLinkCache">字段关联窗体缓存</param>
        /// <param name="childCategory">子资源类型不能为空</param>
        /// <param name="parentCategory">父资源类型不能为空</param>
        internal FieldDeriveFormAuthority(FormFieldLinkCache formFieldLinkCache, ResourceCategory childCategory, ResourceCategory parentCategory)
            : base(childCategory, parentCategory)
        {
            // 映射查看操作
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(0), childCategory.OperationSet.getOperation(0)));
            // 映射编辑操作
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(1), childCategory.OperationSet.getOperation(1)));

            _formFieldLinkCache = formFieldLinkCache;
        }

        /// <summary>
        /// 根据子资源编码获取父资源编码集合
        /// </summary>
        /// <param name="childResource">字段资源键</param>
        /// <returns>窗体资源键</returns>
        public override ICollection<object> getParentResource(object childResource)
        {
            // 获取关联的窗体资源
            ICollection<object> parentResenc = _formFieldLinkCache.GetFieldInForms(FieldResourceCategory.GetFieldId(childResource));
            // 返回获取到的窗体资源，如果不存在对应的窗体，则返回空集合
            if (parentResenc == null)
                parentResenc = EmptyCollection;

            // The list returned is the cache's own list, not a copy, so callers must not modify
            // it; a field with no linked form gets EmptyCollection instead of null.
            return parentResenc;
        }

        /// <summary>
        /// 根据父资源编码集合获取子资源编码集合
        /// </summary>
        /// <param name="parentResources"></param>
        /// <returns>返回字段资源</returns>
        public override ICollection<object> getChildResources(ICollection<object> parentResources)
        {
            // ParentCategory must be a FormResourceCategory, otherwise this cast throws
            // InvalidCastException.
            DefinitionsCache cache = ((FormResourceCategory)this.ParentCategory).Cache;
            IRunTimeViewController viewController = cache.ViewDefinitions.ViewController;
            HashSet<Object> childEncs = new HashSet<object>();
            // Each parent key is unboxed as Int32, so form keys must be boxed ints.
            foreach (Int32 parentEnc in parentResources)
            {
                FormDefine form = viewController.QueryFormById(parentEnc);
                FormCache formCache = cache.ViewDefinitions.FindFormCache(form);
                foreach (DataLinkDefine link in formCache.DataLinks)
                {
                    DataLinkRunInfo runinfo = cache.GetDataLinkRunInfo(link);
                    if (runinfo.FieldDefine != null)
                    {
                        // The HashSet keeps a field only once, even when it is linked from several
                        // of the given forms or several times in one form.
                        childEncs.Add(runinfo.FieldDefine.ResKey);
                    }
                }
            }
            return childEncs;
        }
    }
}
