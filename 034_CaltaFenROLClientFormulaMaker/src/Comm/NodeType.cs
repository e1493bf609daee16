namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
    /// <summary>
    /// 树结点的类型
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// nt_VirtualNode is zero, so it is the default for unset fields.
        /// </summary>
        nt_VirtualNode = 0,//虚拟结点
        nt_Group = 1,//组
        nt_Table = 2,//表
        nt_Field = 3//字段
    }
}
