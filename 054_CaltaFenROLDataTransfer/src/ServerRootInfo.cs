/*
 * Server-side transfer parameters: the client root values plus a date format. ToString(split)
 * writes them as one delimited record together with fixed separator and enclosing strings.
 */
using System;
using System.Linq;
using CaltaFen.ROL.DataTransfer.Interface;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 描述：服务端系统参数信息
    /// </summary>
    public class ServerRootInfo : ClientRootInfo, IDisposable
    {
        //服务端的日期格式
        private string _DateFormat;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="taskSign"></param>
        /// <param name="period"></param>
        /// <param name="isErrorCheck"></param>
        /// <param name="dateFormat"></param>
        public ServerRootInfo(string taskSign, string period, bool isErrorCheck, string dateFormat)
            : base(taskSign, period, isErrorCheck)
        {
            _DateFormat = dateFormat;
        }

        public ServerRootInfo(string taskSign, string period, bool isErrorCheck, string dateFormat, string dataAreaCode, string encodingName, string taskPrefix)
            : this(taskSign, period, isErrorCheck, dateFormat)
        {
            // These are the same assignments as in ClientRootInfo's six-argument constructor. They
            // are done here because the chain goes through the four-argument constructor, which
            // also sets the date format.
            _dataAreaCode = dataAreaCode;
            _dataFileEncodingName = encodingName;
            TaskPrefix = taskPrefix;
        }

        /// <summary>
        /// 描述：将类的成员变量转换为字符串
        /// split 值是成员的字段间的分字符
        /// </summary>
        /// <returns></returns>
        public string ToString(string split)
        {
            // Order: period, task sign, Split, Enclose, date format, error-check 1/0, encoding
            // name, task prefix. DataAreaCode is not included, and null entries are written as
            // empty.
            return string.Join(split,
                               new string[]
                                   {
                                       Period,
                                       TaskSign, Split, Enclose, DateFormat, IsErrorCheck == true?"1":"0", DataFileEncodingName, TaskPrefix
                                   });
        }

        /// <summary>
        /// 字段间的分割符
        /// </summary>
        public string Split
        {
            get { return "09"; }
        }

        /// <summary>
        /// 字段间的包围符
        /// </summary>
        public string Enclose
        {
            get { return "'"; }
        }
        /// <summary>
        /// 获取服务端的日期格式
        /// </summary>
        public string DateFormat
        {
            get { return _DateFormat; }
        }

        /// <summary>
        /// Hides the base Dispose with new. Because this class lists IDisposable again, a call
        /// through IDisposable also reaches this method, which only calls the base one.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
        }
    }
}
