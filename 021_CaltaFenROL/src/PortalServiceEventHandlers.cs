using System.CodeDom.Compiler;
using System.ComponentModel;

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void AdminLoginCompletedEventHandler(object sender, AdminLoginCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void AdminLoginNewCompletedEventHandler(object sender, AdminLoginNewCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void CompLoginCompletedEventHandler(object sender, CompLoginCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void CpaLoginCompletedEventHandler(object sender, CpaLoginCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void DeptLoginCompletedEventHandler(object sender, DeptLoginCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void GetCPAReportDataCompletedEventHandler(object sender, GetCPAReportDataCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void ReceiveDataCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void UserLogoutCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
