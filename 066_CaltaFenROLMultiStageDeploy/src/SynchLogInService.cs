using System;
using System.Xml.Serialization;

/// <summary>
/// A synchronisation log entry as the synchronisation web service carries it.
/// </summary>
[Serializable]
[XmlType(Namespace = "http://tempuri.org/")]
public class SynchLogInService
{
    public string SynchId { get; set; }

    public string Info { get; set; }

    public DateTime Date { get; set; }

    public string OperateServerCode { get; set; }

    public bool IsImportLog { get; set; }

    public bool IsError { get; set; }
}
