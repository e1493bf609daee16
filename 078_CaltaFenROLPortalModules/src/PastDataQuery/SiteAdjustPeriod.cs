/*
 * Configuration element for one adjustment period, holding a required integer key and an optional
 * display name. The wizard turns each one into an option element.
 */
using System;
using System.Configuration;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class SiteAdjustPeriod : ConfigurationElement
    {
        [ConfigurationProperty("key", IsRequired = true)]
        public int Key
        {
            // The stored value is converted with Convert.ToInt32, so the key attribute must be an
            // integer.
            get { return Convert.ToInt32(this["key"]); }
            set { this["key"] = value; }
        }

        [ConfigurationProperty("periodName")]
        public string PeriodName
        {
            get { return this["periodName"] as string; }
            set { this["periodName"] = value; }
        }
    }
}
