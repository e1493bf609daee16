/*
 * Marks a property as a module parameter with a name, title and ID, and only one may be put on a
 * property. ParaManage reads it by reflection and builds a ParaDefine from its name, its title and
 * the property's type.
 */
using System;

namespace Portal.API {
    //自定义一个Attribute
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ParaAttribute : Attribute {
        //存储属性的属性值
        private string paraName;
        private string paraTitle;
        private string paraID;

        /// <summary>
        /// 参数标识
        /// </summary>
        public string ParaName {
            get { return paraName; }
        }

        /// <summary>
        /// 参数标题
        /// </summary>
        public string ParaTitle {
            get { return paraTitle; }
        }

        public string ParaID {
            get { return paraID; }
        }

        //构造函数，属性值对象时候该属性能够拥有相应的一些属性值
        public ParaAttribute(string paraName, string paraTitle, string paraID) {//构造函数是为自定义属性对象进行初始化
            this.paraName = paraName;
            this.paraTitle = paraTitle;
            this.paraID = paraID;
        }
    }
}
