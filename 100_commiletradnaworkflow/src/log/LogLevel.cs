using System;
using System.Collections;

namespace com.miletra.dna.workflow.log
{
	
	/// <summary>
	/// ãæ¥å¿ç­çº§(level)ç±».
	/// </summary>
	/// <see cref="Log"/>
	public sealed class LogLevel
	{
		public int Level
		{
			get
			{
				return level;
			}
			
		}
		public System.String Title
		{
			get
			{
				return title;
			}
		}
		
		/// <summary>æ±è®¡æ¥å¿çº§å«å¸¸éå®ä¹. </summary>
		public sealed class EnumValues
		{
			/// <summary>ä¸è¬ä¸ºæ¹å°æ¥å¿çç­çº§. </summary>
			public const int INFO = 1;
			/// <summary>ä¸è¬ä¸ºè­¦åºæ¥å¿çç­çº§. </summary>
			public const int WARNING = 10;
			/// <summary>ä¸è¬ä¸ºç³»ç»å¼å¸¸æ¥å¿çç­çº§. </summary>
			public const int ERROR = 100;
			
			internal EnumValues()
			{
			}
		}
		
		/// <summary>å½æ¥å¿åæéç½®çæ¥å¿ä¸ºå³è¡¨ç INFO ç­çº§çæ¶åï¼è¡¨ç¤ºæå©éåç¨æ·ä¸ç¨æè®°å½æä»¬æ¥å¿åºè¯¥è®°å½ä»ä¹ä¿¡æ¯äº. </summary>
		public static readonly LogLevel INFO;
		
		/// <summary>å½æ¥å¿åæéç½®çæ¥å¿ä¸ºå³è¡¨ç WARNING ç­çº§çæ¶åï¼è¡¨ç¤ºå·¥ä½æµå¼æä¸ä¸æ³çä½åï¼ä¸æ¯å¾ä¸¥éçåé¢ãå¥½æ¯çä¸çº§ä¸å¤å¤ã </summary>
		public static readonly LogLevel WARNING;
		
		/// <summary>å½æ¥å¿åæéç½®çæ¥å¿ä¸ºå³è¡¨ç ERROR ç­çº§çæ¶åï¼è¡¨ç¤ºå·¥ä½æµå¼æåºç°äºä¸å¤ªæ­£å¸¸çåé¢. </summary>
		public static readonly LogLevel ERROR;
		
		/// <summary>å¼å¸¸çç­çº§æ¡£æ¬¡æ°å¼. </summary>
		private int level;
		
		/// <summary>å¼å¸¸çç­çº§åç§°. </summary>
		private System.String title;
		
		/// <summary>æ é¶é¶çº§å«ä¸æ¾ç¨åºå­æ®µ. </summary>
		private static System.Collections.Hashtable finder;
		
		/// <summary>
		/// ç­çº§çæé å½æ°.
		/// </summary>
		private LogLevel(int level, System.String title)
		{
			this.level = level;
			this.title = title;
		}
		
		static LogLevel()
		{
			// The numbers match the EnumValues constants and are spaced 1, 10, 100. Only their
			// order matters to isHigherLevel.
			INFO = new LogLevel(1, "消息");
			WARNING = new LogLevel(10, "警告");
			ERROR = new LogLevel(100, "错误");
			finder = new System.Collections.Hashtable();
			finder[INFO.title] = INFO;
			finder[WARNING.title] = WARNING;
			finder[ERROR.title] = ERROR;
		}
		
		/// <summary>
		/// å¤æ­æ¥å¿çç­çº§æ¯å¦å¤§äºæå®ç­å¤§äºæå®ç´çè¾å¥responseç­çº§(level)å¼.
		/// </summary>
		/// <param name="level">print æ¹æ³ responseå¼åæ°ç­çº§
		/// </param>
		public bool isHigherLevel(LogLevel level)
		{
			// The comparison is strictly greater: a level equal to this one is not higher, so with
			// logging off an entry at exactly defaultLevel is still written.
			return Level > level.Level;
		}
		
		public static LogLevel getLogLevelByTitle(System.String title)
		{
			// Looks up by the titles set in the static constructor. An unknown title returns null,
			// and a null title makes Hashtable throw ArgumentNullException.
			return (LogLevel) finder[title];
		}
	}
}
