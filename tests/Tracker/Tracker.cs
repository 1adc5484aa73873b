using ROCI.Tasks.Modules;

namespace Example
{
	/// <summary>
	/// An example module: four configurable members, and two that ConfigGen leaves out.
	/// </summary>
	public class Tracker : Module
	{
		[ModuleConfiguration("Camera index")]
		public int CameraIndex;

		[ModuleConfiguration("Frame rate (fps)")]
		public double FrameRate;

		// Listed under its own name
		[ModuleConfiguration("")]
		public string Target;

		private bool showOverlay;

		[ModuleConfiguration("Show overlay")]
		public bool ShowOverlay{get{return this.showOverlay;} set{this.showOverlay = value;}}

		// Read-only: never listed
		[ModuleConfiguration("Frames seen")]
		public int FramesSeen{get{return 0;}}

		// No attribute: never listed
		public int Unmarked;
	}
}
