/*
 * Global data-input studio model that extends IStudio with a type-keyed cache, pushing and popping
 * GlobalTask items, reloading the form, and exporting the current report to a text file.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Core;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common.Constant;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.Global {
    [ModelAttribute]
    public interface IGlobal : IStudio{

        /// <summary>
        /// 缓存对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        T PutCache<T>(T obj);

        /// <summary>
        /// Takes no argument, so the cached entry is chosen by the type parameter T alone.
        /// </summary>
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
