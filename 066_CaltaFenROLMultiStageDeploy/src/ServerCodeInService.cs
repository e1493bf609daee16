using System;
using System.Xml.Serialization;

/// <summary>
/// A server code as the synchronisation web service carries it.
/// </summary>
[Serializable]
[XmlType(Namespace = "http://tempuri.org/")]
public class ServerCodeInService
{
    public string Code { get; set; }
}
