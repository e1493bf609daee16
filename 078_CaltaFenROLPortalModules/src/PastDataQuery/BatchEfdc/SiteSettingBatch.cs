/*
 * Reads the siteSettingBatch configuration section that Page_Load uses to build the adjust-period
 * lists. The section holds a siteName attribute and a collection of periods. Each period has a
 * required integer key and a display name, and the collection is a basic map keyed on that
 * integer.
 */
using System;
using System.Configuration;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc
{
    /// <summary>
    /// 这个是账期设置类库
    /// </summary>
    public class SiteSettingBatch : ConfigurationSection
    {
        [ConfigurationProperty("siteName")]
        public string SiteName
        {
            get { return this["siteName"] as string; }
            set { this["siteName"] = value; }
        }

        /// <summary>
        /// The collection is read only; its items come from the configuration file.
        /// </summary>
        [ConfigurationProperty("siteAdjustPeriodsBatch")]
        public SiteAdjustPeriodsBatch SiteAdjustPeriods
        {
            get { return this["siteAdjustPeriodsBatch"] as SiteAdjustPeriodsBatch; }
        }
    }


    public class SiteAdjustPeriodsBatch : ConfigurationElementCollection
    {
        //创建错做的指令
        protected override ConfigurationElement CreateNewElement()
        {
            // Each child element is read into a new SiteAdjustPeriodBatch.
            return new SiteAdjustPeriodBatch();
        }

        //指定访问该元素中使用什么属性(key) - 键名不能相同
        protected override object GetElementKey(ConfigurationElement element)
        {
            SiteAdjustPeriodBatch link = element as SiteAdjustPeriodBatch;
            // Keys are the period's integer Key, which also becomes the option value in Page_Load.
            return link.Key;
        }

        //设置这个节点说明该属性功能
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // In a BasicMap, items are written directly as child elements, without add, remove
                // or clear directives.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        //定义每个节点对应的字段名称
        protected override string ElementName
        {
            get
            {
                // Each item in the collection is written as a "siteAdjustPeriodBatch" element.
                return "siteAdjustPeriodBatch";
            }
        }
    }


    public class SiteAdjustPeriodBatch : ConfigurationElement
    {
        [ConfigurationProperty("key", IsRequired = true)]
        public int Key
        {
            // Convert.ToInt32 turns the stored value into the integer key. The key attribute is
            // required.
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
