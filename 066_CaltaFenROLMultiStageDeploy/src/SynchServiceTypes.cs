using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;


[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void GetAllCanSynInTaskCompletedEventHandler(object sender, GetAllCanSynInTaskCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void GetCanSynInTasksCompletedEventHandler(object sender, GetCanSynInTasksCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void GetDownLoadFileCompletedEventHandler(object sender, GetDownLoadFileCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void GetDownLoadFileInfoCompletedEventHandler(object sender, GetDownLoadFileInfoCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void GetSysDateTimeCompletedEventHandler(object sender, GetSysDateTimeCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void InsertCompletedEventHandler(object sender, InsertCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void ResetCachForPublishCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void SendSynMessageCompletedEventHandler(object sender, SendSynMessageCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void SetRSAPublicCompletedEventHandler(object sender, SetRSAPublicCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void SynIncRecordWriteCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void SynchCompleteCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

[Serializable]
[GeneratedCode("wsdl", "2.0.50727.3038")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum SynchModeInService
{
    Pull = 0,
    Push = 1,
}

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void SynchRequestInPullModeCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void SynchRequestInPushModeCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

[Serializable]
[GeneratedCode("wsdl", "2.0.50727.3038")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum SynchTypeInService
{
    Server = 0,
    Parameter = 1,
    Entity = 2,
    Data = 3,
    Actor = 4,
    Portal = 5,
    Program = 6,
    Enum = 7,
    Formula = 8,
    PrintTemplate = 9,
    UnKnow = 10,
}

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void SynchronousCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void TestConnectCompletedEventHandler(object sender, TestConnectCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void UpLoadCompletedEventHandler(object sender, UpLoadCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void UpdateCompletedEventHandler(object sender, UpdateCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void UploadAndSynchronousCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void WriteLogCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
