using ROCI.Tasks.Modules;

namespace Example
{
	/// <summary>
	/// An example module whose setting has a type from Units.dll.
	/// </summary>
	public class Rover : Module
	{
		[ModuleConfiguration("Top speed")]
		public Units.Speed TopSpeed;
	}
}
