/*
 * Declares on-demand retrieval of parameter definitions for a type given by name and namespace.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Authority;

namespace Portal.API
{
    /// <summary>
    /// 表示实现按需获取参数的功能。
    /// </summary>
    public interface IParaControl
    {
        List<ParaDefine> GetParaDefine(string typeName, String nameSpaceString);
    }
}
