/*
 * Copies a survey's base fields to and from a FormDefine field by field, storing the survey's
 * DataStr text in the form as GB2312-encoded bytes. The two methods mirror each other, so the
 * seven plainly copied fields keep their values when a survey is converted to a form and back.
 */
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Survey.Definition;

namespace CaltaFen.ROL.Survey.Controllers
{
    internal class SurveyXmlConverter
    {
        /// <summary>
        /// 及默认创建的FormDefine 转换为 Survey
        /// </summary>
        /// <param name="formDefine">Form定义</param>
        /// <param name="survey">问卷定义</param>
        internal static void BaseInfoForm2Survey(FormDefine formDefine, ref SurveyBase survey)
        {
            survey.Id = formDefine.ID;
            survey.Title = formDefine.Title;
            survey.Description = formDefine.Description;
            survey.Subtitle = formDefine.SubTitle;
            survey.ActiveCondition = formDefine.ActiveCondition;
            survey.SerialNumber = formDefine.SerialNumber;
            survey.Code = formDefine.Code;
            // A form without binary data leaves the survey's existing DataStr as it was.
            if (formDefine.BinaryData != null)
            {
                survey.DataStr = Encoding.GetEncoding("GB2312").GetString(formDefine.BinaryData);
            }
           
        }

        /// <summary>
        /// 及默认创建的FormDefine 转换为 Survey
        /// </summary>
        /// <param name="survey">问卷定义</param>
        /// <param name="formDefine">Form定义</param>
        internal static void BaseInfoSurvey2Form(SurveyBase survey, ref FormDefine formDefine)
        {
            formDefine.ID = survey.Id;
            formDefine.Title = survey.Title;
            formDefine.Description = survey.Description;
            formDefine.SubTitle = survey.Subtitle;
            formDefine.ActiveCondition = survey.ActiveCondition;
            formDefine.SerialNumber = survey.SerialNumber;
            formDefine.Code = survey.Code;
            // A null or empty DataStr leaves the form's existing BinaryData untouched rather than
            // clearing it.
            if (!string.IsNullOrEmpty(survey.DataStr))
            {
                // Characters that GB2312 cannot represent are replaced during encoding, so such
                // text does not survive a round trip through BinaryData.
                formDefine.BinaryData = Encoding.GetEncoding("GB2312").GetBytes(survey.DataStr);
            }
        }
    }
}
