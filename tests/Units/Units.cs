namespace Units
{
	/// <summary>
	/// A type that a module's setting uses from a dependency of its own.
	/// </summary>
	public struct Speed
	{
	}
}
