using System;
using System.Windows.Forms;

namespace Core.Utilities
{
	/// <summary>
	/// One labelled value; a DataEntryListBox shows it as a label beside an editable box.
	/// </summary>
	public class DataEntryItem
	{
		private string description;
		private Type valueType;
		private string valueString;

		// The box that shows this entry, once it is in a DataEntryListBox
		internal TextBox valueBox;

		public string Description{get{return this.description;}}

		/// <summary>
		/// The value as shown, with the user's edits.
		/// </summary>
		public string ValueString
		{
			get
			{
				if(this.valueBox != null)
					return this.valueBox.Text;
				return this.valueString;
			}
		}

		public DataEntryItem(string description, object val)
		{
			this.description = description;
			this.valueType = val.GetType();
			this.valueString = val.ToString();
		}

		/// <summary>
		/// The type of the value the entry was made with.
		/// </summary>
		public Type GetValueType()
		{
			return this.valueType;
		}

		public void SetValue(string val)
		{
			this.valueString = val;
			if(this.valueBox != null)
				this.valueBox.Text = val;
		}
	}
}
