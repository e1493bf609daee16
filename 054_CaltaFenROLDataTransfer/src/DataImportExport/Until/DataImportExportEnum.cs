namespace CaltaFen.ROL.DataTransfer.DataImportExport.Until
{
    ///<summary>
    /// 使用的导入方式。
    /// </summary>
    public enum ImportType
    {
        /// <summary>
        /// DJB文件形式
        /// </summary>
        ImportTypeFile = 0,

        /// <summary>
        /// 构筑的中间库形式
        /// </summary>
        ImportTypeMiddleDb,
        /// <summary>
        /// Middle db: the value FormModel.Insert uses.
        /// </summary>
        MiddleDB = 2,
    }

    /// <summary>
    /// 导入数据的方式。
    /// </summary>
    public enum DoDataType
    {
        /// <summary>
        /// 数据覆盖。机构代码当前机构，属组为全级共享，版本号为成果属性提供的版本号。覆盖原有数据，当前机构的应用系统中对象数据的过滤，将按要求进行过滤。
        /// </summary>
        Cover = 0,

        /// <summary>
        /// 数据更新。机构代码当前机构，属组为全级共享，版本号为成果属性提供的版本号。非空才更新原有值，当前机构的应用系统中对象数据的过滤，将按要求进行过滤。
        /// </summary>
        Update = 1,

        /// <summary>
        /// 数据更新。机构代码当前机构，属组为全级共享，版本号为成果属性提供的版本号。非空才更新原有值(空值不覆盖)，当前机构的应用系统中对象数据的过滤，将按要求进行过滤。
        /// </summary>
        NullValueNoCover,
    }

    ///<summary>
    /// DJB中列的数据类型。
    /// </summary>
    public enum DjbDataType
    {
        /// <summary>
        /// 字符型
        /// </summary>
        v,
        /// <summary>
        /// 数字型
        /// </summary>
        n,
        /// <summary>
        /// 布尔型
        /// </summary>
        b,
        /// <summary>
        /// 浮点型
        /// </summary>
        f,
        /// <summary>
        /// 长整型
        /// </summary>
        l,
        /// <summary>
        /// 日期型
        /// </summary>
        date,
        /// <summary>
        /// 日期时间型
        /// </summary>
        datetime,
        /// <summary>
        /// Guid类型
        /// </summary>
        guid,
        /// <summary>
        /// 符点类型
        /// </summary>
        dec,
        /// <summary>
        /// 时间戳
        /// </summary>
        timeStamp,
        /// <summary>
        /// 文本类型
        /// </summary>
        text,
        /// <summary>
        /// 图片类型
        /// </summary>
        pic,
        /// <summary>
        /// 错误类型
        /// </summary>
        ft_Error,
    }

}
