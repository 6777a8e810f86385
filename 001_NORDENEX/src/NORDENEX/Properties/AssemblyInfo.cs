using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NORDENEX.Tests")]
