/*
 * Describes table layouts kept in the paramdef XML. XmlTableDef holds a table's name, type and
 * ordered XmlTableField list, and each field holds its name, data type code, size, key flag and
 * null flag. SaveToNode writes fields as field child elements with string attributes, and
 * LoadFromNode reads them back, defaulting any missing attribute. XmlTableReader loads a whole
 * file, requires a paramdef root and turns each table child into an XmlTableDef. The text writer
 * uses these definitions for its header line, its WriteValue type checks and its CTL column list.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.ParamIO.XmlReader
{
    /// <summary>
    /// Numerically matches TextTableType, so the tabletype number written by
    /// TxtTableOperator.SaveToNode reads back as the same kind.
    /// </summary>
    public enum TableType
    {
        TT_Param = 0,
        TT_DictData = 1
    }

    /// <summary>
    /// Stored as its integer in the datatype attribute. A missing attribute reads as 0
    /// (NdtUnknown), and a number outside the list is cast without error and falls to the default
    /// branches of the writer and the CTL generator.
    /// </summary>
    public enum XmlDataType
    {
        NdtUnknown = 0,
        NdtString = 12,
        NdtInteger = 4,
        NdtFloat = 2,
        NdtBoolean = -7,
        NdtDate = 91,
        NdtBlob = -4,
        NdtClob = -5
    }

    public class XmlTableDef
    {
        /// <summary>
        /// Element and attribute names of the paramdef file; of these, only DEF_PARAM, DEF_TABLE,
        /// DEF_TABLENAME and DEF_TABLETYPE are read here.
        /// </summary>
        public const string DEF_PARAM = "paramdef";  // XML参数文件根节点
        public const string DEF_TABLE = "table";     // 表节点
        public const string DEF_TABLENAME = "name";  // 表名
        public const string DEF_TABLETYPE = "tabletype"; // 表类型
        public const string DEF_TABLEID = "id";  // 表ID
        public const string DEF_TABLEDEFINE = "tabledefine";  // 独立数据表
        public const string DEF_FORMDEFINE = "formdefine"; // 分组数据表
        public const string DEF_TASKDEFINE = "taskdefine";



        /// <summary>
        /// Starting index for IndexOfName, public and 0 by default. The lookup searches forward
        /// from it, then backward.
        /// </summary>
        public int _searchPos;

        public XmlTableDef()
        {
            _xmlTableFieldList = new List<XmlTableField>();
        }

        List<XmlTableField> _xmlTableFieldList;
        public string Name
        {
            get;
            set;
        }

        public TableType TableType
        {
            get;
            set;
        }
        public int Count
        {
            get { return _xmlTableFieldList.Count; }
        }

        /// <summary>
        /// Returns the list itself, so fields added through it are seen by Count, GetField and the
        /// indexer.
        /// </summary>
        public List<XmlTableField> xmlTableFieldList
        {
            get
            {
                return _xmlTableFieldList;
            }
        }

        public XmlTableField GetField(int index)
        {
            return _xmlTableFieldList[index];
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for -1, which is what IndexOfName returns for a
        /// missing name.
        /// </summary>
        public XmlTableField this[int index]
        {
            get { return GetField(index); }
        }

        /// <summary>
        /// Uses an exact, case-sensitive match. It returns -1 if the name is missing, and callers
        /// pass that straight to the indexer, which then throws. The backward loop starts at the
        /// last field when _searchPos is beyond it.
        /// </summary>
        public int IndexOfName(string name)
        {
            // Example: with Count 5 and _searchPos 3, indexes 3 and 4 are checked first, then 3,
            // 2, 1 and 0. A name found nowhere returns -1.
            for (int i = _searchPos; i < Count; i++)
            {
                if (String.Compare(_xmlTableFieldList[i].Name, name) == 0)
                {
                    return i;
                }
            }

            for (int i = Math.Min(_searchPos, Count - 1); i >= 0; i--)
            {
                if (String.Compare(_xmlTableFieldList[i].Name, name) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        public string GetFieldNameConnStr(string sep)
        {

            string str = "";

            // The separator goes only between names, so fields A, B and C with "," give "A,B,C".
            // An empty list gives "", and a null or empty separator runs the names together.
            for (int i = 0; i < Count; ++i)
            {
                str += _xmlTableFieldList[i].Name + ((string.IsNullOrEmpty(sep) || i == Count - 1) ? "" : sep);

            }

            return str;

        }

        /// <summary>
        /// 从XML节点加载
        /// </summary>
        /// <param name="Node">XML节点</param>
        public void LoadFromNode(System.Xml.XmlNode Node)
        {
            System.Xml.XmlNode Attr = Node.Attributes.GetNamedItem(DEF_TABLENAME);
            Name = Attr != null ? Attr.Value : null;
            Attr = Node.Attributes.GetNamedItem(DEF_TABLETYPE);
            // A missing name gives null and a missing type gives TT_Param. A non-numeric tabletype
            // throws from Convert.ToInt32.
            this.TableType = (TableType)(Attr != null ? Convert.ToInt32(Attr.Value) : 0);


            // Existing fields are dropped first, so reloading replaces the list. Only children
            // named exactly field are read, in document order, which fixes the field indexes.
            xmlTableFieldList.Clear();
            foreach (System.Xml.XmlNode Child in Node.ChildNodes)
            {
                XmlTableField targetField = new XmlTableField();
                if (Child.Name.Equals("field"))
                {
                    targetField.LoadFromNode(Child);
                    xmlTableFieldList.Add(targetField);
                }
            }



        }

        public void SaveToNode(System.Xml.XmlNode node)
        {
            // Appends one field element per field, leaving the node's own attributes and existing
            // children alone. TxtTableOperator.SaveToNode writes the table attributes.
            for (int i = 0; i < Count; i++)
            {
                System.Xml.XmlElement fieldNode = node.OwnerDocument.CreateElement("field");
                GetField(i).SaveToNode(node.AppendChild(fieldNode));
            }
        }

        /// <summary>
        /// 设置或创建XML节点属性
        /// </summary>
        /// <param name="node">被设置属性的XML节点</param>
        /// <param name="attrName">属性名</param>
        /// <param name="value">值</param>
        private void SetNodeAttr(System.Xml.XmlNode node, string attrName, string value)
        {
            System.Xml.XmlNode Attr = node.Attributes.GetNamedItem(attrName);
            if (Attr == null)
            {
                Attr = node.OwnerDocument.CreateAttribute(attrName);
                node.Attributes.SetNamedItem(Attr);
            }
            Attr.Value = value;
        }

    }

    /// <summary>
    /// One column: name, type code, size and two flags, persisted as attributes of a field element.
    /// </summary>
    public class XmlTableField
    {
        #region XML表达
        public const string FIELD = "field";
        public const string FIELD_NAME = "name";   // 字段名
        public const string FIELD_DATATYPE = "datatype";  // 数据类型
        public const string FIELD_DATASIZE = "datasize"; // 数据大小
        public const string FIELD_ISKEY = "iskey"; // 是否主键
        public const string FIELD_ALLOWDBNULL = "allowdbnull"; // 是否允许Null

        #endregion

        #region 变量定义

        string _name;
        XmlDataType _dataType;
        int _dataSize;
        bool _isKey;
        bool _allowDbnull;

        #endregion

        #region 属性

        /// <summary>
        /// 字段名
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public XmlDataType DataType
        {
            get { return _dataType; }
            set
            {
                _dataType = value;
            }
        }

        /// <summary>
        /// 数据大小
        /// </summary>
        public int DataSize
        {
            get { return _dataSize; }
            set
            {
                _dataSize = value;
            }
        }



        public bool IsKey
        {
            get { return _isKey; }
            set
            {
                _isKey = value;
            }
        }

        public bool AllowDbNull
        {
            get { return _allowDbnull; }
            set
            {
                _allowDbnull = value;
            }
        }
        #endregion

        /// <summary>
        /// 从XML节点加载字段
        /// </summary>
        /// <param name="Node">XML节点</param>
        public void LoadFromNode(System.Xml.XmlNode Node)
        {
            // Absent attributes fall back to null, NdtUnknown, 0 and false. Convert.ToBoolean
            // accepts True or False in any letter case, as bool.ToString writes them in
            // SaveToNode, but throws FormatException on values such as 1.
            System.Xml.XmlNode Attr = Node.Attributes.GetNamedItem(FIELD_NAME);
            Name = Attr != null ? Attr.Value : null;
            Attr = Node.Attributes.GetNamedItem(FIELD_DATATYPE);
            DataType = (XmlDataType)(Attr != null ? Convert.ToInt32(Attr.Value) : 0);
            Attr = Node.Attributes.GetNamedItem(FIELD_DATASIZE);
            DataSize = Attr != null ? Convert.ToInt32(Attr.Value) : 0;
            Attr = Node.Attributes.GetNamedItem(FIELD_ISKEY);
            IsKey = Attr != null ? Convert.ToBoolean(Attr.Value) : false;
            Attr = Node.Attributes.GetNamedItem(FIELD_ALLOWDBNULL);
            AllowDbNull = Attr != null ? Convert.ToBoolean(Attr.Value) : false;
        }

        public void SaveToNode(System.Xml.XmlNode node)
        {
            SetNodeAttr(node, FIELD_NAME, Name);
            // The type is stored as its integer code through the int overload of SetNodeAttr;
            // NdtDate, for instance, is written as 91.
            SetNodeAttr(node, FIELD_DATATYPE, (int)DataType);
            SetNodeAttr(node, FIELD_DATASIZE, DataSize.ToString());
            SetNodeAttr(node, FIELD_ISKEY, IsKey.ToString());
            SetNodeAttr(node, FIELD_ALLOWDBNULL, AllowDbNull.ToString());
        }

        /// <summary>
        /// 设置或创建XML节点属性
        /// </summary>
        /// <param name="node">被设置属性的XML节点</param>
        /// <param name="attrName">属性名</param>
        /// <param name="value">值</param>
        private void SetNodeAttr(System.Xml.XmlNode node, string attrName, string value)
        {
            System.Xml.XmlNode Attr = node.Attributes.GetNamedItem(attrName);
            if (Attr == null)
            {
                Attr = node.OwnerDocument.CreateAttribute(attrName);
                node.Attributes.SetNamedItem(Attr);
            }
            Attr.Value = value;
        }

        private void SetNodeAttr(System.Xml.XmlNode node, string attrName, int value)
        {
            System.Xml.XmlNode Attr = node.Attributes.GetNamedItem(attrName);
            if (Attr == null)
            {
                Attr = node.OwnerDocument.CreateAttribute(attrName);
                node.Attributes.SetNamedItem(Attr);
            }
            Attr.Value = value.ToString();
        }
    }

    public class XmlTableReader
    {
        List<XmlTableDef> _XmlTableDefList;
        public List<XmlTableDef> XmlTableDefList
        {
            get
            {
                return _XmlTableDefList;
            }
        }

        public XmlTableReader()
        {
            _XmlTableDefList = new List<XmlTableDef>();
        }

        public void LoadFromFile(string fileName)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // Read as a file, as TextFileLoader reads the texts beside it: a name taken as a URI
            // reads a backslash as a separator, another file where a backslash is no separator.
            using (System.IO.Stream stream = System.IO.File.OpenRead(fileName))
                doc.Load(stream);

            // Any other root name throws before tables are read, and children other than table are
            // skipped.
            if (doc.DocumentElement.Name.Equals(XmlTableDef.DEF_PARAM) == false)
            {
                throw new Exception("XML文件字段不正确");
            }

            foreach (System.Xml.XmlNode Child in doc.DocumentElement.ChildNodes)
            {
                if (Child.Name.Equals(XmlTableDef.DEF_TABLE))
                {
                    XmlTableDef tableDef = new XmlTableDef();
                    tableDef.LoadFromNode(Child);
                    // Tables are appended rather than replacing earlier ones, so loading two files
                    // gives the tables of both.
                    XmlTableDefList.Add(tableDef);
                }
            }

        }
    }
}
