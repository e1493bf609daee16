/*
 * Describes a UI model by name, model type, provider type, domain name and client model type, and
 * converts it to and from JSON with JavaScriptSerializer. ToString serializes the whole object. An
 * implicit conversion from string deserializes it and returns null for a null or empty string;
 * TypeToStr and StrToType wrap these two. The static ArrayToString and StringToArray do the same
 * for arrays of any element type, and TypeArrayToStr and StrToTypeArray delegate to them.
 */
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    #region ModelInfo

    public class ModelInfo : IModelInfo, IJsonstrTypeConvert, IJsonstrTypearrayConvert
    {
        #region ModelInfo成员

        /// <summary>
        /// Key strings naming the properties. The serializer does not read them; it names JSON
        /// members after the properties themselves.
        /// </summary>
        public const string ModelNameStr = "ModelName";
        public const string ModelTypeStr = "ModelType";
        public const string ProviderTypeStr = "ProviderType";
        public const string DomainIdStr = "Domain";
        public const string ClientModelTypeStr = "ClientModelType";
        public string ModelName { get; set; }
        public string ModelType { get; set; }
        public string ProviderType { get; set; }
        public string DomainName { get; set; }
        public string ClientModelType { get; set; }

        public ModelInfo() { }
        public ModelInfo(string modelName, string modelType, string providerType, string domainName, string clientModelType)
        {
            this.ModelName = modelName;
            this.ModelType = modelType;
            this.ProviderType = providerType;
            this.DomainName = domainName;
            this.ClientModelType = clientModelType;
        }

        #endregion

        #region IJsonstrable成员

        public override string ToString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(this);
        }

        /// <summary>
        /// Because the conversion is implicit, assigning a JSON string to a ModelInfo variable
        /// deserializes it. It always builds a plain ModelInfo, so members that only a subclass
        /// such as StepParam has are not read back through this operator.
        /// </summary>
        public static implicit operator ModelInfo(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<ModelInfo>(json);
        }
        #endregion

        #region IJsonstrTypeConvert接口成员
        public string TypeToStr()
        {
            return ToString();
        }

        public IJsonstrTypeConvert StrToType(string jsonStr)
        {
            return (ModelInfo)jsonStr;
        }
        #endregion

        #region IJsonstrTypearrayConvert接口成员
        public static string ArrayToString<T>(T[] array)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(array);
        }

        public static T[] StringToArray<T>(string jsonStr)
        {
            if (string.IsNullOrEmpty(jsonStr))
                return null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<T[]>(jsonStr);
        }

        public string TypeArrayToStr<T>(T[] typeArray)
        {
            return ArrayToString<T>(typeArray);
        }

        public T[] StrToTypeArray<T>(string jsonStr)
        {
            return StringToArray<T>(jsonStr);
        }
        #endregion
    }
    #endregion
}
