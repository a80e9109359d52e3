using System;
using System.IO;
using System.Windows.Forms;
using Dart.PowerTCP.Emulation;
using Xunit;

public class PrintTests
{
	[Fact]
	public void ControllerPrintsWithoutShowingAndAutoPrintsEachLine()
	{
		string folder = Path.Combine( Path.GetTempPath(), "vt-print-" + Guid.NewGuid().ToString( "N" ) );
		Environment.SetEnvironmentVariable( "VT_PRINTER_FOLDER", folder );
		try
		{
			using ( Form form = new Form() )
			using ( Vt vt = new Vt { Dock = DockStyle.Fill } )
			{
				form.Controls.Add( vt );
				form.Show();
				int changed = 0;
				vt.PrintChanged += ( s, e ) => changed++;
				// Controller mode, from ESC[5i to ESC[4i, sends "hello" to the printer only and
				// raises PrintChanged on entry and on exit.
				vt.Write( "shown\r\n\u001b[5ihello\r\n\u001b[4i" );
				Assert.Equal( PrintType.Off, vt.Print );
				Assert.Equal( 2, changed );
				Assert.DoesNotContain( "hello", vt.Text );
				// Auto-print shows each line and prints it when the line ends; every printed line
				// lands in the file named after the default device.
				vt.Write( "\u001b[?5iauto one\r\nauto two\r\n\u001b[?4i" );
				Assert.Equal( new[] { "hello", "auto one", "auto two" }, File.ReadAllLines( Path.Combine( folder, "TextPrinter.txt" ) ) );
				vt.Print = PrintType.Controller;
				Assert.Equal( PrintType.Controller, vt.Print );
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable( "VT_PRINTER_FOLDER", null );
			if ( Directory.Exists( folder ) ) Directory.Delete( folder, true );
		}
	}
}
