namespace CaltaFen.ROL.UI.Common.FormSelect
{
    /// <summary>
    /// How the form chooser (FormContainer, url parameter GetResultType) hands back the chosen
    /// forms: GetFormInfo sends them as a MsgFormChooseResult message ("1").
    /// </summary>
    public enum GetResultType
    {
        GetFormInfo = 1
    }
}
