namespace CaltaFen.ROL.UI.Common.Idc
{
    /// <summary>
    /// Provider of the IDC string model: the message that its client alerts.
    /// </summary>
    public class GetIdcStringProvider : IGetIdcStringProvider
    {
        public string AlertMessage { get; set; }
    }
}
