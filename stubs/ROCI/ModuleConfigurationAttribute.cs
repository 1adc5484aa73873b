// Stand-in for the ROCI framework's configuration attribute: marks a module member as configurable.
using System;

namespace ROCI.Tasks.Modules
{
	/// <summary>
	/// Marks a field or property of a module as configurable; an empty description means the
	/// member's name is its label.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ModuleConfigurationAttribute : Attribute
	{
		private string description;

		public string Description{get{return this.description;}}

		public ModuleConfigurationAttribute(string description)
		{
			this.description = description;
		}
	}
}
