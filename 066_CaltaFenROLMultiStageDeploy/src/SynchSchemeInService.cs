/*
 * Carries one synchronisation scheme across the web service as XmlSerializer data, declared
 * outside any namespace, with XmlType fixing the XML namespace its elements carry.
 */
using System;
using System.Xml.Serialization;

/// <summary>
/// A synchronisation scheme as the synchronisation web service carries it.
/// </summary>
[Serializable]
[XmlType(Namespace = "http://tempuri.org/")]
public class SynchSchemeInService
{
    public int Id { get; set; }

    public string Code { get; set; }

    public string Title { get; set; }

    public SynchModeInService SynchMode { get; set; }

    public SynchTypeInService SynchType { get; set; }

    public bool IsIncrement { get; set; }

    /// <summary>
    /// Target servers travel as an array of ServerCodeInService, so one scheme can name several
    /// targets.
    /// </summary>
    public ServerCodeInService[] TargetServer { get; set; }

    public bool IsSchedulTask { get; set; }

    public string Order { get; set; }

    public int Userid { get; set; }

    public string SourceDataareaCode { get; set; }

    public string TargetDataareaCode { get; set; }
}
