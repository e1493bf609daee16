namespace CaltaFen.ROL.DatabaseUpgrade
{
    /// <summary>
    /// 记录SQL日志
    /// </summary>
    /// <param name="id">会话编号</param>
    /// <param name="content">SQL语句</param>
    /// <param name="status">执行状态，true表示成功，false表示失败</param>
    /// <param name="error">如果执行失败，这个表示执行抛出的异常内容</param>
    public delegate void RecordLog(string id, string content, bool status, string error);
}
