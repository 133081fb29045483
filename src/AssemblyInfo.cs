using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("2026.1.0.0")]
[assembly: InternalsVisibleTo("Instalador.Tests")]
