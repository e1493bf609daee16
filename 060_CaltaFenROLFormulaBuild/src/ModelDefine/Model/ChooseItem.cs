/*
 * Base chooser item with settable virtual properties that survey items override, plus helpers that
 * turn an item into JSON and back with JavaScriptSerializer.
 */
using System;
using System.Web.Script.Serialization;
using CaltaFen.ROL.Survey;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    [Serializable]
    public class ChooseItem : IChooseItem
    {
        /// <summary>
        /// A typed null reference, not an instance.
        /// </summary>
        public static readonly ChooseItem ChooseItemNull = null;
        public virtual int ChooseType
        {
            get;
            set;
        }

        public virtual bool IsAutoCalCell
        {
            get;
            set;
        }

        public virtual bool IsCal
        {
            get;
            set;
        }

        public virtual string Id
        {
            get;
            set;
        }

        public virtual string Code
        {
            get;
            set;
        }

        public virtual string Title
        {
            get;
            set;
        }

        public virtual string ParentCode
        {
            get;
            set;
        }

        public ChooseItem()
        {
            
        }

        /// <summary>
        /// JavaScriptSerializer needs a parameterless constructor on T to build the result.
        /// </summary>
        public static T GetChooseItem<T>(string jsonStr) where T : IChooseItem
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Deserialize<T>(jsonStr);
        }

        /// <summary>
        /// Serializes the runtime type of this object, so a subclass's extra public properties are
        /// included; the survey tree walk uses this for each node.
        /// </summary>
        public virtual string GetJsonStr()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(this);
        }
    }
}
