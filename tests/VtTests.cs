/*
 * Exercises a Vt on a shown 800x480 form as an application would. Window messages go straight to
 * its child window, and the tests read back text, cells, the selection, events and the scroll bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dart.PowerTCP.Emulation;
using Xunit;

/// <summary>
/// A Vt on a shown form under Xvfb, as a program uses it.
/// </summary>
public class VtTests : IDisposable
{
	readonly Form form = new Form { ClientSize = new Size( 800, 480 ) };
	readonly Vt vt = new Vt { Dock = DockStyle.Fill };

	public VtTests()
	{
		form.Controls.Add( vt );
		form.Show();
		// DoEvents runs the form's pending messages, so the control's windows exist before a test
		// writes to it.
		Application.DoEvents();
	}

	public void Dispose() { form.Dispose(); }

	internal static string[] Lines( Vt vt ) { return vt.Text.Split( new[] { "\r\n" }, StringSplitOptions.None ); }

	internal static unsafe int Send( Vt vt, uint message, uint wParam, int lParam )
	{
		// The state block holds the handle of the child window that takes the messages; the scroll
		// bar test finds the bar as that window's first control.
		return Module.SendMessageNative( (WindowHandle*)( *(int*)( (byte*)vt.State + 7204 ) ), message, wParam, lParam );
	}

	[Fact]
	public void OutputWithEscapesShowsInTextAndCells()
	{
		vt.Write( "\u001b[1;31mred\u001b[0m plain\r\n\u001b[44;4mblue" );
		Application.DoEvents();
		Assert.Equal( "red plain", Lines( vt )[0].TrimEnd() );
		Assert.Equal( "blue", Lines( vt )[1].TrimEnd() );
		Assert.Equal( Color.Red, vt[0, 0].ForeColor );
		Assert.Equal( Styles.Bold, vt[0, 0].Styles );
		Assert.Equal( vt.ForeColor, vt[0, 4].ForeColor );
		Assert.Equal( Color.Blue, vt[1, 0].BackColor );
		Assert.Equal( Styles.Underline, vt[1, 0].Styles );
	}

	[Fact]
	public void KeyDownRaisesKeyDownThenSendsTheModesBytes()
	{
		var keys = new List<Keys>();
		var sent = new List<string>();
		// Marking F1 handled keeps it from sending bytes. The key down for A sends nothing; "a"
		// comes from the WM_CHAR.
		vt.KeyDown += ( s, e ) => { keys.Add( e.KeyCode ); e.Handled = e.KeyCode == Keys.F1; };
		vt.VtKeyPress += ( s, e ) => sent.Add( Encoding.ASCII.GetString( e.Data ) );
		Send( vt, 0x100, (uint)Keys.Up, 0 );
		vt.CursorKeys = CursorKeys.Application;
		Send( vt, 0x100, (uint)Keys.Up, 0 );
		Send( vt, 0x100, (uint)Keys.F1, 0 );
		Send( vt, 0x100, (uint)Keys.A, 0 );
		Send( vt, 0x102, 'a', 0 );
		Assert.Equal( new[] { Keys.Up, Keys.Up, Keys.F1, Keys.A }, keys.ToArray() );
		Assert.Equal( new[] { "\u001b[A", "\u001bOA", "a" }, sent );

		vt.LocalEcho = true;
		Send( vt, 0x102, 'z', 0 );
		Assert.StartsWith( "z", vt.Text );
	}

	[Fact]
	public void HostModeEscapeAndPropertySetRaiseTheEvent()
	{
		int changed = 0;
		vt.AutoWrapChanged += ( s, e ) => changed++;
		vt.Write( "\u001b[?7l" );
		Assert.False( vt.AutoWrap );
		Assert.Equal( 1, changed );
		vt.AutoWrap = true;
		Assert.True( vt.AutoWrap );
		Assert.Equal( 2, changed );
		// Setting the value it already has raises no event.
		vt.AutoWrap = true;
		Assert.Equal( 2, changed );
	}

	[Fact]
	public void LineGetsEachCompletedLine()
	{
		var lines = new List<string>();
		vt.Line += ( s, e ) => lines.Add( e.ToString() );
		vt.Write( "one\r\ntwo\r\nthr" );
		// "thr" has no line end yet, so Line is not raised for it.
		Assert.Equal( new[] { "one", "two" }, lines );
	}

	[Fact]
	public unsafe void MouseDragSelectsText()
	{
		vt.Write( "first line\r\nsecond line" );
		Application.DoEvents();
		int width = *(int*)( (byte*)vt.State + Module.CellWidthField ), height = *(int*)( (byte*)vt.State + Module.CellHeightField );
		// lParam packs y in the high word and x in the low word, one pixel into each cell at
		// mid-height. The press is at row 0, column 6 and the release at row 1, column 5, with
		// both ends included.
		Send( vt, 0x201, 1, ( height / 2 << 16 ) | 6 * width + 1 );
		Send( vt, 0x200, 1, ( ( height + height / 2 ) << 16 ) | 5 * width + 1 );
		Send( vt, 0x202, 0, ( ( height + height / 2 ) << 16 ) | 5 * width + 1 );
		Assert.Equal( "line\r\nsecond", vt.SelectedText );
	}

	[Fact]
	public void LinesScrolledOffCanBeScrolledBackTo()
	{
		for ( int i = 0; i < 30; i++ ) vt.Write( "line " + i + "\r\n" );
		// 31 lines, the 30 written plus the empty one after the last CRLF, on a 24-row screen
		// leave 7 lines above the top.
		Assert.Equal( "line 7", Lines( vt )[0].TrimEnd() );
		Assert.Equal( 7, vt.TopLine );
		// WM_VSCROLL code 0 scrolls up one line and code 6 goes to the top; setting TopLine past
		// the history clamps it to 7.
		Send( vt, 0x115, 0, 0 );
		Assert.Equal( 6, vt.TopLine );
		Send( vt, 0x115, 6, 0 );
		Assert.Equal( 0, vt.TopLine );
		vt.TopLine = 99;
		Assert.Equal( 7, vt.TopLine );
	}

	[Fact]
	public unsafe void ScrollBarSpansTheHistoryAndItsThumbScrollsBack()
	{
		for ( int i = 0; i < 30; i++ ) vt.Write( "line " + i + "\r\n" );
		Application.DoEvents();
		VScrollBar bar = (VScrollBar)Control.FromHandle( new IntPtr( *(int*)( (byte*)vt.State + 7204 ) ) ).Controls[0];
		// The range is the 7 history lines plus 23 more rows, and the page is 24 rows, so 30 - 24
		// + 1 = 7 is the highest thumb value.
		Assert.Equal( new[] { 7 + 23, 24, 7 }, new[] { bar.Maximum, bar.LargeChange, bar.Value } );
		// Drag the thumb, at the bottom of the track, to the top.
		Action<string, int> mouse = ( name, y ) => typeof( Control ).GetMethod( name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic )
			.Invoke( bar, new object[] { new MouseEventArgs( MouseButtons.Left, 1, bar.Width / 2, y, 0 ) } );
		// The protected mouse handlers are called by reflection. The press lands on the thumb just
		// above the bottom arrow, and moving to 0 drags it to the top.
		mouse( "OnMouseDown", bar.Height - bar.Width - 2 );
		mouse( "OnMouseMove", 0 );
		Assert.Equal( new[] { 0, 0 }, new[] { vt.TopLine, bar.Value } );
		mouse( "OnMouseMove", bar.Height );
		mouse( "OnMouseUp", bar.Height );
		Assert.Equal( new[] { 7, 7 }, new[] { vt.TopLine, bar.Value } );
	}
}
