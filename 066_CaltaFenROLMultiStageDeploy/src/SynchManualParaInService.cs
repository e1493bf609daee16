using System;
using System.Xml.Serialization;

/// <summary>
/// The parameters of a manual synchronisation as the synchronisation web service carries them; the mode, type and source go as their enum numbers.
/// </summary>
[Serializable]
[XmlType(Namespace = "http://tempuri.org/")]
public class SynchManualParaInService
{
    public int TaskId { get; set; }

    public string Period { get; set; }

    public string AreaCode { get; set; }

    public string[] EntityIds { get; set; }

    public string[] RootEntityKeys { get; set; }

    public int[] FormIds { get; set; }

    public long SynTime { get; set; }

    public long LastSynTime { get; set; }

    public int SynMode { get; set; }

    public int SynType { get; set; }

    public bool Increment { get; set; }

    public int SynSource { get; set; }

    public int UserID { get; set; }

    public string ErrorInfo { get; set; }

    public string RequestServer { get; set; }

    public string ObjectServer { get; set; }

    public string SynFileName { get; set; }

    public string GroupServerCodeStr { get; set; }
}
