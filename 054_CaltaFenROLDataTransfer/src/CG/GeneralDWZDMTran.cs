/*
 * Converts a client unit code into the server's layout. The code is split into named segments
 * whose lengths come from semicolon-separated strings in the client constraint. Each segment is
 * padded with zeros or cut to the length the server constraint gives for the same name, and the
 * results are joined in server segment order. Both constraints must be set before
 * ReturnServerDwzdm is called, and setting one twice throws because the segment names are already
 * present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;

namespace CaltaFen.ROL.DataTransfer.CG
{
    public class GeneralDWZDMTran : IDWZDMTrans
    {
        #region Code构成(<Code(名字)服务器端, 分割符的个数(分割符长度)>)

        //编制单位代码构成
        private Dictionary<string, int> _clientGc = new Dictionary<string, int>(5);
        private Dictionary<string, int> _serverGc = new Dictionary<string, int>(5);

        //Code构成赋值
        public ServerEntityConstraint ServerConstraint
        {
            set
            {
                // Names and lengths are paired by position. For example, DWZDMGC "A;B" with
                // DWZDMCDGC "2;3" stores A→2 and B→3. More names than lengths throws
                // IndexOutOfRangeException, and a non-numeric length throws FormatException.
                char[] split = new char[] { ';' };
                var serverGc = value.DWZDMGC.Split(split);
                var serverGcCd = value.DWZDMCDGC.Split(split);
                int number = 0;
                foreach (string gc in serverGc)
                {
                    _serverGc.Add(gc, Convert.ToInt32(serverGcCd[number++]));
                }
            }
        }

        //Code构成赋值
        public ServerEntityConstraint ClientConstraint
        {
            set
            {
                // Parsed the same way as the server constraint, filling _clientGc instead.
                char[] split = new char[] { ';' };
                var clientGc = value.DWZDMGC.Split(split);
                var clientGcCd = value.DWZDMCDGC.Split(split);
                int number = 0;
                foreach (string gc in clientGc)
                {
                    _clientGc.Add(gc, Convert.ToInt32(clientGcCd[number++]));
                }
            }
        }

        #endregion


        /// <summary>
        /// 返回服务器端编制单位代码
        /// </summary>
        /// <param name="clientDwzdm"></param>
        /// <returns></returns>
        public string ReturnServerDwzdm(string clientDwzdm)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>(5);
            int index = 0; 
            foreach (var kvp in _clientGc)
            {
                // Cuts the client code in _clientGc enumeration order. With A=2 and B=3, "12345"
                // gives A="12" and B="345". A code shorter than the total length throws
                // ArgumentOutOfRangeException.
                string item = clientDwzdm.Substring(index,kvp.Value);
                keyValues.Add(kvp.Key, item);
                index += kvp.Value;
            }

            #region 转换

            index = 0;
            Dictionary<string, string> serverItems = new Dictionary<string, string>(5);
            
            foreach (var kvp in _serverGc)
            {
                //获取服务器端需要加长的码值
                string clientItem = keyValues[kvp.Key]; 
                int clientCd = _clientGc[kvp.Key];

                serverItems.Add(kvp.Key, GetServerItem(clientItem, kvp.Key, clientCd, kvp.Value));
            }
            // The output length is the sum of the server segment lengths. With server lengths A=4
            // and B=3 and the input above, the result is "1200345".
            return string.Join(String.Empty, serverItems.Values.ToArray());

            #endregion
        }

        /// <summary>
        /// Compares the configured client length with the server length for the segment. For
        /// example, "12" with client 2 and server 4 becomes "1200", and with server 1 it becomes
        /// "1".
        /// </summary>
        private string GetServerItem(string clientItem, string key,int clientCd, int serverCd)
        {
            if (serverCd == clientCd)
            {
                return clientItem;
            }
            else if(serverCd > clientCd)
            {
                //增加serverCd - clientCd个0
                string result = new string('0', serverCd - clientCd);
                return clientItem + result;
            }
            return clientItem.Substring(0, serverCd);
        }
    }
}
