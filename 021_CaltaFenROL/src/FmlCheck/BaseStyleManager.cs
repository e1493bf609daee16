/*
 * Maps an ErrorStyleEnum value to a style object: ShowInUi gives ErrorClass, ExportPdf gives
 * ErrorExportStyle and Print gives ErrorStyle, and each call creates a fresh instance.
 */
using System;

namespace CaltaFen.ROL.FmlCheck
{
    /// <summary>
    /// 样式管理工厂，根据枚举生成相应的样式对象
    /// </summary>
    public class BaseStyleManager
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public BaseStyleManager()
        {
        }

        /// <summary>
        /// 新建样式对象
        /// </summary>
        /// <param name="errorStyleEnum">样式类型</param>
        /// <returns>样式对象</returns>
        public static BaseStyle NewInstance(ErrorStyleEnum errorStyleEnum)
        {
            switch (errorStyleEnum)
            {
                case ErrorStyleEnum.ShowInUi: return new ErrorClass();
                case ErrorStyleEnum.ExportPdf: return new ErrorExportStyle();
                case ErrorStyleEnum.Print: return new ErrorStyle();
                // Any other value, such as an integer cast to the enum, raises ArgumentException
                // naming errorStyleEnum.
                default: throw new ArgumentException("枚举有误", "errorStyleEnum");
            }
        }
    }
}
