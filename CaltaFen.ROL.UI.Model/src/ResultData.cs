using System;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 模型送往页面脚本的一项结果数据（树节点、数据项等）的基类。
    /// </summary>
    [Serializable]
    public class ResultData
    {
    }
}
