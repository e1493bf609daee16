using System;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 关联条件：关联区块当前选中的行列给本区块的查询条件。
    /// </summary>
    [Serializable]
    public class RelationObject
    {
    }
}
