/*
 * Stores two kinds of settings in one XML file under the application's Data folder: a list of
 * strings to leave unchanged, and groups of strings that count as equal. Each group is an
 * EqualString element with a GroupID attribute and comma-joined values. Every public method calls
 * LoadXMLData afresh, which creates the file with empty IgnoreStrings and EqualStrings sections on
 * first use. The method then reads or edits that in-memory XDocument and, when it writes, saves
 * the whole document back over the file. The only state kept between calls is the file path, so
 * each call sees what the last save wrote.
 */
using System;
using System.Web;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Web.Hosting;

namespace CaltaFen.ROL.Definitions.HistoryFieldLink
{
    public class HistoryFieldMapConfigSettingXMLImpl : IHistoryFieldMapConfigSetting
    {
        private const string _splitChar = ",";
        private const string _hFileName = "HistoryFieldMapConfigSetting.xml";
        private string _saveXMLServerPath = "";
        private string _filePath = "";

        /// <summary>
        /// The base folder is the web request's physical application path when an HttpContext
        /// exists, and the AppDomain base directory otherwise. If that path is null, both path
        /// fields stay empty strings.
        /// </summary>
        public HistoryFieldMapConfigSettingXMLImpl()
        {
            var physicalPath = System.Web.HttpContext.Current != null
                ? HttpContext.Current.Request.PhysicalApplicationPath
                : AppDomain.CurrentDomain.BaseDirectory;
            if (physicalPath != null)
            {
                _saveXMLServerPath = Path.Combine(physicalPath, "Data");
                _filePath = Path.Combine(_saveXMLServerPath, _hFileName);
            }
        }

        /// <summary>
        /// Returns the existing file parsed, or builds a new skeleton and saves it before returning
        /// it, so the Descendants(...).First() lookups for both sections always find an element.
        /// </summary>
        private XDocument LoadXMLData()
        {
            XDocument xDoc = null;
            if (!File.Exists(_filePath))
            {
                xDoc = new XDocument(new XElement("HistoryFieldMapConfig", ""));
                xDoc.Declaration = new XDeclaration("1.0", "utf-8", "true");

                xDoc.Element("HistoryFieldMapConfig").Add(new XElement("IgnoreStrings", ""));
                xDoc.Element("HistoryFieldMapConfig").Add(new XElement("EqualStrings", ""));
                xDoc.Save(_filePath);
            }
            else
            {
                xDoc = XDocument.Load(_filePath);
            }
            return xDoc;
        }
        /// <summary>
        /// 删除一条指定ID的相等
        /// </summary>
        /// <param name="groupID"></param>
        public void DeleteEqualStringsDefine(Guid groupID)
        {
            var xEle = LoadXMLData();
            var root = xEle.Descendants("EqualStrings").First();
            root.Elements("EqualString").Attributes("GroupID").Where(xAtr => xAtr.Value == groupID.ToString()).First().Parent.Remove();
            xEle.Save(_filePath);
        }
        /// <summary>
        /// 获取所有相等值的定义
        /// </summary>
        /// <returns></returns>
        public IList<EqualStringsDefine> GetAllEqualStrings()
        {
            var result = new List<EqualStringsDefine>();
            var xEle = LoadXMLData();
            var root = xEle.Descendants("EqualStrings").First();
            var eqElements = root.Elements("EqualString");
            EqualStringsDefine definition;
            foreach (var eqElement in eqElements)
            {
                definition = new EqualStringsDefine();
                // A missing or malformed GroupID attribute makes this throw, which ends the whole
                // read.
                definition.GroupID = Guid.Parse(eqElement.Attribute("GroupID").Value);
                var eqStrs = eqElement.Value;
                // Empty entries are dropped, so "a,,b" gives ["a","b"]. An element with no text
                // leaves EqualStringList unassigned.
                if (!string.IsNullOrEmpty(eqStrs))
                {
                    definition.EqualStringList = eqStrs.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                result.Add(definition);
            }
            return result;
        }
        /// <summary>
        /// 获取所有不进行转换的特殊数据
        /// </summary>
        /// <returns></returns>
        public IList<string> GetAllIgnoreSpecialString()
        {
            var result = new List<string>();
            var xEle = LoadXMLData();
            var root = xEle.Descendants("IgnoreStrings").First();
            // Elements with empty text are skipped, so the result holds only non-empty values, in
            // file order.
            foreach (var value in root.Elements("IgnoreString"))
            {
                if (!string.IsNullOrEmpty(value.Value))
                {
                    result.Add(value.Value);
                }
            }
            return result;
        }
        /// <summary>
        /// 插入一个字符相等的定义
        /// </summary>
        /// <param name="equalStrings">切分相等关系，按照号切分，如"a,b"</param>
        public void InsertEqualStringsDefine(EqualStringsDefine equalStrings)
        {
            // Nothing is read or written unless there is an object, a non-empty GroupID and at
            // least one value.
            if (equalStrings != null && equalStrings.GroupID != Guid.Empty && equalStrings.EqualStringList.Count > 0)
            {
                var xEle = LoadXMLData();
                var root = xEle.Descendants("EqualStrings").First();
                var eqStrs = root.Elements("EqualString");
                //验证是否有重名
                foreach (string eqStr in equalStrings.EqualStringList)
                {
                    // A stored group matches when it holds any of the new values, compared value by
                    // value.
                    var eqStrRoot = eqStrs.Where(xe => xe.Value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Intersect(equalStrings.EqualStringList).Any()).ToList();
                    // With no group containing any of these values, a new group is added under a
                    // fresh GroupID, not the caller's, and the loop stops.
                    if (eqStrRoot.Count() == 0)
                    {
                        root.Add(new XElement("EqualString", new XAttribute("GroupID", Guid.NewGuid()), String.Join(",", equalStrings.EqualStringList.ToArray())));
                        break;
                    }
                    // Only the first matching group is merged; other groups that also share values
                    // keep theirs.
                    var tempItem = eqStrRoot.First().Value;
                    if (string.IsNullOrEmpty(tempItem))
                    {
                        break;
                    }
                    var temEqStrs = tempItem.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    if (temEqStrs.Count() > 0)
                    {
                        // Union keeps the new values first and adds stored ones not already
                        // present: stored "a,b" merged with ["b","c"] gives ["b","c","a"]. This
                        // also replaces the caller's EqualStringList.
                        equalStrings.EqualStringList = equalStrings.EqualStringList.Union(temEqStrs).ToList();
                    }
                    var tempvalue = String.Join(",", equalStrings.EqualStringList.ToArray());
                    eqStrRoot.First().Value = tempvalue;
                    // The loop body runs once, because every branch above breaks out of the loop.
                    break;
                }
                // The file is saved even when the loop changed nothing.
                xEle.Save(_filePath);
            }
        }
        /// <summary>
        /// 插入不进行转换的特殊数据
        /// </summary>
        /// <param name="spStrings"></param>
        public void SaveIgnoreSpecialString(IList<string> spStrings)
        {
            // A null list leaves the file untouched.
            if (spStrings != null)
            {
                var xEle = LoadXMLData();
                var root = xEle.Descendants("IgnoreStrings").First();
                foreach (var sp in spStrings)
                {
                    var nodes = root.Elements("IgnoreString");
                    // Matching is exact and case-sensitive. Because nodes is evaluated again on
                    // each pass, a value repeated within spStrings is added only once.
                    if (nodes.Where(value => value.Value == sp).Count() == 0)
                    {
                        root.Add(new XElement("IgnoreString", sp));
                    }
                }
                // Values are only ever added above, and an empty list is the one way to clear
                // them. For example, stored ["x"] saved with ["x","y"] gives ["x","y"], and saving
                // [] removes every IgnoreString.
                if (spStrings.Count == 0)
                {
                    root.Elements("IgnoreString").Remove();
                }
                xEle.Save(_filePath);
            }
        }
        /// <summary>
        /// 更新字符相等的定义
        /// </summary>
        /// <param name="equalStrings"></param>
        public void UpdateEqualStringsDefine(EqualStringsDefine equalStrings)
        {
            // Nothing happens without an object, a non-empty GroupID and at least one value.
            if (equalStrings != null && equalStrings.GroupID != Guid.Empty && equalStrings.EqualStringList.Count() > 0)
            {
                var newEqStr = String.Join(",", equalStrings.EqualStringList.ToArray());
                var xEle = LoadXMLData();
                var root = xEle.Descendants("EqualStrings").First();
                var eqStrs = root.Elements("EqualString");
                //验证是否有重名
                foreach (string eqStr in equalStrings.EqualStringList)
                {
                    // Each new value is checked, by exact value match, against every stored group.
                    var eqStrRoot = eqStrs.Where(xe => xe.Value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Contains(eqStr));
                    // Suppose G1 holds "a,b" and G2 holds "c". Updating G1 to ["a","c"] throws at
                    // "c" because G2 holds it, while ["a","d"] passes.
                    if (eqStrRoot.Count() != 0)
                    {
                        if (eqStrRoot.Attributes("GroupID").Where(xAtr => xAtr.Value != equalStrings.GroupID.ToString()).Count() != 0)
                        {
                            throw new Exception("与其他规则项重复");
                        }
                    }
                }
                // The new comma-joined text replaces the group's values only when exactly one
                // element has this GroupID. With none or several, nothing is saved and no error is
                // raised.
                var tempRoot = eqStrs.Where(xe => xe.Attribute("GroupID").Value == equalStrings.GroupID.ToString());
                if (tempRoot.Count() == 1)
                {
                    tempRoot.First().Value = newEqStr;
                    xEle.Save(_filePath);
                }
            }
        }
    }
}
