// Stands in for the licensed entity width, which the product's licence (see stubs/ROLRestriction)
// grants and which is not to be had here: with no licence no entity is granted, so every entity
// view is limited and any new entity is over the limit. The check stays in force.
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>实体个数的授权宽度</summary>
    public class EntityCountConfig
    {
        public static readonly EntityCountConfig Current = new EntityCountConfig();

        /// <summary>授权的最大实体个数；没有授权时为 0</summary>
        public int EntityCount { get; private set; }

        /// <summary>实体视图的实体个数是否受授权宽度限制</summary>
        public bool IsLimited(EntityViewDefine entityView, IContext context)
        {
            return true;
        }

        /// <summary>实体视图的实体个数是否已达到授权宽度（再建一个就超出）</summary>
        public bool IsOverLimitedEntityCount(int entityViewId, IContext context)
        {
            return true;
        }
    }
}
