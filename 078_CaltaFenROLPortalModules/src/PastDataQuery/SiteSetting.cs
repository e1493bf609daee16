/*
 * Configuration section that the wizard reads under the name "siteSetting". It holds a site name
 * and the siteAdjustPeriods collection, whose entries become the period drop-down options.
 */
using System.Configuration;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class SiteSetting : ConfigurationSection
    {
        [ConfigurationProperty("siteName")]
        public string SiteName
        {
            get { return this["siteName"] as string; }
            set { this["siteName"] = value; }
        }

        [ConfigurationProperty("siteAdjustPeriods")]
        public SiteAdjustPeriods SiteAdjustPeriods
        {
            get { return this["siteAdjustPeriods"] as SiteAdjustPeriods; }
        }
    }
}
