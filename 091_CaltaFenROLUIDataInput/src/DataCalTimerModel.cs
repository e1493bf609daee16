/*
 * Keeps a producer timer's settings on its provider and announces when that timer fires. On load
 * the model subscribes to MsgTimerStartEnd, whose handler copies the message's interval and GUID
 * onto the provider. Interval() then sends MsgTimerIsUp with that GUID and the provider's
 * TimeInterval.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.DataInput
{
    public class DataCalTimerProvider : TimerProvider, IDataCalTimerProvider
    {
        #region IProvider Members
        public string Guid { get; set; }

        /// <summary>
        /// 生产者控制的时间间隔，提供者和控制者的默认时间间隔可以不同
        /// </summary>
        public int TimeInterval { get; set; }
        #endregion
    }

    [ModelAttribute]
    public class DataCalTimerModel : Model<IDataCalTimerProvider>, ITimer
    {
        #region override
        public override void OnLoad(System.Web.HttpContext context)
        {
            Register<MsgTimerStartEnd>(OnTimerStartEnd);
            base.OnLoad(context);
        }
        #endregion

        #region...public...
        protected void OnTimerStartEnd(object sender, MsgTimerStartEnd msg)
        {
            //设置生产者定时时间
            this.Provider.Interval = msg.Interval;
            // The GUID is stored as text and parsed back in Interval(), so new Guid throws if no
            // valid GUID string has been set yet.
            this.Provider.Guid = msg._Guid.ToString();
        }
        #endregion

        #region ITimer 成员

        public void Interval()
        {
            Guid _guid = new Guid(this.Provider.Guid);
            SendMessage(new MsgTimerIsUp(_guid, this.Provider.TimeInterval));
        }

        #endregion
    }
}
