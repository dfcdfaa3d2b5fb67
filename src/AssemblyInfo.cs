using System.Reflection;

[assembly: AssemblyVersion("2.0.0.19")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("LanroDor.Tests")]
