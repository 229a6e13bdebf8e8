using System.IO;
using System.Reflection;

namespace ZenmeRex.Utils;
/// <summary>
/// The application assembly is the process's entry assembly (the program that was started); in a
/// host that has none (e.g. a test runner's domain) it is this assembly.
/// </summary>
public class AssemblyUtilsInstance : Interface.IAssemblyUtilsInstance
{
	public static AssemblyUtilsInstance Instance { get; } = new AssemblyUtilsInstance();

	private AssemblyUtilsInstance()
	{
	}

	public Assembly GetApplicationAssembly()
	{
		return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
	}

	public string GetApplicationAssemblyFullName()
	{
		return GetApplicationAssembly().FullName;
	}

	public string GetVersion()
	{
		return GetApplicationAssembly().GetName().Version.ToString();
	}

	public string GetGetApplicationAssemblyFolder()
	{
		return Path.GetDirectoryName(GetApplicationAssembly().Location);
	}
}
