using System;
using System.Collections;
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
		private ArrayList labels = new ArrayList();
		private bool updating = true;

		public DataEntryListBox()
		{
			this.AutoScroll = true;
			this.BorderStyle = BorderStyle.Fixed3D;
		}

		public void AddItem(string description, object val)
		{
			DataEntryItem item = new DataEntryItem(description, val);

			Label label = new Label();
			label.Text = description;
			label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			item.valueBox = new TextBox();
			item.valueBox.Text = item.ValueString;

			this.items.Add(item);
			this.labels.Add(label);
			this.Controls.Add(label);
			this.Controls.Add(item.valueBox);

			if(this.updating)
				this.LayoutItems();
		}

		public void ClearItems()
		{
			this.items.Clear();
			this.labels.Clear();

			while(this.Controls.Count > 0)
				this.Controls[0].Dispose();
		}

		public void SuspendUpdating()
		{
			this.updating = false;
			this.SuspendLayout();
		}

		public void ResumeUpdating()
		{
			this.updating = true;
			this.LayoutItems();
			this.ResumeLayout();
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.LayoutItems();
		}

		private void LayoutItems()
		{
			int width = this.ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
			int labelWidth = width * 2 / 5;

			for(int i = 0; i < this.items.Count; i++)
			{
				int top = this.AutoScrollPosition.Y + i * RowHeight + 2;

				((Label)this.labels[i]).SetBounds(2, top, labelWidth - 4, RowHeight - 4);
				((DataEntryItem)this.items[i]).valueBox.SetBounds(labelWidth, top, width - labelWidth - 2, RowHeight - 4);
			}
		}
	}
}
