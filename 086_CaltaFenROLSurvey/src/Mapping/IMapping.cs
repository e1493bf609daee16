using System.Collections.Generic;
using System.Data;

namespace CaltaFen.ROL.Survey.Mapping
{
    /// <summary>
    /// 匿名跳转接口
    /// </summary>
    interface IMapping
    {
        /// <summary>
        /// 插入一条映射关系
        /// </summary>
        /// <param name="mapping">跳转类</param>
        void Insert(Mapping mapping);

        /// <summary>
        /// 删除一条映射关系
        /// </summary>
        /// <param name="mappingId">映射关系编号</param>
        void Delete(int mappingId);

        /// <summary>
        /// 更新一条映射关系
        /// </summary>
        /// <param name="mapping">跳转类</param>
        void Update(Mapping mapping);

        /// <summary>
        /// 根据id查询类型
        /// </summary>
        /// <param name="mappingId">映射关系编号</param>
        /// <returns></returns>
        IList<Mapping> QueryMappingById(int mappingId);

        /// <summary>
        /// 根据uri查询类型
        /// </summary>
        /// <param name="uri">匿名填报或公开填报的匿名编号</param>
        /// <returns></returns>
        IList<Mapping> QueryMappingByUri(string uri);

        /// <summary>
        /// 查询指定类型映射跳转列表
        /// </summary>
        /// <returns></returns>
        IList<Mapping> QueryMappingByMappingType(MappingType type);

    }
    
    /// <summary>
    /// 映射关系缓存接口
    /// </summary>
    interface IMappingCacheManager : IMapping
    {
        /// <summary>
        /// 释放资源
        /// </summary>
        void Dispose();

        /// <summary>
        /// 根据编号判断存在当前映射关系
        /// </summary>
        /// <param name="mappingId">映射关系编号</param>
        /// <returns></returns>
        bool IsExist(int mappingId);

        /// <summary>
        /// 根据匿名编号判断存在当前Uri
        /// </summary>
        /// <param name="uri">匿名Uri</param>
        /// <returns></returns>
        bool IsExistUri(string uri);
    }
}
