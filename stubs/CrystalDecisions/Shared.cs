// Stand-in for CrystalDecisions.Shared (types shared by the Crystal Reports engine and viewers).
namespace CrystalDecisions.Shared
{
	// A report parameter: its name and the value the report was given.
	public interface IParameterField
	{
		string Name { get; }
		object Value { get; }
	}

	// Export settings; only named by the report classes' toolbox attribute.
	public class ExportOptions
	{
	}

	// The request a cached report is made for; carries nothing here.
	public class RequestContext
	{
	}
}
