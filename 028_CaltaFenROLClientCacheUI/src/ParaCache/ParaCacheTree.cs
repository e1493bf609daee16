/*
 * Cache tree type that adds nothing to CacheTree.
 */
using CaltaFen.ROL.CS.Gache.Tree;

namespace CaltaFen.ROL.Client.Cache.UI.ParaCache
{
  public class ParaCacheTree : CacheTree
  {
    public ParaCacheTree()
      : base()
    { }
  }
}
