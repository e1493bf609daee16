/*
 * Pairs a tag string with an integer count, set by the two-argument constructor or, after the
 * empty one, through the properties.
 */
using CaltaFen.ROL.Portal.Modules.MultiStageDeploy.CS;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    public class TagInfo
    {
        public string Tag
        {
            get;
            set;
        }

        public int Count
        {
            get;
            set;
        }

        public TagInfo(string tag, int count)
        {
            this.Tag = tag;
            this.Count = count;
        }

        public TagInfo()
        {

        }
    }
}
