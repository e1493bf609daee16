/*
 * Holds one selectable data link cell for the formula builder: its grid position, owning region
 * and form, its report formula and, when the link points at an indicator field, that field's code,
 * title, ID, type, table and calculation. Instances are built either from definition objects while
 * a grid cell is rendered, or from a dictionary parsed from JSON. ToString turns the object into
 * JSON with JavaScriptSerializer, and every key the dictionary constructor reads is the name of
 * one of this class's public properties, so a serialized item can be rebuilt. InitFieldInfos can
 * fill in the field details afterwards by treating the link expression as a field ID.
 */
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;
using System;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 数据链接信息类
    /// </summary>
    class DataLinkInfo : ChooseItem, IDataLinkItem
    {
        #region 公共属性

        /// <summary>
        /// 数据链接标题
        /// </summary>
        public string DataLinkTitle
        {
            get { return _dataLinkTitle; }
            set { _dataLinkTitle = value; }
        }

        /// <summary>
        /// 数据链接ID
        /// </summary>
        public int DataLinkId
        {
            get { return _dataLinkId; }
            set { _dataLinkId = value; }
        }

        /// <summary>
        /// 关联表达式
        /// </summary>
        public string LinkExpress
        {
            get { return _linkExpress; }
            set { _linkExpress = value; }
        }

        /// <summary>
        /// Row number of the data link's cell; the definition constructor copies it from RowNum,
        /// and Code uses it as the first part of its fallback value.
        /// </summary>
        public int PosX
        {
            get { return _posX; }
            set { _posX = value; }
        }

        /// <summary>
        /// Column number of the data link's cell, copied from ColNum by the definition constructor.
        /// </summary>
        public int PosY
        {
            get { return _posY; }
            set { _posY = value; }
        }

        /// <summary>
        /// 所属数据区域ID
        /// </summary>
        public int RegionId
        {
            get
            {
                return _regionId;
            }
            set
            {
                _regionId = value;
            }
        }

        /// <summary>
        /// 所属数据区域的类型
        /// </summary>
        public int RegionKind
        {
            get { return _regionKind; }
            set { _regionKind = value; }
        }

        /// <summary>
        /// 报表公式
        /// </summary>
        public string DataLinkExpression
        {
            get { return _dataLinkExpression; }
            set { _dataLinkExpression = value; }
        }

        /// <summary>
        /// 所属表单Code
        /// </summary>
        public string FormCode
        {
            get { return _formCode; }
            set { _formCode = value; }
        }

        /// <summary>
        /// 是否参与公式计算
        /// </summary>
        public bool IsCal
        {
            get { return this._isCal; }
            set { this._isCal = value; }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Leaves every field at its default: null strings, zero numbers, false flags, and a choose
        /// type of 0.
        /// </summary>
        public DataLinkInfo()
        { }

        /// <summary>
        /// 静态类型构造函数，JSON序列化属性
        /// </summary>
        static DataLinkInfo()
        {
            // Runs once, before the type is first used, and records the name of every public
            // property of this class in _propertyNames, with the list sized to the property count.
            Type type = typeof(DataLinkInfo);
            System.Reflection.PropertyInfo[] properties = type.GetProperties();
            _propertyNames = new List<string>(properties.Length);
            foreach (var propertyInfo in properties)
            {
                _propertyNames.Add(propertyInfo.Name);
            }
        }

        /// <summary>
        /// 构造数据链接的对象实例
        /// </summary>
        /// <param name="dataLinkDefine">数据链接的定义</param>
        /// <param name="fieldDefine">指标的定义</param>
        /// <param name="regionDefine"></param>
        /// <param name="tableCode"></param>
        /// <param name="formCode"></param>
        /// <param name="dataLinkExpression"><code>dataLinkDefine</code>的Excel公式</param>
        /// <param name="isAutoCal"></param>
        /// <param name="isCal"></param>
        public DataLinkInfo(DataLinkDefine dataLinkDefine, FieldDefine fieldDefine, DataRegionDefine regionDefine, string tableCode, string formCode, string dataLinkExpression,
                            bool isAutoCal, bool isCal)
        {
            // Marks the item as a data link (choose type 1); the JSON constructor instead takes
            // whatever ChooseType the data carries.
            this._chooseType = 1;
            this._dataLinkTitle = dataLinkDefine.Title;
            this._dataLinkId = dataLinkDefine.ID;
            this._linkExpress = dataLinkDefine.LinkExpression;
            this._posX = dataLinkDefine.RowNum;
            this._posY = dataLinkDefine.ColNum;
            this._regionId = regionDefine.ID;
            this._regionKind = (int)regionDefine.RegionKind;
            this._isAutoCalCell = isAutoCal;
            this._dataLinkExpression = dataLinkExpression;
            this._formCode = formCode;
            this._isCal = isCal;
            // Title starts as the data link's own title and is replaced by the field title below
            // when a field is given, so a link with no field is shown under its own title.
            _title = dataLinkDefine.Title;

            // With no field, the field code, title, ID, table code, calculation and type stay at
            // null or 0, and Code falls back to the cell position.
            if (fieldDefine != null)
            {
                this._fieldCode = fieldDefine.Code;
                this._fieldTitle = fieldDefine.Title;
                this._fieldId = fieldDefine.ID;
                // The table code comes from the caller, not from fieldDefine.
                this._tableCode = tableCode;
                this._calculation = fieldDefine.Calculation;
                this._fieldType = (int)fieldDefine.Type;
                _title = fieldDefine.Title;
            }
        }

        /// <summary>
        ///JSON对象构造函数
        /// </summary>
        /// <param name="jsonObj">JSON对象</param>
        public DataLinkInfo(Dictionary<string, Object> jsonObj)
        {
            // Keys read with the indexer must be present or a KeyNotFoundException is thrown; a
            // null value for a string key fails on ToString, while Convert turns a null number or
            // flag into 0 or false.
            this._chooseType = Convert.ToInt32(jsonObj["ChooseType"]);
            this._dataLinkTitle = jsonObj["DataLinkTitle"].ToString();
            this._dataLinkId = Convert.ToInt32(jsonObj["DataLinkId"]);
            this._linkExpress = jsonObj["LinkExpress"].ToString();
            this._posX = Convert.ToInt32(jsonObj["PosX"]);
            this._posY = Convert.ToInt32(jsonObj["PosY"]);
            this._regionId = Convert.ToInt32(jsonObj["RegionId"]);
            this._regionKind = Convert.ToInt32(jsonObj["RegionKind"]);
            this._isAutoCalCell = Convert.ToBoolean(jsonObj["IsAutoCalCell"]);
            this._dataLinkExpression = jsonObj["DataLinkExpression"].ToString();
            this._formCode = jsonObj["FormCode"].ToString();
            this._isCal = Convert.ToBoolean(jsonObj["IsCal"]);

            object result;
            // The field keys are optional: a missing key leaves the member at its default, and a
            // null value gives null for strings and 0 for numbers.
            if (jsonObj.TryGetValue("FieldCode", out result))
            {
                this._fieldCode = result != null ? result.ToString() : null;
            }
            if (jsonObj.TryGetValue("FieldTitle", out result))
            {
                this._fieldTitle = result != null ? result.ToString() : null;
            }
            if (jsonObj.TryGetValue("FieldId", out result))
            {
                this._fieldId = Convert.ToInt32(result);
            }
            if (jsonObj.TryGetValue("TableCode", out result))
            {
                this._tableCode = result != null ? result.ToString() : null;
            }
            if (jsonObj.TryGetValue("Calculation", out result))
            {
                this._calculation = result != null ? result.ToString() : null;
            }
            if (jsonObj.TryGetValue("FieldType", out result))
            {
                this._fieldType = Convert.ToInt32(result);
            }
            this._title = jsonObj["Title"].ToString();
        }

        /// <summary>
        /// 根据关联表达式编号，初始化数据链接对应的各种指标信息
        /// </summary>
        public void InitFieldInfos()
        {
            // Only a link expression that parses as an integer is taken as a field ID: "1024"
            // looks up field 1024, while a formula such as "A+B" or an empty expression leaves the
            // field data as it was.
            if (!string.IsNullOrEmpty(_linkExpress))
            {
                int fieldId = 0;
                if (int.TryParse(_linkExpress, out fieldId))
                {
                    // Looks the field up through a new runtime controller; if no field has that
                    // ID, the method returns before changing anything.
                    FieldDefine fieldDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(fieldId);
                    if (fieldDefine == null)
                    {
                        return;
                    }
                    this._fieldId = fieldId;
                    this._fieldCode = fieldDefine.Code;
                    this._fieldTitle = fieldDefine.Title;
                    this._fieldId = fieldDefine.ID;
                    // Unlike the definition constructor, which takes the table code from its
                    // caller, this path uses the field's TableName.
                    this._tableCode = fieldDefine.TableName;
                    this._calculation = fieldDefine.Calculation;
                    this._fieldType = (int)fieldDefine.Type;
                    // The title switches to the field title, as in the definition constructor.
                    this._title = fieldDefine.Title;
                }
            }
        }

        /// <summary>
        /// 获取字符串表现形式
        /// </summary>
        /// <returns>字符串表现形式</returns>
        public override string ToString()
        {
            // Serializes the public properties with a new serializer on every call and keeps the
            // latest string in _jsonStr; the output is the form the dictionary constructor reads
            // back.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            this._jsonStr = serializer.Serialize(this);
            return this._jsonStr;
        }

        /// <summary>
        /// 获取JSON字符串
        /// </summary>
        /// <returns></returns>
        public string GetJsonStr()
        {
            return this.ToString();
        }
        #endregion

        #region 私有变量

        /// <summary>
        /// 数据链接标题
        /// </summary>    
        private string _dataLinkTitle;

        /// <summary>
        /// 数据链接Id
        /// </summary>
        private int _dataLinkId;

        /// <summary>
        /// 关联表达式
        /// </summary>
        private string _linkExpress;

        private int _posX;

        private int _posY;

        /// <summary>
        /// 所属数据区域Id
        /// </summary>
        private int _regionId;

        /// <summary>
        /// 所属数据区域的类型
        /// </summary>
        private int _regionKind;

        /// <summary>
        /// 报表公式
        /// </summary>
        private string _dataLinkExpression;

        /// <summary>
        ///  所属表单Code
        /// </summary>
        private string _formCode;

        /// <summary>
        /// 是否参与公式计算
        /// </summary>
        private bool _isCal;

        #endregion

        #region IField 接口的实现

        /// <summary>
        /// The item's ID is the data link ID as text, not the field ID.
        /// </summary>
        public override string Id
        {
            get { return this._dataLinkId.ToString(); }
        }

        public string Code
        {
            get
            {
                // Falls back to the cell position when no field code is known: PosX 3 and PosY 5
                // give "3,5".
                if (!string.IsNullOrEmpty(_fieldCode))
                {
                    return _fieldCode;
                }
                else
                {
                    return this._posX + "," + this._posY;
                }
            }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string ParentCode
        {
            get
            {
                // A link bound to a field reports its table as parent; without a table code the
                // form code takes that place.
                if (string.IsNullOrEmpty(this._tableCode))
                {
                    return this._formCode;
                }
                else
                {
                    return this._tableCode;
                }
            }
        }
        #endregion

        #region IFieldItem

        public string FieldTitle
        {
            get
            {
                return _fieldTitle;
            }
            set
            {
                _fieldTitle = value;
            }
        }

        public string FieldCode
        {
            get
            {
                return _fieldCode;
            }
            set
            {
                _fieldCode = value;
            }
        }

        public int FieldId
        {
            get
            {
                return _fieldId;
            }
            set
            {
                _fieldId = value;
            }
        }

        public int FieldType
        {
            get
            {
                return _fieldType;
            }
            set
            {
                _fieldType = value;
            }
        }
        #endregion

        #region IFieldItem 接口的实现

        /// <summary>
        /// 静态属性，获取JSON序列化的属性
        /// </summary>
        private static readonly List<string> _propertyNames;

        public string TableCode
        {
            get { return this._tableCode; }
            set { this._tableCode = value; }
        }

        public string Calculation
        {
            get { return this._calculation; }
            set { this._calculation = value; }
        }

        /// <summary>
        /// 是否被自动计算所参与
        /// </summary>
        public bool IsAutoCalCell
        {
            // Set from isAutoCal by the definition constructor or from the IsAutoCalCell key by
            // the JSON constructor.
            get
            {
                return this._isAutoCalCell;
            }
            set
            {
                _isAutoCalCell = value;
            }
        }

        #endregion

        #region 私有变量

        /// <summary>
        /// 指标标题(报表联动校验是指公式完整表达式的标题)
        /// </summary>
        private string _title;

        /// <summary>
        /// 指标标题
        /// </summary>
        private string _fieldTitle;

        /// <summary>
        /// 指标编号
        /// </summary>
        private string _fieldCode;

        /// <summary>
        /// 指标ID
        /// </summary>
        private int _fieldId;

        /// <summary>
        /// 指标类型
        /// </summary>
        private int _fieldType;

        /// <summary>
        /// 表格编号
        /// </summary>
        private string _tableCode;

        /// <summary>
        /// 计算属性
        /// </summary>
        private string _calculation;

        /// <summary>
        /// 是否将参加自动计算
        /// </summary>
        private bool _isAutoCalCell;

        #endregion
        /// <summary>
        /// Public so that the serializer writes it as ChooseType, the key the JSON constructor
        /// reads first.
        /// </summary>
        public int ChooseType
        {
            get { return _chooseType; }
            set { _chooseType = value; }
        }

        #region 私有变量

        /// <summary>
        /// 选择类型 1 数据链接 2 计算公式
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private int _chooseType;

        /// <summary>
        /// JSON字符串
        /// </summary>
        private string _jsonStr;

        #endregion
    }
}
