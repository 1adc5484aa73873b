// Stand-in for the ROCI framework's module base class: the host that runs modules is not part of
// ConfigGen, which only needs the type to tell a module class apart.
namespace ROCI.Tasks.Modules
{
	/// <summary>
	/// Base class of every ROCI module.
	/// </summary>
	public abstract class Module
	{
	}
}
