using CaltaFen.Nep;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    using Model = CaltaFen.ROL.UI.Core.Model;

    /// <summary>
    /// The amount conversion window of the data entry (041 MeasureConversion, ModelNConversion): the
    /// logged-in user's conversion setting (MeasureConvertProfileManager, the profile section
    /// DataInput_MeasureConversion), which the form editor reads. Init gives the saved setting, or
    /// the default object on first open, as Condition; Submit saves Condition; Cancel deletes the
    /// setting (back to the form's own units).
    /// </summary>
    public class MeasureConversionModel : Model
    {
        public override void Action(string name)
        {
            int userId = Context.GetRolContext().UserID;
            switch (name)
            {
                case "Init":
                    Provider["Condition"] = MeasureConvertProfileManager.QueryProfile(userId) ?? MeasureConvertProfileDefine.GetDefaultObject();
                    break;
                case "Submit":
                    MeasureConvertProfileManager.SaveProfile(userId, (MeasureConvertProfileDefine)Provider["Condition"]);
                    break;
                case "Cancel":
                    MeasureConvertProfileManager.DeleteProfile(userId);
                    break;
            }
        }
    }
}
