/*
 * Publishing and cache-reset entry points that delegate to the publisher from
 * DataDefinitionsManagerFactory and to the runtime controllers. PublishTask chooses between a full
 * parameter publish and publishing only the given task, depending on whether runtime already has
 * the "DW" table and every design-time task. In both cases the publisher's result is returned in
 * its string form.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using System.Collections.Generic;

namespace CaltaFen.ROL.Survey.Controllers
{
    public class PublishCtrl : IPublishCtrl
    {
        public string PublishTask(TaskDefine task, IContext context)
        {
            IParameterPublish publisher = DataDefinitionsManagerFactory.NewPublisher();
            // With no runtime table under code "DW", a full publish is done and the task argument
            // is not used.
            if (RuntimeCtrl.DataCtrl.QueryTableDefineByCode("DW") == null)
            {
                return publisher.ParameterPublish().ToString();
            }
            // Runtime task IDs go into a dictionary that serves only as a set for the lookups
            // below; its values are never read.
            var runTask = RuntimeCtrl.ViewCtrl.GetAllTaskDefines();
            Dictionary<int, int> hasPublishTasks = new Dictionary<int, int>();
            foreach (var item in runTask)
            {
                // Add throws ArgumentException if the runtime list holds the same ID twice.
                hasPublishTasks.Add(item.ID, 0);
            }

            foreach (TaskDefine item in DesignCtrl.ViewCtrl.GetAllTaskDefines())
            {
                // If any design-time task is missing from runtime, a full publish is done rather
                // than publishing just this task.
                if (!hasPublishTasks.ContainsKey(item.ID))
                {
                    return publisher.ParameterPublish().ToString();
                }
            }

            // Reached only when every design-time task ID already exists in runtime, so publishing
            // the one task is enough.
            return publisher.ParameterPublishByTask(new List<TaskDefine>() { task }, null).ToString();
        }

        public string PublishEntity(IContext context)
        {
            IParameterPublish publisher = DataDefinitionsManagerFactory.NewPublisher();
            return publisher.ParameterPublish().ToString();
        }

        /// <summary>
        /// Drops the runtime controllers and caches in turn; the survey step clears every key
        /// SurveyCache recorded, so the next SurveyRuntimeCtrl.QuerySurvey rebuilds the survey from
        /// the runtime form.
        /// </summary>
        public void ResetCache(IContext context)
        {
            DataDefinitionsManagerFactory.NewInstance().ResetRunTimeController();
            ViewDefinitionsManagerFactory.NewInstance().ReleaseRunController();
            FormulaDefinitionsManagerFactory.NewInstance().ReleaseRunController();
            PrintTempletManagerFactory.NewInstance().ResetRunTimeController();
            CaltaFen.ROL.Survey.SurveyService.GetRunTimeCache().ResetCache();
            CaltaFen.ROL.Authority.ROLAuthorityIntegration.ReSetInstance();
            CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.ResetInstanceCache(context);
            CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewDataAssist(context);
        }

        /// <summary>
        /// CreateEntityTable and DelEntityTable make the same publisher call and differ only in the
        /// boolean they pass.
        /// </summary>
        public void CreateEntityTable(string tableCode)
        {
            IParameterPublish publisher = DataDefinitionsManagerFactory.NewPublisher();
            publisher.ReconstructDictionaryTable(tableCode, false);
        }

        public void DelEntityTable(string tableCode)
        {
            IParameterPublish publisher = DataDefinitionsManagerFactory.NewPublisher();
            publisher.ReconstructDictionaryTable(tableCode, true);
        }

    }

}
