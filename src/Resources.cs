/*
 * In debug builds only, writes every manifest resource name of the entry assembly to debug output.
 */
using System.Diagnostics;
using System.Reflection;

static class Resources
{
	[Conditional("DEBUG")]
	public static void EnumResources()
	{
        string[] names = Assembly.GetEntryAssembly().GetManifestResourceNames();
		foreach(string name in names)
		{
            Debug.WriteLine("Manifest resource: " + name);
		}
	}
}
