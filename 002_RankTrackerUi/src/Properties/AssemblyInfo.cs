using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("关键词排名检测")]
[assembly: AssemblyDescription("查询网站在各搜索引擎中的关键词排名")]
[assembly: AssemblyCompany("SoldaLia")]
[assembly: AssemblyProduct("关键词排名检测")]
[assembly: AssemblyCopyright("Copyright © SoldaLia 2015")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
