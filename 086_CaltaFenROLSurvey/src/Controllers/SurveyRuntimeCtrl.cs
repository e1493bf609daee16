/*
 * Serves surveys to runtime callers from the runtime cache and builds them from the runtime form
 * definition on a miss. It also writes survey base info back through the design-time form and then
 * into runtime.
 */
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Survey.Controllers
{
    public class SurveyRuntimeCtrl : ISurveyRuntimeCtrl
    {
        public SurveyBase QuerySurvey(int id)
        {
            SurveyBase rtnSurveyBase = SurveyService.GetRunTimeCache().QuerySurvey(id);
            if (rtnSurveyBase == null)
            {
                IRunTimeViewController viewCtrl = RuntimeCtrl.ViewCtrl;
                FormDefine formDefine = viewCtrl.QueryFormById(id);
                rtnSurveyBase = new SurveyBase();
                SurveyXmlConverter.BaseInfoForm2Survey(formDefine, ref rtnSurveyBase);
                // The cache key comes from rtnSurveyBase.Id, which the converter has just copied
                // from formDefine.ID.
                SurveyService.GetRunTimeCache().AddSurvey(rtnSurveyBase.Id, rtnSurveyBase);
            }
            return rtnSurveyBase;
        }

        public void UpdateTopicRules(SurveyBase surveyBase)
        {
            IRunTimeViewController viewCtrl = RuntimeCtrl.ViewCtrl;          
            // The design-time form is the one that gets edited; SyncFormStyle then pushes the
            // edited form into runtime.
            FormDefine fromDefine = DesignCtrl.ViewCtrl.QueryFormById(surveyBase.Id);
            SurveyXmlConverter.BaseInfoSurvey2Form(surveyBase, ref fromDefine);
            viewCtrl.SyncFormStyle(fromDefine);
        }

    }
}
