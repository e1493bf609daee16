/*
 * Keeps each wizard step's result in one object array stored in the HTTP session under a fixed
 * key. The first constructor records the step count and creates the array with one slot more than
 * the step count, if none exists yet. The second constructor reattaches to an existing array and
 * throws if the session or the array is missing. Values are written and read at index stepNum + 1.
 * UnRegisterResultValue removes the array from the session.
 */
using CaltaFen.ROL.UI.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class WizardResultCach
    {
        #region 注册/获取/反注册WIZARD结果

        private const string ResultKey = "Wizard_ResultKey";

        private HttpSessionState _session;

        /// <summary>
        /// 总步骤数
        /// </summary>
        private int _totalStepNum;

        /// <summary>
        /// 注册结果值
        /// </summary>
        /// <param name="stepNum"></param>
        /// <param name="value"></param>
        public void RegisterResultValue(int stepNum, object value)
        {
            // Rejects step numbers above the total recorded by the constructor.
            if (stepNum > this._totalStepNum)
                throw new ApplicationException("异常：当前步骤比总步骤大！");
            CreateWizardResultCach();
            IList wizardResultValue = (IList)this._session[ResultKey];
            //注意：由于List为引用类型，故先在session里放入相同长度(相同长度则可以覆盖原有值)的list对象实例，再进行覆盖它的值。
            wizardResultValue[stepNum + 1] = value;
            this._session[ResultKey] = wizardResultValue;
        }

        /// <summary>
        /// 获取结果值
        /// </summary>
        /// <param name="stepNum"></param>
        public object GetResultValue(int stepNum)
        {
            CreateWizardResultCach();
            IList wizardResultValue = (IList)this._session[ResultKey];
            return wizardResultValue[stepNum + 1];
        }

        /// <summary>
        /// 获取所有结果值
        /// </summary>
        public object[] GetAllResultValue()
        {
            // Returns null instead of throwing when there is no session or no array, unlike the
            // other accessors.
            if (this._session == null || this._session[ResultKey] == null)
                return null;
            return (object[])this._session[ResultKey];
        }


        /// <summary>
        /// 反注册结果值
        /// </summary>
        public void UnRegisterResultValue()
        {
            if (this._session != null && this._session[ResultKey] != null)
            {
                this._session.Remove(ResultKey);
            }
        }

        /// <summary>
        /// 超时反注册值
        /// </summary>
        private void TimeOutUnRegisterKey()
        {
        }

        /// <summary>
        /// 创建向导结果值寄存器
        /// </summary>
        private void CreateWizardResultCach()
        {
            if (this._session == null)
                throw new ApplicationException("异常：Session为空");
            // The array is created only once per session, so a later instance given a different
            // step count reuses the first size.
            if (this._session[ResultKey] == null)
                this._session[ResultKey] = new object[this._totalStepNum + 1];
        }
        #endregion

        public WizardResultCach(HttpSessionState session, int totalStepNum)
        {
            this._session = session;
            this._totalStepNum = totalStepNum;
            CreateWizardResultCach();
        }

        public WizardResultCach(HttpSessionState sessionState)
        {
            this._session = sessionState;
            if (this._session == null)
                throw new ApplicationException("异常：Session为空");
            if (this._session[ResultKey] == null)
                throw new NullReferenceException("异常，向导步骤值缓存为空！");
            // The count is taken as the array length, which is one more than the step count the
            // first constructor was given.
            this._totalStepNum = ((IList)(this._session[ResultKey])).Count;
        }
    }
}
