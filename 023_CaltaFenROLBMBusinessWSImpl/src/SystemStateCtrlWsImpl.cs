/*
 * Reads and changes the system state, its message and the login setting through the business web
 * service proxy. State values are converted between the UI model and the proxy's types with
 * BMBusinessConvert. It also reads the date from the service.
 */
using System;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Client.WebService.Convent;
namespace CaltaFen.ROL.BM.BusinessWSImpl
{
    public class SystemStateCtrlWsImpl
    {

        private CaltaFen.ROL.Client.Webservice.BMBusinessService.BMBusinessService _businessService;
        private CaltaFen.ROL.Client.Webservice.CommonService.CommonService _commonService;

        public SystemStateCtrlWsImpl()
        {
            _businessService = new CaltaFen.ROL.Client.Webservice.BMBusinessService.BMBusinessService();
            _commonService = new CaltaFen.ROL.Client.Webservice.CommonService.CommonService();
        }

        public SystemStateCtrlWsImpl(string url)
        {
            _businessService = new CaltaFen.ROL.Client.Webservice.BMBusinessService.BMBusinessService();
            _commonService = new CaltaFen.ROL.Client.Webservice.CommonService.CommonService();
            // A null or empty url leaves both proxies on their default endpoints.
            if (!string.IsNullOrEmpty(url))
            {
                _businessService.Url = url;
                _commonService.Url = url;
            }
        }
        public void ChangeState(CaltaFen.ROL.UI.Model.SystemStateDefine systemStateDefine, string message)
        {
            // The state is converted to the proxy type before it is sent, and GetCurrentState
            // converts the server's reply back through the matching BMBusinessConvert method.
            _businessService.ChangeState(BMBusinessConvert.ToWsSystemStateDefine(systemStateDefine), message);
        }

        public CaltaFen.ROL.UI.Model.SystemStateDefine GetCurrentState()
        {
            return BMBusinessConvert.ToDbSystemStateDefine(_businessService.GetCurrentState());
        }

        public void ChangeLoginSetting(bool allowULogin)
        {
            _businessService.ChangeLoginSetting(allowULogin);
        }

        public bool GetCurrentLoginSetting()
        {
            return _businessService.GetCurrentLoginSetting();
        }
        public string GetCurrentMessage()
        {
            return _businessService.GetCurrentMessage();
        }

        /// <summary>
        /// The date comes from the service call rather than the local clock, so it can differ from
        /// DateTime.Now on this machine.
        /// </summary>
        public DateTime GetDbDate()
        {
            return _businessService.GetDbDate();
        }
    }
}
