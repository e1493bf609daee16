using System;
using com.miletra.expression.common;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 选择实体前后：entityKeys 为实体的选择信息（主键名 - 值），e 为树的选择事件参数
    /// </summary>
    public delegate void EventEntitySelect(NameValueSet entityKeys, EventArgs e);
}
