/*
 * Timer model for data calculation. It stores the timer settings from a start/end message in its
 * provider, and on each tick it sends a timer-up message carrying the stored id and interval.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Web;

namespace CaltaFen.ROL.ModelDefine.CheckCal.CalCulate.Model
{
    /// <summary>
    /// 数据计算定时器
    /// </summary>
    [Model]
    public class DataCalTimerModel : Model<IDataCalTimerProvider>, ITimer
    {
        #region 注册消息
        public override void OnLoad(HttpContext context)
        {
            Register<MsgTimerStartEnd>(OnTimerStartEnd);
            base.OnLoad(context);
        }
        #endregion

        #region 显示处理
        protected void OnTimerStartEnd(object sender, MsgTimerStartEnd msg)
        {
            Provider.Interval = msg.Interval;
            Provider.Guid = msg._Guid.ToString();
        }
        #endregion

        #region 计时处理
        /// <summary>
        /// 计时
        /// </summary>
        public void Interval()
        {
            // Needs an earlier MsgTimerStartEnd to have set Guid; while Guid is still null, the
            // Guid constructor throws.
            var guidId = new Guid(Provider.Guid);
            SendMessage(new MsgTimerIsUp(guidId, Provider.TimeInterval));
        }
        #endregion
    }
}
