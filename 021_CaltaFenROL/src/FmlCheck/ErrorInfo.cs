/*
 * Builds the report for a formula check as HTML or as indented plain text: a base-info block,
 * statistics by formula kind and by form, and a numbered list of entity errors with their
 * formulas, data and user explanations. Instances come from the static factories, which fix a
 * display style and attach a CheckDataAccessImpl over the given IDao. Most public methods query
 * that data access and hand the result to a private renderer. The HTML renderers take markup
 * fragments from BaseStyleManager.NewInstance(ErrorStyle), encode data with GetHtmlCode, and end
 * with one script block of user explanations keyed like the spans they write. IsShowLink and
 * IsExport switch titles between clickable links, inert links and plain text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep.DA;
using System.Web;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames.FormulaCheck;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.FmlCheck
{

	/// <summary>
	///用于得到用户审核错误的信息
	/// 使用外协方法如下：
	/// ErrorInfo.InstanceWithClass(...).GetCheckBaseInfoHtml(...);
	/// ErrorInfo.InstanceWithClass(...).GetStasticHtml(...);
	/// ErrorInfo.InstanceWithClass(...).GetCheckEntityInfoHtml(...);
	/// </summary>
	public class ErrorInfo
	{
		#region implement of singletion

		/// <summary>
		/// Fixed at construction; each HTML renderer passes it to BaseStyleManager.NewInstance to
		/// pick the markup fragments for screen, print or PDF output.
		/// </summary>
		private readonly ErrorStyleEnum _errorStyle;

		/// <summary>
		/// Only the factory methods assign this, through their object initializers. An instance
		/// built with the public constructor has no data access, so any method that reads from it
		/// will throw NullReferenceException.
		/// </summary>
		private ICheckDataAccess dataAccess;

		/// <summary>
		/// On-screen style with links shown, because the private constructor sets IsShowLink to
		/// true.
		/// </summary>
		public static ErrorInfo InstanceWithClass(IDao dao)
		{
			return new ErrorInfo(ErrorStyleEnum.ShowInUi) { dataAccess = new CheckDataAccessImpl(dao) };
		}
        /// <summary>
        /// On-screen style where the caller decides whether entity and form titles become anchors.
        /// </summary>
        public static ErrorInfo InstanceWithClass(IDao dao, bool isShowLink)
        {
            return new ErrorInfo(ErrorStyleEnum.ShowInUi, isShowLink) { dataAccess = new CheckDataAccessImpl(dao) };
        }
		/// <summary>
		/// Print style with links shown.
		/// </summary>
		public static ErrorInfo InstanceWithStyle(IDao dao)
		{
			return new ErrorInfo(ErrorStyleEnum.Print) { dataAccess = new CheckDataAccessImpl(dao) };
		}
        /// <summary>
        /// PDF export style. IsExport is still false here; callers set it separately to drop href
        /// and underline from the anchors.
        /// </summary>
        public static ErrorInfo InstanceWithPdf(IDao dao)
        {
            return new ErrorInfo(ErrorStyleEnum.ExportPdf) { dataAccess = new CheckDataAccessImpl(dao) };
        }

        /// <summary>
        /// When false, GetEntityLinkInfo and GetFormLinkInfo return only the encoded title, with no
        /// anchor.
        /// </summary>
        bool IsShowLink { get; set; }

		/// <summary>
		/// Unlike the private constructor, this leaves IsShowLink to the caller.
		/// </summary>
		public ErrorInfo(ErrorStyleEnum errorStyelEnum,bool isShowLink)
		{
			_errorStyle = errorStyelEnum;
            this.IsShowLink = isShowLink;
            IsExport = false;
		}

        private ErrorInfo(ErrorStyleEnum errorStyle)
		{
			_errorStyle = errorStyle;
            IsShowLink = true;
            IsExport = false;
        }

        /// <summary>
        /// 指示是否需要导出pdf
        /// </summary>
        public bool IsExport { private get; set; }

		/// <summary>
		/// gets error style
		/// </summary>
		public ErrorStyleEnum ErrorStyle
		{
			get { return _errorStyle; }
		}
		#endregion

		/// <summary>
		/// Every title, code, expression and data string placed into HTML output goes through this,
		/// so markup characters in check data show as text.
		/// </summary>
		internal static string GetHtmlCode(string source)
		{
			return HttpUtility.HtmlEncode(source);
		}

		/// <summary>
		/// Concatenates in a fixed order: base info first (if asked), then statistics (if asked),
		/// then the entity error list, which is always included. Each optional part is an empty
		/// string when its flag is off.
		/// </summary>
		public string GetErrorInfoHtml(EntityErrorDetailQueryCondition condition, bool isStastic, bool isShowBaseInfo)
		{
			string content = "";
			if (isShowBaseInfo)
			{
				content = GetCheckBaseInfoHtml(condition.CheckId);
			}

			string header = "";
			if (isStastic)
			{
				header = GetStasticHtml(condition.CheckId);
			}
			// Paging starts at condition.StartIndex, so numbering here continues from earlier
			// pages.
			string checkEntityInfoHtml = GetCheckEntityInfoHtml(condition);

			StringBuilder stInt = new StringBuilder(content);
			stInt.Append(header);
			stInt.Append(checkEntityInfoHtml);
			return stInt.ToString();
		}

		/// <summary>
		/// 根据公式Id查询出错信息
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		public string GetErrorInfoHtmlByFormula(EntityErrorDetailQueryConditionByFormula condition)
		{
			// Same path as GetEntityErrorInfoByFml: the errors matching the formula condition are
			// rendered as HTML, numbered from condition.StartIndex.
			IEntityErrorManager entityErrorManager = dataAccess.GetEntityErrorByFml(condition);
			return GetEntityErrorHtmlByErrorManager(entityErrorManager, condition.StartIndex);
		}

		/// <summary>
		/// 根据实体信息得到实体错误信息，
		/// 在实体树上显示实体所有出错的公式，
		/// </summary>
		/// <param name="condition"></param>
		/// <param name="errorManager">输出实体错误信息</param>
		/// <returns>返回的html内容</returns>
		public string GetErrorInfoHtmlByEntity(EntityErrorDetailQueryCondition condition, out IEntityErrorManager errorManager)
		{
			errorManager = null;
			// The manager is handed back to the caller so the same query result can be reused
			// without reading it again.
			errorManager = dataAccess.GetEntityErrorInfo(condition);
			return GetEntityErrorHtmlByErrorManager(errorManager, condition.StartIndex);
		}

		/// <summary>
		/// 按实体其实值读取实体错误 的文本
		/// </summary>
		/// <param name="condition"></param>
		/// <param name="isTxt"></param>
		/// <param name="errorManager"></param>
		/// <returns></returns>
		public string GetErrorInfoHtmlByEntity(EntityErrorDetailQueryCondition condition, bool isTxt, out IEntityErrorManager errorManager)
		{
			errorManager = null;
			errorManager = dataAccess.GetEntityErrorInfo(condition);
			// This overload routes to the text renderer, which has no markup, script or links.
			return GetEntityErrorHtmlByErrorManager(errorManager, condition.StartIndex,isTxt);
		}

		/// <summary>
		/// 按报表读取实体错误 html
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		public string GetEntityErrorInfoByForm(FormErrorDetailQueryCondition condition)
		{
			StringBuilder innerIntButffer = new StringBuilder();
			IEntityErrorManager entityErrorManager = dataAccess.GetFormErrorInfo(condition);
			// Form-scoped query; it renders HTML the same way as the entity-scoped queries.
			return GetEntityErrorHtmlByErrorManager(entityErrorManager, condition.StartIndex);
		}


		/// <summary>
		/// 按报表读取实体错误 Txt
		/// </summary>
		/// <param name="condition"></param>
		/// <param name="isTxt">是否为Txt</param>
		/// <returns></returns>
		public string GetEntityErrorInfoByForm(FormErrorDetailQueryCondition condition,bool isTxt)
		{
			StringBuilder innerIntButffer = new StringBuilder();
			IEntityErrorManager entityErrorManager = dataAccess.GetFormErrorInfo(condition);
			// Text rendering of the same form-scoped query.
			return GetEntityErrorHtmlByErrorManager(entityErrorManager, condition.StartIndex,isTxt);
		}



		/// <summary>
		///  得到实体的名称和实体。html代码保存在map["html"]中,实体键存储在map["name"]中
		/// 这样的信息正好全部得到
		/// </summary>
		/// <param name="entityErrorDetailQuery"></param>
		/// <param name="entityTable"></param>
		/// <returns></returns>
		public List<Dictionary<string, string>> GetEntityOption(EntityErrorDetailQueryCondition entityErrorDetailQuery,
			CaltaFen.ROL.DataAccess.IEntityTable entityTable)
		{
			// Unlike SearchEntityOption, there is no guard here for a null or empty result before
			// it is rendered.
			return GetEntityOptionByEntityInfo(dataAccess.ReadCheckEntityInfo(entityErrorDetailQuery), entityTable);
		}


		/// <summary>
		/// Builds one dictionary per entity, with keys "name" (entity key), "html" (styled caption
		/// span) and "tag" (always empty). The result keeps the order of entityInfos.
		/// </summary>
		List<Dictionary<string, string>> GetEntityOptionByEntityInfo(IList<ICheckEntityInfo> entityInfos,
			CaltaFen.ROL.DataAccess.IEntityTable entityTable)
		{
			List<Dictionary<string, string>> entityOptions = new List<Dictionary<string, string>>();
			string entityCssFix = null;
			foreach (var checkEntityInfo in entityInfos)
			{
				Dictionary<string, string> entityOption = new Dictionary<string, string>();
				entityOption.Add("name", checkEntityInfo.EntityKey);

				IDataRow dataRow = entityTable.FindByEntityKey(checkEntityInfo.EntityKey);
				// The CSS class comes from the entity table row. With no row the class is
				// "entity_BBLX_9", with a row whose EntityCss is null it is "entity_BBLX", and
				// otherwise it is "entity_" plus the value; for example, EntityCss "3" gives
				// "entity_3".
				entityCssFix = (dataRow == null) ? "entity_BBLX_9" : (dataRow.EntityCss == null) ? "entity_BBLX"
					: "entity_" + dataRow.EntityCss;

				StringBuilder option = new StringBuilder();
				// The caption is the check record's EntityTitle, not the table row's caption, and
				// it is HTML-encoded.
				option.Append("<span class=\"").Append(entityCssFix).Append("\"  style=\"padding: 2px 0px 0px 20px; width:100%; background-position: left;\">").Append(GetHtmlCode(checkEntityInfo.EntityTitle)).Append("</span>");
				entityOption.Add("html", option.ToString());
				// Always an empty string.
				entityOption.Add("tag", "");

				entityOptions.Add(entityOption);
			}
			return entityOptions;
		}

		/// <summary>
		///  得到实体的名称和实体。html代码保存在map["html"]中,实体键存储在map["name"]中
		/// 这样的信息正好全部得到
		/// </summary>
		/// <param name="entityQueryCondition"></param>
		/// <param name="entityTable"></param>
		/// <returns></returns>
		public List<Dictionary<string, string>> SearchEntityOption(EntityErrorDetailQueryCondition entityQueryCondition,
			CaltaFen.ROL.DataAccess.IEntityTable entityTable)
		{
			IList<ICheckEntityInfo> checkEntityInfos = dataAccess.ReadCheckEntityInfo(entityQueryCondition);

			// Both a null list and an empty list become null, so callers see "no match" the same
			// way in either case.
			if (checkEntityInfos == null)
			{
				return null;
			}

			if (checkEntityInfos.Count == 0)
			{
				return null;
			}

			return GetEntityOptionByEntityInfo(checkEntityInfos, entityTable);
		}


		#region Stastic Info
		/// <summary>
		/// 显示审核简报统计信息
		/// </summary>
		/// <param name="checkId"></param>
		/// <returns></returns>
		public string GetStasticHtml(Guid checkId)
		{
			// Builds nested list markup. One top item holds two sections: counts per formula kind,
			// then counts per form. Inside each section every formula line is written under its
			// kind or form heading.
			StringBuilder stasticStr = new StringBuilder();
			BaseStyle baseStyle =
				 BaseStyleManager.NewInstance(this.ErrorStyle);
			stasticStr.Append(baseStyle.StFirstLiStart).Append("审核错误信息统计");
			stasticStr.Append(baseStyle.StSecondUlStart);
			//得到表间公式以及表内公式的统计信息
			Dictionary<int, int> countsForFmlType = new Dictionary<int, int>(3);
			Dictionary<int, Dictionary<int, List<string[]>>> fmlTypeDic =
				dataAccess.GetStaticsFormulaInfo(checkId, countsForFmlType);
			//取运行时公式控制器
			CaltaFen.ROL.Definitions.IFormulaDefinitionsController fmlRuntimeController =
				CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();

			// The outer key of fmlTypeDic is a FormulaCheckKind value. It picks both the heading
			// text and the style of the rows beneath it.
			stasticStr.Append(baseStyle.StSecondLiStart).Append("<span>按审核公式类型统计</span>");
			stasticStr.Append(baseStyle.StThirdUlStart);
			foreach (KeyValuePair<int, Dictionary<int, List<string[]>>> item in fmlTypeDic)
			{
				stasticStr.Append(baseStyle.StThirdLiStart).Append(ErrorCommonString.aStart);
				stasticStr.Append(ErrorCommonString.stByWhichError[(FormulaCheckKind)item.Key]);
				// Indexing the dictionary throws KeyNotFoundException if the data access returned
				// a kind without a count.
				stasticStr.Append("【").Append(countsForFmlType[item.Key]).Append("条").Append("】");
				stasticStr.Append(ErrorCommonString.aEnd);
				// A kind with no formulas still shows its heading and count, but the inner list is
				// left out and only the item is closed.
				if (item.Value.Count == 0)
				{
					stasticStr.Append(baseStyle.StThirdLiEnd);
					continue;
				}
				stasticStr.Append(baseStyle.StForthUlStart);
				//错误分类统计
				string myStStyle = null;
				// Error, warning and hint rows get their own list-item styles; any other kind
				// value falls back to the plain fourth-level style.
				switch (item.Key)
				{
					case (int)FormulaCheckKind.Error:
						myStStyle = baseStyle.StForthLiErrorStart;
						break;
					case (int)FormulaCheckKind.Warning:
						myStStyle = baseStyle.StForthLiWarningStart;
						break;
					case (int)FormulaCheckKind.Hint:
						myStStyle = baseStyle.StForthLiPromptStart;
						break;
					default:
						myStStyle = baseStyle.StForthLiStart;
						break;
				}
				//按公式统计
				string stypeNum = null;
				// The inner key is a formula id, and each string[] under it is one row to print.
				foreach (KeyValuePair<int, List<string[]>> innerItem in item.Value)
				{
					foreach (string[] fmlCodeAndExpr in innerItem.Value)
					{
						stasticStr.Append(myStStyle); //最基本的样式

						//公式编号
						int fmlId;
						// A negative id is printed as a number without a definition lookup; for
						// example, -3 prints "-3".
						if (innerItem.Key < 0)
						{
							fmlId = innerItem.Key;
							stypeNum = fmlId.ToString();
						}
						else
						{
							// A non-negative id uses the formula's Code from the runtime
							// definitions. If no definition is found, the numeric id is printed
							// instead.
							FormulaDefine fmlDefine = fmlRuntimeController.QueryFormulaDefine(innerItem.Key);
							if (fmlDefine != null)
							{
								stypeNum = fmlDefine.Code;
							}
							else
							{
								fmlId = innerItem.Key;
								stypeNum = fmlId.ToString();
							}
						}
						stasticStr.Append(GetHtmlCode(stypeNum)).Append("  ");
						// In this section element 0 is printed as-is and element 1 inside the 【】
						// brackets, both encoded.
						stasticStr.Append(GetHtmlCode(fmlCodeAndExpr[0])).Append("  ");
						stasticStr.Append("//").Append("  ").Append(ErrorCommonString.ErrorTypeString[(FormulaCheckKind)item.Key]);
						stasticStr.Append("  ").Append("【").Append(GetHtmlCode(fmlCodeAndExpr[1])).Append("】");
						stasticStr.Append(baseStyle.StForthLiEnd);
					}
				}
				stasticStr.Append(baseStyle.StForthUlEnd);
				stasticStr.Append(baseStyle.StThirdLiEnd);
			}
			stasticStr.Append(baseStyle.StThirdUlEnd);
			stasticStr.Append(baseStyle.StSecondLiEnd);

			//按报表统计
			Dictionary<string, int> countsForFormName = new Dictionary<string, int>();
			// Same shape as above, keyed by form name. Counts are filled into countsForFormName
			// the same way.
			Dictionary<string, Dictionary<int, List<string[]>>> formNameDic = dataAccess.GetStaticsFormInfo(checkId, countsForFormName);
			stasticStr.Append(baseStyle.StSecondLiStart).Append("<span>按报表统计</span>");
			stasticStr.Append(baseStyle.StThirdUlStart);
			foreach (KeyValuePair<string, Dictionary<int, List<string[]>>> item in formNameDic)
			{
				stasticStr.Append(baseStyle.StThirdLiStart).Append(ErrorCommonString.aStart).Append(GetHtmlCode(item.Key));
				stasticStr.Append("【").Append(countsForFormName[item.Key]).Append("条").Append("】");
				stasticStr.Append(ErrorCommonString.aEnd);
				if (item.Value.Count == 0)
				{
					stasticStr.Append(baseStyle.StThirdLiEnd);
					continue;
				}
				stasticStr.Append(baseStyle.StForthUlStart);
				foreach (KeyValuePair<int, List<string[]>> innerItem in item.Value)
				{
					// The kind for a whole formula group is parsed from element 1 of its first
					// row. An empty row list would throw, and so would text that is not a number.
					int fmlType = Convert.ToInt32(innerItem.Value[0][1]);
					string myStStyle = null;
					switch (fmlType)
					{
						case (int)FormulaCheckKind.Error:
							myStStyle = baseStyle.StForthLiErrorStart;
							break;
						case (int)FormulaCheckKind.Warning:
							myStStyle = baseStyle.StForthLiWarningStart;
							break;
						case (int)FormulaCheckKind.Hint:
							myStStyle = baseStyle.StForthLiPromptStart;
							break;
						default:
							myStStyle = baseStyle.StForthLiStart;
							break;
					}

					foreach (string[] fmlCodeAndExpr in innerItem.Value)
					{
						stasticStr.Append(myStStyle); //最基本的样式

						//公式编号
						int fmlId;
						string stType = null;
						if (innerItem.Key < 0)
						{
							fmlId = innerItem.Key;
							stType = fmlId.ToString();
						}
						else
						{
							FormulaDefine fmlDefine = fmlRuntimeController.QueryFormulaDefine(innerItem.Key);
							if (fmlDefine != null)
							{
								stType = fmlDefine.Code;
							}
							else
							{
								stType = innerItem.Key.ToString();
							}
						}
						stasticStr.Append(GetHtmlCode(stType)).Append("  ").Append(GetHtmlCode(fmlCodeAndExpr[0])).Append("  ");
						stasticStr.Append("//").Append("  ").Append(ErrorCommonString.ErrorTypeString[(FormulaCheckKind)fmlType]);

						// The rows in this section are laid out differently: element 1 holds the
						// kind, so the bracketed value comes from element 2.
						stasticStr.Append("  ").Append("【").Append(GetHtmlCode(fmlCodeAndExpr[2])).Append("】");
						stasticStr.Append(baseStyle.StForthLiEnd);
					}
				}
				stasticStr.Append(baseStyle.StForthUlEnd);
				stasticStr.Append(baseStyle.StThirdLiEnd);
			}
			stasticStr.Append(baseStyle.StThirdUlEnd);
			stasticStr.Append(baseStyle.StSecondLiEnd);

			// Closes the second-level list and then the top item opened at the start, so the
			// fragment is balanced.
			stasticStr.Append(baseStyle.StSecondUlEnd);
			stasticStr.Append(baseStyle.StFirstLiEnd);
			return stasticStr.ToString();
		}


		/// <summary>
		/// Plain-text form of the statistics, with the same two sections and lookups as the HTML
		/// version. Nothing is encoded, and nesting is shown by indentation only.
		/// </summary>
		public string GetStasticHtml(Guid checkId, bool isTxt)
		{
			int[] blanks = new int[] { 1, 2, 4, 6 };
			StringBuilder sb = new StringBuilder();
			BaseStyleManager.NewInstance(this.ErrorStyle);
			Dictionary<int, int> countsForFmlType = new Dictionary<int, int>(3);
			Dictionary<int, Dictionary<int, List<string[]>>> fmlTypeDic =
				dataAccess.GetStaticsFormulaInfo(checkId, countsForFmlType);
			//取运行时公式控制器
			CaltaFen.ROL.Definitions.IFormulaDefinitionsController fmlRuntimeController =
				CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();

			// No wrapping item line here; the two section titles start at the same indentation
			// level.
			sb.Append(ErrorCommonString.GetBlank(blanks[0])).AppendLine("按审核公式类型统计");
			foreach (KeyValuePair<int, Dictionary<int, List<string[]>>> item in fmlTypeDic)
			{

				sb.Append(ErrorCommonString.GetBlank(blanks[1]));
				sb.Append(ErrorCommonString.stByWhichError[(FormulaCheckKind)item.Key]);
				sb.Append("【").Append(countsForFmlType[item.Key]).Append("条").Append("】").AppendLine();

				if (item.Value.Count == 0)
				{
					continue;
				}

				foreach (KeyValuePair<int, List<string[]>> innerItem in item.Value)
				{
					foreach (string[] fmlCodeAndExpr in innerItem.Value)
					{
						//公式编号
						int fmlId;
						string stypeNum = null;
						if (innerItem.Key < 0)
						{
							fmlId = innerItem.Key;
							stypeNum = fmlId.ToString();
						}
						else
						{
							FormulaDefine fmlDefine = fmlRuntimeController.QueryFormulaDefine(innerItem.Key);
							if (fmlDefine != null)
							{
								stypeNum = fmlDefine.Code;
							}
							else
							{
								fmlId = innerItem.Key;
								stypeNum = fmlId.ToString();
							}
						}

						// The same formula-number rules as the HTML version apply here, but the
						// values are written raw, without HTML encoding.
						sb.Append(ErrorCommonString.GetBlank(blanks[2])).Append(stypeNum).Append("  ").Append(fmlCodeAndExpr[0]).Append("  ");
						sb.Append("//").Append("  ").Append(ErrorCommonString.ErrorTypeString[(FormulaCheckKind)item.Key]);
						sb.Append("  ").Append("【").Append(fmlCodeAndExpr[1]).Append("】");
						sb.AppendLine();
					}
				}
			}

			//按报表统计
			Dictionary<string, int> countsForFormName = new Dictionary<string, int>();
			Dictionary<string, Dictionary<int, List<string[]>>> formNameDic = dataAccess.GetStaticsFormInfo(checkId, countsForFormName);

			sb.Append(ErrorCommonString.GetBlank(blanks[0])).Append("按报表统计").AppendLine();
			foreach (KeyValuePair<string, Dictionary<int, List<string[]>>> item in formNameDic)
			{

				sb.Append(ErrorCommonString.GetBlank(blanks[1])).Append(item.Key);
				sb.Append("【").Append(countsForFormName[item.Key]).Append("条").Append("】").AppendLine();

				if (item.Value.Count == 0)
				{
					continue;
				}

				foreach (KeyValuePair<int, List<string[]>> innerItem in item.Value)
				{
					// As in the HTML version, the kind comes from element 1 of the group's first
					// row and the bracketed value from element 2.
					int fmlType = Convert.ToInt32(innerItem.Value[0][1]);

					foreach (string[] fmlCodeAndExpr in innerItem.Value)
					{
						//公式编号
						int fmlId;
						string stType = null;
						if (innerItem.Key < 0)
						{
							fmlId = innerItem.Key;
							stType = fmlId.ToString();
						}
						else
						{
							FormulaDefine fmlDefine = fmlRuntimeController.QueryFormulaDefine(innerItem.Key);
							if (fmlDefine != null)
							{
								stType = fmlDefine.Code;
							}
							else
							{
								stType = innerItem.Key.ToString();
							}
						}

						sb.Append(ErrorCommonString.GetBlank(blanks[2]));
						sb.Append(stType).Append("  ").Append(fmlCodeAndExpr[0]).Append("  ");
						sb.Append("//").Append("  ").Append(ErrorCommonString.ErrorTypeString[(FormulaCheckKind)fmlType]);
						sb.Append("  ").Append("【").Append(fmlCodeAndExpr[2]).Append("】");
						sb.AppendLine();
					}
				}
			}
			return sb.ToString();
		}

		#endregion

		#region CheckBaseInfo

		/// <summary>
		/// Reads a flag string by position. Character 0 set to "1" adds the error kind, character 1
		/// the warning kind, and character 2 the hint kind, joined with "、" and prefixed by "包括：".
		/// For example, "101" yields the error and hint names only.
		/// </summary>
		private string GetFmlTypeTitle(string fmlType)
		{
			if (string.IsNullOrEmpty(fmlType))
			{
				return "";
			}

			StringBuilder sb = new StringBuilder();
			// A non-empty string shorter than three characters makes Substring throw
			// ArgumentOutOfRangeException. Null or empty input has already returned "" above.
			if (fmlType.Substring(0, 1) == "1")
			{
				sb.Append(FormulaCheckKindName.Error).Append("公式");
			}
			if (fmlType.Substring(1, 1) == "1")
			{
				if (sb.Length != 0)
				{
					sb.Append("、");
				}
				sb.Append(FormulaCheckKindName.Warning).Append("公式");
			}
			if (fmlType.Substring(2, 1) == "1")
			{
				if (sb.Length != 0)
				{
					sb.Append("、");
				}
				sb.Append(FormulaCheckKindName.Hint).Append("公式");
			}

			if (sb.Length != 0)
			{
				// The prefix is added only when at least one kind matched, so "000" gives an empty
				// string.
				sb.Insert(0, "包括：");
			}

			return sb.ToString();
		}

		/// <summary>
		/// 显示审核信息中的基本信息
		/// </summary>
		/// <param name="checkId"></param>
		/// <returns></returns>
		public string GetCheckBaseInfoHtml(Guid checkId)
		{
			// Collects the summary for one check: fields from the base record, per-kind entity and
			// formula counts, the count of entities with problems, and the task title. These are
			// written as styled div lines inside a single list item.
			ICheckBaseInfo baseInfo = dataAccess.ReadCheckBaseInfo(checkId);
			string checkTime = baseInfo.CheckTime;
			string checkFormulaSchemeVersion = baseInfo.FormulaSchemeVersion;
			string formulaSchemeTitle = baseInfo.FormulaSchemeTitle;
			String entityTitle = baseInfo.EntityStaticCount;
			string formName = baseInfo.FormStaticCount;
			string fmlTypes = GetFmlTypeTitle(baseInfo.fmlType);
			Dictionary<int, int> eachFmlTypeEntityCounts = dataAccess.GetEachFmlTypeEntityCount(checkId);
			Dictionary<int, int> eachFmlTypeFmlCounts = dataAccess.GetEachFmlTypeFmlCount(checkId);
			// The entity count uses a fixed query condition for the whole check, with no paging
			// (-1, -1).
			int checkEntityCount = dataAccess.GetEntityCount(new EntityErrorDetailQueryCondition(dataAccess.GetDao.DatabaseType, checkId, null, -1, -1, true, true, true, false));

			// The count dictionaries are keyed by kind number starting at 1, which is stored at
			// index key-1. Keys outside 1..8 would throw IndexOutOfRangeException; kinds with no
			// entry stay 0.
			int[] iEntityCounts = new int[8];
			int[] iFmlCounts = new int[8];
			foreach (var item in eachFmlTypeEntityCounts)
			{
				iEntityCounts[item.Key - 1] = item.Value;
			}
			foreach (var item in eachFmlTypeFmlCounts)
			{
				iFmlCounts[item.Key - 1] = item.Value;
			}

			// The task title comes from the runtime view definitions, looked up by the base
			// record's TaskId.
			CaltaFen.ROL.Definitions.TaskDefine taskInfo = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.
				NewInstance().GetRuntimeViewController().QueryTaskDefine(baseInfo.TaskId);
			string taskTitle = taskInfo.Title;
			BaseStyle myStyle =
				BaseStyleManager.NewInstance(this.ErrorStyle);
			StringBuilder messageInfo = new StringBuilder(myStyle.FirstLiStaticStart);

			string dStyle = myStyle.FirstDivStaticStart;
			string divEnd = "</div>";
			// Every value from the base record is HTML-encoded before it goes between the div
			// tags.
			messageInfo.Append(dStyle).Append("审核时间：").Append(GetHtmlCode(checkTime)).Append(divEnd);
			messageInfo.Append(dStyle).Append("审核任务：").Append(GetHtmlCode(taskTitle)).Append(divEnd);
			messageInfo.Append(dStyle).Append("公式方案：").Append(GetHtmlCode(formulaSchemeTitle)).Append(divEnd);
			messageInfo.Append(dStyle).Append("审核时期：").Append(GetHtmlCode(baseInfo.PeriodTitle)).Append(divEnd);
			messageInfo.Append(dStyle).Append("审核单位：").Append(GetHtmlCode(entityTitle)).Append(divEnd);
			messageInfo.Append(dStyle).Append("审核").Append(GetHtmlCode(formName)).Append("，").Append(GetHtmlCode(fmlTypes)).Append(divEnd);
			// The total, then the per-kind entity counts, are read at index kind-1 from the arrays
			// filled above.
			messageInfo.Append(dStyle).Append("共有 ").Append(checkEntityCount).Append(" 个单位有问题：");
			messageInfo.Append("其中存在有").Append(FormulaCheckKindName.Error).Append("问题的单位 ").Append(iEntityCounts[(int)FormulaCheckKind.Error - 1]).Append(" 户; ");
			messageInfo.Append("存在有").Append(FormulaCheckKindName.Warning).Append("问题的单位 ").Append(iEntityCounts[(int)FormulaCheckKind.Warning - 1]).Append(" 户; ");
			messageInfo.Append("存在有").Append(FormulaCheckKindName.Hint).Append("问题的单位 ").Append(iEntityCounts[(int)FormulaCheckKind.Hint - 1]).Append(" 户").Append(divEnd);
			messageInfo.Append(dStyle).Append("共有").Append(FormulaCheckKindName.Error).Append("审核问题 ").Append(iFmlCounts[(int)FormulaCheckKind.Error - 1]).Append(" 条；");
			messageInfo.Append("共有").Append(FormulaCheckKindName.Warning).Append("问题 ").Append(iFmlCounts[(int)FormulaCheckKind.Warning - 1]).Append(" 条；");
			messageInfo.Append("共有").Append(FormulaCheckKindName.Hint).Append("问题 ").Append(iFmlCounts[(int)FormulaCheckKind.Hint - 1]).Append(" 条；").Append(divEnd);
			// An empty div is written before the list item is closed.
			messageInfo.Append(dStyle).Append(divEnd);
			messageInfo.Append("</li>");

			return messageInfo.ToString();

		}

		/// <summary>
		/// Text version of the base info. It uses the same reads and count arrays, with one line
		/// per field and no markup.
		/// </summary>
		public string GetCheckBaseInfoHtml(Guid checkId, bool isTxt)
		{
			ICheckBaseInfo baseInfo = dataAccess.ReadCheckBaseInfo(checkId);
			string checkTime = baseInfo.CheckTime;
			string checkFormulaSchemeVersion = baseInfo.FormulaSchemeVersion;
			string formulaSchemeTitle = baseInfo.FormulaSchemeTitle;
			String entityTitle = baseInfo.EntityStaticCount;
			string formName = baseInfo.FormStaticCount;
			string fmlTypes = GetFmlTypeTitle(baseInfo.fmlType);
			Dictionary<int, int> eachFmlTypeEntityCounts = dataAccess.GetEachFmlTypeEntityCount(checkId);
			Dictionary<int, int> eachFmlTypeFmlCounts = dataAccess.GetEachFmlTypeFmlCount(checkId);
			int checkEntityCount = dataAccess.GetEntityCount(new EntityErrorDetailQueryCondition(dataAccess.GetDao.DatabaseType, checkId, null, -1, -1, true, true, true, false));

			int[] iEntityCounts = new int[8];
			int[] iFmlCounts = new int[8];
			foreach (var item in eachFmlTypeEntityCounts)
			{
				iEntityCounts[item.Key - 1] = item.Value;
			}
			foreach (var item in eachFmlTypeFmlCounts)
			{
				iFmlCounts[item.Key - 1] = item.Value;
			}
			BaseStyleManager.NewInstance(this.ErrorStyle);
			StringBuilder sb = new StringBuilder();
			// The values are appended raw, with no HTML encoding.
			sb.Append("审核时间：").AppendLine(checkTime);
			sb.Append("公式方案：").AppendLine(formulaSchemeTitle);
			sb.Append("审核时期：").AppendLine(baseInfo.PeriodTitle);
			sb.Append("审核单位：").Append(entityTitle).AppendLine();
			sb.AppendLine(string.Format("审核{0}，{1}", formName, fmlTypes));
			sb.Append(string.Format("共有 {0} 个单位有问题：", checkEntityCount));
			sb.AppendLine(string.Format("其中存在有{0}问题的单位 {1} 户; 存在有{2}问题的单位 {3} 户; 存在有{4}问题的单位 {5}  户",
				 FormulaCheckKindName.Error,
				iEntityCounts[(int)FormulaCheckKind.Error - 1],
				 FormulaCheckKindName.Warning,
				iEntityCounts[(int)FormulaCheckKind.Warning - 1],
				 FormulaCheckKindName.Hint,
				iEntityCounts[(int)FormulaCheckKind.Hint - 1]));
			sb.AppendLine(string.Format("共有{0}审核问题 {1}  条；共有{2}问题 {3} 条；共有{4}问题 {5} 条；",
				FormulaCheckKindName.Error,
				iFmlCounts[(int)FormulaCheckKind.Error - 1],
				FormulaCheckKindName.Warning,
				iFmlCounts[(int)FormulaCheckKind.Warning - 1],
				FormulaCheckKindName.Hint,
				iFmlCounts[(int)FormulaCheckKind.Hint - 1]));
			return sb.ToString();

		}
		#endregion

		#region Entities Infomation

		/// <summary>
		/// Maps the three known kinds to their configured colours. Any other kind throws
		/// NotSupportedException, and since the entity renderer calls this for every error, such a
		/// kind stops that render.
		/// </summary>
		private static string GetColor(FormulaCheckKind kind)
		{
			switch (kind)
			{
				case FormulaCheckKind.Error:
					return CheckSysOption.ErrorColor;
				case FormulaCheckKind.Warning:
					return CheckSysOption.WarningColor;
				case FormulaCheckKind.Hint:
					return CheckSysOption.PromptColor;
				default:
					throw new NotSupportedException(kind.ToString());
			}
		}

		private string GetEntityErrorHtmlByErrorManager(IEntityErrorManager errorManager, int currentIndex)
		{
			// Writes one top-level item per entity. Inside it is a list of numbered errors grouped
			// by form, each with the expression, explanation and data, followed by one script
			// block of user explanations.
			BaseStyle baseStyle = BaseStyleManager.NewInstance(this.ErrorStyle);
			StringBuilder checkEntityInfoHtml = new StringBuilder();
			FormulaCheckKind fmlType = 0;
			Guid errorId;
			string fmlExpr = null;
			string fmlExploin = null;
			int formId = 0;
			string errorData = null;
			string formTitle = null;
			string entityKey = null;
			int fmlId = 0;
			string dataKeyInfo = null;

			//错误公式的解释
			Dictionary<string, Dictionary<string, CheckErrorExplainInfo>> fmlIdDataKeyError = new Dictionary<string, Dictionary<string, CheckErrorExplainInfo>>();

			// -1 means no start index was given, so numbering starts at 1.
			if (currentIndex == -1)
				currentIndex = 1;

			int newIndex = currentIndex;
			StringBuilder scriptSb = new StringBuilder();

			// Fetched once and used below to resolve form codes for every error in the render.
			CaltaFen.ROL.Definitions.IRunTimeViewController runTimeView =
				CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

			// item.Key is printed as the entity heading text ahead of the entity title or link.
			foreach (var item in errorManager.EntityErrorInfo)
			{
				string entityColor = CheckSysOption.EntityColor;

				StringBuilder sb = new StringBuilder();
				sb.Append(baseStyle.GetFirstLiStart(entityColor)).Append("★").Append("  ");
				sb.Append(GetHtmlCode(item.Key)).Append("   ").Append(GetEntityLinkInfo(item.Value.EntityKey, item.Value.EntityTitle));
				entityKey = item.Value.EntityKey;

				checkEntityInfoHtml.Append(sb);
				// An entity with no form errors gets only its heading item, with no nested list.
				if (item.Value.FormErrorInfo.Count != 0)
				{
					string formColor = CheckSysOption.FormColor;
					checkEntityInfoHtml.Append(baseStyle.SecondUlStart);
					foreach (var fmlItem in item.Value.FormErrorInfo)
					{
						formId = fmlItem.Value.FormId;
						//获取基本信息
						string strFormCode = string.Empty;
						// A formId of 0 skips the form lookup, so the bracketed code is left out
						// of the HTML line.
						if (formId != 0)
						{
							strFormCode = runTimeView.QueryFormById(formId).Code;
						}
						formTitle = fmlItem.Value.FormTitle;

						foreach (var errorItem in fmlItem.Value.FormulaErrorInfo)
						{
							errorId = errorItem.Value.ErrorId;
							fmlExpr = errorItem.Value.FmlExpr;
							fmlType = errorItem.Value.FmlType;
							errorData = errorItem.Value.ErrorData;
							fmlExploin = errorItem.Value.FmlExplain;
							fmlId = errorItem.Value.FmlId;
							dataKeyInfo = errorItem.Value.DataKeyInfo;

							// Each error item carries its errorId in "N" format (32 hex digits, no
							// hyphens) and its kind as an integer, so client-side handlers can
							// identify the row.
							checkEntityInfoHtml.Append("<li ").Append(baseStyle.GetSecondLi(GetColor(fmlType))).Append(" errorId = '").Append(errorId.ToString("N")).Append("' fmlType='").Append((int)fmlType).Append("'>"); //设置li样式，添加公式Id，以便点击公式解释html做出反应
							//出错编号
							checkEntityInfoHtml.Append("【").Append(newIndex++).Append("】");
							//审核问题类型
							checkEntityInfoHtml.Append(" — ").Append(ErrorCommonString.ErrorTypeString[fmlType]).Append("  ").Append(ErrorCommonString.ErrorTypeCHN[fmlType]).Append("  ");

							//报表编号  报表名
							if (formId != 0)
							{
								checkEntityInfoHtml.Append("[").Append(GetHtmlCode(strFormCode)).Append("]");
							}
							checkEntityInfoHtml.Append(GetFormLinkInfo(formId, entityKey, formTitle));
							//审核公式的解释

							//gets user explains
							string userErrExplain = string.Empty;
							
							// Explanations are cached per call in fmlIdDataKeyError, keyed by
							// entity, formula, data key and wildcard info, so a repeated
							// combination does not query data access again.
							Dictionary<string, CheckErrorExplainInfo> errorDeccriptionDic = GetExplainStr(ref fmlIdDataKeyError, entityKey, fmlId, dataKeyInfo, errorItem.Value.WildcardNumInfo);
							// This key leaves out the entity key and matches the one
							// GetUserErrorExplainScript uses, which lets the span's key attribute
							// find its entry in checkErrorExplainDic.
							string errorKey = string.Join("|", new string[] { dataKeyInfo, fmlId.ToString(), errorItem.Value.WildcardNumInfo });

							// With no stored explanation, the link shows the "add" prompt and no
							// script entry is written.
							if (errorDeccriptionDic == null || errorDeccriptionDic.Count == 0)
							{
								userErrExplain = "添加出错说明";
							}
							else
							{
								// Only the first explanation in the dictionary is shown inline;
								// the full set goes into the script entry appended next.
								userErrExplain = "出错说明：" + errorDeccriptionDic.ElementAt(0).Value.ErrorDesc;
								//此处dotnet版中面补足列出出错说明出错说明添加js
								scriptSb.Append(GetUserErrorExplainScript(errorDeccriptionDic, entityKey, fmlId, dataKeyInfo, errorItem.Value.WildcardNumInfo));

							}

							// The key attribute is the HTML-encoded errorKey. The script side
							// serializes the same string as a JavaScript literal, so both refer to
							// the same entry.
							checkEntityInfoHtml.Append("<span name='PopErrorExplain' tooltip2=''  key='").Append(GetHtmlCode(errorKey)).Append("' style='margin-left:10px;'><a name='errorInfo' ");
							// In export mode the anchor has no href and no underline, so it is not
							// clickable in the exported document.
							if (!IsExport)
							{
								checkEntityInfoHtml.Append(" href='javascript:void(0);' ").Append(" style='text-decoration:underline; color:Blue;' >"); //设置style
							}
							else
							{
								checkEntityInfoHtml.Append(" style='color:Blue;' >"); //设置style
							}
							checkEntityInfoHtml.Append(GetHtmlCode(userErrExplain)).Append("</a></span>"); //添加用户说明
							//检查错误样式设置
							switch (fmlType)
							{
								// Opens the third-level list in a kind-specific style. The encoded
								// expression (FmlCode, "：", expression), the explanation and the
								// error data follow inside it.
								case FormulaCheckKind.Error:
									checkEntityInfoHtml.Append(baseStyle.ThirdUlErrorStart);
									break;
								case FormulaCheckKind.Warning:
									checkEntityInfoHtml.Append(baseStyle.ThirdUlWarningStart);
									break;
								case FormulaCheckKind.Hint:
									checkEntityInfoHtml.Append(baseStyle.ThirdUlPromptStart);
									break;
								default:
									checkEntityInfoHtml.Append(baseStyle.ThirdUlStart);
									break;
							}

							//显示出错公式fmlExpr
							checkEntityInfoHtml.Append(baseStyle.GetThirdErrorExprStart(formColor)).Append(GetHtmlCode(errorItem.Value.FmlCode + "：" + fmlExpr)).Append(baseStyle.ThirdErrorExprEnd);
							//显示公式解释
							checkEntityInfoHtml.Append(baseStyle.GetThirdFmlExplainStart(formColor)).Append(GetHtmlCode(fmlExploin)).Append(baseStyle.ThirdFmlExplainEnd);
							//显示公式错误数据
							checkEntityInfoHtml.Append(baseStyle.GetThirdErrorDataStart(formColor)).Append(GetHtmlCode(errorData)).Append(baseStyle.ThirdErrorExprEnd);
							// Closes the detail list and then the error's item; the form list and
							// the entity item are closed after the inner loops finish.
							checkEntityInfoHtml.Append(baseStyle.ThirdUlEnd);
							checkEntityInfoHtml.Append(baseStyle.SecondLiEnd);
						}

					}
					checkEntityInfoHtml.Append(baseStyle.SecondUlEnd);

				}
				checkEntityInfoHtml.Append(baseStyle.FirstLiEnd);
			}


			// The script block comes after all the markup. It declares checkErrorExplainDic as an
			// empty array and then runs the assignments gathered in scriptSb.
			checkEntityInfoHtml.Append(GetScriptHead()).
				Append(GetVarDefine()).
				Append(scriptSb).
				Append(GetScriptEnd());

			return checkEntityInfoHtml.ToString();
		}


		string GetEntityLinkInfo(string entityKey, string entityTitle)
		{
			// Without links the title is still encoded, and the key attribute is dropped.
			if (!IsShowLink)
			{
				return GetHtmlCode(entityTitle);
			}

			StringBuilder sb = new StringBuilder(128);
			sb.Append("<a name='entityPop' ");
			// Export mode keeps the anchor and key but removes href and underline.
			if (!IsExport)
			{
				sb.Append(" href='javascript:void(0);' ").Append(" style='text-decoration:underline;' ");
			}
			// The entity key goes into the key attribute, where a handler for anchors named
			// entityPop can read it.
			sb.Append(" key='").Append(GetHtmlCode(entityKey)).Append("' >").Append(GetHtmlCode(entityTitle)).Append("</a>");

			return sb.ToString();
		}

		string GetFormLinkInfo(int formId, string entityKey, string formTitle)
		{
			//可能是表间公式
			if (formTitle == "表间公式")
			{
				// The title for inter-form formulas comes back as-is, with no link or encoding,
				// whatever IsShowLink is.
				return formTitle;
			}

			if (!IsShowLink)
			{
				return GetHtmlCode(formTitle);
			}

			StringBuilder sb = new StringBuilder(128);
			sb.Append("<a name='formPop' ");
			if (!IsExport)
			{
				sb.Append(" href='javascript:void(0);' ").Append(" style='text-decoration:underline;' ");
			}
			// The numeric formId goes in key and the encoded entity key in entityKey, so a formPop
			// handler can open the form for that entity.
			sb.Append(" key='").Append(formId).Append("' entityKey='").Append(GetHtmlCode(entityKey)).Append("' >").Append(GetHtmlCode(formTitle)).Append("</a>");

			return sb.ToString();
		}

		string GetScriptHead()
		{
			return "<script type=\"text/javascript\">";
		}

		string GetScriptEnd()
		{
			return "</script>";
		}

		string GetVarDefine()
		{
			// Declared anew each time a render runs, so each render's script block starts from an
			// empty array.
			return "var checkErrorExplainDic=[]; ";
		}

		string GetUserErrorExplainScript(Dictionary<string, CheckErrorExplainInfo> dictionary, string entityKey, int fmlId, string dataKeyInfo, string wildCardInfo)
		{
			// Returns nothing when there are no explanations, so the script block gets no
			// assignment for this error.
			if (dictionary == null || dictionary.Count == 0)
			{
				return string.Empty;
			}
			// Built the same way as errorKey in the renderer: data key, formula id, then wildcard
			// info, joined by "|".
			string errorKey = string.Join("|", new string[] { dataKeyInfo, fmlId.ToString(), wildCardInfo });
			StringBuilder error = new StringBuilder(" checkErrorExplainDic[");
			// The key is serialized by JavaScriptSerializer, so quotes and backslashes in it come
			// out as a valid JavaScript string literal.
			error.Append(new JavaScriptSerializer().Serialize(errorKey)).Append("]=");

			char[] chars = new char[1];
			chars[0] = ';';
			ValueJson[] valueJsons = new ValueJson[dictionary.Count];
			int i = 0;
			foreach (var kvPair in dictionary)
			{
				// Only the text before the first ';' of the dictionary key is shown as the user;
				// for example, "u1;x" gives "u1".
				string user = kvPair.Key.Split(chars)[0];
				string userInfo = GetHtmlCode(user);
				// Both values are HTML-encoded before they are serialized to JSON, so the client
				// gets HTML-escaped text inside the JSON strings.
				string errorExplainInfo = GetHtmlCode(kvPair.Value.ErrorDesc);
				valueJsons[i] = new ValueJson(userInfo, errorExplainInfo);
				i++;
			}

			// Produces a JSON array with one object per explanation, in dictionary order, with
			// fields user and errorExplain.
			string resultStr = ValueJson.ToJsonStr(valueJsons);
			error.Append(resultStr).Append("; ");
			return error.ToString();
		}

		/// <summary>
		/// Exists only to give the serializer an object with the public fields user and
		/// errorExplain.
		/// </summary>
		private class ValueJson
		{
			public readonly string user;
			public readonly string errorExplain;
			public ValueJson(string userInfo, string errorExplainInfo)
			{
				this.user = userInfo;
				this.errorExplain = errorExplainInfo;
			}

			public static string ToJsonStr(ValueJson[] valueJsons)
			{
				JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
				return jsSerializer.Serialize(valueJsons);
			}
		}


		private string GetEntityErrorHtmlByErrorManager(IEntityErrorManager errorManager, int currentIndex, bool isTxt)
		{
			// Text counterpart of the HTML entity renderer, with the same numbering, iteration
			// order and explanation cache. It writes no markup, links or script, and values are
			// appended without encoding.
			BaseStyleManager.NewInstance(this.ErrorStyle);
			StringBuilder sb = new StringBuilder();
			FormulaCheckKind fmlType = 0;
			Guid errorId;
			string fmlExpr = null;
			string fmlExploin = null;
			int formId = 0;
			string errorData = null;
			string formTitle = null;
			string entityKey = null;
			int fmlId = 0;
			string dataKeyInfo = null;

			//错误公式的解释
			Dictionary<string, Dictionary<string, CheckErrorExplainInfo>> strCheckErrorExplains = new Dictionary<string, Dictionary<string, CheckErrorExplainInfo>>();
			Dictionary<string, CheckErrorExplainInfo> errorDescriptionDic = null;

			// As in the HTML version, -1 starts the numbering at 1.
			if (currentIndex == -1)
				currentIndex = 1;

			int newIndex = currentIndex;

			int[] blanks = new int[] { 1, 2, 4, 6 };

			CaltaFen.ROL.Definitions.IRunTimeViewController runTimeView =
				CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			foreach (var item in errorManager.EntityErrorInfo)
			{
				sb.Append(ErrorCommonString.GetBlank(blanks[0])).Append("★").Append("  ");
				// The heading shows item.Key and the entity title; there is no link form in text
				// output.
				sb.Append(item.Key).Append("   ").Append(item.Value.EntityTitle).AppendLine();
				entityKey = item.Value.EntityKey;
				if (item.Value.FormErrorInfo.Count != 0)
				{
					foreach (var fmlItem in item.Value.FormErrorInfo)
					{
						formId = fmlItem.Value.FormId;
						formTitle = fmlItem.Value.FormTitle;
						//获取基本信息
						string strFormCode = string.Empty;
						if (formId != 0)
						{
							strFormCode = runTimeView.QueryFormById(formId).Code;
						}
						foreach (var errorItem in fmlItem.Value.FormulaErrorInfo)
						{
							sb.Append(ErrorCommonString.GetBlank(blanks[1]));
							errorId = errorItem.Value.ErrorId;
							fmlExpr = errorItem.Value.FmlExpr;
							fmlType = errorItem.Value.FmlType;
							errorData = errorItem.Value.ErrorData;
							fmlExploin = errorItem.Value.FmlExplain;
							fmlId = errorItem.Value.FmlId;
							dataKeyInfo = errorItem.Value.DataKeyInfo;
							//出错编号
							sb.Append("【").Append(newIndex++).Append("】");
							//审核问题类型
							sb.Append(" — ").Append(ErrorCommonString.ErrorTypeString[fmlType]).Append("  ").Append(ErrorCommonString.ErrorTypeCHN[fmlType]).Append("  ");
							//报表编号  报表名
							sb.Append("[").Append(strFormCode).Append("]");
							// The bracketed form code printed just before is written even when
							// formId is 0, as "[]". The form title follows, including the
							// inter-form title.
							sb.Append(formTitle);

							//审核公式的解释
							//gets user explains
							string userErrorExplain = string.Empty;
							// The same per-call cache rule as the HTML version applies, keyed on
							// entity, formula, data key and wildcard info.
							errorDescriptionDic = GetExplainStr(ref strCheckErrorExplains, entityKey, fmlId, dataKeyInfo, errorItem.Value.WildcardNumInfo);
							if (errorDescriptionDic != null && errorDescriptionDic.Count != 0)
							{
								userErrorExplain = errorDescriptionDic.ElementAt(0).Value.ErrorDesc;
							}

							//出错说明
							string myuserErrorExplain = string.Empty;
							// The label is added only when the first explanation's text is
							// non-empty, so an entry with an empty description prints nothing.
							if (string.IsNullOrEmpty(userErrorExplain))
							{
								myuserErrorExplain = "";
							}
							else
							{
								myuserErrorExplain = "   出错说明：" + userErrorExplain;
							}

							sb.Append(myuserErrorExplain).AppendLine();

							// The expression, explanation and error data each get their own line
							// at the deeper indentation. Unlike the HTML version, the expression
							// is not prefixed with FmlCode.
							sb.Append(ErrorCommonString.GetBlank(blanks[2])).Append(fmlExpr).AppendLine();
							sb.Append(ErrorCommonString.GetBlank(blanks[2])).Append(fmlExploin).AppendLine();
							sb.Append(ErrorCommonString.GetBlank(blanks[2])).Append(errorData).AppendLine();
						}

					}
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// 显示审核简报中的实体错误信息
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		private string GetCheckEntityInfoHtml(EntityErrorDetailQueryCondition condition)
		{
			// Used by GetErrorInfoHtml for the entity section, with the query's own StartIndex.
			IEntityErrorManager entityErrorManager = dataAccess.GetEntityErrorInfo(condition);
			return GetEntityErrorHtmlByErrorManager(entityErrorManager, condition.StartIndex);
		}
		/// <summary>
		/// 从有出错公式以及各自对应的说明
		/// </summary>
		/// <param name="errorExplainDic"></param>
		/// <param name="entityKey"></param>
		/// <param name="fmlId"></param>
		/// <param name="dataKeyInfo"></param>
		/// <param name="wildcardNumInfo"></param>
		/// <returns></returns>
		private Dictionary<string, CheckErrorExplainInfo> GetExplainStr(ref
			 Dictionary<string, Dictionary<string, CheckErrorExplainInfo>> errorExplainDic,
			 string entityKey, int fmlId, string dataKeyInfo, string wildcardNumInfo)
		{
			// Cache key: entity key, formula id, data key and wildcard info joined by "|". For
			// example, "E1", 5, "K", "W" gives "E1|5|K|W".
			StringBuilder key = new StringBuilder(entityKey);
			key.Append("|").Append(fmlId).Append("|").Append(dataKeyInfo).Append("|").Append(wildcardNumInfo);
			Dictionary<string, CheckErrorExplainInfo> errorTextDic = null;
			string dicKey = key.ToString();
			//首先查找是否已存在结果集
			if (errorExplainDic.TryGetValue(dicKey, out errorTextDic))
			{
				// A cached null is also returned here, because TryGetValue succeeds for a key
				// stored with a null value.
				return errorTextDic;
			}

			// The system option decides whether data access returns every user's explanation or a
			// restricted set.
			bool isGetAll = CheckSysOption.IsShowAllUserErrorExplain;
			Dictionary<string, CheckErrorExplainInfo> erroeText = dataAccess.GetErrorExplain(entityKey, fmlId, dataKeyInfo, wildcardNumInfo, isGetAll);
			// The result is stored even when it is null or empty, so later errors with the same
			// key skip the query.
			errorExplainDic.Add(dicKey, erroeText);
			return erroeText;
		}
		#endregion

		///<summary>
		/// 按公式查询实体出错数据
		///</summary>
		///<param name="condition"></param>
		///<returns></returns>
		public string GetEntityErrorInfoByFml(EntityErrorDetailQueryConditionByFormula condition)
		{
			// The same query and HTML rendering as GetErrorInfoHtmlByFormula.
			IEntityErrorManager entityErrorManager = dataAccess.GetEntityErrorByFml(condition);
			return GetEntityErrorHtmlByErrorManager(entityErrorManager, condition.StartIndex);
		}


		public string GetEntityErrorInfoByFml(EntityErrorDetailQueryConditionByFormula condition, bool isTxt)
		{
			// Text rendering of the same formula-scoped query.
			IEntityErrorManager entityErrorManager = dataAccess.GetEntityErrorByFml(condition);
			return GetEntityErrorHtmlByErrorManager(entityErrorManager, condition.StartIndex, isTxt);
		}

		#region 出错说明所需的方法

		public string GetErrorInfoWithErrorExplain(string[] entityKeyInfos, int pageCount, int currentPage)
		{
			StringBuilder strIntButffer = new StringBuilder();
			// Pages are 1-based. For example, pageCount 10 and currentPage 2 give startIndex 11,
			// which is used both for the data read and as the first error number.
			int startIndex = (currentPage - 1) * pageCount + 1;
			IEntityErrorManager entityErrorManager = dataAccess.GetEntityErrorWithErrorExplain(entityKeyInfos.ToList(), startIndex, pageCount);
			return GetEntityErrorHtmlByErrorManager(entityErrorManager, startIndex);
		}

		public List<Dictionary<string, string>> GetEntityOptionWithErrorExplain(string[] entityKeyInfos, int taskId, CaltaFen.Nep.IContext iContext,
			int pageCount, int currentPage, IEntityTable entityTable)
		{
			// A null or empty key list returns null rather than an empty list.
			if (entityKeyInfos == null || entityKeyInfos.Length == 0)
			{
				return null;
			}
			// Converts the page to a 1-based position in entityKeyInfos, using the same formula as
			// GetErrorInfoWithErrorExplain.
			int startIndex = (currentPage - 1) * pageCount + 1;
			// The count is the page size, or whatever remains if that is fewer. For example, 25
			// keys with pageCount 10 on page 3 give startIndex 21 and count 5; page 4 gives -5,
			// which returns null below.
			int count = entityKeyInfos.Length - startIndex + 1 > pageCount ? pageCount : entityKeyInfos.Length - startIndex + 1;

			if (count <= 0)
			{
				return null;
			}
			List<Dictionary<string, string>> entityOptions = new List<Dictionary<string, string>>(count);
			string[] entityInfoKeys = new string[count];
			// Copies the page's slice, starting at zero-based index startIndex-1; for startIndex
			// 21 that is elements 20 to 24.
			System.Array.Copy(entityKeyInfos, startIndex - 1, entityInfoKeys, 0, count);

			string entityCssFix = null;
			string entityKey = null;
			// The entity dimension for the task is resolved once and then used to turn each stored
			// key value into an entity key.
			string dimKey = CheckDataAccessImpl.GetEntityDimension(taskId, iContext);
			foreach (var entityInfoKey in entityInfoKeys)
			{
				Dictionary<string, string> entityOption = new Dictionary<string, string>();
				// The resolved entity key, not the raw entry from entityKeyInfos, becomes "name"
				// and is used for the table lookup.
				entityKey = CheckDataAccessImpl.GetEntityKeyByKeyValue(entityInfoKey, dimKey);
				entityOption.Add("name", entityKey);

				IDataRow dataRow = entityTable.FindByEntityKey(entityKey);

				entityCssFix = (dataRow == null) ? "entity_BBLX_9" : (dataRow.EntityCss == null) ? "entity_BBLX"
					: "entity_" + dataRow.EntityCss;

				StringBuilder option = new StringBuilder();

				// The caption is the row's RowCaption, or the entity key itself when the table has
				// no row. The CSS rules are the same as in GetEntityOptionByEntityInfo.
				option.Append("<span class=\"").Append(entityCssFix).Append("\"  style=\"padding: 2px 0px 0px 20px;\">").Append(GetHtmlCode(dataRow == null ? entityKey : dataRow.RowCaption)).Append("</span>");
				entityOption.Add("html", option.ToString());
				entityOption.Add("tag", "");

				entityOptions.Add(entityOption);
			}
			return entityOptions;
		}

		public List<Dictionary<string, string>> SearchEntityOptionWithErrorExplain(IEntityTable entityTable, string[] entityKeyInfos,
			int taskId, CaltaFen.Nep.IContext iContext, string searchStr, int pageCount, int currentPage)
		{
			// Filters entityKeyInfos by caption match while keeping the original raw entries and
			// their order. A null key list throws at Length.
			List<string> searchResult = new List<string>(entityKeyInfos.Length);
			string entityKey = null;
			IDataRow dataRow = null;
			string dimKey = CheckDataAccessImpl.GetEntityDimension(taskId, iContext);
			foreach (var entityInfoKey in entityKeyInfos)
			{
				entityKey = CheckDataAccessImpl.GetEntityKeyByKeyValue(entityInfoKey, dimKey);
				dataRow = entityTable.FindByEntityKey(entityKey);
				// Plain IndexOf is ordinal and case-sensitive; a unit missing from entityTable is
				// searched by its key, as the options show it.
				if ((dataRow == null ? entityKey : dataRow.RowCaption).IndexOf(searchStr) != -1)
				{
					searchResult.Add(entityInfoKey);
				}
			}

			if (searchResult.Count == 0)
			{
				return null;
			}

			// Paging is applied to the filtered list, so page 1 shows the first pageCount matches.
			// No match at all returns null, as above.
			return GetEntityOptionWithErrorExplain(searchResult.ToArray(), taskId, iContext, pageCount, currentPage, entityTable);
		}

		#endregion
	}
}
