/*
 * Adds an entity key and title to the per-level error counters. Both are set once by the
 * constructor and are readonly.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 提供静态类CheckResultForStatic所没有的实体数据，如单位键以及单位主对象。仅供静态方式调用，如允许自定义
    /// </summary>
    public class EntityCheckResultForStatic : CheckResultForStatic{
        public readonly string EntityKey;
        public readonly string EntityTitle;

        public EntityCheckResultForStatic(string entityKey, string entityTitle)
            : base(){
            this.EntityKey = entityKey;
            this.EntityTitle = entityTitle;
        }
    }
}
