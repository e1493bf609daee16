/*
 * Collection of siteAdjustPeriod elements, each keyed by its integer Key. BasicMap means the
 * entries are written directly as siteAdjustPeriod elements, with no add, remove or clear tags.
 * The wizard selects the first and last entries by their position when it enumerates them.
 */
using System.Configuration;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class SiteAdjustPeriods : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new SiteAdjustPeriod();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            var SiteAdjustPeriod = element as SiteAdjustPeriod;
            // The key returned here identifies each element within the collection.
            return SiteAdjustPeriod.Key;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        protected override string ElementName
        {
            get
            {
                return "siteAdjustPeriod";
            }
        }
    }
}
