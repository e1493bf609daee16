[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void RejectCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void TestCompletedEventHandler(object sender, TestCompletedEventArgs e);
