namespace CaltaFen.ROL.DataAccess.Blob
{
    /// <summary>
    /// 通知上级对象：sender 的数据已改变
    /// </summary>
    public delegate void BlobDataNotify(object sender);
}
