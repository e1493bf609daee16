using System.Collections.Generic;
namespace CaltaFen.ROL.Query.DAO
{
    /// <summary>
    /// Level definitions are owned by a drag definition and are read and deleted by its key.
    /// </summary>
    public interface IQueryLevelDefineDAO
    {
        /// <summary>
        /// 插入一个字段
        /// </summary>
        /// <param name="enumlevel"></param>
        /// <returns></returns>
        int InserQueryLevelDefine(QueryLevelDefine enumlevel);
        /// <summary>
        /// 获取一个字段
        /// </summary>
        /// <param name="dragid"></param>
        /// <returns></returns>
        IList<QueryLevelDefine> GetQueryLevelDefineInDrag(int dragid);
        /// <summary>
        /// 删除一个字段；
        /// </summary>
        /// <param name="dragid"></param>
        void DeleteQueryLevelbyDrag(int dragid);



    }

}
