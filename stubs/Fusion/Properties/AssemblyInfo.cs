// Stand-in for the Fusion framework: tests load an app's features into a host as the shell does, without the WPF window.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
