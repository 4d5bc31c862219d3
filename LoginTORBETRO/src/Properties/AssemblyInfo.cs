using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("LoginPage")]
[assembly: InternalsVisibleTo("Tests")]
