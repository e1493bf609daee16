/*
 * Asks the remote data service for a port by type. The proxy is created on the first call. When a
 * base URL was given, it is pointed at DataService.asmx under that URL before every call. Any
 * failure becomes one generic connection-error exception, so callers don't see the original cause.
 */
using System;
using System.Web.Services.Configuration;
using CaltaFen.ROL.Client.Webservice.DataService;
using CaltaFen.ROL.Client.WinMain.Common;

namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 获取端口信息
    /// </summary>
    public class GetPortWSImpl
    {
        private DataService _dataService;
        private string _url;

        public GetPortWSImpl()
        {

        }

        public GetPortWSImpl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                _url = url;
            }
        }

        public string GetPort(string portType)
        {
            if (_dataService == null)
            {
                _dataService = new DataService();
            }
            if (!string.IsNullOrEmpty(_url))
            {
                _dataService.Url = _url.TrimEnd('/') + "/webservice/DataService.asmx"; 
            }
            try
            {
                return _dataService.GetPortByType(portType);
            }
            catch (Exception)
            {
                throw new Exception("无法连接到远程服务器！");
            }
        }
    }
}
