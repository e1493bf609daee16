/*
 * Carries one server's fields across the synchronisation web service. It is declared outside any
 * namespace, with public settable properties that XmlSerializer writes and reads, and XmlType
 * fixes the XML namespace its elements carry.
 */
using System;
using System.Xml.Serialization;

/// <summary>
/// A server as the synchronisation web service carries it.
/// </summary>
[Serializable]
[XmlType(Namespace = "http://tempuri.org/")]
public class ServerInService
{
    public int ID { get; set; }

    /// <summary>
    /// The code travels as ServerCodeInService, the service's own form of a server code.
    /// </summary>
    public ServerCodeInService CodeInService { get; set; }

    public string Title { get; set; }

    public string UserCode { get; set; }

    public string UserPwd { get; set; }

    public string Description { get; set; }

    public string Order { get; set; }

    public int KeyStart { get; set; }

    public int KeyEnd { get; set; }

    public string Ip { get; set; }

    public string ServerUrl { get; set; }

    public string Backup_ServerUrl { get; set; }

    public bool IsUsed { get; set; }

    public bool IsOpen { get; set; }

    public bool IsLocal { get; set; }

    public string[] RootEntityKeys { get; set; }

    public string EntityCodePrefix { get; set; }
}
