using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("HGEngineeringTool.Tests")]
