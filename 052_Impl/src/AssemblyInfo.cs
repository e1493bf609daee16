using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Information about this assembly is defined by the following attributes.
// Change them to the values specific to your project.

[assembly: AssemblyTitle("")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("OperationRemote")]
[assembly: AssemblyCopyright("Copyright (c) 2011")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// ComVisible设置为true使得此程序集中的类型
// 对 COM 组件可见。如果需要从 COM 访问此程序集中的类型，则应将此类型的
// 外界 ComVisible 特性设置为 true
[assembly: ComVisible(false)]

// 如果此项目向 COM 公开，则下列 GUID 用于类型库的 ID
[assembly: Guid("aba16a48-979d-496d-8732-b8444b3cd16a")]

// 程序集的版本信息一般有四个值:
//
//      主版本
//      次版本
//      内部版本号
//      修订号
//
// 可以使用所有这些值或指定默认的内部版本号和修订
// 方法是按照如下所示使用“*”: :
[assembly: AssemblyVersion("1.0.0.*")]
[assembly: AssemblyFileVersion("1.0.0." + Info.CompileNumber)]
