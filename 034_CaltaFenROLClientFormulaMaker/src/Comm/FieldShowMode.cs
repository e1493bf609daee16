namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
    /// <summary>
    /// 表示公式编辑框中字段的展示模式
    /// </summary>
    public enum FieldShowMode
    {
        /// <summary>
        /// Zero value, so fsm_LinkNum is the default for unset fields.
        /// </summary>
        fsm_LinkNum = 0,//连接号
        fsm_Code = 1,//编码
        fsm_Title = 2//标题
    }
}
