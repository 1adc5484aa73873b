using System.Windows.Forms;
using ConfigGen;
using Core.Utilities;
using Xunit;

namespace ConfigGen.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartShowsEmptyWindowWithSaveDisabled()
		{
			using(Form1 form = new Form1())
			{
				form.Show();
				Application.DoEvents();

				ToolBar toolBar = (ToolBar)form.Controls[0];
				Assert.Equal("ROCI ConfigGen", form.Text);
				Assert.Equal(2, toolBar.ImageList.Images.Count);
				Assert.False(toolBar.Buttons[3].Enabled);
				Assert.Empty((DataEntryListBox)form.Controls[1]);
			}
		}
	}
}
