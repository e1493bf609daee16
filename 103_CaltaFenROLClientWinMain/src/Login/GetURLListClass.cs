/*
 * Fetches the list of server addresses from the common web service. StaticGetUrlList builds a
 * fresh instance around the given base address and calls GetServerUrlList. That method creates the
 * service proxy, points it at the web service path when an address is set, and returns the list.
 */
using System;
using CaltaFen.ROL.Client.Webservice.CommonService;

namespace CaltaFen.ROL.Client.WinMain.Login
{
    internal class GetURLListClass
    {
        private CommonService _commonService;
        private string _url;

        public GetURLListClass()
        {
        }

        public GetURLListClass(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                _url = url;
            }
        }

        private bool GetServerUrlList(out string[] urls)
        {
            urls = null;
            if (_commonService == null)
            {
                _commonService = new CommonService();
            }

            if (!string.IsNullOrEmpty(_url))
            {
                _commonService.Url = _url.TrimEnd('/') + "/webservice/commonservice.asmx";
            }

            try
            {
                urls = _commonService.GetServerList();
                return true;
            }
            catch (Exception)
            {
                // Any failure of the call becomes this one connection exception, so false is never
                // returned.
                throw new Exception("无法连接到远程服务器！");
            }
        }

        public bool StaticGetUrlList(out string[] urls, string url)
        {
            GetURLListClass urlListClass = new GetURLListClass(url);
            return urlListClass.GetServerUrlList(out urls);
        }
    }
}
