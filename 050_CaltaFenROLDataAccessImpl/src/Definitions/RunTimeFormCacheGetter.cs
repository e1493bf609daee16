/*
 * Adapts DefinitionsCache to IFormCacheGetter by passing the task id and form code to the view
 * definitions' form parser. It returns the parser's string and passes back the parsed form as
 * FormCacheBase.
 */
using CaltaFen.ROL.DataAccess.Definitions;
using CaltaFen.ROL.Definitions.Expression;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
	internal class RunTimeFormCacheGetter : IFormCacheGetter
	{
		/// <summary>
		/// 所处的cache
		/// </summary>
		private readonly DefinitionsCache _cache;
		
		/// <summary>
		/// 构造方法
		/// </summary>
		internal RunTimeFormCacheGetter(DefinitionsCache cache)
		{
			_cache = cache;
		}
		
		/// <summary>
		/// 获取表单分析缓存
		/// </summary>
		public string GetFormCache(int taskId, string formCode, out FormCacheBase formCache)
		{
			// A variable of the exact type is needed because an out argument cannot be widened.
			FormCache cache = null;
			string result = _cache.ViewDefinitions.ParseGetForm(taskId, formCode, out cache);
			formCache = cache;
			return result;
		}
	}
}
