/*
 * Scrapes link lists from web pages: a WinForms WebBrowser loads each page on a dedicated STA
 * thread, and regular expressions cut out every element whose opening tag matches the tag,
 * attribute and value given in a TagParams. When built with a next-page TagParams and a page
 * count, it follows a next-page link after each load and repeats, gathering blocks from every page
 * into MatchedTag. Once loading stops, each block is turned into a list of anchor text and
 * absolute href pairs, with links resolved against the starting URL. Results and the paging
 * position live in instance fields and are never reset, so a second SearchTagList on the same
 * instance appends to the same lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;

namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 提取html标签中指定属性的超链接
    /// </summary>
    public class ClawHtml
    {
        /// <summary>
        /// 网址
        /// </summary>
        private string netUrl;
        /// <summary>
        /// 首页网址
        /// </summary>
        private string nextUrl;

        /// <summary>
        /// 指定的标签结构
        /// </summary>
        private TagParams _tagArea;

        /// <summary>
        /// 返回后的标签列表
        /// </summary>
        private List<string> _MatchedTag;

        /// <summary>
        /// 装载超链接列表
        /// </summary>
        private List<List<Tag>> _listTag;

        /// <summary>
        /// 是否提取第二页内容
        /// </summary>
        private bool isNextpage;

        /// <summary>
        /// 找到下一页的标签结构
        /// </summary>
        private TagParams _nextArea;

        /// <summary>
        /// 页数
        /// </summary>
        private int pageCount;

        /// <summary>
        /// 记录正则表达式返回标签列表
        /// </summary>
        public List<string> MatchedTag
        {
            get
            {
                return this._MatchedTag;
            }
        }
        /// <summary>
        /// 页数临时计数器
        /// </summary>
        private int pageCounter = 1; 

        public ClawHtml(string neturl, TagParams tagArea)
        {
            // netUrl stays fixed as the base for resolving links, while nextUrl moves on to each
            // next page.
            this.nextUrl = this.netUrl = neturl;
            this._tagArea = tagArea;
            this._MatchedTag = new List<string>();
            this._listTag = new List<List<Tag>>();
        }

        public ClawHtml(string neturl,TagParams tagArea,TagParams nextPageArea,int pageCount)
            : this(neturl, tagArea)
        {
            // isNextpage is what keeps searchTagList looping; with the other constructor it stays
            // false and the loop loads one page only.
            this.isNextpage = true;
            this._nextArea = nextPageArea;
            this.pageCount = pageCount;
        }

        private ClawHtml()
        {
        }

        /// <summary>
        /// 装载超链接列表
        /// </summary>
        public List<List<Tag>> SearchTagList()
        {
            // WebBrowser is an ActiveX control that needs a single-threaded apartment, so the work
            // runs on a new STA thread; Join blocks the caller until all pages are loaded and
            // analysed, and the list returned is the instance's own field, not a copy.
            Thread thread = new Thread(new ThreadStart(this.searchTagList));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            return this._listTag;
        }
        private void searchTagList()
        {
            do
            {
                // A new browser is created for each page and disposed in finally, so no browser
                // outlives its page.
                WebBrowser webBrowser = null;
                try
                {
                    webBrowser = new WebBrowser();
                    //滚动条设置disabled，不显示
                    webBrowser.ScrollBarsEnabled = false;
                    webBrowser.Navigate(this.nextUrl);
                    //忽略执行脚本时发生的错误
                    webBrowser.ScriptErrorsSuppressed = true;
                    webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
                    webBrowser.NewWindow += new System.ComponentModel.CancelEventHandler(WebBrowser_NewWindow);
                    while (webBrowser.ReadyState != WebBrowserReadyState.Complete)
                    {
                        // Pumping messages lets the browser load and raise DocumentCompleted on
                        // this thread while the loop waits for ReadyState to reach Complete.
                        Application.DoEvents();
                    }
                }
                catch (Exception e)
                {
                    Console.Write(e.ToString());
                    // Any failure while loading ends paging, so the loop stops after this page.
                    this.isNextpage = false;
                }
                finally
                {
                    if (webBrowser != null)
                    {
                        webBrowser.Dispose();
                    }
                }
            }
            while (this.isNextpage);
            // Analysis runs once, after the last page, over the blocks gathered from all pages.
            AnaliseHtmlTag();
        }

        /// <summary>
        /// 事件，取消所有的弹出窗口
        /// </summary>
        public void WebBrowser_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// 取html、找出符合条件的超链接
        /// </summary>
        private void WebBrowser_DocumentCompleted(Object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowser webBrowser = (sender) as WebBrowser;
            //加载完毕后处理
            if (webBrowser.ReadyState == WebBrowserReadyState.Complete)
            {
                // The handler acts only when the whole browser reports Complete, since the event
                // can also fire for frames; unhooking it then keeps the page from being parsed
                // twice.
                webBrowser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
                // The stream is decoded with the encoding the page itself declares.
                Encoding enc = System.Text.Encoding.GetEncoding(webBrowser.Document.Encoding);
                StreamReader sr = new StreamReader(webBrowser.DocumentStream, enc);
                string strBuffer = sr.ReadToEnd();
                sr.Dispose();

                // Blocks are collected before the next-page link is looked up; both read the same
                // HTML text.
                FindTagByAttr(strBuffer);
                FindNexPage(strBuffer);
            }
        }

        /// <summary>
        /// 查找下一个页面
        /// </summary>
        private void FindNexPage(string html)
        {
            if (!this.isNextpage)
            {
                return;
            }
            // pageCounter counts pages already loaded, starting at 1, so at most pageCount pages
            // are read: with pageCount 3, pages 1 and 2 each advance the counter and page 3 stops
            // paging; a pageCount of 0 or 1 reads only the first page.
            if (pageCounter >= pageCount)
            {
                this.isNextpage = false;
                return;
            }
            // TagName, AttrName and AttrValue are inserted unescaped, so any regex metacharacters
            // in them act as pattern syntax; the attribute value must be wrapped in single or
            // double quotes in the HTML.
            string format = string.Format("<{0}\\s[^<>]*{1}\\s*=\\s*(\\x27|\\x22){2}(\\x27|\\x22)[^<>]*>", this._nextArea.TagName, this._nextArea.AttrName, this._nextArea.AttrValue);
            MatchCollection mc = Regex.Matches(html, format, RegexOptions.Multiline | RegexOptions.IgnoreCase);
            if (mc.Count == 0)
            {
                this.isNextpage = false;
                return;
            }
            // When several elements match, the last one on the page is taken as the next-page
            // link.
            Match m = mc[mc.Count - 1];

            //解析<a>标签中href 超链接
            string pattern = "href\\s*=\\s*('|\")?(http://|/)?\\w+(\\.\\w+)*(\\/\\w+(\\.\\w+)?)*(\\/|\\?\\w*=\\w*(&\\w*=\\w*)*|.*?)?('|\")?(\\s|>)";
            //标签<a> 结构
            Match m1 = Regex.Match(m.ToString(), pattern, RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // Only the matched opening tag is searched for an href; without one, paging ends.
            if (!m1.Success)
            {
                this.isNextpage = false;
                return;
            }
            Regex r = new Regex("href\\s*=\\s*('|\")?", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            string temp = m1.ToString().Trim();

            // Strips the href= prefix with its quote and the trailing '>', and the next line trims
            // remaining quotes: href="/list?page=2"> becomes /list?page=2, which SetUrl joins to
            // the base scheme and host.
            string str1 = r.Replace(r.Replace(temp, string.Empty), string.Empty).TrimEnd('>');

            string str = str1.Trim('\"', '\'');
            //超链接
            this.nextUrl = SetUrl(str);

            // The counter advances only when a next URL was set, so it counts pages actually
            // queued.
            this.pageCounter++;
        }

        /// <summary>
        /// 内容匹配
        /// </summary>
        private void FindTagByAttr(string html)
        {
            // Same pattern shape as in FindNexPage, built from the block TagParams; each match is
            // the opening tag of one block that FindTag cuts out.
            string format = string.Format("<{0}\\s[^<>]*{1}\\s*=\\s*(\\x27|\\x22){2}(\\x27|\\x22)[^<>]*>", this._tagArea.TagName, this._tagArea.AttrName, this._tagArea.AttrValue);
            FindTag(html, format);
        }

        private void FindTag(string html, string format)
        {
            //查找指定标签
            Regex tagAreaRegex = new Regex(format, RegexOptions.IgnoreCase);
            //查找同名标签
            Regex regex = new Regex(string.Format("<(\\/|)({0})(\\s[^<>]*|)>", this._tagArea.TagName), RegexOptions.IgnoreCase);

            // strStart is the scan position; it moves past each opening match and every nested
            // tag, so after a block is captured the search resumes after its closing tag and a
            // matching element nested inside it is not captured on its own.
            int strStart = 0;
            for (; ; )
            {
                //匹配到标签结构，如：范式 (<div\s[^<>]*class=(\x27|\x22)file_item(\x27|\x22)[^<>]*>)
                Match m1 = tagAreaRegex.Match(html, strStart);
                if (!m1.Success)
                {
                    break;
                }
                strStart = m1.Index + m1.Length;
                Match m2 = null;
                // Depth count over same-name tags: for <div class="x"><div>a</div></div> it goes
                // 1, then 2 on the inner <div>, 1 on its </div>, and 0 on the outer </div>, which
                // ends the block.
                int divCounter = 1;    //寻找搜索，找到该标签的终止标记
                do
                {
                    //匹配标签如：<\/?div(\s[^<>]*|)>
                    m2 = regex.Match(html, strStart);
                    if (!m2.Success)
                    {
                        m2 = null; break;
                    }
                    strStart = m2.Index + m2.Length;
                    if (m2.Groups[1].Value == "/")
                    {
                        //标签结束标记，减一
                        divCounter--;
                    }
                    else
                    {
                        divCounter++;
                    }
                }
                while (divCounter != 0);
                // Running out of tags before the depth reaches zero means the element never
                // closes; the whole scan stops there and no later blocks are collected.
                if (m2 == null)
                {
                    break;
                }
                // The stored block is the opening tag, everything up to its matching close, and
                // the closing tag, copied verbatim from the HTML.
                this._MatchedTag.Add(m1.ToString() + html.Substring(m1.Index + m1.Length, m2.Index - m1.Index - m1.Length) + m2.ToString());
            }
        }

        private void AnaliseHtmlTag()
        {
            // With no blocks, _listTag stays empty.
            if (this._MatchedTag.Count == 0)
            {
                return;
            }
            //寻找块中<a>标签超链接
            string aRegexString = "<a\\s[^<>]*href\\s*=\\s*('|\")?(http://|/)?\\w+(\\.\\w+)*(\\/\\w+(\\.\\w+)?)*(\\/|\\?\\w*=\\w*(&\\w*=\\w*)*|.*?)?('|\")?\\s*[^<>]*>[\\s\\S]*?</a>";                                             //<a标签
            string tagRgex = ">[\\s\\S]*?</a>";                                                                                                                                                                 //从<a..../>开始找到第一个</a>的内容部分
            string hrefRegexString = "href\\s*=\\s*('|\")?(http://|/)?\\w+(\\.\\w+)*(\\/\\w+(\\.\\w+)?)*(\\/|\\?\\w*=\\w*(&\\w*=\\w*)*|.*?)?('|\")?(\\s|>)"; //<a标签中href“地址

            Tag t;
            List<Tag> v;
            string tag, text, link;

            MatchCollection nomc;
            Match nom, nom1, m;
            Regex regex = new Regex("</a>$", RegexOptions.IgnoreCase);                                        //用于匹配标签</a>；Regex.IgnoreCase忽略大小写
            Regex hrefRegex = new Regex("href\\s*=\\s*('|\")?", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            Regex containsReg = new Regex(">[^>]*?</[^<>]*>$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            // Link texts that are empty, all digits, all '<' or all '>', or a previous/next-page
            // label are treated as pager links and dropped.
            Regex numReg = new Regex(@"^(\d*|<*|>*|<?(上|前|下|后)一页>?)$", RegexOptions.IgnoreCase | RegexOptions.Multiline);     //其他内容
            //遍历每个匹配的标签块
            foreach (string tagBlock in this._MatchedTag)
            {
                //取出之前所有匹配的那个块，然后从中取得每一个的<a>标签
                nomc = Regex.Matches(tagBlock, aRegexString, RegexOptions.IgnoreCase | RegexOptions.Multiline);

                //取出每一个Tag以及之后的内容➔   title，                                             
                v = new List<Tag>();
                // Each anchor gives a text, taken from the first '>' to the first </a>, and a
                // link, taken from its href attribute.
                foreach (var item in nomc)
                {
                    tag = item.ToString();

                    //tag匹配➔   ；处理tag>
                    nom = Regex.Match(tag, tagRgex, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                    //href匹配➔   href="/maindoc/cmsmodule/zcfagui/qaglfl.jsp"
                    nom1 = Regex.Match(tag, hrefRegexString, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                    //去掉结尾：</a>
                    text = regex.Replace(nom.ToString().Trim(), string.Empty).TrimStart('>').Trim();
                    //去掉开头：href=
                    string str1 = hrefRegex.Replace(hrefRegex.Replace(nom1.ToString().Trim(), string.Empty), string.Empty).TrimEnd('>');
                    //去掉开头和结尾
                    link = str1.Trim('"', '\'').Trim();

                    #region 除去'<', '>'
                    //除去">........................</" 格式字符
                    m = containsReg.Match(text);
                    // Repeatedly peels a trailing closing tag, and the tag-removal line after the
                    // loop clears what is left: text <b>Title</b> loses </b>, giving <b>Title, and
                    // then loses <b>, leaving Title.
                    while (m.Success)
                    {
                        //去掉结尾</*>
                        text = new Regex("</[^<>]*>$", RegexOptions.IgnoreCase | RegexOptions.Multiline).Replace(text, string.Empty).TrimStart('>').Trim();
                        //再次匹配
                        m = containsReg.Match(text);
                    }
                    //除去'<'，'>'以及其中其他东西
                    text = new Regex(@"</?[\s\S]*?>", RegexOptions.IgnoreCase | RegexOptions.Multiline).Replace(text, string.Empty);
                    #endregion

                    if (!new Regex("^<img", RegexOptions.IgnoreCase | RegexOptions.Multiline).Match(text).Success && !numReg.Match(text).Success)
                    {
                        t.TagText = text;
                        // Links are made absolute against netUrl before they are stored.
                        t.Href = SetUrl(link);
                        if (string.IsNullOrEmpty(t.Href))
                        {
                            continue;
                        }
                        v.Add(t);
                    }
                }
                // Every block adds one list, possibly empty, so the index of each list in _listTag
                // matches the index of its block in MatchedTag.
                this._listTag.Add(v);
            }
        }

        /// <summary>
        /// 得到标准化的url
        /// </summary>
        private string SetUrl(string url)
        {
            string webNameRegexString = @"(?<=https?://)\w+(\.\w+)*[^/]*/";   //以http://或https://开始 以/结束 中间大于一个字符            
            string linkRegexString = "^/.*$";                               //以/开始的地址
            string rootRegexString = @"(?<=https?://)\w+(\.\w+)*.*/(?<=[^/]*)";        //以http://或https://开始 以/结束
            // Resolved links take the base URL's scheme, https only when netUrl starts with it.
            string scheme = this.netUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? "https://" : "http://";
            Match webNameMatch, linkMatch;
            //如果返回的是地址，直接返回
            webNameMatch = Regex.Match(url, webNameRegexString, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            // Only a URL with scheme, host and a following slash counts as absolute and is
            // returned unchanged.
            if (webNameMatch.Success)
            {
                return url;
            }
            //以/开始的href地址
            linkMatch = Regex.Match(url, linkRegexString, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            if (linkMatch.Success)
            {
                //取网址中的站点部分拼接
                webNameMatch = Regex.Match(this.netUrl, webNameRegexString, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                return scheme + webNameMatch.ToString().TrimEnd('/') + '/' + url.TrimStart('/');
            }
            webNameMatch = Regex.Match(this.netUrl, rootRegexString, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            return scheme + webNameMatch.ToString().TrimEnd('/') + '/' + url.TrimStart('/');
        }
    }
}
