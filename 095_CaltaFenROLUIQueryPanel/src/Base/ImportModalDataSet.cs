/*
 * Builds a lazily loaded tree of query template groups and templates from an XML file named in the
 * domain's user state, for one function type taken from the provider's tag. GetScriptObjects loads
 * the file and passes it to GetModalTreeDictionary, which flattens it into one dictionary keyed
 * "g_<id>" for groups and "m_<id>" for templates. One of four filter methods then picks the
 * entries for the node being expanded. An empty ParentId asks for the root level; otherwise the
 * parent's id, with its two-character prefix cut off, selects children. Each picked entry becomes
 * a TreeItem whose key uses the same prefix scheme, and the sequence ends with a success marker.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DataAccess.Cache;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace CaltaFen.ROL.UI.QueryPanel.Base
{
	/// <summary>
	/// 导入模板数据集
	/// </summary>
	[ModelAttribute]
	public class ImportModalDataSet : CaltaFen.ROL.UI.Controls.Data.TreeDataSet, IWebDataSet, IResultScriptModel
	{
        /// <summary>
        /// 真实父结点ID
        /// </summary>
        private int RealParentId
        {
            get
            {
                // ParentId carries a two-character prefix like the keys emitted below, so "g_12"
                // gives 12. An empty or null ParentId means the root and gives -1, and text after
                // the prefix that is not an integer makes int.Parse throw.
                if (string.IsNullOrEmpty(this.ParentId))
                {
                    return -1;
                }
                else
                {
                    return int.Parse(this.ParentId.Substring(2));
                }
            }
        }

        /// <summary>
        /// 功能ID，主要从子窗体传过来
        /// </summary>
        private int FunType
        {
            get
            {
                // The tag is unboxed straight to int, so a tag of any other type throws
                // InvalidCastException. A missing tag gives -1, which GetScriptObjects treats as
                // producing no tree items.
                if(this.Provider.Tag ==null)
                {
                    return -1;
                }
                else
                {
                    return (int)this.Provider.Tag;
                }
            }
        }
        /// <summary>
        /// As an iterator, this body does not run until the result is enumerated, and each
        /// enumeration reads the XML file again.
        /// </summary>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // With no file name, or with a negative function type, nothing is loaded and only the
            // success marker is yielded.
            if (this.Domain.UserState["xmlFileName"] != null)
            {
                IRunTimeQueryController controller = QueryCacheFactory.GetAuthQueryController(this.Context);
                SharePolicy policy = new SharePolicy(controller, this.FunType);

                if (this.FunType >= 0)
                {
                    XElement xml;
                    // DTD processing is prohibited and no resolver is set, so a document carrying
                    // a DOCTYPE makes the reader throw XmlException instead of being loaded.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader reader = XmlReader.Create(this.Domain.UserState["xmlFileName"].ToString(), settings))
                    {
                        xml = XElement.Load(reader);
                    }
                    //转换为字典
                    Dictionary<string, object> dic = this.GetModalTreeDictionary(xml);

                    // An empty ParentId selects the root level; any other value selects the
                    // children of RealParentId.
                    if (string.IsNullOrEmpty(this.ParentId))
                    {
                        //获取根结点分组信息
                        List<QueryModalGroup> grouplist = this.GetRootQueryModalGroups(dic, this.FunType);
                        foreach (QueryModalGroup item in grouplist)
                        {
                            // At the root the icon follows the ShareType read from the XML:
                            // NotShare gets the "Share" class name and any other value gets the
                            // plain one. Tag carries the enum's numeric value as text. The doubled
                            // braces in ToolTip are escapes, so ID 3 with title A gives 分组{3,A}.
                            yield return new TreeItem()
                            {
                                Key = "g_" + this.TrimEnter(item.ID.ToString()),
                                HasChildren = true,
                                Title = item.Title,
                                ImgClassName = item.ShareType != QueryModalShareType.NotShare ? "entitymanage_treeitem_folder" : "entitymanage_treeitem_folderShare",
                                ToolTip = string.Format("分组{{{0},{1}}}", item.ID, item.Title),
                                Tag = ((int)item.ShareType).ToString()
                            };
                        }
                        //获取根节点模板信息
                        List<QueryModalDefine> modallist = this.GetRootQueryModals(dic, this.FunType);
                        foreach (QueryModalDefine item in modallist)
                        {
                            yield return new TreeItem()
                            {
                                Key = "m_" + this.TrimEnter(item.ID.ToString()),
                                HasChildren = false,
                                Title = item.Title,
                                ImgClassName = item.ShareType != QueryModalShareType.NotShare ? "entitymanage_treeitem_file" : "entitymanage_treeitem_fileShare",
                                ToolTip = string.Format("模板{{{0},{1}}}", item.ID, item.Title),
                                Tag = ((int)item.ShareType).ToString()
                            };
                        }
                    }
                    else//子节点
                    {
                        //获取当前父亲节点下的分组 
                        List<QueryModalGroup> grouplist = this.GetChildQueryModalGroups(dic, this.FunType, this.RealParentId);
                        foreach (QueryModalGroup item in grouplist)
                        {
                            // Below the root the icon no longer reads ShareType; it depends on
                            // whether policy.Hash contains the group's ResKey, while Tag still
                            // reports the ShareType from the XML.
                            yield return new TreeItem()
                            {
                                Key = "g_" + this.TrimEnter(item.ID.ToString()),
                                HasChildren = true,
                                Title = item.Title,
                                ImgClassName = !policy.Hash.Contains(item.ResKey) ? "entitymanage_treeitem_folder" : "entitymanage_treeitem_folderShare",
                                ToolTip = string.Format("分组{{{0},{1}}}", item.ID, item.Title),
                                Tag = ((int)item.ShareType).ToString()
                            };
                        }
                        //获取当前父亲节点下的模板
                        List<QueryModalDefine> modallist = this.GetQueryModalByGroupID(dic, this.FunType, this.RealParentId);
                        foreach (QueryModalDefine item in modallist)
                        {
                            // Templates get the same treatment as child groups, with file icons
                            // instead of folder icons and HasChildren false so they are never
                            // expanded.
                            yield return new TreeItem()
                            {
                                Key = "m_" + this.TrimEnter(item.ID.ToString()),
                                HasChildren = false,
                                Title = item.Title,
                                ImgClassName = !policy.Hash.Contains(item.ResKey) ? "entitymanage_treeitem_file" : "entitymanage_treeitem_fileShare",
                                ToolTip = string.Format("模板{{{0},{1}}}", item.ID, item.Title),
                                Tag = ((int)item.ShareType).ToString()
                            };
                        }
                    }
                }
            }
            // Every path that does not throw yields this marker, so the consumer receives it even
            // when no tree items were produced.
            yield return DataItem.ON_SUCCESS;
        }

        /// <summary>
        /// 获取模板树形字典
        /// </summary>
        private Dictionary<string, object> GetModalTreeDictionary(XElement xml)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Groups are found at any depth of the document. For each group, only ModalDefine
            // elements under its own direct ModalDefines children are read as its templates.
            IEnumerable<XElement> query = from q in xml.Descendants("QueryModalGroup") select q;
            foreach (XElement item in query)
            {
                XElement xeId = item.Element("Id");
                // A group without an Id element is not added, but its templates are still read
                // below.
                if (xeId != null)
                {
                   // Only "\n" is stripped from the key, while int.Parse accepts surrounding
                   // whitespace. So an Id text of "5\n" gives key "g_5" and ID 5, but a "\r" or
                   // spaces would stay in the key.
                   string key = "g_" + this.TrimEnter(xeId.Value);
                    QueryModalGroup group = new QueryModalGroup();
                    // A missing Title element throws NullReferenceException here, and the same
                    // happens for templates below.
                    group.Title = item.Element("Title").Value;
                    group.ID = int.Parse(xeId.Value);
                    XElement xeParentId = item.Element("ParentID");
                    // Optional fields that are absent or empty keep whatever value a new object
                    // starts with. Root detection later compares ParentID with 0.
                    if (xeParentId != null && !string.IsNullOrEmpty(xeParentId.Value))
                    {
                        group.ParentID = int.Parse(xeParentId.Value);
                    }
                    XElement xeShareType = item.Element("ShareType");
                    if (xeShareType != null && !string.IsNullOrEmpty(xeShareType.Value))
                    {
                        // Parsed by name or number, ignoring case; an unknown name throws
                        // ArgumentException.
                        group.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), xeShareType.Value, true);
                    }
                    XElement xeFunType = item.Element("FunType");
                    if (xeFunType != null && !string.IsNullOrEmpty(xeFunType.Value))
                    {
                        group.FunType = int.Parse(xeFunType.Value);
                    }
                    // Dictionary.Add throws ArgumentException when two groups produce the same
                    // key, and this aborts the whole load.
                    dic.Add(key, group);
                }
                IEnumerable<XElement> queryModals = item.Elements("ModalDefines");
                IEnumerable<XElement> modalquery = from q in queryModals.Descendants("ModalDefine") select q;
                foreach (XElement modalItem in modalquery)
                {
                    XElement xeModalId = modalItem.Element("ModalId");
                    if (xeModalId != null)
                    {
                        QueryModalDefine modal = new QueryModalDefine();
                        XElement xeGroupId = modalItem.Element("GroupId");
                        if (xeGroupId != null && !string.IsNullOrEmpty(xeGroupId.Value))
                        {
                            modal.GroupId = int.Parse(xeGroupId.Value);
                        }
                        modal.Title = modalItem.Element("Title").Value;
                        modal.ID = int.Parse(xeModalId.Value);
                        XElement xeShareType = modalItem.Element("ShareType");
                        if (xeShareType != null && !string.IsNullOrEmpty(xeShareType.Value))
                        {
                            modal.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), xeShareType.Value, true);
                        }
                        XElement xeFunType = modalItem.Element("FunType");
                        if (xeFunType != null && !string.IsNullOrEmpty(xeFunType.Value))
                        {
                            modal.FunType = int.Parse(xeFunType.Value);
                        }
                        // This key is built from the parsed int, so unlike group keys it never
                        // holds stray whitespace. Duplicate ModalId values throw on Add.
                        string key = "m_" + this.TrimEnter(modal.ID.ToString());
                        dic.Add(key, modal);
                    }
                }

            }
            return dic;
        }


        /// <summary>
        /// 根节点分组
        /// </summary>
        private List<QueryModalGroup> GetRootQueryModalGroups(Dictionary<string, object> dic, int funType)
        {
            List<QueryModalGroup> tmp = new List<QueryModalGroup>();

            foreach (KeyValuePair<string, object> item in dic)
            {

                // Entries are told apart by the first character of their key. The cast relies on
                // GetModalTreeDictionary storing only QueryModalGroup objects under "g" keys.
                if (item.Key.Substring(0, 1) == "g")
                {
                    QueryModalGroup group = (QueryModalGroup)item.Value;
                    // Root groups are those with ParentID 0 and the requested function type.
                    if (group.ParentID == 0 && group.FunType == funType)
                    {
                        tmp.Add(group);
                    }
                }
            }
            return tmp;
        }

        private List<QueryModalDefine> GetRootQueryModals(Dictionary<string, object> dic, int funType)
        {
            List<QueryModalDefine> tmp = new List<QueryModalDefine>();
            foreach (KeyValuePair<string, object> item in dic)
            {
                if (item.Key.Substring(0, 1) == "m")
                {
                    QueryModalDefine modal = (QueryModalDefine)item.Value;
                    // A template is also treated as root level when its GroupId names no group in
                    // the dictionary. For example, GroupId 7 with no "g_7" key places it at the
                    // root. The check scans every dictionary entry for each template.
                    bool groupIdIsRoot = dic.Where(d => d.Key == "g_" + modal.GroupId).Count() <= 0;
                    if (modal.GroupId == 0 || groupIdIsRoot)
                    {
                        if (modal.FunType == funType)
                        {
                            tmp.Add(modal);
                        }
                    }
                }
            }
            return tmp;
        }

        /// <summary>
        /// 获取子分组
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="funType"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        private List<QueryModalGroup> GetChildQueryModalGroups(Dictionary<string, object> dic, int funType,int parentId)
        {
            List<QueryModalGroup> tmp = new List<QueryModalGroup>();

            foreach (KeyValuePair<string, object> item in dic)
            {

                if (item.Key.Substring(0, 1) == "g")
                {
                    QueryModalGroup group = (QueryModalGroup)item.Value;
                    // Because of the ParentID != 0 test, a parentId of 0 returns no groups; groups
                    // with ParentID 0 appear only at the root.
                    if (group.ParentID != 0 && group.FunType == funType && group.ParentID == parentId)
                    {
                        tmp.Add(group);
                    }
                }
            }
            return tmp;
        }

        
        /// <summary>
        /// 获取指定分组下的模板
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="funType"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        private List<QueryModalDefine> GetQueryModalByGroupID(Dictionary<string, object> dic, int funType,int parentId)
        {
            List<QueryModalDefine> tmp = new List<QueryModalDefine>();

            foreach (KeyValuePair<string, object> item in dic)
            {
                if (item.Key.Substring(0, 1) == "m")
                {
                    QueryModalDefine modal = (QueryModalDefine)item.Value;
                    // The same rule applies to templates: a parentId of 0 returns nothing. A
                    // template whose GroupId names a missing group never matches here, because
                    // GetRootQueryModals places it at the root instead.
                    if (modal.GroupId != 0 && modal.FunType == funType && modal.GroupId == parentId)
                    {
                        tmp.Add(modal);
                    }
                }
            }
            return tmp;
        }
        /// <summary>
        /// 去掉回车
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string TrimEnter(string str)
        {
            string  newstr = str;
            // Only line feeds are removed, and a null str throws NullReferenceException at
            // Contains.
            if (str.Contains("\n"))
            {
                newstr = str.Replace("\n", "");
            }
            return newstr;
        }
	}
}
