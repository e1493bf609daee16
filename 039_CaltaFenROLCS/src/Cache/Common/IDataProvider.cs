namespace CaltaFen.ROL.CS.Cache.Common
{
    /// <summary>
    /// 缓存的数据提供者：ICache.SetDataProvider 接受的提供者，各缓存再转换为自己的提供者接口
    /// (IEntityDataProvider, IPeriodDataProvider)
    /// </summary>
    public interface IDataProvider
    {
    }
}
