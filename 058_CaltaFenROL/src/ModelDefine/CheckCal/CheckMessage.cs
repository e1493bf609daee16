/*
 * Defines message objects that check-calculation components pass to each other: a renamed
 * condition, items to add to a list, the finish of a calculation, result requests and replies,
 * option results and print result requests. Each class stores its constructor arguments in private
 * fields and exposes them through read-only properties. Collections passed in are kept as the same
 * references, so they stay shared with the sender.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 条件改名完成
    /// </summary>
    public class MsgCheckNewName
    {
        string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
        }
        public MsgCheckNewName(string name)
        {
            _Name = name;
        }

    }
    /// <summary>
    /// 添加列表的选项消息1.IExpTreeNode2.IAddListItem添加引用条件
    /// </summary>
    public class MsgAddListItem
    {
        /// <summary>
        /// The list is stored as the caller's reference, so later changes by the sender show
        /// through Items.
        /// </summary>
        List<Dictionary<string, string>> _Items;
        public List<Dictionary<string, string>> Items
        {
            get
            {
                return _Items;
            }
        }
        public MsgAddListItem(List<Dictionary<string, string>> items)
        {
            _Items = items;
        }
    }

    public class MsgCheckFinish {
        string _FinishInfo;
        System.Exception ex;
        /// <summary>
        /// 用于标识条件计算完成，如果出错，返回出错信息，否则返回success
        /// </summary>
        public string FinishInfo
        {
            // When the message was built with isSuccess true, this returns the fixed text success
            // and hides any info or exception message given. Otherwise it returns the stored info.
            get
            {
                if (_IsSuccess)
                {
                    return "success";
                }
                return _FinishInfo;
            }
        }

        /// <summary>
        /// 如果发生异常，则为异常的对象
        /// </summary>
        public Exception Ex {
            get {
                return ex;
            }
        }

        bool _IsSuccess;

        public MsgCheckFinish(string info, bool isSuccess)
        {
            ex = null;
            _FinishInfo = info;
            _IsSuccess = isSuccess;
        }
        /// <summary>
        /// Takes the exception's Message as the finish info, so e must not be null. isSuccess is
        /// still taken as given, so a true value here makes FinishInfo report success while Ex
        /// holds the exception.
        /// </summary>
        public MsgCheckFinish(Exception e, bool isSuccess)
        {
            ex = e;
            _FinishInfo = e.Message;
            _IsSuccess = isSuccess;
        }
    }
    //发送消息：通知选项卡组件初始化，选项数据;
    public class MsgCheckOptionInit { }
    //获取结果请求
    //onSelect的时候，发送请求以获取结果
    public class MsgGetResultRequest
    {
        string _ModelName;
        public string ModelName
        {
            get
            {
                return _ModelName;
            }
        }
        public MsgGetResultRequest(string modelName)
        {
            this._ModelName = modelName;
        }
    }
    //回应结果请求
    public class MsgGetResult
    {
        string[] _IdArray;
        string _ModelName;
        bool _isPrintNullForm;
        public string[] IdArray
        {
            get
            {
                return _IdArray;
            }
        }

        public string ModelName
        {
            get
            {
                return _ModelName;
            }
        }

        public bool isPrintNullForm
        {
            get
            {
                return _isPrintNullForm;
            }
        }

        /// <summary>
        /// This overload leaves isPrintNullForm at its default of false.
        /// </summary>
        public MsgGetResult(string[] ids, string modelName)
        {
            _IdArray = ids;
            _ModelName = modelName;
        }
        public MsgGetResult(string[] ids,bool PrintNullForm, string modelName)
        {
            _IdArray = ids;
            _isPrintNullForm = PrintNullForm;
            _ModelName = modelName;
        }
    }

    //发送结果改变消息
    public class MsgOptionResult
    {
        Dictionary<string, bool> _OptionResult;
        string _StatusTitle;
        public Dictionary<string, bool> OptionResult
        {
            get
            {
                return _OptionResult;
            }
        }
        public string StatusTitle
        {
            get
            {
                return _StatusTitle;
            }
        }
        /// <summary>
        /// Each option key maps to its boolean result, and the status title travels with it as
        /// given.
        /// </summary>
        public MsgOptionResult(Dictionary<string, bool> result, string statuString)
        {
            _OptionResult = result;
            _StatusTitle = statuString;

        }
    }
    /// <summary>
    /// Carries the same three values as the three-argument MsgGetResult, with the result ids under
    /// ResultId and lower-case property names.
    /// </summary>
    public class MsgGetResultForPrint
    {
        string[] _ResultId;
        string _modelName;
        bool _isPrintNullForm;

        public string[] ResultId
        {
            get
            {
                return _ResultId;
            }
        }

        public string modelName
        {
            get
            {
                return _modelName;
            }
        }

        public bool isPrintNullForm
        {
            get
            {
                return _isPrintNullForm;
            }
        }

        public MsgGetResultForPrint(string[] ResultId, bool isPrintNullForm, string modelName)
        {
            _ResultId = ResultId;
            _isPrintNullForm = isPrintNullForm;
            _modelName = modelName;
        }
    }
}
