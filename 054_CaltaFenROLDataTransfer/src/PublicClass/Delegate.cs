using System;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    /// <summary>
    /// 通用的获取字典内容的方法
    /// </summary>
    public delegate String GetDwzdm<T>(T obj);
}
