/*
 * Holds the workflow engine's integer codes: a six-step urgency scale, problem codes for
 * suspending and resuming processes and work items, and error codes grouped by hexadecimal prefix.
 * The members are public const, so callers compile the values in, and changing one means
 * rebuilding every caller.
 */
namespace com.miletra.dna.workflow.engine
{
    public class MessageConstants
    {
        /// <summary>
        /// Lower values are more urgent, from RATE_TOP (0, urgent) to RATE_BOTTOM (5, can wait).
        /// </summary>
        public const int RATE_TOP = 0; //紧急
        public const int RATE_HIGH = 1; //急
        public const int RATE_MIDDLE = 2; //较急
        public const int RATE_NORMAL = 3; //正常
        public const int RATE_LOW = 4; //不急
        public const int RATE_BOTTOM = 5; //可缓

        /// <summary>
        /// The problem codes share one layout. The leading digit is 1 for a process and 2 for a
        /// work item. The middle byte is 02 for resume and 04 for suspend. The last byte is 01 for
        /// caused by error (or automatic, for a work-item resume) and 02 for caused by a user. For
        /// example, 0x20402 is a work item suspended by a user.
        /// </summary>
        public const int PROBLEM_PROCESS_RESUME_BY_ERROR = 0x10201;
        public const int PROBLEM_PROCESS_RESUME_BY_USER = 0x10202;
        public const int PROBLEM_PROCESS_SUPPEND_BY_ERROR = 0x10401;
        public const int PROBLEM_PROCESS_SUPPEND_BY_USER = 0x10402;
        public const int PROBLEM_WORKITEM_RESUME_BY_AUTO = 0x20201;
        public const int PROBLEM_WORKITEM_RESUME_BY_USER = 0x20202;
        public const int PROBLEM_WORKITEM_SUPPEND_BY_ERROR = 0x20401;
        public const int PROBLEM_WORKITEM_SUPPEND_BY_USER = 0x20402;

        //<!--远程模式造成的错误-->
        public const int ERROR_REMOTE = 0x1000000;
        /// <summary>
        /// Every ERROR_RW_ code below starts with this 0x11 prefix, and the next hex digit groups
        /// related codes. For example, 0x1110001 to 0x1110003 are the server connection failures,
        /// and 0x112xxxx are the parent process and work item state checks.
        /// </summary>
        public const int ERROR_REMOTE_WORKFLOW = 0x1100000;

        /// <summary>
        /// Codes outside remote mode start with 0x2 instead of 0x1.
        /// </summary>
        public const int ERROR_ENGINE_NOT_FOUND = 0x2000001;

        public const int ERROR_WORKHANDLER_NOT_FOUND = 0x2100001; //引擎回调未找到

        //<!--远程模式远程工作流错误-->
        public const int ERROR_RW_REMOTE_NOT_ENABLE = 0x1100001; //远程模式未启用
        public const int ERROR_RW_INVELID_SEND_ACTION = 0x1100002; //发送动作非法
        public const int ERROR_RW_INVELID_SERVER_NAME = 0x1100003; //服务器名称非法
        public const int ERROR_RW_INVELID_SERVER_ADDRESS = 0x1100004; //服务器地址非法
        public const int ERROR_RW_INVELID_WORKFLOW_ID = 0x1100005; //工作流编号非法
        public const int ERROR_RW_CANNOT_CONNECT_SERVER = 0x1110001; //无法连接远程异步工作流引擎
        public const int ERROR_RW_CONNECT_SERVER_TIMEOUT = 0x1110002; //连接远程异步工作流引擎超时
        public const int ERROR_RW_CONNECT_SERVER_TRYOUT = 0x1110003; //连接远程异步工作流引擎尝试次数已达上限
        public const int ERROR_RW_INVALID_PROVIDED_DATA = 0x1110004; //提交的远程工作流数据包含非法对象
        public const int ERROR_RW_PROCESS_IS_NOT_REMOTE = 0x1120001; //父流程为非远程流程
        public const int ERROR_RW_ITEM_IS_NOT_REMOTE = 0x1120002; //父流程的工作项为非远程工作项
        public const int ERROR_RW_ITEM_IS_NOT_FINISH = 0x1120003;
        public const int ERROR_RW_ITEM_IS_NOT_FINISH_OR_REMOTE = 0x1120004;
        public const int ERROR_RW_ITEM_STATE_IS_NOT_ACTIVE = 0x1120005;
        public const int ERROR_RW_ITEM_REMOTE_INFO_MISS = 0x1120007;
        public const int ERROR_RW_BAD_WORKFLOW_DATA = 0x1130001; //无法生成父子工作流所属工作
        public const int ERROR_RW_GET_BUSINESS_DATA_FAILED = 0x1130002; //获取业务数据失败
        public const int ERROR_RW_SET_BUSINESS_DATA_FAILED = 0x1130003; //设置业务数据失败
        public const int ERROR_RW_REMOTE_PROCESS_EXIST = 0x1140001; //远程工作流异步调用存在的实例
        public const int ERROR_RW_REMOTE_WORKFLOW_NOT_ALLOWED = 0x1140002; //父流程的远程模式设置不允许调用
        public const int ERROR_RW_WORKFLOW_CONDITION_INVELID = 0x1140003; //工作流条件非法
        public const int ERROR_RW_LOGIN_FAILED = 0x1150001; //登录请求失败
        public const int ERROR_RW_NOTIFY_FAILED = 0x1160001; //返回工作结果失败

    }
}
