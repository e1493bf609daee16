using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;

namespace CaltaFen.JavaLib.CacheSynchronization
{
    /// <summary>
    /// Settings of the cluster cache synchronization, read from the application settings
    /// (IsUseCacheSyn, IsUseCacheSynLog, LocalIp, CacheSynErrorLogPath).
    /// </summary>
    public static class CacheSynParameter
    {
        /// <summary>Whether cache changes go through the cluster synchronization.</summary>
        public static bool IsUseCacheSyn
        {
            get { return ReadBool("IsUseCacheSyn"); }
        }

        /// <summary>Whether synchronization errors are written to the error log.</summary>
        public static bool IsUseCacheSynLog
        {
            get { return ReadBool("IsUseCacheSynLog"); }
        }

        /// <summary>This node's address: the LocalIp setting, or else the host's first IPv4 address.</summary>
        public static string LocalIp
        {
            get
            {
                string ip = ConfigurationManager.AppSettings["LocalIp"];
                if (!string.IsNullOrEmpty(ip))
                {
                    return ip;
                }
                foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return address.ToString();
                    }
                }
                return IPAddress.Loopback.ToString();
            }
        }

        /// <summary>The folder of the error log: the CacheSynErrorLogPath setting, or else the program's folder.</summary>
        public static string CacheSynErrorLogPath
        {
            get
            {
                string path = ConfigurationManager.AppSettings["CacheSynErrorLogPath"];
                return string.IsNullOrEmpty(path) ? AppDomain.CurrentDomain.BaseDirectory : path;
            }
        }

        private static bool ReadBool(string key)
        {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) && value;
        }
    }
}
