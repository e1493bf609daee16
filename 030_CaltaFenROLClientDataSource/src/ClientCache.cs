/*
 * Declares a client-side lookup store for definition objects plus two small helper types.
 * ClientCache holds one dictionary per lookup path: by integer ID, by string code, or by a parent
 * ID mapping to a list of children, for tables, fields, field groups, formulas, formula schemes,
 * tasks, forms, data links, data regions and entity views. SimpleTreeNode is a node whose child
 * list is created on first insert and which enumerates its direct children. DataWrapper pairs a
 * key and a value with a recorded type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.JavaLib;
using CaltaFen.ROL.BM.BusinessInterface;


namespace CaltaFen.ROL.Client.DataSource
{
    public class ClientCache
    {
        /// <summary>
        /// Unlike the dictionaries below, this list has no initializer, so it stays null until
        /// something assigns it.
        /// </summary>
        List<TableDefine> m_TableList;
        /// <summary>
        /// method will gen inner struct for SYSTEM
        /// </summary>
        private void CreateDefinitionInstances()
        {
            // Each object is held only in a local that goes out of scope when the method returns,
            // so only what the constructors themselves do has any lasting effect.
            FormulaDefine d = new FormulaDefine();
            FormulaSchemeDefine c = new FormulaSchemeDefine();
            FormDefine f = new FormDefine();
            DataLinkDefine l = new DataLinkDefine();
            DataRegionDefine reg = new DataRegionDefine();
            EntityViewDefine v = new EntityViewDefine();
        }
        #region define
        /// <summary>
        /// for table and field,groupfield,use ID as key
        /// </summary>
        Dictionary<int, TableDefine> m_TableFinderByID = new Dictionary<int, TableDefine>();
        /// <summary>
        /// As with every dictionary here, calling Add with a key that is already present throws
        /// ArgumentException, while assigning through the indexer replaces the existing entry.
        /// </summary>
        Dictionary<int, FieldDefine> m_FieldFinderByID = new Dictionary<int, FieldDefine>();
        Dictionary<int, FieldGroup> m_GroupFinderByID = new Dictionary<int, FieldGroup>();
        
        /// <summary>
        /// One region ID maps to many fields, so entries here are lists rather than single
        /// definitions.
        /// </summary>
        Dictionary<int, List<FieldDefine>> m_FieldFinderByRegionID = new Dictionary<int, List<FieldDefine>>();
        /// <summary>
        /// String keys use the default comparer, so codes that differ only in letter case are
        /// stored as separate entries.
        /// </summary>
        Dictionary<string, FieldDefine> m_FieldFinderByCode = new Dictionary<string, FieldDefine>();
        /// <summary>
        /// Values are typed as object, so readers must cast each lookup result.
        /// </summary>
        Dictionary<string, object> m_TableFinderByCode = new Dictionary<string, object>();
        Dictionary<int, List<FieldDefine>> m_FieldFinderByGroup = new Dictionary<int, List<FieldDefine>>();
        Dictionary<int, List<FieldDefine>> m_FieldFinderByTable = new Dictionary<int, List<FieldDefine>>();
        Dictionary<int, SimpleTreeNode> m_TreeFinder = new Dictionary<int, SimpleTreeNode>();//group ID key
        /// <summary>
        /// Nodes kept as a list beside the by-group-ID index in m_TreeFinder; the list keeps
        /// insertion order, which the dictionary does not promise.
        /// </summary>
        List<SimpleTreeNode> m_GroupTree = new List<SimpleTreeNode>();
        Dictionary<int, List<TableDefine>> m_TableFinderByFieldGroup = new Dictionary<int, List<TableDefine>>();

        /// <summary>
        /// formula 
        /// formula--formulascheme --task
        /// </summary>
        Dictionary<int, FormulaDefine> m_FormulaFinderByID = new Dictionary<int, FormulaDefine>();
        Dictionary<string, FormulaDefine> m_FormulaFinderByCode = new Dictionary<string, FormulaDefine>();
        /// <summary>
        /// Maps a formula scheme ID to all formulas in it, while m_FormulaFinderByID and
        /// m_FormulaFinderByCode index the same kind of object one at a time.
        /// </summary>
        Dictionary<int, List<FormulaDefine>> m_FormulasFinderBySchemeID = new Dictionary<int, List<FormulaDefine>>();
        Dictionary<int, FormulaSchemeDefine> m_FormulaSchemeFinderByID = new Dictionary<int, FormulaSchemeDefine>();
        Dictionary<int, List<FormulaSchemeDefine>> m_FormulaSchemesFinderByTaskID = new Dictionary<int, List<FormulaSchemeDefine>>();
        Dictionary<int, TaskDefine> m_TaskFinderByID = new Dictionary<int, TaskDefine>();

        //for the form and datalink and regin
        //form-task
        //datalink
        Dictionary<int, FormDefine> m_FormFinderByID = new Dictionary<int, FormDefine>();
        Dictionary<string, FormDefine> m_FormFinderByCode = new Dictionary<string, FormDefine>();
        Dictionary<int, List<FormDefine>> m_FormsFinderByTaskID = new Dictionary<int, List<FormDefine>>();

        /// datalink-task
        /// datalink--region-form
        Dictionary<int, DataLinkDefine> m_LinkFinderByTaskID = new Dictionary<int, DataLinkDefine>();
        /// <summary>
        /// Link lookups by region and by form hold lists, while the task lookup above holds only
        /// one link per task ID.
        /// </summary>
        Dictionary<int, List<DataLinkDefine>> m_LinksFinderByRegionID = new Dictionary<int, List<DataLinkDefine>>();
        Dictionary<int, List<DataLinkDefine>> m_LinksFinderByFormID = new Dictionary<int, List<DataLinkDefine>>();

        Dictionary<int, DataRegionDefine> m_RegionFinderByID = new Dictionary<int, DataRegionDefine>();
        Dictionary<int, List<DataRegionDefine>> m_RegionsFinderByFormID = new Dictionary<int, List<DataRegionDefine>>();

        /// for entity view
        Dictionary<int, EntityViewDefine> m_EntityFinderByID = new Dictionary<int, EntityViewDefine>();



        #endregion
    }


    #region BIND SIMPLE TREE NODE
    /// <summary>
    /// A tree node carrying an arbitrary LinkValue; enumerating a node yields only its direct
    /// children, not deeper descendants.
    /// </summary>
    internal class SimpleTreeNode : IEnumerable<SimpleTreeNode>
    {
        private SimpleTreeNode _Parent;
        private object _LinkValue;
        /// <summary>
        /// Stays null until the first InsertChild; Count, GetChild, Clear and GetEnumerator each
        /// handle the null case.
        /// </summary>
        private List<SimpleTreeNode> _ChildNodes;


        public SimpleTreeNode(object linkValue)
        {
            _LinkValue = linkValue;
        }

        /// <summary>
        /// Sets only this node's Parent; the parent's child list is not updated, which InsertChild
        /// does instead.
        /// </summary>
        protected SimpleTreeNode(SimpleTreeNode parentNode, object linkValue) : this(linkValue)
        {
            _Parent = parentNode;
        }

        public int Count
        {
            get
            {
                if (_ChildNodes != null)
                    return _ChildNodes.Count;
                return 0;
            }

        }

        public SimpleTreeNode Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public object LinkValue
        {
            get { return _LinkValue; }
            set { _LinkValue = value; }
        }

        /// <summary>
        /// Returns null only while no child was ever inserted; once the list exists, an index
        /// outside it throws ArgumentOutOfRangeException, even after Clear has emptied it.
        /// </summary>
        public SimpleTreeNode GetChild(int idx)
        {
            if (_ChildNodes != null) 
                return _ChildNodes[idx]; 
            else 
                return null;
        }

        /// <summary>
        /// Children are removed from the list but keep their Parent references, and the list itself
        /// stays allocated.
        /// </summary>
        public void Clear()
        {
            if (_ChildNodes != null)
                _ChildNodes.Clear();
        }

        /// <summary>
        /// Sets the child's Parent before adding it; a node already under another parent is not
        /// removed from that parent's list.
        /// </summary>
        public void InsertChild(SimpleTreeNode childNode)
        {
            if (_ChildNodes == null) _ChildNodes = new List<SimpleTreeNode>();
            childNode.Parent = this;
            _ChildNodes.Add(childNode);
        }




        #region IEnumerable<SimpleTreeNode> 成员

        /// <summary>
        /// With no children this returns an empty enumerator; inserting a child while enumerating
        /// makes the list enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<SimpleTreeNode> GetEnumerator()
        {
            if (_ChildNodes == null)
                return Enumerable.Empty<SimpleTreeNode>().GetEnumerator();
            return _ChildNodes.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
    #endregion
#region unity data wrapper
    /// <summary>
    /// Holds a key, a value and a type as independent settable properties; nothing here checks that
    /// Value is actually of OrinType.
    /// </summary>
    internal class DataWrapper
    {
        public string Key { get; set; }
        public Type OrinType { get; set; }
        public object Value { get; set; }
    }
    #endregion
}
