using System;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;


namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 描述：指标对应的数据库类型描述
    /// </summary>
    public class FieldInfoDbType
    {
        /// <summary>
        /// 将数据库类型转化为字符串
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string DbTypeToString(FieldInfoDbType.Type type)
        {
            // The type is written as its number. For example, ft_Text is written as "16".
            return ((int)type).ToString();
        }

        /// <summary>
        /// 将字符串转化为数据库类型
        /// </summary>
        /// <param name="typeString"></param>
        /// <returns></returns>
        public static  FieldInfoDbType.Type StringToDbType(string typeString)
        {
           // Input that is not a whole number makes Convert throw.
           return (FieldInfoDbType.Type) Convert.ToInt32(typeString);
        }

        /// <summary>
        /// 判定大小
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int CompareValue(string a, string b, Type type)
        {
            // This always returns 0, so every pair of values compares as equal.
            return 0;
        }

        /// <summary>
        /// 类型定义
        /// </summary>
        public enum Type
        {            
            /// <summary>
            /// The values from ft_Float to ft_Decimal run from 1 to 8. The values 9 to 15 are not
            /// used, and ft_Text starts again at 16.
            /// </summary>
            ft_Error = 0,
            ft_Float,		        //单精度浮点数
            ft_String,		        //字符串
            ft_Integer,		        //整数
            ft_Logic,		        //逻辑值
            ft_Date,		        //日期
            ft_DateTime,		//日期时间
            ft_Guid,                    //GUID类型  
            ft_Decimal,          //定点小数
            ft_Text=16,				//文本格式
            ft_Picture=17,			//图片格式
            ft_Binary = 18,			//二进制格式
            Clob = ft_Text,
            Blob = ft_Picture,
            BlobSet = ft_Binary,
        }
        
    }
}
