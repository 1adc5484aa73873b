/*
 * Loads a module assembly from a path and reports each configurable field and read-write property
 * of its main module type as a name with a default value. Both Scan overloads store a delegate in
 * a shared field and then call LoadNodeLibrary. One forwards items to the caller's delegate; the
 * other collects them into a DataEntryItem array. A missing file yields no items, and errors while
 * examining a type are swallowed.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using ROCI.Tasks.Modules;
using Core.Utilities;

namespace ConfigGen
{
	/// <summary>
	/// Scan a module and add out all of its config items to the form's datalistbox
	/// </summary>
	public class ModuleScanner
	{
		private string assemblyName;
		/// <summary>
		/// Filled only by the parameterless Scan.
		/// </summary>
		private ArrayList dataItems;

		public string AssemblyName{get{return this.assemblyName;}}

		public void Scan(AddConfigurationParameterDel addConfigurationItem)
		{
			this.AddConfigurationItem = addConfigurationItem;

			// Go
			this.LoadNodeLibrary();
		}

		public DataEntryItem [] Scan()
		{
			this.dataItems = new ArrayList();

			this.AddConfigurationItem = new AddConfigurationParameterDel(AddItem);

			// Go
			this.LoadNodeLibrary();

			// Items keep the order in which they were found: fields first, then properties.
			return (DataEntryItem [])dataItems.ToArray(typeof(DataEntryItem));
		}

		private void AddItem(string name, object val)
		{
			this.dataItems.Add(new DataEntryItem(name, val));
		}

		private AddConfigurationParameterDel AddConfigurationItem;

		public ModuleScanner(string assemblyName)
		{
			this.assemblyName = assemblyName;
		}

		private void LoadNodeLibrary()
		{
			if(!File.Exists(this.assemblyName))
				return;

			Assembly asm = Assembly.LoadFrom(this.assemblyName);

			Type [] types = asm.GetExportedTypes();

			// Load all types and create instances of node
			foreach(Type tp in types)
			{
				try
				{
					// The type must derive from Module and share the file's name, so "Drive.dll"
					// matches a class named Drive; the break after its members ends the search at
					// the first match.
					if(tp.IsSubclassOf(typeof(ROCI.Tasks.Modules.Module)) == true
						&& tp.Name == Path.GetFileNameWithoutExtension(this.assemblyName))
					{
						// Scan field
						FieldInfo [] fiArray = tp.GetFields();

						foreach(FieldInfo fi in fiArray)
						{
							object[] attList;
							// A field whose attributes cannot be read is skipped rather than
							// ending the scan.
							try
							{
                                // Scan attributes
                                attList = fi.GetCustomAttributes(typeof(ModuleConfigurationAttribute), false); 
							}
							catch{ continue; }

							if(attList.Length > 0)
							{
                                ModuleConfigurationAttribute currentAttribute = (ModuleConfigurationAttribute)(attList[0]);

								// Create instance
								object val;
								// Strings start as "" and other types come from their
								// parameterless constructor; a type without one throws, and the
								// outer catch swallows it, ending the scan of the remaining
								// members.
								if(fi.FieldType != typeof(string))
									val = System.Activator.CreateInstance(fi.FieldType);
								else
					                val = "";
								
								// A non-empty attribute description serves as the label; otherwise
								// the member's own name does.
								if(currentAttribute.Description != "")
									this.AddConfigurationItem(currentAttribute.Description, val);
								else
									this.AddConfigurationItem(fi.Name, val);
							}
						}

						PropertyInfo [] piArray = tp.GetProperties();

						foreach(PropertyInfo pi in piArray)
						{
							// Read-only and write-only properties are not offered.
							if(pi.CanRead == true && pi.CanWrite == true)
							{
                                object[] attList = pi.GetCustomAttributes(typeof(ModuleConfigurationAttribute), false); 

								if(attList.Length > 0)
								{
                                    ModuleConfigurationAttribute currentAttribute = (ModuleConfigurationAttribute)(attList[0]);

									// Create instance
									object val;
									if(pi.PropertyType != typeof(string))
										val = System.Activator.CreateInstance(pi.PropertyType);
									else
										val = "";

									if(currentAttribute.Description != "")
										this.AddConfigurationItem(currentAttribute.Description, val);
									else
										this.AddConfigurationItem(pi.Name, val);
								}
							}
						}

						// Break out
						break;
					}
				}
				catch
				{
				}
			}
		}
	}
}
