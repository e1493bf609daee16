/*
 * Pairs a user with an explanation text and converts it, singly or as an array, to and from JSON
 * through JavaScriptSerializer. A new serializer is made for each call, so no state is shared
 * between conversions.
 */
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    public class CheckErrorExplainUser
    {
        public string User { get; set; }
        public string ErrorExplain { get; set; }
         
        /// <summary>
        /// 使用JavaScriptSerializer序列化成JSON
        /// </summary>
        public override string ToString()
        {
            // The output holds both public properties by name, so the implicit conversion from
            // string can read it back.
            System.Web.Script.Serialization.JavaScriptSerializer js
                = new System.Web.Script.Serialization.JavaScriptSerializer();
            return js.Serialize(this);
        }

        /// <summary>
        /// 将JSON反序列化成CheckErrorExplainUser
        /// </summary>
        public static implicit operator CheckErrorExplainUser(string json)
        {
            // A null or empty string converts to null rather than an object, so callers must check
            // the result.
            if (string.IsNullOrEmpty(json))
                return null;
            System.Web.Script.Serialization.JavaScriptSerializer js
                  = new System.Web.Script.Serialization.JavaScriptSerializer();
            return js.Deserialize<CheckErrorExplainUser>(json);
        }

        /// <summary>
        /// 将数组格式的审核批注对象集合转化成JSON字符串
        /// </summary>
        /// <param name="errorExplainUsers">审核批注对象集合</param>
        /// <returns></returns>
        public static string CheckErrorExplainArrayToStr(
             CheckErrorExplainUser[] errorExplainUsers)
        {
            // A null or empty array gives null rather than an empty JSON array, so the reverse
            // conversion below also yields null for it.
            if (errorExplainUsers == null || errorExplainUsers.Length == 0) return null;

            System.Web.Script.Serialization.JavaScriptSerializer js
                = new System.Web.Script.Serialization.JavaScriptSerializer();
            return js.Serialize(errorExplainUsers);
        }

        /// <summary>
        /// 将数组格式的JSON对象字符串反序列化成CheckErrorExplainUser数组对象
        /// </summary>
        /// <param name="jsonArray">JSON对象</param>
        /// <returns></returns>
        public static CheckErrorExplainUser[] StrToCheckErrorExplainArray(
             string jsonArray)
        {
            // Null or empty input gives null; anything else must be a JSON array of such objects,
            // or deserialization fails.
            if (string.IsNullOrEmpty(jsonArray))
                return null;

            System.Web.Script.Serialization.JavaScriptSerializer js
                  = new System.Web.Script.Serialization.JavaScriptSerializer();
            return js.Deserialize<CheckErrorExplainUser[]>(jsonArray);
        }   
    }
}
