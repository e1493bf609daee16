using System;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 任务公式脚本的管理器（实例放在ROL实例的ScriptCache中）
    /// </summary>
    public interface IScriptManager
    {
        /// <summary>
        /// 取得任务的脚本对象（任务未注册时先注册；任务无脚本时取公共脚本），没有时返回null
        /// </summary>
        Object GetScriptInstance(IContext context, int taskid, string methodName);
    }
}
