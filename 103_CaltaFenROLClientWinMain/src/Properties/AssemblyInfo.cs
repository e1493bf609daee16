using System.Runtime.CompilerServices;

// ROClient.exe (src/Program.cs) starts the login and the engine of this part, which stay internal.
[assembly: InternalsVisibleTo("ROClient")]
