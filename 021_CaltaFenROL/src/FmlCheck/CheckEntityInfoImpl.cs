/*
 * Keeps the per-entity result of one check: which entity and data version were checked, and
 * running counts of errors, warnings and prompts. Either constructor can seed the counts, and the
 * three Add methods then raise them one step at a time.
 */
using System;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckEntityInfoImpl : ICheckEntityInfo
    {
        public CheckEntityInfoImpl(Guid checkId, string entityKey, string entityTitle, string dataVersion, int errorCount, int warningCount, int promptCount)
        {
            CheckId = checkId;
            EntityKey = entityKey;
            EntityTitle = entityTitle;
            DataVersion = dataVersion;
            ErrorCount = errorCount;
            WarningCount = warningCount;
            PromptCount = promptCount;
        }

        /// <summary>
        /// The three counts start at zero here, because int fields default to 0.
        /// </summary>
        public CheckEntityInfoImpl(Guid checkId, string entityKey, string entityTitle, string dataVersion)
        {
            CheckId = checkId;
            EntityKey = entityKey;
            EntityTitle = entityTitle;
            DataVersion = dataVersion;
        }
        public Guid CheckId { get; private set; }

        public string EntityKey { get; private set; }

        public string EntityTitle { get; private set; }

        public string DataVersion { get; private set; }

        public int ErrorCount { get; private set; }

        public int WarningCount { get; private set; }

        public int PromptCount { get; private set; }

        /// <summary>
        /// Adds exactly one. In the default unchecked context the count would wrap to a negative
        /// number after int.MaxValue.
        /// </summary>
        public void AddErrorCount()
        {
            ErrorCount = ErrorCount + 1;
        }

        public void AddWarningCount()
        {
            WarningCount = WarningCount + 1;
        }

        public void AddPromptCount()
        {
            PromptCount = PromptCount + 1;
        }       
    }
}
