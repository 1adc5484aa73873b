/*
 * Drives the ConfigGen window through its toolbar as a user would, then checks its entry list,
 * title, message boxes and saved XML. Each JobTests instance makes its own temp folder and window.
 * Module puts a module file into that folder, Click presses a button while a timer answers the
 * dialogs it opens, and Entries flattens the list into Description=Value; text. ScannerTests calls
 * ModuleScanner directly. Parallel runs are off because the timer scans every open form in the
 * process, and one test adds a Utilities folder under the working directory.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ConfigGen;
using Core.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConfigGen.Tests
{
	/// <summary>
	/// Each job worked through the window, as a user works it.
	/// </summary>
	public class JobTests : IDisposable
	{
		/// <summary>
		/// Indexes into ToolBar.Buttons: the tests take Open as button 2 and Save as button 3.
		/// </summary>
		private const int Open = 2;
		private const int Save = 3;
		/// <summary>
		/// Tracker's four entries before anything is saved, in the form that Entries builds;
		/// Target's value is empty.
		/// </summary>
		private const string Defaults = "Camera index=0;Frame rate (fps)=0;Target=;Show overlay=False;";

		/// <summary>
		/// Built example modules sit in a modules folder beside the test binaries, and ScannerTests
		/// reads from there too.
		/// </summary>
		internal static readonly string Modules = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "modules");

		/// <summary>
		/// A random folder for each instance, so files from one test never reach another.
		/// </summary>
		private string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private Form1 form;
		/// <summary>
		/// Full text of the last message box that Click closed, or null if none has shown; nothing
		/// resets it between clicks.
		/// </summary>
		private string message;

		public JobTests()
		{
			Directory.CreateDirectory(this.folder);
			this.Start();
		}

		public void Dispose()
		{
			this.form.Dispose();
			Directory.Delete(this.folder, true);
		}

		private void Start()
		{
			this.form = new Form1();
			// The file dialog starts in the test's folder, not in one that an earlier test removed
			((OpenFileDialog)typeof(Form1).GetField("openFileDialog1", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(this.form)).InitialDirectory = this.folder;
			this.form.Show();
			Application.DoEvents();
		}

		/// <summary>
		/// The tests rely on the toolbar being the form's first control and the list its second.
		/// </summary>
		private ToolBar ToolBar{get{return (ToolBar)this.form.Controls[0];}}

		private DataEntryListBox List{get{return (DataEntryListBox)this.form.Controls[1];}}

		// The box of the entry at this index: the list holds a label and a box for each entry
		private TextBox Box(int entry)
		{
			// Labels sit at even indexes and boxes at odd ones, so entry 1's box is Controls[3].
			return (TextBox)this.List.Controls[2 * entry + 1];
		}

		private string Entries()
		{
			string entries = "";
			// ValueString reads the live box text, so values typed through Box show up here.
			foreach(DataEntryItem item in this.List)
				entries += item.Description + "=" + item.ValueString + ";";
			return entries;
		}

		// A copy of a built module (or, with none, a file that is no assembly) in the test's folder
		private string Module(string module, string fileName)
		{
			string path = Path.Combine(this.folder, fileName);
			if(module != null)
				File.Copy(Path.Combine(Modules, module + ".dll"), path);
			else
				File.WriteAllText(path, "no assembly");
			return path;
		}

		// Clicks a toolbar button, enters the file name in the file dialog that it opens, and
		// reads and closes a message box that it shows (Mono's keeps its text in msgbox_text).
		private void Click(int button, string fileName)
		{
			// A Windows Forms timer ticks through the message loop, so it still fires while the
			// modal file dialog or message box is open.
			Timer timer = new Timer();
			timer.Interval = 300;
			timer.Tick += delegate
			{
				foreach(Form open in Application.OpenForms)
				{
					FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					// A message box wins: its text is kept and the box is closed so the modal call
					// can return.
					if(text != null)
					{
						this.message = (string)text.GetValue(open);
						open.Close();
						return;
					}
					else if(open != this.form && fileName != null)
					{
						// Any other form while a name is pending is taken to be the file dialog:
						// the name goes into its focused control and its OK button is pressed.
						open.ActiveControl.Text = fileName;
						open.AcceptButton.PerformClick();
						// Cleared so that later ticks leave the window, and any second dialog,
						// alone.
						fileName = null;
						return;
					}
				}
			};
			timer.Start();
			// OnButtonClick is protected, so reflection raises the click as the toolbar itself
			// would.
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(this.ToolBar, new object[]{new ToolBarButtonClickEventArgs(this.ToolBar.Buttons[button])});
			// Disposed once the click returns, so no tick can touch forms of a later step.
			timer.Dispose();
			Application.DoEvents();
		}

		[Fact]
		public void StartShowsEmptyWindowWithSaveDisabled()
		{
			Assert.Equal("ROCI ConfigGen", this.form.Text);
			Assert.Equal(2, this.ToolBar.ImageList.Images.Count);
			Assert.False(this.ToolBar.Buttons[Save].Enabled);
			Assert.Empty(this.List);
		}

		[Fact]
		public void OpenListsEachConfigurableMember()
		{
			this.Click(Open, this.Module("Tracker", "Tracker.dll"));

			Assert.Equal(Defaults, this.Entries());
			Assert.Equal("ROCI ConfigGen - Tracker", this.form.Text);
			Assert.True(this.ToolBar.Buttons[Save].Enabled);
			Assert.Null(this.message);
		}

		[Theory]
		[InlineData("Tracker", "Camera.dll", null)]
		[InlineData(null, "Broken.dll", "Error scanning ROCI Module!")]
		public void OpenWhatIsNoModule(string module, string fileName, string message)
		{
			this.Click(Open, this.Module(module, fileName));

			Assert.Empty(this.List);
			// Only the first line of the message is compared.
			Assert.Equal(message, this.message == null ? null : this.message.Split('\n')[0]);
		}

		[Fact]
		public void EditedValueIsWhatTheProgramHolds()
		{
			this.Click(Open, this.Module("Tracker", "Tracker.dll"));

			this.Box(2).Text = "red ball";

			Assert.Equal("Camera index=0;Frame rate (fps)=0;Target=red ball;Show overlay=False;", this.Entries());
		}

		[Fact]
		public void SaveWritesEachEntryBesideTheModule()
		{
			this.Click(Open, this.Module("Tracker", "Tracker.dll"));
			this.Box(1).Text = "30";
			this.Click(Save, null);

			XmlDocument xdoc = new XmlDocument();
			xdoc.Load(Path.Combine(this.folder, "TrackerConfig.xml"));
			// The file is named after the module, with Config added, and sits beside it; each type
			// name becomes a hint, and the frame rate is written under fps.
			Assert.Equal("<TrackerConfig>"
				+ "<Option name=\"Camera index\" value=\"0\" hint=\"System.Int32\" />"
				+ "<Option name=\"fps\" value=\"30\" hint=\"System.Double\" />"
				+ "<Option name=\"Target\" value=\"\" hint=\"System.String\" />"
				+ "<Option name=\"Show overlay\" value=\"False\" hint=\"System.Boolean\" />"
				+ "</TrackerConfig>", xdoc.OuterXml);
		}

		[Fact]
		public void ReopenPutsSavedValuesBack()
		{
			string module = this.Module("Tracker", "Tracker.dll");
			this.Click(Open, module);
			this.Box(1).Text = "30";
			this.Box(2).Text = "red ball";
			this.Click(Save, null);

			// Opening the same file again brings back the saved values in place of the defaults.
			this.Click(Open, module);

			Assert.Equal("Camera index=0;Frame rate (fps)=30;Target=red ball;Show overlay=False;", this.Entries());
		}

		[Theory]
		[InlineData("<TrackerConfig><Option name='Zoom' value='2' /></TrackerConfig>", Defaults + "Zoom=2;", null)]
		[InlineData("<RoverConfig><Option name='Target' value='red ball' /></RoverConfig>", Defaults, null)]
		[InlineData("<TrackerConfig><Option value='2' /></TrackerConfig>", Defaults, "Error scanning ROCI Module!")]
		public void ReopenReadsOnlyItsOwnOptions(string config, string entries, string message)
		{
			// An unknown option is added to the list, a file whose root names another module is
			// ignored, and an Option without a name gives the scan error while the defaults
			// remain.
			string module = this.Module("Tracker", "Tracker.dll");
			File.WriteAllText(Path.Combine(this.folder, "TrackerConfig.xml"), config);

			this.Click(Open, module);

			Assert.Equal(entries, this.Entries());
			Assert.Equal(message, this.message == null ? null : this.message.Split('\n')[0]);
		}

		[Fact]
		public void DependencyUnderUtilitiesResolves()
		{
			// A relative path, so the folder is made in the working directory; finally removes it
			// so no other test sees it.
			string utilities = Path.Combine("Utilities", "Units");
			Directory.CreateDirectory(utilities);
			File.Copy(Path.Combine(Modules, "Units.dll"), Path.Combine(utilities, "Units.dll"), true);
			try
			{
				// The window is made again only after Units.dll is in place.
				this.form.Dispose();
				this.Start();
				this.Click(Open, this.Module("Rover", "Rover.dll"));

				// Speed has no ToString override, so its value shows as the type's full name.
				Assert.Equal("Top speed=Units.Speed;", this.Entries());
			}
			finally
			{
				Directory.Delete("Utilities", true);
			}
		}
	}

	public class ScannerTests
	{
		[Fact]
		public void ScanAsLibraryReturnsTheEntries()
		{
			string entries = "";
			foreach(DataEntryItem item in new ModuleScanner(Path.Combine(JobTests.Modules, "Tracker.dll")).Scan())
				entries += item.Description + "=" + item.ValueString + ":" + item.GetValueType() + ";";

			Assert.Equal("Camera index=0:System.Int32;Frame rate (fps)=0:System.Double;"
				+ "Target=:System.String;Show overlay=False:System.Boolean;", entries);
		}
	}
}
