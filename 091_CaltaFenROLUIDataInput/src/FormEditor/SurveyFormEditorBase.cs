/*
 * Runs a survey form inside the generic form editor, with results written to the shared Provider
 * rather than returned. LoadForm builds the page's style and HTML through GetFormStyle,
 * GetSurveyCss and HasData. It also collects the data-link ids that auto-executing formulas point
 * at. LoadData fills the form data, the unit title and a code read from the unit's entity table.
 * SaveFormData persists through SurveyFormHelper, passing the ids LoadForm gathered, then calls
 * LoadForm again; so LoadForm and LoadData must both have run for a save to carry formula links
 * and form data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.IO;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Chart;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI2;
using CaltaFen.Framework;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Query.DataAccess;

namespace CaltaFen.ROL.UI.DataInput.FormEditor {
    /// <summary>
    /// Every method takes its working task, period, data area and entity keys from models found in
    /// Domain. LoadForm, LoadData and HasData stop early when IPFSServices is absent, but
    /// SaveFormData does not check for it.
    /// </summary>
    public class SurveyFormEditorBase : FormEditorBase<ISurveyFormEditorProvider>, ISurveyFormEditor {
        /// <summary>
        /// Null until ViewGetter is first read; after that it holds the cached controller.
        /// </summary>
        private IRunTimeViewController _ViewGetter;
        private IDataDefinitionsRuntimeController _DataGetter;

        /// <summary>
        /// Created on the first read from a fresh factory instance and then reused for the life of
        /// this editor, so repeated LoadData calls share one controller.
        /// </summary>
        private IRunTimeViewController ViewGetter {
            get { return _ViewGetter ?? (_ViewGetter = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()); }
        }

        /// <summary>
        /// Same lazy pattern as ViewGetter, for the data-definitions runtime controller.
        /// </summary>
        private IDataDefinitionsRuntimeController DataGetter {
            get { return _DataGetter ?? (_DataGetter = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController()); }
        }

        /// <summary>
        /// Starts empty and is replaced wholesale at the top of LoadData, before the services
        /// check, so it is refreshed even when no form data ends up loaded.
        /// </summary>
        private Dictionary<int, string> OrderDict = new Dictionary<int, string>();

        public SurveyFormEditorBase() : base("survey") {
        }

        /// <summary>
        /// Sets two Provider values: FormStyle, which holds the markup, and AutoCalcLinks, which
        /// holds the data-link ids that SaveFormData later passes on. AutoCalcLinks is only
        /// assigned when an auto-executing scheme is found.
        /// </summary>
        public override void LoadForm(int formId) {
            // The style is built before the services check and thrown away just below when
            // IPFSServices is missing. GetFormStyle therefore has to cope with that model being
            // absent, and HasData returns false in that case.
            Provider.FormStyle = GetFormStyle(formId);
            IPFSServices pfsServices = Domain.FindModel<IPFSServices>();
            if (pfsServices == null) {
                Provider.FormStyle = null;
                return;
            }
            int taskId = pfsServices.WorkingTask.ID;
            // The survey definition is needed here only so GetDataLink can turn a matched formula
            // reference into a data-link id.
            var survey = SurveyService.GetRunTimeCtrl().QuerySurvey(FormId);

            // Schemes come from the authority-aware controller for the working task, and each is
            // checked again with CanReadScheme below.
            var schemeDefines = DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).GetAllFormulaSchemeDefines(taskId);
            int schemeId = 0;
            // Picks the first scheme in enumeration order that is readable and marked AutoExecute;
            // once schemeId is positive, later schemes are passed over. Example: schemes 5 (not
            // auto), 8 (auto, readable) and 12 (auto, readable) give schemeId 8.
            foreach (FormulaSchemeDefine schemeDefine in schemeDefines) {
                if (DataAccess.DataAuthority.CanReadScheme(Context, schemeDefine.ID) && schemeId <= 0 &&schemeDefine.AutoExecute)
                {
                    schemeId = schemeDefine.ID;
                }
            }
            // When no scheme qualifies, AutoCalcLinks is not touched here and keeps whatever value
            // it already held.
            if (schemeId > 0) {

                IRunTimFormulaWithAuthority runTimFormulaWithAuthority = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(Context);
                ICollection<FormulaDefine> fmlDefines = runTimFormulaWithAuthority.GetFormulaByFormAndScheme(schemeId, formId);
                // Matches a name of word characters or characters in the listed Unicode range,
                // followed by brackets holding two to four comma-separated parts. "T[1,2]" and
                // "T[a,b,c,d]" match; "T[1]" and "T[1,2,3,4,5]" do not, because {1,3} allows at
                // most three parts that end in a comma plus one final part.
                Regex regex = new Regex("[\\w\\u4e00-\\u9fa5]+\\[([^,]+,){1,3}[^,]+\\]");
                List<int> dataLinkId = new List<int>();
                foreach (FormulaDefine fmlDefine in fmlDefines) {
                    // Only formulas that are both flagged UseCalculate and AutoExecute can add a
                    // link.
                    if (fmlDefine.UseCalculate && fmlDefine.AutoExecute) {
                        string fmlDescri = fmlDefine.Description;
                        string fmlDesShow = SurveyFormulaConvert.GetShowTitle(fmlDescri);
                        // When the show title equals the whole description there is no hidden part
                        // to search, so the formula is skipped.
                        if (!fmlDescri.Equals(fmlDesShow)) {
                            string fmlDesHidden = SurveyFormulaConvert.GetHiddenTitle(fmlDescri);
                            MatchCollection matchColl = regex.Matches(fmlDesHidden);
                            // Only the first reference in the hidden title is used; in "A[1,2] =
                            // B[3,4]" only "A[1,2]" is resolved.
                            if (matchColl.Count > 0) {
                                Match oneMatch = matchColl[0];
                                string dataLinkValue = oneMatch.Value;
                                int id = SurveyFormulaConvert.GetDataLink(dataLinkValue,survey);
                                // Ids of zero or below are dropped. The list is not de-duplicated,
                                // so two formulas that resolve to the same link add it twice.
                                if (id > 0) {
                                    dataLinkId.Add(id);
                                }
                            }
                        }                       
                    }
                }
                // Replaces any earlier array. SaveFormData forwards it to
                // SurveyFormHelper.SaveFormData.
                Provider.AutoCalcLinks = dataLinkId.ToArray();
            }            
        }

        /// <summary>
        /// The settings dictionary is not read; this overload loads the same data as the
        /// parameterless one.
        /// </summary>
        public override void LoadData(Dictionary<string, object> loadDataSetting) {
            LoadData();
        }

        /// <summary>
        /// Fills FormData, DWMC and DWZDM on the Provider. DataModified is cleared only when every
        /// step succeeds; any exception ends as an alert with FormData set to null.
        /// </summary>
        public override void LoadData() {
            OrderDict = SurveyFormHelper.GetSurveyOrderDict(FormId);
            IPFSServices pfsServices = Domain.FindModel<IPFSServices>();
            if (pfsServices == null) {
                Provider.FormData = null;
                return;
            }
            try {
                // Loads the data for the working task, this form, the data area and the current
                // entity keys; the later steps only add header values.
                Provider.FormData = SurveyFormHelper.GetFormData(pfsServices.WorkingTask.ID, FormId, Context, pfsServices.DataAreaCode, EntityKeys);
                // The "EntitySelector" entry is cast directly. A missing entry or a different type
                // throws, and the catch below turns that into an alert and a null FormData.
                EntitySelector.EntitySelectorBase entitySelector = (EntitySelector.EntitySelectorBase)Domain["EntitySelector"];
                Provider.DWMC = entitySelector.Provider.EntityTitle;

                TaskDefine td = ViewGetter.QueryTaskDefine(pfsServices.WorkingTask.ID);
                int dimEntityId = 0;
                // The last master entity that is not a period view wins, because each match
                // overwrites the one before. Example: master entities [3 (period), 7, 9] give 9;
                // if all are period views, dimEntityId stays 0.
                foreach (int entityId in td.MasterEntitiesID) {
                    if (!EntityUtil.IsPeriodView(Context, entityId)) {
                        dimEntityId = entityId;
                    }
                }

                // Zero means no non-period master entity was found, and DWZDM is left as it was.
                if (dimEntityId != 0) {
                    EntityViewDefine entityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(dimEntityId);
                    string filedCode = "FRDM";
                    // Looks up the "FRDM" field in the table behind the entity view; a null result
                    // means that table has no such field, and the code lookup is skipped.
                    FieldDefine fieldDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldByCodeInTable(filedCode, entityView.TableID);
                    if (fieldDefine != null) {
                        IDataQuery dataQuery = DataAccess.DefaultDataAccessProvider.NewDataQuery(Context);
                        dataQuery.DefaultTaskId = pfsServices.WorkingTask.ID;
                        // The query is narrowed to the current entity keys, working task and data
                        // area, so a single row is expected for the selected unit.
                        dataQuery.MasterKeys = EntityKeys;
                        dataQuery.DataAreaCode = pfsServices.DataAreaCode;
                        dataQuery.AddColumn(fieldDefine);
                        IDataTable resultTable = dataQuery.ExecuteQuery(Context);
                        // Zero rows or several rows leave DWZDM unchanged rather than picking one.
                        if (resultTable.Count == 1) {
                            Provider.DWZDM = resultTable[0].GetAsString(fieldDefine);
                        }
                    }
                }
                Provider.DataModified = false;
            }
            catch (Exception ex) {
                // This also fires when the code lookup fails after FormData was already set, so
                // FormData is cleared anyway. SaveFormData then refuses to save until LoadData
                // succeeds.
                Provider.AlertMessage = ex.Message;
                Provider.FormData = null;
            }
        }

        /// <summary>
        /// Builds the style blocks first, then hands the builder to the survey's HTML converter.
        /// The returned string is style markup followed by whatever the converter adds for the
        /// survey.
        /// </summary>
        private string GetFormStyle(int formId) {
            StringBuilder stringBuilder = new StringBuilder();
            var survey = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            string path = null;
            // Uses the web application's physical root when a request is present, and the
            // AppDomain base directory otherwise, for example when running outside a request.
            if (HttpContext.Current != null && HttpContext.Current.Request != null) {
                path = HttpContext.Current.Request.PhysicalApplicationPath;
            }
            else if (AppDomain.CurrentDomain.BaseDirectory != null) {
                path = AppDomain.CurrentDomain.BaseDirectory;
            }
            if (path != null) {
                string path1 = Path.Combine(path, @"Modules\Questionnaire\CSS\newdesign.css");
                string path2 = Path.Combine(path, @"Modules\Questionnaire\CSS\q.css");
                // Both stylesheet files must exist. If either is missing, the embedded copy from
                // GetSurveyCss is used instead, so a half-deployed folder never yields one file
                // without the other.
                if (File.Exists(path1) && File.Exists(path2)) {
                    stringBuilder.Append("<style type='text/css'>");
                    // Each file goes into its own style element, newdesign.css first and q.css
                    // second. In a cascade the later block wins on equal selectors, so this order
                    // decides which rules take effect.
                    using (StreamReader sr = new StreamReader(path1)) {
                        stringBuilder.Append(sr.ReadToEnd());
                    }
                    stringBuilder.Append("</style>");
                    stringBuilder.Append("<style type='text/css'>");
                    using (StreamReader sr = new StreamReader(path2)) {
                        stringBuilder.Append(sr.ReadToEnd());
                    }
                    stringBuilder.Append("</style>");
                }
                else {
                    GetSurveyCss(stringBuilder);
                }
            }
            else {
                GetSurveyCss(stringBuilder);
            }         

            // The HasData flag tells the converter whether saved answers already exist for the
            // current unit, period and data area. Its value can differ between loads, for example
            // before and after a first save.
            SurveyService.GetHtmlDesignConverter().ToHtmlWhenPublish(stringBuilder, survey, HasData(survey));
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns false whenever either the services model or the entity selector is missing,
        /// which includes the early LoadForm call made before the services check.
        /// </summary>
        private bool HasData(Survey.Definition.SurveyBase survey) {
            IPFSServices pfsServices = Domain.FindModel<IPFSServices>();
            IEntitySelector entitySelector = Domain.FindModel<IEntitySelector>();
            if (pfsServices == null || entitySelector == null) {
                return false;
            }
            // The field key picks which entity key holds the unit; its value is turned into a
            // string for TopicUtils.HasData together with the working period and data area.
            string fieldKey = DataInputCommon.GetEntityFieldKey(Context, pfsServices.WorkingTask.ID, false);
            return TopicUtils.HasData(survey, entitySelector.EntityKeys[fieldKey].ToString(), pfsServices.WorkPeriod, pfsServices.DataAreaCode);
        }

        /// <summary>
        /// Embedded fallback used when the stylesheet files cannot be found; it writes two style
        /// elements into the given builder. Because the CSS is inlined, relative url() paths such
        /// as ../Images resolve against the page address, not a stylesheet location.
        /// </summary>
        private static void GetSurveyCss(StringBuilder stringBuilder) {
            // First block: styles for the design toolbar, question action buttons, option tables,
            // icon sprite positions and pop-up layers.
            stringBuilder.Append(@"<style type='text/css'>");
            stringBuilder.Append(@"/*设计问卷页面的菜单栏 */
#topnav { background:#dee5f2; width:836px; margin-top:15px; }
/***********覆盖q.css中的样式********************/

.div_question { margin:10px 0 0; outline:none; }

/*题目里面的操作按钮引用的样式*/
.stuff { font-size:9px;FLOAT: right; MARGIN: 0px 0px 0px 0px; WIDTH: auto;background-color: #cef4ff;height:23px; vertical-align:bottom;LIST-STYLE-TYPE: none; LINE-HEIGHT: 23px;padding-left:0px; }
.stuff LI { vertical-align:bottom;CLEAR: none;LIST-STYLE-TYPE: none; padding:0px; FLOAT: left; vertical-align:middle; list-style-position:outside; height:23px;BORDER: #fff 1px solid; text-align:center; }
.stuff LI A span { vertical-align:middle;display:inline-block; }
.stuff LI A,.stuff LI A:visited { vertical-align:bottom; DISPLAY: inline-block; MARGIN: 0px 0px; CURSOR: pointer; COLOR: #666; TEXT-DECORATION: none; padding-right:6px; height:23px; padding-left:6px; }
.stuff LI A:hover { vertical-align:bottom; COLOR: #336699; BACKGROUND-COLOR: #ccc }

/************排序题按钮*******************/
.qButton li a { background:none; color:#666666; cursor:pointer; display:inline-block; height:24px; line-height:24px; margin:0; padding:0; text-decoration:none; width:82px; }
.qButton li a:hover { width:82px; }
.qButton LI A span { display:inline-block; }

/**********************选择题选项样式****************************/

.choiceimg { cursor:pointer;margin:0 3px 2px; vertical-align:bottom; }
.choicetxt { height:16px; margin:0 2px; font-size:12px; float:left; }

.tableoption { border-collapse:collapse; padding:0px; }
.tableoption th { border:solid 1px #89C0E6; background-color:#EFFAFF; }
.tableoption tr { height:25px; }
.tableoption tr:first-child { height:20px; }
.tableoption td { text-align:center; border:0px; }
.tableoption input,.tableoption span,.tableoption a { vertical-align:middle; }

/*******************图标样式*****************************/
.design-icon { background-image:url(../Images/survey_designqpic.gif); background-repeat:no-repeat; display: inline-block; overflow:hidden; }

.design-radio { background-position:0px -79px; padding-right:2px; height:16px; width:16px; }
.design-check { background-position:-20px -79px; padding-right:2px; height:16px; width:16px; }
.design-likert { background-position:0px -158px; padding-right:2px; height:16px; width:24px; }
.design-text { background-position:0px -98px; padding-right:6px; height:16px; width:14px; }
.design-juzhen { background-position:-1px -239px; padding-right:2px; height:16px; width:16px; }
.design-paixu { background-position:-1px -279px; padding-right:2px; height:16px; width:16px; }
.design-ddown { background-position:0px -119px; padding-right:2px; height:16px; width:16px; }
.design-sum { background-position:2px -261px; padding-right:2px; height:16px; width:16px; }
.design-line { background-position:2px -299px; padding-right:2px; height:16px; width:16px; }

.design-add { background-position:0px -60px;height:17px;width:17px; }
.design-minus { background-position:-22px -60px;height:17px;width:17px; }
.design-down { background-position:-2px -2px;height:16px;width:16px; margin:0px 2px 0 0; }
.design-up { background-position:-22px -2px;height:16px;width:16px;margin:0px 2px 0 0; }
.design-left { background-position:-2px -220px;height:16px;width:16px; }
.design-right { background-position:-19px -220px;height:16px;width:16px; }
.design-img { background-position:-2px -598px;height:16px;width:16px; }
.design-desc { background-position:-22px -299px;height:16px;width:16px; }
.design-cut {background-position:-22px -297px;height:16px;width:16px; }
.design-edit { background-position:-2px -618px;height:16px;width:16px; margin:0 3px 0 0; }
.design-copy { background-position:-2px -141px;height:16px;width:16px; margin:0 3px 0 0; }
.design-first { background-position:-20px -20px;height:16px;width:16px;margin:0 3px 0 0; }
.design-last { background-position:0px -20px;height:16px;width:16px;margin:0 3px 0 0; }
.design-date { background-position:-20px -119px;height:16px;width:16px; }
.design-preview{background-position:-20px -638px;height:16px;width:16px; margin:0 3px 0 0; vertical-align:middle;}
.design-delete{background-position:-20px -40px;height:16px;width:16px; margin:0 3px 0 0;}
.design-finish{background-position:-20px -598px;height:16px;width:16px; margin:0 3px 0 0; vertical-align:middle;}
.design-save{background-position:-20px -618px;height:16px;width:16px; margin:0 3px 0 0; vertical-align:middle;}
.design-attr{background-position:-2px -638px;height:16px;width:16px; vertical-align:middle;margin:0 3px 0 0; }
.design-on3{ background-position:0 -320px; height:24px; width:24px;}
.design-off3{ background-position:0 -346px; height:24px; width:24px;}
.design-on4{ background-position:0 -372px; height:26px; width:26px;}
.design-off4{ background-position:0 -402px; height:24px; width:24px;}
.design-on2{ background-position:-2px -481px; height:24px; width:24px;}
.design-off2{ background-position:0 -515px; height:24px; width:24px;}
.design-on6{ background-position:0 -544px; height:24px; width:24px;}
.design-off6{ background-position:0 -570px; height:24px; width:22px;}
.design-on5{ background-position:0 -426px; height:24px; width:24px;}
.design-off5{ background-position:0 -450px; height:24px; width:22px;}
.design-offr{ background-position:-24px -576px; height:17px; width:16px;}

input.finish {
	padding:3px 5px;background-image: url(http://image.sojump.com/images/Mysojump/QuestionnaireMng/Design/com_button.gif); font-weight:bold; margin: 0px 2px; color:#ffffff;background-repeat: repeat-x;height: 26px; border:0; width:52px; cursor:pointer;
}

/***********************状态栏样式*******************************/
#status_tip { height:50px; background:#f04810; margin:10px 0; left:790px; position:absolute; display:none; padding:5px; color:white; font-size:14px; font-weight:bold; z-index:3000; }
#status_tip a{ color:#FFFF00;}
#status_tip a:hover{color:#FDEADA;}


/*用于常用选项弹出层样式*/
.flow { PADDING-RIGHT: 0px; PADDING-LEFT: 20px; PADDING-BOTTOM: 0px; PADDING-TOP: 0px}
.flow DIV { FONT-WEIGHT: bold; FONT-SIZE: 170%; BORDER-LEFT: #529214 2px solid; COLOR: #529214; TEXT-INDENT: -3px; LINE-HEIGHT: 202px}

#choiceMenu UL { PADDING-RIGHT: 0px; PADDING-LEFT: 0px; PADDING-BOTTOM: 0px; MARGIN: 0px; OVERFLOW: auto; PADDING-TOP: 0px; BORDER-BOTTOM: #ccc 1px dotted; LIST-STYLE-TYPE: none; HEIGHT: 202px;width:102px;LIST-STYLE-TYPE: none;}
#choiceMenu LI { MARGIN: 0px 0px 3px}
#choiceMenu LI A { BORDER-RIGHT: #dedede 1px solid;LIST-STYLE-TYPE: none; BORDER-TOP: #eee 1px solid; DISPLAY: block; FONT-WEIGHT: bold; MARGIN: 0px 10px 0px 0px; BORDER-LEFT: #eee 1px solid; COLOR: #444; LINE-HEIGHT: 30px; font-size:14px; BORDER-BOTTOM: #dedede 1px solid; }/*此句会导致管理界面右上角对其方式出现问题*/
 /*HEIGHT: 30px; BACKGROUND-COLOR: #f5f5f5; TEXT-ALIGN: center; TEXT-DECORATION: none} */

#lbContent:{ BORDER-RIGHT: #efca4a 1px solid; PADDING-RIGHT: 30px; BORDER-TOP: #efca4a 1px solid; PADDING-LEFT: 30px; BACKGROUND: #fff;MARGIN: 15px; BORDER-LEFT: #efca4a 1px solid; PADDING-TOP: 25px; BORDER-BOTTOM: #efca4a 1px solid; POSITION: relative; HEIGHT: 300px; moz-border-radius: 30px; webkit-border-radius: 30px}
#choiceText { WIDTH: 50%; TEXT-ALIGN: right}
#choiceText TEXTAREA { MARGIN: 0px 0px 10px; HEIGHT: 200px}
/*.info { CLEAR: both; DISPLAY: inline-block; MARGIN: 0px 0px 1em; line-height:20px; BORDER-BOTTOM: #ccc 1px dotted}*/
");
            stringBuilder.Append(@"</style>");
            // Second block: layout of the survey container, header, question frames, hover and
            // selection states, and toolbar icons.
            stringBuilder.Append(@"<style type='text/css'>");
            stringBuilder.Append(@" /*问卷最外层div*/
.survey {
background: none repeat scroll 0% 0% rgb(255, 255, 255);
padding:0px;
width: 800px;
border:solid 1px #8AC3EE; margin-top: 40px;
}

.ss-header {
}
.surveyhead /*标题*/
{
line-height: 20px;
text-align: center;
width:96%;
border-bottom: dashed 1px #CCCCCC;
border: 2px solid rgb(255, 255, 255);
margin-top: 3px;
}

.surveyhead h4,h2,h5
{
line-height:150%;
letter-spacing:1px; margin-left: 0; margin-right: 0; margin-top: 0; padding-bottom: 0; padding-left: 20px; padding-right: 20px; padding-top: 0; text-align: center;
}
.surveyhead h4
{ 
color: #CC0000;
font-size: 24px;
font-weight: bold;
margin-bottom: 0.3em;
/*border-bottom-style:solid;
border-bottom-width:1px;
border-bottom-color:#CCCCCC;
*/
}
.surveyhead h2
{
color: #656565;
font-size: 18px;
font-weight: bold;
margin-bottom: 0.3em;
}
.surveyhead h5
{
color: #000000;
font-size: 12px;
font-weight: normal;
margin-bottom: 0.2em;
text-align: left;
}
.surveyhead h6
{
color: #000000;
font-size: 14px;
font-weight: normal;
margin-bottom: 0.4em;
text-align: left;
}
.surveydescription /*描述*/
{
color:#555555;
line-height:20px;
text-align:left;
margin-left:10px;
}

.surveypublic
{
margin-top: 5px;
}
.surveypublic span
{
color: #666;
font-size: 12px;
text-align: left;
display: block;
padding-left: 10px
}

.surveycontent /*问卷主体*/
{
margin:0;width:100%;
}

.errorMessage /*填写问卷错误的样式*/
{
color:Red;
margin-left:20px;
}

/* ************问题的总框架********* .div_question
{
border:2px solid white;
padding:4px 4px 5px 4px;
border-bottom:1px solid #EFEFEF;
clear:both;
margin:2px auto;
width:96%;
height:auto;
}*/

/* ************鼠标经过********* .div_question:hover
{
border:2px solid #fdb553;
cursor: default;
padding:4px;
}
*/
/* ************鼠标离开********* .div_question_mouseout
{
}*/

/* ************问答题被选中********* */
.div_question_onclick
{
border:2px solid #66CAFF;
padding:4px;
}
.div_question_error
{
border:2px solid red;
padding:4px;
}
/* ************问题里面的题号********* */
.div_topic_question{
font-weight:bold;
width:28px;
float:left;
}

.div_topic_page_question{/* 页数，设计问卷*/
padding-top:1px;
font-weight:bold;
font-size: 12px;
}

/* ************问题里面的标题********* */

.div_title_question_all{/**/
padding-top:2px;
font-size:13px;
color:#333;
font-weight:bold;
height:auto;
line-height:20px;
}

.div_title_question
{
/*width:94%;
float:left;*/
overflow:hidden;
zoom: 1;
}

.div_title_page_question{
font-weight:bold;font-size: 14px;
}

.div_title_cut_question{
font-size:12px;
}
/* ************按钮的框********* */
.div_table_question{
float:right;
display:block;
margin-bottom:4px;
height:25px;
clear:both;
/*border:1px solid #6290d2;*/
}

.div_table_question_hide
{
display:none;
}
/* ************问题容器********* */
.div_table_radio_question{
clear:both;/*清空题号与标题的Float,另起一行*/
padding-top:5px;
padding-left:20px;
padding-bottom:2px;
font-size:12px;
color:#333333;
/*width:90%;*/
}

.div_table_radio_question ul{
margin-top: 0px;
margin-bottom: 0px;
list-style-type:none;
margin-left:20px;
padding:0px;
}

.div_table_clear_top
{
clear:both;
margin-top:4px;
}
.div_table_clear_bottom
{
clear:both;
margin-bottom:10px;
}
.div_table_radio_question ul
{
/* width:100%;*/
}
.div_table_radio_question li
{
float:left;
list-style-type:none;
}

/*************预缆中的提示**********/
.div_ins_question{
padding-top:8px;
color:#666666;
padding-left:20px;
line-height:18px;
clear:both;/*清空问题容器的float*/
}

.option
{
font-size:12px;
background-color:#cdd7cc;
}
/* ************问答题标题属性的样式********* */
.div_title_attr_question
{
border:1px solid #cccccc;
margin:5px 10px 10px;
padding:5px;
font-size:12px;
background:#cfe7ff;
}

/* ************问答题应用按钮的div的样式********* */
.div_btn_confirm_attr_question{
margin:5px 10px 10px;
padding:5px;
font-size:12px;
float:right;
}
/* ************问答题类型属性的样式********* */
.div_type_attr_question{
border:1px solid #6290d2;
margin:5px 10px 10px;
padding:5px;
font-size:12px;
}

.div_jump_attr_question{
border:1px solid #6290d2;
margin:5px 10px 10px;
padding:5px;
font-size:12px;
}
/* ************问答题默认值的样式********* */
.div_default_attr_question
{
border:1px solid #cccccc;
margin:5px 10px 10px;
padding:5px;
background:#cfe7ff;
font-size:12px;
}

/* ************填空题输入框无边框模式********* */
.underline
{
-moz-border-bottom-colors: none; -moz-border-image: none; -moz-border-left-colors: none; -moz-border-right-colors: none; -moz-border-top-colors: none; background-color: transparent; border-color: -moz-use-text-color -moz-use-text-color #7F9DB9; border-style: none none solid; border-width: 0 0 1px;
}

.topicType
{
background-color: Transparent; border-bottom: 1px dotted #CCCCCC; border-width: 0 0 1px; display: block; font-size: 12px; padding: 5px 10px;cursor:pointer;
}
.topicType:hover
{
background:none repeat scroll 0 0 #CFE7FF; border-bottom: 1px dotted #CCCCCC; border-width: 0 0 1px; display: block; font-size: 12px; padding: 5px 10px;cursor:pointer;
}

.div_preview
{
background:none repeat scroll 0 0 #FEFAEE; border-style:solid ; border-color:#F5AD09; border-width:1px;min-height: 80px;

}

/* ************填空题输入框无边框模式********* */
.div_question
{
-moz-border-bottom-colors: none; -moz-border-image: none; -moz-border-left-colors: none; -moz-border-right-colors: none; -moz-border-top-colors: none; clear: both; height: auto; margin: 2px auto;margin-bottom:5px; padding: 0px; width: 96%;background:none repeat scroll 0 0 #FFFFFF; border-style:solid ; border-color:#E5E5E5; border-width:1px;border-left: none; border-right: none; border-bottom: none;
}

.div_question_merge
{
border: none;
}

.div_question:hover
{
-moz-border-bottom-colors: none; -moz-border-image: none; -moz-border-left-colors: none; -moz-border-right-colors: none; -moz-border-top-colors: none; clear: both; height: auto; margin: 2px auto; margin-bottom:5px;padding: 0px; width: 96%;background:none repeat scroll 0 0 #EFFAFF; border-style:solid ; border-color:#82CDFF; border-width:1px;
}

#question_Edit
{
background:none repeat scroll 0 0 #D4F0FE; border-width:1px; border-style:solid; border-color:#83D1FF;
}


.surveynode_task
{
background-image:url(../Images/survey_task.gif); background-attachment: scroll; background-position: center center; background-repeat: no-repeat; display: inline-block; height: 16px; line-height: 16px; margin-left: 0; vertical-align: middle; width: 16px;
}

.surveynode_anonymous
{
background-image:url(../Images/survey_anonymous.gif); background-attachment: scroll; background-position: center center; background-repeat: no-repeat; display: inline-block; height: 16px; line-height: 16px; margin-left: 0; vertical-align: middle; width: 16px;
}

.surveynode_surveygroup
{
background-image:url(../Images/survey_surveygroup.gif); background-attachment: scroll; background-position: center center; background-repeat: no-repeat; display: inline-block; height: 16px; line-height: 16px; margin-left: 0; vertical-align: middle; width: 16px;
}

.survey_toobar_createtask
{
background-image: url(../Images/survey_createtask.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_toobar_createsurveygroup
{
background-image: url(../Images/survey_createquestiongroup.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_toobar_createsurvey
{
background-image: url(../Images/survey_createsurvey.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_toobar_edit
{
background-image: url(../Images/survey_edit.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_toobar_delete
{
background-image: url(../Images/survey_delete.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_toobar_publish
{
background-image: url(../Images/survey_publish.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_toobar_authorization
{
background-image: url(../Images/survey_authorization.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_toobar_close
{
background-image: url(../Images/survey_close.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_des_createquestion{
background-image: url(../Images/survey_createqustion.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_des_save{
background-image: url(../Images/survey_save.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_des_logicpreview{
background-image: url(../Images/survey_logicpreview.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_des_topicchoose{
background-image: url(../Images/survey_topicchoose.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_des_scoreset
{
background-image: url(../Images/survey_scoreset.gif); background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_table_design
{
background-image: url(../Images/survey_design.gif); background-position: center center; background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_table_copy
{
background-image: url(../Images/survey_copy.gif); background-position: center center; background-repeat: no-repeat; border-width: 0px; cursor: pointer; height: 16px; width: 16px;
}

.survey_sliderend
{
background-image:url(../Images/survey_sliderend.jpg); width:400px; height: 23px; display:inline-block;
}

.survey_slider
{
background-image:url(../Images/survey_slider.jpg); width:10px; height: 23px; display:inline-block;
}

.survey_separate
{
background-image:url(../Images/survey_separate.gif); width:16px; height: 16px; display:inline-block;
}

.survey_merge
{
background-image:url(../Images/survey_merge.gif); width:16px; height: 16px; display:inline-block;
}

.survey_bar
{
background-image:url(../Images/survey_bar.gif);
}
");
            stringBuilder.Append(@"</style>");
        }

        /// <summary>
        /// Saves the current FormData, or deletes the form when IsDeleteForm is set. On success it
        /// raises AfterDataSave and reloads the form style and links through LoadForm. The outcome
        /// shows up in CommandResult, AlertMessage and DataModified.
        /// </summary>
        public void SaveFormData() {
            // FormData is null after a failed LoadData or when no services model was present, so
            // nothing is sent to the store.
            if (Provider.FormData == null) {
                Provider.AlertMessage = "问卷保存出错，建议重新保存。";
                return;
            }
            IPFSServices pfsServices = Domain.FindModel<IPFSServices>();
            // DataModified is set before the delete and save paths. It is cleared only after a
            // successful save, so it stays true after a delete or a failed save.
            Provider.DataModified = true;
            string errorMsg = null;
            int taskId = pfsServices.WorkingTask.ID;
            bool success = true;
            // The delete request is one-shot: the flag is reset right after DeleteForm, and no
            // save or reload follows.
            if (Provider.IsDeleteForm) {
                DeleteForm();
                Provider.IsDeleteForm = false;
                return;
            }
            // AutoCalcLinks comes from the last LoadForm that found an auto-executing scheme, so a
            // save before any such LoadForm passes whatever the Provider held.
            success = SurveyFormHelper.SaveFormData(taskId, FormId, Provider.FormData, Context, pfsServices.DataAreaCode, EntityKeys, out errorMsg, false, Provider.AutoCalcLinks);
            // CommandResult mirrors the save result; it is not set on the delete path or on the
            // null-data path.
            Provider.CommandResult = success;
            if (!success) {
                Provider.AlertMessage = errorMsg;
                return;
            }
            // Listeners are told only after a successful save, and they receive this form's id and
            // the entity keys used for it.
            if (AfterDataSave != null) {
                AfterDataSave.Invoke(FormId, EntityKeys);
            }
            Provider.AlertMessage = "保存成功";
            Provider.DataModified = false;
            // Reloading rebuilds FormStyle with a fresh HasData check and recomputes
            // AutoCalcLinks. LoadData is not called again, so FormData stays as it was saved.
            LoadForm(FormId);
        }

        /// <summary>
        /// 报表导出，调查问卷暂时不支持导出
        /// </summary>
        /// <param name="exportFileType">导出文件类型</param>
        public void DataExport(string exportFileType, bool isExpBackColor, bool isExpPrintLabel) {
            // Matching is exact and case-sensitive: "Excel" and "Pdf" each queue a notice script
            // on Domain.AfterScript, and any other value, such as "excel", does nothing.
            switch (exportFileType) {
                case "Excel":
                    Domain.AfterScript = "jAlert('调查问卷暂时不支持导出Excel功能。', '系统提示', null);";
                    break;
                case "Pdf":
                    Domain.AfterScript = "jAlert('调查问卷暂时不支持导出Pdf功能。', '系统提示', null);";
                    break;
            }
        }
    }
}
