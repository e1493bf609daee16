/*
 * Extends a CharacterNotice with display options decoded from its Property bytes. The constructor
 * copies every writable public property of CharacterNotice from the given notice by reflection. It
 * then deserializes Property into a CharacterProperty through a restricting binder, or uses
 * defaults when there are no bytes. The edit form and the list table both build one to read these
 * options.
 */
using System;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.Definitions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// 文章类型扩增类
    /// </summary>
    public class CharacterInfo : CharacterNotice
    {
        private CharacterProperty _characterproperty;

        public CharacterProperty Characterproperty
        {
            get { return _characterproperty; }
            set { _characterproperty= value; }
        }
        public CharacterInfo(CharacterNotice characterNotice)
        {
            // The property list of CharacterNotice fits this instance too, since CharacterInfo
            // derives from it.
            PropertyInfo[] proInfo = typeof(CharacterNotice).GetProperties();  //获取类的属性
            //给扩增类对象属性赋值
            foreach (PropertyInfo property in proInfo)
            {
                if (property.CanWrite)
                {
                    property.SetValue(this, property.GetValue(characterNotice, null), null);
                }
            }
            //通过反序列化的方式，将属性塞回来

            if (this.Property != null && this.Property.Length>0)
            {
                MemoryStream stream = new MemoryStream(this.Property, 0, this.Property.Length, true, true);
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new CharacterPropertyBinder();
                object obj = formatter.Deserialize(stream);
                // A deserialized object of any other type is discarded, leaving Characterproperty
                // null.
                if (obj is CharacterProperty)
                {
                    _characterproperty = (CharacterProperty) obj;
                }
            }
            else
            {
                // Defaults when no bytes are stored: shown, not import, not new, empty title style
                // and a count of 0.
                _characterproperty =new CharacterProperty();
                _characterproperty.IsImport = false;
                _characterproperty.IsShow = true;
                _characterproperty.TitleStyle = "";
                _characterproperty.IsNew = false;
                _characterproperty.ShowDataCount = 0;
            }
          }

        /// <summary>
        /// 只允许反序列化文章属性所在程序集中的类型
        /// </summary>
        private sealed class CharacterPropertyBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves typeName only within the assembly that defines CharacterProperty, ignoring
            /// assemblyName; a name not found there raises SerializationException, which aborts the
            /// constructor.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = typeof(CharacterProperty).Assembly.GetType(typeName);
                if (type != null)
                {
                    return type;
                }
                throw new SerializationException("不允许反序列化的类型：" + typeName);
            }
        }
    }
}
