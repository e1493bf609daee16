/*
 * Holds the parameters of one transfer. The task sign, period and error-check flag are fixed at
 * construction. The data area code, text file encoding name and task prefix can be changed later.
 * ServerRootInfo derives from it and writes the protected fields directly. Dispose does nothing,
 * so there is nothing to release.
 */
using System;
using CaltaFen.ROL.DataTransfer.Interface;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 描述：客户端系统参数信息
    /// </summary>
    public class ClientRootInfo : IRootInfo, IDisposable
    {
        /// <summary>
        /// 头文件信息
        /// 包括任务，周期定义等信息
        /// </summary>
        private string _TaskSign;
        private string _Period;
        private bool _IsErrorCheck;
        /// <summary>
        /// 数据区域编码
        /// </summary>
        protected string _dataAreaCode;
        /// <summary>
        /// 导出或导入文件编码（文本文件）
        /// </summary>
        protected string _dataFileEncodingName;

        /// <summary>
        /// 获取周期与编号
        /// </summary>
        public string TaskSign
        {
            get { return _TaskSign; }
        }

        /// <summary>
        /// 获取周期序列名
        /// </summary>
        public string Period
        {
            get { return _Period; }
        }

        /// <summary>
        /// 获取是否进行出错检查
        /// </summary>
        public bool IsErrorCheck
        {
            get { return _IsErrorCheck; }
        }

        /// <summary>
        /// 获取或设置任务前缀字符串，便于处理不同任务具有相同表名的表
        /// 例如：省级表名为“GT4”，市级表名为“GT_GT4”
        /// 此时省级任务前缀字符串为空，市级任务前缀字符串为“GT”
        /// 没有从根本上解决不同任务重复定义表名的问题，作为一种临时解决办法
        /// </summary>
        public string TaskPrefix { get; set; }

        /// <summary>
        /// 获取或设置数据区域编码
        /// </summary>
        public string DataAreaCode
        {
            get { return _dataAreaCode; }
            set { _dataAreaCode = value; }
        }
        /// <summary>
        /// 获取或设置数据文件编码
        /// </summary>
        public string DataFileEncodingName
        {
            get { return _dataFileEncodingName; }
            set { _dataFileEncodingName = value; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="taskSign"></param>
        /// <param name="period"></param>
        /// <param name="isErrorCheck"></param>
        public ClientRootInfo(string taskSign, string period, bool isErrorCheck)
        {
            _TaskSign = taskSign;
            _Period = period;
            _IsErrorCheck = isErrorCheck;
        }

        /// <summary>
        /// Chains to the three-argument constructor first, then sets the three changeable values.
        /// ServerRootInfo's seven-argument constructor repeats the same assignments.
        /// </summary>
        public ClientRootInfo(string taskSign, string period, bool isErrorCheck, string dataAreaCode, string encodingName, string taskPrefix)
            : this(taskSign, period, isErrorCheck)
        {
            _dataAreaCode = dataAreaCode;
            _dataFileEncodingName = encodingName;
            // The prefix is stored as given. An empty or null prefix is what
            // ClientFieldInfoImpl.CheckFieldName treats as no prefix.
            TaskPrefix = taskPrefix;
        }

        /// <summary>
        /// The body is empty, and ServerRootInfo's Dispose only calls this method.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
