/*
 * Result of a wizard: the chosen entity keys, form IDs and an IsChoose flag, all set only by the
 * constructor.
 */
namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class WizardReturnInfo
    {
        public string[] EntityKeys { get; private set; }

        public string[] FormIds { get; private set; }

        public bool IsChoose { get; private set; }

        public WizardReturnInfo(string[] entityKeys, string[] formIds, bool isChoose)
        {
            this.EntityKeys = entityKeys;
            this.FormIds = formIds;
            this.IsChoose = isChoose;
        }
    }
}
