using System;

namespace com.miletra.dna.workflow.log
{
	
	/// <summad>
	/// ãæ¥å¿è®°å½ãç±».
	/// </summad>
	public class Log
{
	/// <summad>
	/// è·åæ¥å¿IDå¤æ­.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼String<br>
	/// æ°æ®åºå­æ®µä¸ºï¼LOG_ID<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼Log æ¥å¿è®°å½ IDï¼<br>
	/// æ°æ®ç±»åä¸ºï¼NTEXT<br>
	/// 
	/// </value>
	virtual public System.String Id
	{
		// Logger sets this to a new Guid in "N" format (32 hex digits without hyphens), so every
		// entry it writes gets its own key.
		get
		{
			return id;
		}
		
		set
		{
			this.id = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿è®°å½çæ¥ææ¶é´.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼DATETIME<br>
	/// æ°æ®åºå­æ®µä¸ºï¼LOG_DATE<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼Date æ¥å¿è®°å½çæ¥ææ¶é´<br>
	/// æ°æ®ç±»åä¸ºï¼DATETIME<br>
	/// 
	/// </value>
	virtual public System.DateTime Date
	{
		// Logger stores DateTime.Now here, so the value is local machine time, not UTC.
		get
		{
			return date;
		}
		
		set
		{
			this.date = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿è®°å½çç­çº§.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼INT<br>
	/// æ°æ®åºå­æ®µä¸ºï¼LOG_LEVEL<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼Level æ¥å¿è®°å½ç­çº§<br>
	/// æ°æ®ç±»åä¸ºï¼SMALLINT<br>
	/// 
	/// </value>
	virtual public LogLevel Level
	{
		// LogLevel has a private constructor, so this is always null or one of INFO (1), WARNING
		// (10) or ERROR (100).
		get
		{
			return level;
		}
		
		set
		{
			this.level = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿åºäºçæµç¨äºä»¶ID.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼String<br>
	/// æ°æ®åºå­æ®µä¸ºï¼WORKITEM_ID<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼WorkitemId æ¥å¿åºäºçæµç¨äºä»¶ID<br>
	/// æ°æ®ç±»åä¸ºï¼NVARCHAR<br>
	/// 
	/// </value>
	virtual public System.String WorkitemId
	{
		// Left null when the entry is written by Logger.log(string, LogLevel), and when an
		// exception that is not a WorkflowEngineException is logged without explicit context.
		get
		{
			return workitemId;
		}
		
		set
		{
			this.workitemId = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿åºäºçæµç¨å®ä¾Id.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼String<br>
	/// æ°æ®åºå­æ®µä¸ºï¼PROCESS_ID<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼WorkflowId æ¥å¿åºäºçæµç¨å®ä¾Id<br>
	/// æ°æ®ç±»åä¸ºï¼NVARCHAR<br>
	/// 
	/// </value>
	virtual public System.String ProcessId
	{
		get
		{
			return processId;
		}
		
		set
		{
			this.processId = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿åºäºçæµç¨ç¯èç¹.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼String<br>
	/// æ°æ®åºå­æ®µä¸ºï¼NODE_NAME<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼NodeName æ¥å¿åºäºçæµç¨ç¯èç¹<br>
	/// æ°æ®ç±»åä¸ºï¼NVARCHAR<br>
	/// 
	/// </value>
	virtual public System.String NodeName
	{
		get
		{
			return nodeName;
		}
		
		set
		{
			this.nodeName = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿åºäºçæµç¨Id.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼String<br>
	/// æ°æ®åºå­æ®µä¸ºï¼BPD_ID<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼Workflow æ¥å¿åºäºçæµç¨Id<br>
	/// æ°æ®ç±»åä¸ºï¼NVARCHAR<br>
	/// 
	/// </value>
	virtual public System.String WorkflowId
	{
		get
		{
			return workflowId;
		}
		
		set
		{
			this.workflowId = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿åºäºçæµç¨çæ¬.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼long<br>
	/// æ°æ®åºå­æ®µä¸ºï¼BPD_VERSION<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼WorkflowVersion æ¥å¿åºäºçæµç¨çæ¬<br>
	/// æ°æ®ç±»åä¸ºï¼BIGINT<br>
	/// 
	/// </value>
	virtual public long WorkflowVersion
	{
		// Defaults to 0 in the same cases where the other context fields stay null, so an unset
		// version cannot be told apart from an explicit 0.
		get
		{
			return workflowVersion;
		}
		
		set
		{
			this.workflowVersion = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿åºäºçè¿è¡ç¨æ·.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼String<br>
	/// æ°æ®åºå­æ®µä¸ºï¼USER_ID<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼UserId æ¥å¿åºäºçè¿è¡ç¨æ·<br>
	/// æ°æ®ç±»åä¸ºï¼NVARCHAR<br>
	/// 
	/// </value>
	virtual public System.String UserId
	{
		get
		{
			return userId;
		}
		
		set
		{
			this.userId = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿ä¸»è¦ä¿¡æ¯.<br>
	/// </summad>
	/// <value>
	/// æ°æ®ç±»åä¸ºï¼String<br>
	/// æ°æ®åºå­æ®µä¸ºï¼LOG_MESSAGE<br>
	/// æ°æ®åºå­æ®µæè¿°ä¸ºï¼Message æ¥å¿ä¸»è¦ä¿¡æ¯<br>
	/// æ°æ®ç±»åä¸ºï¼NVARCHAR<br>
	/// 
	/// </value>
	virtual public System.String Message
	{
		get
		{
			return message;
		}
		
		set
		{
			this.message = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿å ä¸æ ä¿¡æ¯(stack trace)
	/// </summad>
	virtual public System.String StackMessage
	{
		// Logger builds this from the whole InnerException chain, outermost first. It is left null
		// for entries logged from a plain message.
		get
		{
			return stackMessage;
		}
		
		set
		{
			this.stackMessage = value;
		}
		
	}
	/// <summad>
	/// æ¥å¿IDå¤æ­.
	/// </summad>
	private System.String id;
	
	/// <summad>
	/// æ¥å¿è®°å½çæ¥ææ¶é´.
	/// </summad>
	private System.DateTime date;
	
	/// <summad>
	/// æ¥å¿è®°å½çç­çº§.
	/// </summad>
	private LogLevel level;
	
	/// <summad>
	/// æ¥å¿åºäºçæµç¨äºä»¶ID.
	/// </summad>
	private System.String workitemId;
	
	/// <summad>
	/// æ¥å¿åºäºçæµç¨å®ä¾Id.
	/// </summad>
	private System.String processId;
	
	/// <summad>
	/// æ¥å¿åºäºçæµç¨ç¯èç¹.
	/// </summad>
	private System.String nodeName;
	
	/// <summad>
	/// æ¥å¿åºäºçæµç¨Id.
	/// </summad>
	private System.String workflowId;
	
	/// <summad>
	/// æ¥å¿åºäºçæµç¨çæ¬.
	/// </summad>
	private long workflowVersion;
	
	/// <summad>
	/// æ¥å¿åºäºçè¿è¡ç¨æ·.
	/// </summad>
	private System.String userId;
	
	/// <summad>
	/// æ¥å¿ä¸»è¦ä¿¡æ¯.
	/// </summad>
	private System.String message;
	
	/// <summad>
	/// æ¥å¿å ä¸æ ä¿¡æ¯(stack trace)
	/// </summad>
	private System.String stackMessage;
}
}
