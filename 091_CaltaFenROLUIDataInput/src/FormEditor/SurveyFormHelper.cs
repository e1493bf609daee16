using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Survey.Common;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    /// <summary>
    /// Survey-form helpers for the data-entry studio and its plug-ins: formula descriptions of
    /// survey forms ($$hiddenField##showField) and whether a task holds survey forms.
    /// </summary>
    public static class SurveyFormHelper
    {
        /// <summary>
        /// Hidden part of a survey formula description ($$hiddenField##showField).
        /// </summary>
        public static string GetHiddenTitle(string des)
        {
            return SurveyFormulaConvert.GetHiddenTitle(des);
        }

        /// <summary>
        /// Shown part of a survey formula description ($$hiddenField##showField).
        /// </summary>
        public static string GetShowTitle(string des)
        {
            return SurveyFormulaConvert.GetShowTitle(des);
        }

        /// <summary>
        /// True when the task exists and at least one of its forms is a survey form.
        /// </summary>
        public static bool IsSurveyTaskDefine(int taskId)
        {
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = controller.QueryTaskDefine(taskId);
            IList<FormDefine> formDefines = controller.QueryAllFormDefinesByTask(taskId);
            if (taskDefine == null || formDefines == null)
                return false;
            foreach (FormDefine formDefine in formDefines)
            {
                if (formDefine.FormType == FormType.Survey)
                    return true;
            }
            return false;
        }
    }
}
