using System;
using System.Windows.Forms;

namespace Dart.PowerTCP.Emulation
{
	/// <summary>
	/// The form a FontDialog shows: the font list, the chosen font's character sets and a size.
	/// </summary>
	public class FontForm : Form
	{
		public event EventHandler Apply;
		public Font FontEx { get { throw new NotImplementedException( "issue: Font, FontForm and FontDialog" ); } set { throw new NotImplementedException( "issue: Font, FontForm and FontDialog" ); } }
		public bool ShowApply { get; set; }
		public void Destroy() { throw new NotImplementedException( "issue: Font, FontForm and FontDialog" ); }
	}
}
