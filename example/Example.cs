/*
 * Runs a Vt as a pipe-fed terminal in a window. Host bytes arrive on standard input, keystroke
 * bytes leave on standard output, and a Font menu item feeds the dialog's choice back into the
 * control.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Dart.PowerTCP.Emulation;
using FontDialog = Dart.PowerTCP.Emulation.FontDialog;

/// <summary>
/// Plays the host's part for a Vt: standard input is shown, typed bytes go to standard output,
/// and each Line and ...Changed event is told on standard error.
/// </summary>
static class Example
{
	[STAThread]
	static void Main()
	{
		Form form = new Form { Text = "Vt", Width = 760, Height = 480 };
		Vt vt = new Vt { Dock = DockStyle.Fill };
		Stream output = Console.OpenStandardOutput();
		vt.VtKeyPress += ( sender, e ) => { output.Write( e.Data, 0, e.Data.Length ); output.Flush(); };
		vt.Line += ( sender, e ) => Console.Error.WriteLine( "Line: " + e );
		// Only events declared on Vt itself qualify, so inherited Control events such as
		// TextChanged are left out; each handler prints the name captured for its own event.
		foreach ( var changed in typeof( Vt ).GetEvents() )
			if ( changed.Name.EndsWith( "Changed" ) && changed.DeclaringType == typeof( Vt ) )
			{
				string name = changed.Name;
				changed.AddEventHandler( vt, new EventHandler( ( sender, e ) => Console.Error.WriteLine( name ) ) );
			}

		FontDialog fontDialog = new FontDialog { ShowApply = true };
		fontDialog.Apply += ( sender, e ) => vt.Font = fontDialog.Font;
		MenuItem fontItem = new MenuItem( "&Font...", ( sender, e ) => { fontDialog.Font = vt.Font; if ( fontDialog.ShowDialog() == DialogResult.OK ) vt.Font = fontDialog.Font; } );
		form.Menu = new MainMenu( new[] { fontItem } );
		form.Controls.Add( vt );

		// Reading starts once the form is shown, when vt already has a handle for BeginInvoke;
		// being a background thread, the reader does not keep the process alive after the window
		// closes.
		form.Shown += delegate
		{
			new Thread( () =>
			{
				Stream input = Console.OpenStandardInput();
				byte[] buffer = new byte[4096];
				int count;
				while ( ( count = input.Read( buffer, 0, buffer.Length ) ) > 0 )
				{
					// Each chunk gets its own array because buffer is overwritten by the next
					// Read, possibly before the queued Write runs.
					byte[] data = new byte[count];
					Array.Copy( buffer, data, count );
					vt.BeginInvoke( (MethodInvoker)( () => vt.Write( data ) ) );
				}
			} ) { IsBackground = true }.Start();
		};
		Application.Run( form );
	}
}
