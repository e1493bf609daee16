using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 拆分方案运行时控制器
    /// </summary>
    public class SplitSchemeRuntimeController : ISplitSchemeRuntimeController
    {
        private ISplitSchemeDao m_splitSchemedDAO;

        /// <summary>
        /// 构造方法
        /// </summary>
        public SplitSchemeRuntimeController()
        {
            // Every controller instance reads and writes the run-time split scheme table, since
            // the DAO is created with ParamType.RunTime.
            m_splitSchemedDAO = new SplitSchemeDao(ParamType.RunTime);
        }

        #region ISplitSchemeRuntimeController 成员

        /// <summary>
        /// 插入一个拆分方案
        /// </summary>
        /// <param name="schemeDefine">定义</param>
        /// <returns>id</returns>
        public int InsertScheme(ISplitSchemeDefine schemeDefine)
        {
            // Returns the id of the new scheme, which may have been taken from the sequence when
            // the incoming id was zero or negative.
            return m_splitSchemedDAO.InsertScheme(schemeDefine);
        }

        /// <summary>
        /// 更新一个拆分方案
        /// </summary>
        /// <param name="schemeDefine">定义</param>
        /// <returns>id</returns>
        public int UpdateScheme(ISplitSchemeDefine schemeDefine)
        {
            return m_splitSchemedDAO.UpdateScheme(schemeDefine);
        }

        /// <summary>
        /// 删除一个拆分方案
        /// </summary>
        /// <param name="id">拆分方案id</param>
        /// <returns>id</returns>
        public int DeleteScheme(int id)
        {
            return m_splitSchemedDAO.DeleteScheme(id);
        }

        /// <summary>
        /// 按名称查询拆分方案
        /// </summary>
        /// <param name="title">拆分方案名称</param>
        /// <returns>拆分方案</returns>
        public ISplitSchemeDefine QueryOneSchemeByTitle(string title)
        {
            return m_splitSchemedDAO.QueryOneSchemeByTitle(title);
        }

        /// <summary>
        /// 按Id查询拆分方案
        /// </summary>
        /// <param name="id">拆分标识</param>
        /// <returns>拆分方案</returns>
        public ISplitSchemeDefine QueryOneSchemeById(int id)
        {
            return m_splitSchemedDAO.QueryOneSchemeById(id);
        }
        /// <summary>
        /// Returns an empty list, not null, when no schemes exist.
        /// </summary>
        public IList<ISplitSchemeDefine> QueryAllSplitScheme()
        {
            return m_splitSchemedDAO.QueryAllSplitScheme();
        }
        /// <summary>
        /// Returns an empty list when the task has no schemes.
        /// </summary>
        public IList<ISplitSchemeDefine> QueryAllSplitSchemeByTask(int taskId)
        {
            return m_splitSchemedDAO.QueryAllSplitSchemeByTask(taskId);
        }
        #endregion
    }
}
