using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.ModelDefine.CheckCal.CalCulate.Model
{
    /// <summary>
    /// 数据计算定时器数据提供对象
    /// </summary>
    public class DataCalTimerProvider : TimerProvider, IDataCalTimerProvider
    {
        /// <summary>
        /// 记录器id
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// 定时间隔
        /// </summary>
        public int TimeInterval { get; set; }
    }
}
