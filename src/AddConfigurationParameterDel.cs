/*
 * Callback type that receives each configuration item's name and initial value from a scan.
 */
using System.Windows.Forms;
using ROCI.Tasks.Modules;

namespace ConfigGen
{
	public delegate void AddConfigurationParameterDel(string name, object val);
}
