/*
 * Declares the task setting manager contract, which hands out an ITaskSettingController and
 * releases it. ManagerFactory creates the manager through LateBindingManager on the first
 * NewInstance call and caches it. Later calls return that same object once it is non-null.
 */
using CaltaFen.ROL.Definitions;
using System.Data.SqlClient;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.TaskSetting
{
    public class ManagerFactory
    {

        /// <summary>
        /// Cached manager; stays null until NewInstance first assigns it.
        /// </summary>
        private static ITaskSettingManager DefaultInstance;

        /// <summary>
        /// 返回ITaskSettingManager接口的一个实例
        /// </summary>
        public static ITaskSettingManager NewInstance()
        {
            if (ManagerFactory.DefaultInstance == null)
            {
                ManagerFactory.DefaultInstance = LateBindingManager.NewBindingInstance<ITaskSettingManager>();
            }
            return ManagerFactory.DefaultInstance;
        }
    }
    /// <summary>
    /// 任务设置主页面接口
    /// </summary>
    public interface ITaskSettingManager
    {
        /// <summary>
        /// 获取用于处理服务端任务列表内容更新的对象
        /// </summary>
        ITaskSettingController getRuntimeController();

        /// <summary>
        /// 释放RunController
        /// </summary>
        void ReleaseRunController();
    }
}
