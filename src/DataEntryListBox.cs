/*
 * Stacks entries as rows of a label beside a text box; each row's place comes from how many
 * entries precede it, and each entry is linked to its box so its ValueString reads the user's
 * edits.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Core.Utilities
{
	/// <summary>
	/// A scrolling list of entries, each a label beside an editable box, stacked top to bottom.
	/// </summary>
	public class DataEntryListBox : System.Windows.Forms.UserControl, IEnumerable
	{
		private const int RowHeight = 24;

		private ArrayList items = new ArrayList();

		public DataEntryListBox()
		{
			this.AutoScroll = true;
			this.BorderStyle = BorderStyle.Fixed3D;
		}

		/// <summary>
		/// Add an entry as a new row below the others.
		/// </summary>
		public void AddItem(string description, object val)
		{
			DataEntryItem item = new DataEntryItem(description, val);

			int width = this.ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
			// The label takes two fifths of the usable width, e.g. 250 gives a 100-wide label
			// column.
			int labelWidth = width * 2 / 5;
			// AutoScrollPosition.Y is zero or negative, so adding it places the row correctly
			// while scrolled; the third row sits at 2*24+2 = 50.
			int top = this.AutoScrollPosition.Y + this.items.Count * RowHeight + 2;

			Label label = new Label();
			label.Text = description;
			label.TextAlign = ContentAlignment.MiddleLeft;
			label.SetBounds(2, top, labelWidth - 4, RowHeight - 4);

			TextBox valueBox = new TextBox();
			valueBox.Text = item.ValueString;
			valueBox.SetBounds(labelWidth, top, width - labelWidth - 2, RowHeight - 4);
			item.valueBox = valueBox;

			this.items.Add(item);
			this.Controls.Add(label);
			this.Controls.Add(valueBox);
		}

		public void ClearItems()
		{
			this.items.Clear();

			// Disposing a control removes it from Controls, so index 0 is always the next one.
			while(this.Controls.Count > 0)
				this.Controls[0].Dispose();
		}

		public void SuspendUpdating()
		{
			this.SuspendLayout();
		}

		public void ResumeUpdating()
		{
			this.ResumeLayout();
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}
	}
}
