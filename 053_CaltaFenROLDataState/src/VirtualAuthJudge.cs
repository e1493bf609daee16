namespace CaltaFen.ROL.DataState
{
    /// <summary>
    /// 判断上传、确认、退回的权限函数委托；judgePara 是调用方给的参数。
    /// </summary>
    public delegate VirtualAuthJudgeResult VirtualAuthJudge(object judgePara);
}
