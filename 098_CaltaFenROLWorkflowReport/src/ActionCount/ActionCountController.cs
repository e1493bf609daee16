/*
 * Records workflow action counts against a task, period, data area and unit, and against each form
 * involved. Add books the count once for the unit and then once for each form id. The ...One
 * helpers call the matching method with a count of 1.
 */
using CaltaFen.ROL.Workflow.Report.Setting;

namespace CaltaFen.ROL.Workflow.Report.ActionCount
{
    public class ActionCountController
    {
        public void AddOne(int actionId, int taskId, string period, string dataAreaCode, string unit, int[] forms)
        {
            Add(actionId, 1, taskId, period, dataAreaCode, unit, forms);
        }

        public void Add(int actionId, int count, int taskId, string period, string dataAreaCode, string unit, int[] forms)
        {
            AddUnit(actionId, count, taskId, period, dataAreaCode, unit);
            // An empty forms array books only the unit entry, and a null one throws inside
            // foreach. A form id listed twice reaches AddForm twice.
            foreach (int formId in forms)
            {
                AddForm(actionId, count, taskId, period, dataAreaCode, formId);
            }
        }


        public void AddUnitOne(int actionId, int taskId, string period, string dataAreaCode, string unit)
        {
            AddUnit(actionId, 1, taskId, period, dataAreaCode, unit);
        }
       
        public void AddUnit(int actionId, int count, int taskId, string period, string dataAreaCode, string unit)
        {
        }

        public void AddFormOne(int actionId, int taskId, string period, string dataAreaCode, int form)
        {
            AddForm(actionId, 1, taskId, period, dataAreaCode, form);
        }

        public void AddForm(int actionId, int count, int taskId, string period, string dataAreaCode, int form)
        {
        }
    }
}
