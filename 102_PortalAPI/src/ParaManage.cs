using CaltaFen.ROL.Authority;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Portal.API {
    /// <summary>
    /// Reads parameter definitions from properties of report types in one loaded assembly.
    /// </summary>
    public class ParaManage : IParaControl {
        //定义程序集，主程序读取报表程序集
        Assembly assembly;

        public ParaManage(string assemblyName) {
            // Loads by assembly name through the normal probing rules.
            assembly = Assembly.Load(assemblyName);
        }

        /// <summary>
        /// The flag is never read; it only tells this overload apart so a file path is used.
        /// </summary>
        public ParaManage(string assemblyPath, bool flag) {
            assembly = Assembly.LoadFile(assemblyPath);
        }

        /// <summary>
        /// GetParaDefine，通过反射机制，利用自定义属性类型ParaAttribute，提取所有参数定义对象
        /// </summary>
        /// <param name="typeName">参数类型名称</param>
        /// <param name="nameSpaceString">命名空间</param>
        /// <returns>参数定义对象集合</returns>
        public List<ParaDefine> GetParaDefine(string typeName, string nameSpaceString) {
            //创建参数对象定义集合
            List<ParaDefine> paras = new List<ParaDefine>();

            StringBuilder classStringBuilder = new StringBuilder(nameSpaceString);
            // The full type name is the namespace joined to the type name with a dot.
            classStringBuilder.Append(@"." + typeName);
            string classString = classStringBuilder.ToString();
            // GetType returns null if the type is absent, and the next line then throws.
            Type typeReport = assembly.GetType(classString);//反射机制，通过类型获得程序集中对应类
            // Only public properties are read, including inherited ones.
            PropertyInfo[] propertyInfos = typeReport.GetProperties();//获得属性实例集合
            foreach (PropertyInfo p in propertyInfos) {
                ParaAttribute[] parsedParaAttributes = (ParaAttribute[])p.GetCustomAttributes(typeof(ParaAttribute), false);//获取自定义属性对象
                if (parsedParaAttributes.Length > 0) {//如果有自定义属性对象
                    // Only the first attribute is used. The data type is the ParaDataType member named
                    // like the property's type (Int for int), e.g. a string property gives String; a
                    // type with no such member (double) throws ArgumentException.
                    ParaDefine paraDefine=new ParaDefine(parsedParaAttributes[0].ParaName, (CaltaFen.ROL.Authority.ParaDataType)Enum.Parse(typeof(CaltaFen.ROL.Authority.ParaDataType), p.PropertyType == typeof(int) ? "Int" : p.PropertyType.Name), parsedParaAttributes[0].ParaTitle);//定义参数定义对象
                    paras.Add(paraDefine);//添加参数定义对象
                }
            }
            return paras;//返回参数定义集合
        }
    }
}
