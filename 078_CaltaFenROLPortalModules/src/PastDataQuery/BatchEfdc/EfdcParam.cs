/*
 * Groups the choices made on the batch EFDC wizard step into one object: the formula scheme, the
 * selection mode, whether report data is filled in, the account range and the date range.
 * BatchEfdcPostDataQueryModel.OnCtrlResultRequest builds it from the provider's values when it
 * answers step 2. It then sends it inside the MsgCtrlResultResponse.
 */
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc
{
    /// <summary>
    /// Plain mutable holder with no validation. Every value the constructor receives is stored
    /// exactly as given, including null or empty strings.
    /// </summary>
    public class EfdcParam
    {
        string _schemeId;
        bool _containerDoc;
        bool _isBestrowData;
        string _startAccount;
        string _endAccount;
        /// <summary>
        /// Both dates are kept as strings and never parsed here. Their format is whatever the
        /// page's client script returns.
        /// </summary>
        string _startDateTime;
        string _endDateTime;
        /// <summary>
        /// 取值方案
        /// </summary>
        public string SchemeId
        {
            get
            {
                return _schemeId;
            }
            set
            {
                _schemeId = value;
            }
        }
        /// <summary>
        /// 选取方式
        /// </summary>
        public bool ContainerDoc
        {
            get
            {
                return _containerDoc;
            }
            set
            {
                _containerDoc = value;
            }
        }
        /// <summary>
        /// 录入数据生成前的报表数据是否进行补齐
        /// </summary>
        public bool IsBestrowData
        {
            get
            {
                return _isBestrowData;
            }
            set
            {
                _isBestrowData = value;
            }
        }
        /// <summary>
        /// 起始科目
        /// </summary>
        public string StartAccount
        {
            get
            {
                return _startAccount;
            }
            set
            {
                _startAccount = value;
            }
        }
        /// <summary>
        /// 截止科目
        /// </summary>
        public string EndAccount
        {
            get
            {
                return _endAccount;
            }
            set
            {
                _endAccount = value;
            }
        }
        /// <summary>
        /// 起始日期
        /// </summary>
        public string StartDateTime
        {
            get
            {
                return _startDateTime;
            }
            set
            {
                _startDateTime = value;
            }
        }
        /// <summary>
        /// 截止日期
        /// </summary>
        public string EndDateTime
        {
            get
            {
                return _endDateTime;
            }
            set
            {
                _endDateTime = value;
            }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public EfdcParam(string schemeId, bool containerDoc, bool isBestrowData, string startAccount, string endAccount, string startDateTime, string endDateTime)
        {
            // Copies each argument straight into its field in parameter order. Swapping two
            // same-typed arguments, such as the start and end accounts, would not be caught.
            _schemeId = schemeId;
            _containerDoc = containerDoc;
            _isBestrowData = isBestrowData;
            _startAccount = startAccount;
            _endAccount = endAccount;
            _startDateTime = startDateTime;
            _endDateTime = endDateTime;
        }
    }
}
