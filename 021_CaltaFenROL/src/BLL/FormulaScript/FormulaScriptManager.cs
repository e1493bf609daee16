/*
 * Turns formula expressions into a JavaScript snippet that registers each formula with a
 * client-side formulaCacheInstance object, and stores it on a ModelDomain as a reloadAbleJSFn
 * call. FormulaScriptConst holds the statement templates. FormulaScriptManager sorts the
 * expressions and emits each usable one under its own variable name. It ties the data links each
 * formula reads to table and field codes. When an interface expression is present it also adds
 * cell back colours and read-only flags. The finished script is escaped into a single JavaScript
 * string literal.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using com.miletra.expression.nodes;using com.miletra.expression.executors;using CaltaFen.Nep;using com.miletra.expression.functions;using CaltaFen.JavaLib.Util;using CaltaFen.ROL.Definitions;using CaltaFen.ROL.DataAccess;using CaltaFen.ROL.UI.Model;
namespace CaltaFen.ROL.BLL.FormulaScript {
	/// <summary>
	/// Each helper appends one statement. For example, AddDataLinkExpressionToScript(sb, 42,
	/// "formula_7") appends formulaCacheInstance.AddDataLinkExpression(42, formula_7);. Table
	/// names, field codes, colours and read-only values go inside double quotes; IDs and variable
	/// names do not.
	/// </summary>
	internal class FormulaScriptConst
	{
		private const string FormulaCacheInstance = "formulaCacheInstance";
		private const string AddExpression = @"{0}.AddExpression({1});";
		private const string AddDataLinkExpression = @"{0}.AddDataLinkExpression({1}, {2});";
		private const string AddDataLinkByFieldCode = @"{0}.AddDataLinkByFieldCode({1}, ""{2}"", ""{3}"");";
		private const string AddInterfaceExpression = @"{0}.AddInterfaceExpression({1});";
		private const string AddDataLinkBackColor = @"{0}.AddDataLinkBackColor({1}, ""{2}"");";
		private const string AddDataLinkReadOnly = @"{0}.AddDataLinkReadOnly({1}, ""{2}"");";
		internal static void AddExpressionToScript(StringBuilder jsScriptBuilder, string varName)
		{
			jsScriptBuilder.AppendFormat(AddExpression, FormulaCacheInstance, varName);
		}
		internal static void AddDataLinkExpressionToScript(StringBuilder jsScriptBuilder, int dataLinkId, string varName)
		{
			jsScriptBuilder.AppendFormat(AddDataLinkExpression, FormulaCacheInstance, dataLinkId, varName);
		}
		internal static void AddDataLinkByFieldCodeToScript(StringBuilder jsScriptBuilder, int dataLinkId, string tableName, string fieldCode)
		{
			jsScriptBuilder.AppendFormat(AddDataLinkByFieldCode, FormulaCacheInstance, dataLinkId, tableName, fieldCode);
		}
		internal static void AddInterfaceExpressionToScript(StringBuilder jsScriptBuilder, string varName)
		{
			jsScriptBuilder.AppendFormat(AddInterfaceExpression, FormulaCacheInstance, varName);
		}
		internal static void AddDataLinkBackColorToScript(StringBuilder jsScriptBuilder, string dataLink, object color)
		{
			jsScriptBuilder.AppendFormat(AddDataLinkBackColor, FormulaCacheInstance, dataLink, color);
		}
		internal static void AddDataLinkReadOnlyToScript(StringBuilder jsScriptBuilder, string dataLink, object readOnly)
		{
			jsScriptBuilder.AppendFormat(AddDataLinkReadOnly, FormulaCacheInstance, dataLink, readOnly);
		}
	}
	public class FormulaScriptManager {
		private IDataAssist _dataAssist;

		public FormulaScriptManager(IContext context)
		{
			_dataAssist = DefaultDataAccessProvider.NewDataAssist(context);
		}

		/// <summary>
		/// The script is built even when modelDomain is null, but it is only stored when a domain
		/// is given.
		/// </summary>
		public void AddFormulaScriptToProscenium(List<Expression> expressions, ModelDomain modelDomain)
		{
			StringBuilder jsScriptBuilder = new StringBuilder(2000);
			GetFormulaScriptByExpressions(jsScriptBuilder, expressions);
			if (modelDomain != null)
			{
				// Line breaks are removed first. Backslashes are doubled before quotes are
				// escaped, so the backslash added for a quote is not doubled again: a"b becomes
				// a\"b.
				jsScriptBuilder = jsScriptBuilder.Replace("\r\n", "").Replace("\\", "\\\\").Replace("\"", "\\\"");
				// With no usable expressions the builder is empty and BeforeScript becomes
				// reloadAbleJSFn("formulaJs", "");.
				modelDomain.BeforeScript = string.Format(@"reloadAbleJSFn(""formulaJs"", ""{0}"");", jsScriptBuilder);
			}
		}

		public void AddFormulaScriptToProscenium(List<Expression> expressions, Dictionary<string, object> dataLinkBackColors, Dictionary<string, object> dataLinkReadOnlys, ModelDomain modelDomain)
		{
			StringBuilder jsScriptBuilder = new StringBuilder(2000);
			bool isInterfaceExpression = GetFormulaScriptByExpressions(jsScriptBuilder, expressions);
			if (modelDomain != null)
			{
				// Style statements are added only when some formula was emitted and at least one
				// of them is an interface expression. In every other case the colour and read-only
				// dictionaries are ignored.
				if (jsScriptBuilder.Length > 0)
				{
					if (isInterfaceExpression)
					{
						GetFormulaScriptByGridStyle(jsScriptBuilder, dataLinkBackColors, dataLinkReadOnlys);
					}
				}
				jsScriptBuilder = jsScriptBuilder.Replace("\r\n", "").Replace("\\", "\\\\").Replace("\"", "\\\"");
				modelDomain.BeforeScript = string.Format(@"reloadAbleJSFn(""formulaJs"", ""{0}"");", jsScriptBuilder);
			}
		}

		/// <summary>
		/// Appends the script for every usable expression. Returns true if any emitted expression
		/// can convert to interface JavaScript.
		/// </summary>
		internal bool GetFormulaScriptByExpressions(StringBuilder jsScriptBuilder, List<Expression> expressions)
		{
			bool isInterfaceExpression = false;
			if (expressions != null && expressions.Count > 0)
			{
				IRunTimeViewController rtVC = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
				IDataDefinitionsRuntimeController rtDDC = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
				IFormulaDefinitionsController rtFDC = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
				// Emission follows the list order left by SortExpressions, and the repeat counters
				// below depend on that order.
				Expression.SortExpressions(null, expressions);
				Dictionary<int, int> formulaDic = new Dictionary<int, int>();
				foreach (Expression expression in expressions)
				{
					if (expression.canConvertToJS())
					{
						// An expression is skipped when it has no ExtraInfo, when its ExtraInfo is
						// not an integer formula ID, or when no formula definition is found for
						// that ID.
						if (expression.ExtraInfo == null)
						{
							continue;
						}
						int formulaID;
						if (!Int32.TryParse(expression.ExtraInfo.ToString(), out formulaID))
						{
							continue;
						}
						CaltaFen.ROL.Definitions.FormulaDefine formulaDefine = rtFDC.QueryFormulaDefine(formulaID);
						if (formulaDefine != null)
						{
							// This counter keeps variable names unique for formulas that occur
							// more than once. For formula 7 the first occurrence stores 0 and
							// gives formula_7. The second raises the count to 1 and gives
							// formula_7_1. The third gives formula_7_2.
							int existedTimes;
							if (!formulaDic.TryGetValue(formulaID, out existedTimes))
							{
								existedTimes = 0;
								formulaDic.Add(formulaID, existedTimes);
							}
							else
							{
								existedTimes++;
								formulaDic[formulaID] = existedTimes;
							}
							string varName = existedTimes > 0 ? string.Format("{0}_{1}_{2}", "formula", formulaDefine.ID, existedTimes) : string.Format("{0}_{1}", "formula", formulaDefine.ID);
							// The expression's own script goes in first, then the statement that
							// registers varName with the cache.
							expression.GenerateJavaScriptObj(jsScriptBuilder, varName, new List<ConstructParamValue>(), new JsObjNameGenerator("1"));
							FormulaScriptConst.AddExpressionToScript(jsScriptBuilder, varName);
							//添加读取字段表达式linq
							//获取写表达式的数据链接，解决自反计算问题
							try
							{
								// Read field UIDs are mapped to data link IDs, and one field can
								// have several links. Links that this expression also writes are
								// dropped. Each remaining link's LinkExpression must parse as an
								// integer field UID; for example "105" gives field 105, whose
								// table and code are emitted. Any exception here is swallowed, so
								// the formula stays registered with whatever link statements were
								// already appended.
								List<int> readFieldUids = GetDataLinkIDs(expression.ReadFieldUIDs);
								List<int> writeFieldUids = GetDataLinkIDs(new List<int>() { expression.WriteFieldUID });
								foreach (int readDataLinkUid in readFieldUids)
								{
									DataLinkDefine dataLink = rtVC.QueryDataLinkDefine(readDataLinkUid);
									if (dataLink != null && !writeFieldUids.Contains(readDataLinkUid) && int.TryParse(dataLink.LinkExpression, out int readFieldUid))
									{
										FieldDefine field = rtDDC.QueryFieldDefine(readFieldUid);
										if (field != null)
										{
											FormulaScriptConst.AddDataLinkExpressionToScript(jsScriptBuilder, readDataLinkUid, varName);
											FormulaScriptConst.AddDataLinkByFieldCodeToScript(jsScriptBuilder, readDataLinkUid, field.TableName, field.Code);
										}
									}
								}
							}
							catch (Exception)
							{
							}
							// Only expressions that pass this check set the flag that later lets
							// the caller add style statements.
							if (expression.canConvertToInterfaceJS())
							{
								isInterfaceExpression = true;
								jsScriptBuilder.AppendFormat(@"{0}.AddInterfaceExpression({1});", "formulaCacheInstance", varName);
								FormulaScriptConst.AddInterfaceExpressionToScript(jsScriptBuilder, varName);
							}
						}
					}
				}
			}
			return isInterfaceExpression;
		}

		/// <summary>
		/// Appends all back-colour statements, then all read-only statements, keyed by data link.
		/// Both dictionaries are read without null checks, so they must not be null when this runs.
		/// </summary>
		internal void GetFormulaScriptByGridStyle(StringBuilder jsScriptBuilder, Dictionary<string, object> dataLinkBackColors, Dictionary<string, object> dataLinkReadOnlys)
		{
			if (dataLinkBackColors.Count > 0)
			{
				foreach (KeyValuePair<string, object> item in dataLinkBackColors)
				{
					FormulaScriptConst.AddDataLinkBackColorToScript(jsScriptBuilder, item.Key, item.Value);
				}
			}
			if (dataLinkReadOnlys.Count > 0)
			{
				foreach (KeyValuePair<string, object> item in dataLinkReadOnlys)
				{
					FormulaScriptConst.AddDataLinkReadOnlyToScript(jsScriptBuilder, item.Key, item.Value);
				}
			}
		}

		/// <summary>
		/// 获取字段UID对应的数据链接UID集合
		/// </summary>
		/// <param name="readFieldUIDs"></param>
		/// <returns></returns>
		private List<int> GetDataLinkIDs(ICollection<int> readFieldUIDs)
		{
			// Capacity is set to the field count. The list grows when a field maps to several
			// links, and the links keep the order of the fields.
			List<int> info = new List<int>(readFieldUIDs.Count);
			foreach (int fieldUID in readFieldUIDs)
			{
				List<int> linkIds = _dataAssist.GetDataLinkIdsByFieldUID(fieldUID);
				info.AddRange(linkIds);
			}
			return info;
		}
	}
}
