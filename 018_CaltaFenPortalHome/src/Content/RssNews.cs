/*
 * Reads an RSS document from the URL given at construction and turns its channel items into
 * NewsItem values with title, link and publication date. ReadNews loads the whole document through
 * an XmlReader, walks channel then item, and appends each usable item to a list held by the
 * instance. Errors are swallowed, so callers get whatever was read before a failure, possibly
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// Rss新闻
    /// </summary>
    public struct NewsItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 超链接
        /// </summary>
        public string Link { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime PubDate { get; set; }
    }

    /// <summary>
    /// Rss新闻
    /// </summary>
    public class RssNews
    {
        private string rssUrl;

        /// <summary>
        /// Kept across calls, so calling ReadNews again appends the feed's items a second time to
        /// the same list.
        /// </summary>
        private IList<NewsItem> list = new List<NewsItem>();

        private RssNews() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        public RssNews(string url)
        {
            this.rssUrl = url;
        }

        /// <summary>
        /// 解析Rss
        /// </summary>
        public IList<NewsItem> ReadNews()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // With the resolvers unset and DTDs ignored, the parser neither processes a
                // DOCTYPE nor expands external entities.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(this.rssUrl, settings))
                {
                    doc.Load(reader);
                }
                #region  解析Rss
                // Expects the root element to contain a channel element holding item elements; a
                // feed without a channel yields no items.
                if (doc.DocumentElement["channel"] == null)
                {
                    return this.list;
                }
                XmlNodeList nodeList = doc.DocumentElement["channel"].SelectNodes("item");
                if (nodeList == null)
                {
                    return this.list;
                }
                NewsItem item;
                foreach (XmlNode node in nodeList)
                {
                    item = new NewsItem();
                    // Items without a title or a link element are skipped.
                    if (node.SelectSingleNode("title") == null)
                    {
                        continue;
                    }
                    item.Title = node.SelectSingleNode("title").InnerText;
                    if (node.SelectSingleNode("link") == null)
                    {
                        continue;
                    }
                    item.Link = node.SelectSingleNode("link").InnerText;
                    if (string.IsNullOrEmpty(item.Link))
                    {
                        // An empty link ends the whole loop, so every item after it is dropped,
                        // not just this one.
                        break;
                    }
                    if (node.SelectSingleNode("pubDate") != null)
                    {
                        try
                        {
                            // Parsing follows the current culture; a pubDate that Convert cannot
                            // parse is ignored and PubDate keeps DateTime's default value.
                            item.PubDate = Convert.ToDateTime(node.SelectSingleNode("pubDate").InnerText);
                        }
                        catch { }
                    }
                    this.list.Add(item);
                }
                #endregion
            }
            catch { }
            // Any failure to load or parse lands here, returning the items gathered up to that
            // point.
            return this.list;
        }
    }
}
