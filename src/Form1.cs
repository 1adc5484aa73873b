/*
 * A Windows Forms tool that opens a module DLL, lists its configuration items in an editable list
 * box and writes them to an XML file beside the DLL. At construction the Utilities, Pins and
 * Modules folders and their subfolders join the app domain's private probing path. Opening a
 * module clears the list and scans it through ModuleScanner, whose delegate feeds the list box. It
 * then retitles the window with the module name and overlays values from any existing config XML.
 * Save and load both take the XML root element name from the title's last word, and Save stays
 * disabled until a module has first loaded without error.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ROCI.Tasks.Modules;
using System.Xml;
using System.IO;
using Core.Utilities;

namespace ConfigGen
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBarButton toolBarOpen;
		private System.Windows.Forms.ToolBarButton toolBarSave;
		private Core.Utilities.DataEntryListBox dataEntryListBox1;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;

		/// <summary>
		/// Bound to AddItem in the constructor and handed to the scanner, so each item the scan
		/// reports lands in the list box.
		/// </summary>
		private AddConfigurationParameterDel AddConfigurationItem;
		/// <summary>
		/// Null until a module is opened; its AssemblyName is the base of the config file path used
		/// by save and load.
		/// </summary>
		private ModuleScanner scanner;

		public Form1()
		{
			// Relative names resolve against the current working directory; a folder that does not
			// exist there is skipped.
			this.AppendPathTree("Utilities");
			this.AppendPathTree("Pins");
			this.AppendPathTree("Modules");

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.AddConfigurationItem = new AddConfigurationParameterDel(AddItem);
		}

		/// <summary>
		/// Adds dir and, depth first, every subfolder beneath it to the probing path.
		/// </summary>
		private void AppendPathTree(string dir)
		{
			if(Directory.Exists(dir) == true)
			{
				// Add to shadowing path
				// Each call lengthens the probing list; repeated directories are appended again.
				System.AppDomain.CurrentDomain.AppendPrivatePath(dir);

				// Recurse
				DirectoryInfo di = new DirectoryInfo(dir);

				DirectoryInfo [] dirs = di.GetDirectories();

				foreach(DirectoryInfo subDir in dirs)
				{
					this.AppendPathTree(subDir.FullName);
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarOpen = new System.Windows.Forms.ToolBarButton();
            this.toolBarSave = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.dataEntryListBox1 = new Core.Utilities.DataEntryListBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButton1,
            this.toolBarButton2,
            this.toolBarOpen,
            this.toolBarSave});
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(360, 44);
            this.toolBar1.TabIndex = 0;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarOpen
            // 
            this.toolBarOpen.ImageIndex = 0;
            this.toolBarOpen.ToolTipText = "Open a ROCI Module";
            // 
            // toolBarSave
            // 
            this.toolBarSave.Enabled = false;
            this.toolBarSave.ImageIndex = 1;
            this.toolBarSave.ToolTipText = "Save the Current Configuration";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.White;
            // 
            // dataEntryListBox1
            // 
            this.dataEntryListBox1.Location = new System.Drawing.Point(8, 48);
            this.dataEntryListBox1.Name = "dataEntryListBox1";
            this.dataEntryListBox1.Size = new System.Drawing.Size(344, 304);
            this.dataEntryListBox1.TabIndex = 1;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "dll";
            this.openFileDialog1.Filter = "ROCI Modules|*.dll|All files|*.*";
            this.openFileDialog1.Title = "Open ROCI Module";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "xml";
            this.saveFileDialog1.Filter = "ROCI Module Configuration File|*.xml|All files|*.*";
            this.saveFileDialog1.Title = "Save ROCI Module Configuration File";
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(360, 358);
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.dataEntryListBox1);
            this.Name = "Form1";
            this.Text = "ROCI ConfigGen";
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		private void AddItem(string name, object val)
		{
			this.dataEntryListBox1.AddItem(name, val);
		}

		/// <summary>
		/// Only the Open and Save buttons act; the two separator buttons fall through.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == this.toolBarOpen)
			{
				this.LoadModule();
			}
			else if(e.Button == this.toolBarSave)
			{
				// Save xml config file
				this.SaveConfig();
			}
		}

		private void SaveConfig()
		{
			// Get file path
			string file = this.scanner.AssemblyName;
			// Strips the last four characters, taken as the extension, so "C:\mods\Drive.dll"
			// becomes "C:\mods\DriveConfig.xml".
			file = file.Remove(file.Length-4, 4);
			file += "Config.xml";

			XmlDocument xdoc = new XmlDocument();

			// get element name
			int idx = this.Text.LastIndexOf(" ");
			// With the title "ROCI ConfigGen - Drive", the last space precedes "Drive", so the
			// root element becomes "DriveConfig".
			string elemName = this.Text.Substring(idx+1, this.Text.Length-idx-1);
			elemName += "Config";

			XmlElement rootElem = xdoc.CreateElement(elemName);

			foreach(DataEntryItem item in this.dataEntryListBox1)
			{
				XmlElement opt = xdoc.CreateElement("Option");

				opt.SetAttribute("name", SavedName(item));
				opt.SetAttribute("value", item.ValueString);
				// The hint records the value's type name next to its text form.
				opt.SetAttribute("hint", item.GetValueType().ToString());

				rootElem.AppendChild(opt);
			}

			xdoc.AppendChild(rootElem);

			// Any existing file at this path is overwritten.
			xdoc.Save(file);
		}

		/// <summary>
		/// For "Speed (maxSpeed)" the text after the first "(" is "maxSpeed)", and dropping its
		/// last character gives "maxSpeed"; a description with no "(" is returned whole.
		/// </summary>
		private static string SavedName(DataEntryItem item)
		{
			string descript;
			if(item.Description.IndexOf("(") > -1)
			{
				descript = item.Description.Split('(')[1];
				descript = descript.Remove(descript.Length-1, 1);
			}
			else
				descript = item.Description;

			return descript;
		}

		private void LoadConfig()
		{
			// get file
			string file = this.scanner.AssemblyName;
			file = file.Remove(file.Length-4, 4);
			file += "Config.xml";

			// With no saved file the scanned defaults stay unchanged.
			if(!File.Exists(file))
				return;

			// open
			XmlDocument xdoc = new XmlDocument();
			// With no resolver, external resources the file refers to, such as a DTD, are not
			// fetched.
			xdoc.XmlResolver = null;
			xdoc.Load(file);

			// Get root
			int rootNodeTest = 0;
			// Skips leading non-element nodes such as the XML declaration or comments to reach the
			// root element.
			XmlNode rootNode = xdoc.ChildNodes[rootNodeTest++];
			while(rootNode.NodeType != XmlNodeType.Element && rootNodeTest < xdoc.ChildNodes.Count)
			{
				rootNode = xdoc.ChildNodes[rootNodeTest++];
			}

			if((rootNode.NodeType != XmlNodeType.Element && rootNodeTest == xdoc.ChildNodes.Count))
				return;

			// Get root node name
			int idx = this.Text.LastIndexOf(" ");
			string elemName = this.Text.Substring(idx+1, this.Text.Length-idx-1);
			elemName += "Config";

			// Suspend updateing
			this.dataEntryListBox1.SuspendUpdating();

			try
			{
				// A file whose root belongs to a different module name is ignored entirely.
				if(rootNode.Name == elemName)
				{
					// Look thru childern, load in each occurance
					foreach(XmlNode node in rootNode.ChildNodes)
					{
						// Only parse options
						if(node.Name == "Option")
						{
							// Try to find node
							bool found = false;
							// An Option lacking either attribute throws here, and the exception
							// reaches LoadModule's catch, so Save is not enabled.
							string name = node.Attributes.GetNamedItem("name").Value;
							string val = node.Attributes.GetNamedItem("value").Value;

							// Search for node and assign value
							foreach(DataEntryItem dataItem in this.dataEntryListBox1)
							{
								// Matched by full label, or by the name SaveConfig saves it under
								if(name == dataItem.Description || name == SavedName(dataItem))
								{
									// Only the first matching item takes the value.
									dataItem.SetValue(val);

									// found
									found = true;
									break;
								}
							}

							// Options with no matching item are appended as new entries holding
							// the value as a string.
							if(!found)
							{
								// Add
								this.dataEntryListBox1.AddItem(name, val);
							}
						}
					}
				}
			}
			finally
			{
				// Resume updateing, also when an Option can't be read
				this.dataEntryListBox1.ResumeUpdating();
			}
		}

		private void LoadModule()
		{
			if(this.openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// Clear current config items
				this.dataEntryListBox1.ClearItems();

				try
				{
					// remove file name portion
					string fileName = this.openFileDialog1.FileName;

					// The last path segment is the file name; removing it from the full path
					// leaves the folder with its trailing separator.
					string [] splits = fileName.Split(Path.DirectorySeparatorChar);
					string moduleName = splits[splits.Length-1];

					// Append to shadowing path
					// Adds the module's own folder so its dependencies resolve during the scan.
					System.AppDomain.CurrentDomain.AppendPrivatePath(this.openFileDialog1.FileName.Remove(openFileDialog1.FileName.Length-moduleName.Length,moduleName.Length));

					// Scan
					this.scanner = new ModuleScanner(this.openFileDialog1.FileName);
					this.scanner.Scan(this.AddConfigurationItem);

					// Change title
					moduleName = moduleName.Remove(moduleName.Length-4, 4);
					// Set before LoadConfig runs, because LoadConfig and SaveConfig both read the
					// root element name from the title.
					this.Text = "ROCI ConfigGen - " + moduleName;

					// attempt to load from config file
					this.LoadConfig();

					// Enable the save button
					this.toolBarSave.Enabled = true;

					// Refresh to adjust labels
					this.Refresh();
				}
				catch(Exception ex)
				{
					// Items added before the failure stay in the list.
					MessageBox.Show("Error scanning ROCI Module!\n"+ex.Message);
				}
			}
		}
	}
}
