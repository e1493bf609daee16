/*
 * Describes one chosen item for formulas as a thin wrapper over a string-keyed dictionary holding
 * its title, id, a choose-item tag string and a type code. FieldSelectType supplies a fixed set of
 * shared instances that map the type code to and from int. Constructors fill the dictionary,
 * getters read it back with defaults when it is missing, and GetChooseItem rebuilds the typed
 * choose item from the tag. FieldAccessArray stores these dictionaries directly, so the implicit
 * conversions move an item between the two forms without copying.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;


namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public
{
    /// <summary>
    /// (新版)字段访问公式定义
    /// </summary>
    [Serializable]
    public class FieldAccess
    {
        /// <summary>
        /// Null after the parameterless constructor, which is why every getter checks it before
        /// reading.
        /// </summary>
        private readonly Dictionary<string, object> _jsonData; //元数据集合
        private const string TagName = "tag"; //标记属性名称
        private const string TitleName = "Title"; //标题属性名称
        private const string IdName = "Id"; //Id属性名称
        /// <summary>
        /// The type code is stored under this key as the int from FieldSelectType's conversion.
        /// </summary>
        private const string FieldSelectTypeName = "FieldSelectTypeName";

        /// <summary>
        /// 默认的字段访问类型
        /// </summary>
        public FieldAccess() { }

        /// <summary>
        /// Wraps an existing dictionary as it is; only the implicit conversion from Dictionary
        /// reaches this constructor.
        /// </summary>
        private FieldAccess(Dictionary<string, object> jsonData) { _jsonData = jsonData; }

        /// <summary>
        /// 构造一个字段访问指标(用于构造一个可被公式使用的字段访问)
        /// </summary>
        /// <param name="id">指标Id</param>
        /// <param name="context">指标简称</param>
        /// <param name="chooseItem"></param>
        public FieldAccess(int id, string context, IChooseItem chooseItem)
        {
            // The type is always recorded as Field, and the tag is the string returned by
            // chooseItem.GetJsonStr().
            _jsonData = new Dictionary<string, object>();
            _jsonData[TitleName] = context;
            _jsonData[TagName] = chooseItem.GetJsonStr();
            _jsonData[IdName] = id;
            _jsonData[FieldSelectTypeName] = (int)FieldSelectType.Field;
        }

        /// <summary>
        /// 构造一个字段访问指标(用于构造一个可被公式使用的字段访问)
        /// </summary>
        /// <param name="id">指标Id</param>
        /// <param name="context">指标简称</param>
        [Obsolete("请使用其他构造函数", false)]
        public FieldAccess(int id, string context)
        {
            _jsonData = new Dictionary<string, object>();
            _jsonData[IdName] = id;
            _jsonData[TitleName] = context;
            _jsonData[FieldSelectTypeName] = (int)FieldSelectType.Field;

            // Looks up the field and its owning table through the runtime controller and throws
            // ArgumentException when either is missing. In this constructor the tag comes from
            // FieldTagInfo instead of a choose item.
            var controller = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var defineOfField = controller.QueryFieldDefine(id);
            if (defineOfField == null) {
                throw new ArgumentException(string.Format("指标{0}不存在", id));
            }
            var tableOfField = controller.QueryTableDefine(defineOfField.OwnerTableID);
            if (tableOfField == null) {
                throw new ArgumentException(string.Format("指标{0}所在的存储表{1}不存在", id, defineOfField.OwnerTableID));
            }

            _jsonData[TagName] = new FieldTagInfo(defineOfField, tableOfField.Code).ToString();
        }

        /// <summary>
        /// Id, title and type all come from the item. The id goes through Convert.ToInt32, and the
        /// type goes through FieldSelectType's int operator, so a ChooseType outside Field,
        /// DataLink, SurveyTopic and Formular throws KeyNotFoundException.
        /// </summary>
        public FieldAccess(IChooseItem chooseItem)
           : this(Convert.ToInt32(chooseItem.Id), chooseItem.Title, chooseItem, (FieldSelectType)chooseItem.ChooseType)
        {
        }

        /// <summary>
        /// 构造一个字段访问指标(用于构造一个可被公式使用的字段访问)
        /// </summary>
        /// <param name="id">指标Id</param>
        /// <param name="context">指标简称</param>
        /// <param name="chooseItem"></param>
        /// <param name="fieldType"></param>
        public FieldAccess(int id, string context, IChooseItem chooseItem, FieldSelectType fieldType)
        {
            // Stores the type as the int code of fieldType.
            _jsonData = new Dictionary<string, object>();
            _jsonData[TitleName] = context;
            _jsonData[TagName] = chooseItem.GetJsonStr();
            _jsonData[IdName] = id;
            _jsonData[FieldSelectTypeName] = (int)fieldType;
        }

        /// <summary>
        /// 获取指标类型
        /// </summary>
        public FieldSelectType FieldSelectType
        {
            // Falls back to Field when there is no dictionary or no type entry. Otherwise the
            // stored int maps through _allValues back to a shared instance, which lets callers
            // compare the result with ==.
            get
            {
                object fieldSelectType = null;
                if (_jsonData == null || !_jsonData.TryGetValue(FieldSelectTypeName, out fieldSelectType))
                { return FieldSelectType.Field; }
                return (FieldSelectType)(Convert.ToInt32(fieldSelectType));
            }
        }

        /// <summary>
        /// 获取指标简称
        /// </summary>
        public string Context
        {
            // Returns null when the title entry or the dictionary is missing.
            get
            {
                object context = null;
                if (_jsonData == null || !_jsonData.TryGetValue(TitleName, out context))
                { return null; }
                return context.ToString();
            }
        }

        /// <summary>
        /// 获取指标Id
        /// </summary>
        public int ID
        {
            // Returns -1 when the id entry or the dictionary is missing.
            get
            {
                object id = null;
                if (_jsonData == null || !_jsonData.TryGetValue(IdName, out id))
                { return -1; }
                return Convert.ToInt32(id);
            }
        }

        /// <summary>
        /// Returns null when missing; the public readers below treat a null or empty tag as
        /// "nothing to parse".
        /// </summary>
        private string Tag
        {
            get
            {
                object tag = null;
                if (_jsonData == null || !_jsonData.TryGetValue(TagName, out tag))
                { return null; }
                return Convert.ToString(tag);
            }
        }

        /// <summary>
        /// GetCode, GetParentCode and GetTitle return null for an empty tag. Otherwise they parse
        /// it with ChooseItemBaseClass, which skips the type check in GetChooseItem.
        /// </summary>
        public string GetCode()
        {
            return String.IsNullOrEmpty(this.Tag) ? null : GetChooseItem<ChooseItem>(FieldSelectType.ChooseItemBaseClass).Code;
        }

        [Obsolete("请使用GetChooseItem方法")]
        public string GetParentCode()
        {
            return String.IsNullOrEmpty(this.Tag) ? null : GetChooseItem<ChooseItem>(FieldSelectType.ChooseItemBaseClass).ParentCode;
        }

        public string GetTitle()
        {
            return String.IsNullOrEmpty(this.Tag) ? null : GetChooseItem<ChooseItem>(FieldSelectType.ChooseItemBaseClass).Title;
        }

        /// <summary>
        /// Null maps to null; otherwise the wrapped dictionary itself is returned, and that is the
        /// object FieldAccessArray.Add stores.
        /// </summary>
        public static implicit operator Dictionary<string, object>(FieldAccess fieldAccess)
        {
            if (fieldAccess == null)
            {
                return null;
            }
            return fieldAccess._jsonData;
        }

        /// <summary>
        /// Null stays null, so a null list entry comes back as a null FieldAccess.
        /// </summary>
        public static implicit operator FieldAccess(Dictionary<string, object> jsonData)
        {
            if (jsonData == null)
            {
                return null;
            }
            return new FieldAccess(jsonData);
        }

        /// <summary>
        /// 获取ChooseItem
        /// </summary>
        /// <typeparam name="TChooseItem"></typeparam>
        /// <returns>TChooseItem</returns>
        public TChooseItem GetChooseItem<TChooseItem>(FieldSelectType selectType) where TChooseItem : IChooseItem
        {
            // Parses the tag into TChooseItem. Unless selectType is ChooseItemBaseClass, it
            // returns default when the parsed item's ChooseType differs from selectType's code.
            // For example, a DataLink tag requested with Field gives default, while the same tag
            // requested with DataLink or ChooseItemBaseClass gives the item.
            if (String.IsNullOrEmpty(this.Tag))
            {
                return default(TChooseItem);
            }
            TChooseItem data = ChooseItem.GetChooseItem<TChooseItem>(_jsonData[TagName].ToString());
            IChooseItem item = data;

            //如果为ChooseItem直接返回
            if (selectType == FieldSelectType.ChooseItemBaseClass)
            {
                return data;
            }

            if (!selectType.IsEqualChooseItemType(item.ChooseType))
            {
                return default(TChooseItem);
            }
            return data;
        }

    }

    /// <summary>
    /// 字段选择专用类型
    /// </summary>
    public class FieldSelectType
    {
        /// <summary>
        /// ChooseItemBaseClass is internal and absent from _allValues, so the int conversion can
        /// never produce it; it is passed to GetChooseItem only to skip the type check.
        /// </summary>
        internal static readonly FieldSelectType ChooseItemBaseClass;
        public static readonly FieldSelectType Field;
        public static readonly FieldSelectType DataLink;
        public static readonly FieldSelectType SurveyTopic;
        public static readonly FieldSelectType Formular;
        /// <summary>
        /// Maps each ChooseItemType code to its single shared instance. The class defines no == or
        /// Equals, so equality between instances is reference equality.
        /// </summary>
        static readonly Dictionary<ChooseItemType, FieldSelectType> _allValues;   

        ChooseItemType _type;

        /// <summary>
        /// An instance made here keeps the default _type and is none of the shared instances, so
        /// comparing it with Field or DataLink using == is false.
        /// </summary>
        public FieldSelectType()
        {
        }

        /// <summary>
        /// The shared instances are created before _allValues is filled, because the dictionary
        /// initializer reads their _type fields.
        /// </summary>
        static FieldSelectType()
        {
            ChooseItemBaseClass = new FieldSelectType(ChooseItemType.NotCurrentType);
            Field = new FieldSelectType(ChooseItemType.Field);
            DataLink = new FieldSelectType(ChooseItemType.DataLink);
            SurveyTopic = new FieldSelectType(ChooseItemType.SurveyTopic);
            Formular = new FieldSelectType(ChooseItemType.Formular);
            _allValues = new Dictionary<ChooseItemType, FieldSelectType>(4){{Field._type,Field},
                                                                            {DataLink._type,DataLink},
                                                                            {SurveyTopic._type,SurveyTopic},
                                                                            {Formular._type,Formular}};
        }

        private FieldSelectType(ChooseItemType type)
        {
            _type = type;
        }

        /// <summary>
        /// 选中的项目是列或者数据连接
        /// </summary>
        /// <param name="fieldSelectType">选中的项目类型</param>
        /// <returns>是否是列或者数据连接</returns>
        public static bool isItemIsFieldOrDataLink(FieldSelectType fieldSelectType)
        {
            // A reference comparison against the two shared instances.
            return fieldSelectType == Field || fieldSelectType == DataLink;
        }

        /// <summary>
        /// Compares the numeric code only, so any instance holding the same ChooseItemType matches.
        /// </summary>
        public bool IsEqualChooseItemType(int chooseItemType)
        {
            return (int)_type == chooseItemType;
        }

        /// <summary>
        /// Yields the ChooseItemType code, which is the value FieldAccess stores in its dictionary.
        /// </summary>
        public static implicit operator int(FieldSelectType fieldSelectType)
        {
            return (int)fieldSelectType._type;
        }

        /// <summary>
        /// Looks the code up in _allValues; an unknown code, including the code of
        /// ChooseItemBaseClass, throws KeyNotFoundException.
        /// </summary>
        public static implicit operator FieldSelectType(int fieldSelectTypeValue)
        {
            return _allValues[(ChooseItemType)fieldSelectTypeValue];
        }

    }

}
