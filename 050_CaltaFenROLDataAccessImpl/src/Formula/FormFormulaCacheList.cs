/*
 * Keeps one task's formula expression caches, one per scheme and form, in a list that every method
 * locks on. Callers use it to add, reset, find, remove and enumerate caches. Lookups match on
 * scheme and form IDs and scan from the end of the list, so removing by index inside the loop
 * skips nothing. ListFormulas makes one parser per call, builds each selected cache that is not
 * yet initialized, and passes that cache's formulas to the caller's listing method.
 */
using System.Collections.Generic;
using com.miletra.expression.nodes;
using CaltaFen.Nep;
using CaltaFen.ROL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression;
using CaltaFen.ROL.DataAccess.Impl.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    /// <summary>
    /// 报表公式表达式缓存的集合
    /// </summary>
    internal class FormFormulaCacheList
    {
        /// <summary>
        /// 添加一个 公式表达式缓存
        /// </summary>
        public void AddCache(FormFormulaCache formFmlCache)
        {
            // Nothing checks for duplicates, so two caches for the same scheme and form can
            // coexist. GetCache then returns the one added later, because it scans backwards.
            lock (_caches)
                _caches.Add(formFmlCache);
        }

        /// <summary>
        /// 重置一个 公式表达式缓存。如果不存在，添加一个。
        /// </summary>
        public void ResetCache(int taskId, int schemeId, int formId)
        {
            lock (_caches)
            {
                // Every matching cache is reset, not just the first one. taskId is only needed
                // when a new cache has to be appended.
                bool exists = false;
                for (int i = _caches.Count - 1; i >= 0; i--)
                {
                    FormFormulaCache cache = _caches[i];
                    if (schemeId == cache.SchemeId && formId == cache.FormId)
                    {
                        cache.ResetCache();
                        exists = true;
                    }
                }
                // When nothing matches, a new cache is appended so that later lookups for this
                // scheme and form find one.
                if (!exists)
                    _caches.Add(new FormFormulaCache(taskId, schemeId, formId));
            }
        }

        /// <summary>
        /// 获取一个 公式表达式缓存。
        /// </summary>
        public FormFormulaCache GetCache(int schemeId, int formId)
        {
            lock (_caches)
            {
                // The backward scan returns the most recently added match for the pair.
                for (int i = _caches.Count - 1; i >= 0; i--)
                {
                    FormFormulaCache cache = _caches[i];
                    if (schemeId == cache.SchemeId && formId == cache.FormId)
                    {
                        return cache;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取一个 公式表达式缓存。
        /// </summary>
        public List<FormFormulaCache> GetCache(int schemeId)
        {
            lock (_caches)
            {
                // The result is a new list in reverse insertion order, so callers can iterate it
                // outside the lock. It is empty, not null, when no cache has this scheme.
                List<FormFormulaCache> caches = new List<FormFormulaCache>();
                for (int i = _caches.Count - 1; i >= 0; i--)
                {
                    FormFormulaCache cache = _caches[i];
                    if (schemeId == cache.SchemeId)
                    {
                        caches.Add(cache);

                    }
                }

                return  caches;

            }

          
        }

        /// <summary>
        /// 删除一个公式方案对应的 公式表达式缓存
        /// </summary>
        public void RemoveSchemeCaches(int schemeId)
        {
            lock (_caches)
            {
                // Scanning from the end keeps the lower indexes valid after RemoveAt, so every
                // matching cache is removed.
                for (int i = _caches.Count - 1; i >= 0; i--)
                {
                    FormFormulaCache cache = _caches[i];
                    if (schemeId == cache.SchemeId)
                    {
                        _caches.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 删除一个报表 对应 的 公式表达式缓存
        /// </summary>
        public void RemoveFormCaches(int formId)
        {
            lock (_caches)
            {
                for (int i = _caches.Count - 1; i >= 0; i--)
                {
                    FormFormulaCache cache = _caches[i];
                    if (formId == cache.FormId)
                    {
                        _caches.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前缓存的 公式列表
        /// </summary>
        public void ListFormulas(IContext context, FormulaSelector selector, FormulaListor listMethod, bool isForCalc, SystemFormulaCache sysFmlCache)
        {
            // The parser is created once per call and shared by every cache built in the loop. It
            // is created even when no cache ends up selected.
            DefinitionsCache definitionCache = (DefinitionsCache)((Framework.ROLContext)Context.GetRolContext(context)).Instance.CompiledCache;
            com.miletra.expression.parsing.Parser parser = definitionCache.CreateFormulaParserEBDA(selector.TaskId, true);
            // This loop runs under the lock, and caches are built lazily as it goes. Selected
            // caches are visited in insertion order, which follows form order.
            lock (_caches)
            for (int i = 0, le = _caches.Count; i < le; i++)
            {
                FormFormulaCache cache = _caches[i];
                if (selector.SchemeFilter.IsSelected(cache.SchemeId) && selector.FormFilter.IsSelected(cache.FormId))
                {
                    if (!cache.Initialized)
                        cache.BuildCache(context, parser, isForCalc, sysFmlCache);

                    cache.ListFormulas(selector.FmlTypeFilter, listMethod);
                }
            }
        }

        /// <summary>
        /// This list is the shared state of all methods, and it is also the lock object. It starts
        /// with room for 256 caches.
        /// </summary>
        private readonly List<FormFormulaCache> _caches = new List<FormFormulaCache>(256);

        public FormFormulaCacheList() { }

    }
}
