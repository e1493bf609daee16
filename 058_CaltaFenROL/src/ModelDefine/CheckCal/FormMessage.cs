/*
 * Defines more message objects for the check-calculation pages: init data for a step or a form, a
 * tree selection, listener and timer identifiers, a list selection, the finish of an
 * error-explanation edit, a page-count change and a tree check id. Most are read-only wrappers
 * over their constructor arguments. MsgListSelect filters its input, and the Guid-carrying classes
 * set their id through a private setter.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    //发送初始化消息
    public class MsgInitData
    {
        object _info;
        int _step;
        public object Info
        {
            get
            {
                return _info;
            }
        }
        /// <summary>
        /// The step is stored as an int but exposed as object, so readers must unbox or convert it.
        /// </summary>
        public object Step
        {
            get
            {
                return _step;
            }
        }
        /// <summary>
        /// 用Info 自定义发送的初始化数据类
        /// </summary>
        /// <param name="info">初始化数据</param>
        /// <param name="step">当前步骤</param>
        public MsgInitData(object info, int step)
        {
            _info = info;
            _step = step;
        }
    }
    public class MsgInitFormData {
        object _info;
        public object Info {
            get {
                return _info;
            }
        }
        public MsgInitFormData(object info) {
            _info = info;
        }
    }
    public class MsgFormTreeSelect
    {
        /// <summary>
        /// Holds the selected HtmlTreeItem object, not a key string.
        /// </summary>
        HtmlTreeItem _SelectKey;
        public HtmlTreeItem SelectKey
        {
            get
            {
                return _SelectKey;
            }
        }

        public MsgFormTreeSelect(HtmlTreeItem selectKey)
        {
            _SelectKey = selectKey;
        }
    }


    public class MsgListenerData
    {
        private Guid _guid;

        public Guid _Guid
        {
            get
            {
                return _guid;
            }
            private set
            {
                _guid = value;
            }
        }
        public MsgListenerData(Guid guid)
        {
            _Guid = guid;
        }

    }

    public class MsgListSelect
    {
        string[] _SelectKeys;
        public string[] SelectKeys
        {
            get
            {
                return _SelectKeys;
            }
        }

        public MsgListSelect(string[] selectKeys)
        {
            // Null and empty keys are dropped while copying, so SelectKeys may be shorter than the
            // input. An array of only blanks gives an empty array, and a null array throws when
            // its Length is read.
            List<string> keyList = new List<string>(selectKeys.Length);
            foreach (string key in selectKeys)
            {
                if (!string.IsNullOrEmpty(key))
                    keyList.Add(key);
            }
            _SelectKeys = keyList.ToArray();
        }
    }
    public class MsgModifyFinish
    {
        string _ErrorExplainStr;
        bool _IsAdd;

        /// <summary>
        /// 错误解释的源字符
        /// </summary>
        public string ErrorExplainStr
        {
            get
            {
                return _ErrorExplainStr;
            }
        }

        /// <summary>
        /// 是否是添加操作
        /// </summary>
        public bool IsAdd
        {
            get
            {
                return _IsAdd;
            }
        }

        public MsgModifyFinish(string errorExplainStr, bool isAdd)
        {
            _ErrorExplainStr = errorExplainStr;
            _IsAdd = isAdd;
        }
    }

    /// <summary>
    /// Wraps the page count as given. No range check is made, so zero or negative counts pass
    /// through.
    /// </summary>
    public class MsgPageCountChange
    {
        private int _pageCount;
        public MsgPageCountChange(int count)
        {
            this._pageCount = count;
        }
        public int PageCount
        {
            get
            {
                return _pageCount;
            }
        }
    }

    /// <summary>
    /// Carries no data; the type alone is the message.
    /// </summary>
    public class MsgPopProcess
    {
    }

    /// <summary>
    /// 发送计时器时间到的命令
    /// </summary>
    public class MsgTimerIsUp
    {
        private Guid _guid;
        private int _interval;

        public Guid _Guid
        {
            get
            {
                return _guid;
            }
            private set
            {
                _guid = value;
            }
        }

        public  int TimeInterval
        {
            get { return _interval; }
        }
        /// <summary>
        /// Pairs the Guid with the interval, letting a receiver match the message by id.
        /// </summary>
        public MsgTimerIsUp(Guid guid,int timeInterval)
        {
            _Guid = guid;
            _interval = timeInterval;
        }
    }

    /// <summary>
    /// 请求开启关闭计时器
    /// </summary>
    public class MsgTimerStartEnd {
        public MsgTimerStartEnd(int interval,Guid guid) {
            Interval = interval;
            _Guid = guid;
        }

        /// <summary>
        /// This overload leaves _Guid at Guid.Empty, since the auto-property is never set here.
        /// </summary>
        public MsgTimerStartEnd(int interval)
        {
            Interval = interval;
        }

        /// <summary>
        /// Both properties can be set only by the constructors, so a message cannot change after it
        /// is built.
        /// </summary>
        public Guid _Guid
        {
            get;
            private set;
        }
        public int Interval
        {
            get;
            private set;
        }
    }
    public class MsgTreeInitCheckId {
        private Guid _CheckId;
        public Guid CheckId
        {
            get { return _CheckId; }
        }
        public MsgTreeInitCheckId(Guid checkId) {
            _CheckId = checkId;
        }
    }

   
}
