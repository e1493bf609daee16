/*
 * Global studio model for the New data-input path: it adds task selection to IStudio, together
 * with a type-keyed cache, GlobalTask push and pop, form reload and export to a text file.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput.New;
using CaltaFen.ROL.UI.DataInput.New.Plugin.CS;

namespace CaltaFen.ROL.UI.DataInput.New.Global{
    /// <summary>
    /// A delegate pair for reading and writing values by string key; the getter returns object, so
    /// callers must cast the result.
    /// </summary>
    public delegate object GetTheKey(string key);
    public delegate void SetTheKey(string key, object value);

    public interface IGlobal : IStudio {

        /// <summary>
        /// 任务选择
        /// </summary>
        void TaskSelect();

        /// <summary>
        /// 缓存对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        T PutCache<T>(T obj);

        T GetCache<T>();

        void PushTask(GlobalTask task);

        GlobalTask PopTask();

        /// <summary>
        /// 刷新表单
        /// </summary>
        void FormReload();

        /// <summary>
        /// 导出当前报表数据到Txt文件
        /// </summary>
        void ExportToTxt();
    }
}
