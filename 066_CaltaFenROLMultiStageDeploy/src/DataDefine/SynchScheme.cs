/*
 * Describes a synchronization scheme stored as a resource keyed by Id: mode, type, increment flag,
 * target servers, data-area codes, operator and ordering. Check validates the code and title and
 * assigns a generated order when none is set. Target servers are held as a list in memory and
 * converted to and from a comma-separated string for storage by SerializeTargetServer and
 * DeserializeTargetServer. GetDefaultScheme builds the built-in scheme from the Default constants.
 */
using System.Collections.Generic;
using com.miletra.authority.resources;
using com.miletra.util;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using com.miletra.text;
using System;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 同步方案
    /// </summary>
    public class SynchScheme : IResource
    {
        /// <summary>
        /// 内置同步方案的Id 
        /// </summary>
        public const int DefaultID = 1;

        /// <summary>
        /// 内置同步方案的Code 
        /// </summary>
        public const string DefaultCode = "UpDataSyn";

        /// <summary>
        /// 内置同步方案的标题 
        /// </summary>
        public const string DefaultTitle = "默认内置方案";
        /// <summary>
        /// 方案Id
        /// </summary>
        
        private int _id;
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 方案编码
        /// </summary>
        
        private string _code;
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// 方案标题
        /// </summary>
        
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 同步模式
        /// </summary>
        
        private SynchMode _synchMode;
        public SynchMode SynchMode
        {
            get { return _synchMode; }
            set { _synchMode = value; }
        }

        /// <summary>
        /// 同步类型
        /// </summary>
        
        private SynchType _synchType;
        public SynchType SynchType
        {
            get { return _synchType; }
            set { _synchType = value; }
        }

        /// <summary>
        /// 是否增量
        /// </summary>
        
        private bool _isIncrement;
        public bool IsIncrement
        {
            get { return _isIncrement; }
            set { _isIncrement = value; }



        }

        /// <summary>
        /// 目标服务器列表
        /// </summary>
        
        private List<ServerCode> _targetServer;
        public List<ServerCode> TargetServer
        {
            get
            {
                // Created lazily, so the getter does not return null even after the property is
                // set to null; serialization and deserialization depend on this.
                if (_targetServer == null)
                {
                    _targetServer = new List<ServerCode>();
                }
                return _targetServer;
            }
            set
            {
                _targetServer = value;
            }
        }

        /// <summary>
        /// 是否为计划任务
        /// </summary>
        
        private bool _isSchedulTask;
        public bool IsSchedulTask
        {
            get { return _isSchedulTask; }
            set { _isSchedulTask = value; }
        }

        /// <summary>
        /// 资源排序值
        /// </summary>
        
        private string _order;
        public string Order
        {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// 操作人Id
        /// </summary>
        
        private int _userid;
        public int Userid
        {
            get { return _userid; }
            set { _userid = value; }
        }

        /// <summary>
        /// 源数据范围
        /// </summary>
        
        private string _sourceDataareaCode;
        public string SourceDataareaCode
        {
            get { return _sourceDataareaCode; }
            set { _sourceDataareaCode = value; }
        }

        /// <summary>
        /// 目标数据范围
        /// </summary>
        
        private string _targetDataareaCode;
        public string TargetDataareaCode
        {
            get { return _targetDataareaCode; }
            set { _targetDataareaCode = value; }
        }

        /// <summary>
        /// 校验同步方案，若不是有效方案抛出同步异常
        /// </summary>
        public void Check()
        {
            // The code must be non-null and pass StringHelper.isSymbol; the message embeds the
            // rejected code.
            if ((Code == null) || (!StringHelper.isSymbol(Code)))
            {
                throw new MultiStageException("同步方案代码" + Code + "无效！");

            }
            if (string.IsNullOrEmpty(Title))
            {
                throw new MultiStageException("同步方案名称不能为空！");
            }

            if (string.IsNullOrEmpty(Order))
            {
                // A non-empty Order is kept; only an empty one is replaced by OrderGenerator, so
                // Check can change the scheme.
                Order = OrderGenerator.NewStringOrder();
            }
        }


        #region IResource 成员

        /// <summary>
        /// 资源标识，将用来在存储中产生唯一标识
        /// </summary>
        public object ResKey
        {
            // The boxed Id serves as the storage key, so two schemes with the same Id share a key.
            get { return Id; }
        }

        #endregion



        /// <summary>
        /// 序列化步骤中的“目标服务器”信息，以便于存储到数据库中
        /// </summary>
        /// <returns>没有经过编码的，可用于存储的“目标服务器”信息</returns>
        public string SerializeTargetServer()
        {
            string resultStr = string.Empty;
            // Example: servers A and B build "A,B,", and the trailing comma is then removed to
            // give "A,B". An empty list gives an empty string.
            foreach (ServerCode targetServer in TargetServer)
            {
                resultStr += targetServer.ToString() + ",";
            }
            if (!string.IsNullOrEmpty(resultStr))
            {
                resultStr = resultStr.Substring(0, resultStr.Length - 1);
            }
            return resultStr;
        }

        /// <summary>
        /// 反序列化步骤中的“目标服务器”信息，以便于逻辑处理
        /// </summary>
        /// <param name="str">经过编码的，可用于存储的“目标服务器”信息</param>
        public void DeserializeTargetServer(string str)
        {
            // Split on "" yields one empty element, so an empty string is handled first and
            // leaves the list empty. A null str throws.
            TargetServer.Clear();
            if (str.Length == 0)
            {
                return;
            }
            // Each piece becomes a ServerCode without trimming: "A,B" adds two entries, and "A, B"
            // passes " B" as the second piece.
            foreach (string targetServer in str.Split(','))
            {
                TargetServer.Add(new ServerCode(targetServer));
            }
        }

        /// <summary>
        /// 返回内置的默认方案
        /// </summary>
        /// <returns>默认方案</returns>
        public static SynchScheme GetDefaultScheme()
        {
            // The default scheme pushes data, is not incremental, and has no target servers and
            // empty data-area codes.
            var result = new SynchScheme();
            result.Id = DefaultID;
            result.Code = DefaultCode;
            result.Title = DefaultTitle;
            result.IsIncrement = false;
            result.Userid = 200;
            result.SourceDataareaCode = string.Empty;
            result.TargetDataareaCode = string.Empty;
            result.SynchMode = SynchMode.Push;
            result.SynchType = SynchType.Data;
            result.TargetServer = new List<ServerCode>();
            return result;
        }
    }
}
