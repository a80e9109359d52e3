/*
 * Attaches to an existing native window through its handle and sends a fixed set of window
 * messages to the Vt's MyWndProc before any default handling. After that, message 0x201 goes on to
 * default handling only while Vt.Capture is true. Shutdown suppresses finalization and then
 * invokes NativeWindow's Finalize through reflection.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Dart.PowerTCP.Emulation;

internal class TerminalWindow : NativeWindow
{
	private Vt vt;
	public unsafe TerminalWindow( WindowHandle* hwnd, Vt vt )
	{
		this.vt = vt;
		base.AssignHandle( new IntPtr( hwnd ) );
	}

	protected override void WndProc( ref Message m )
	{
        switch ( m.Msg )
        {
            case 0x7: case 0x8: case 0x21: case 0x200: case 0x201: case 0x202: case 0x203: case 0x204:
            case 0x205: case 0x206: case 0x207: case 0x208: case 0x209: case 0x215: case 0x2a1:
            case 0x2a3: this.vt.MyWndProc( ref m ); break;
        }

        if ( m.Msg != 0x201 || this.vt.Capture )
		{
			base.WndProc( ref m );
		}
	}

	public void Shutdown()
	{
		GC.SuppressFinalize( this );
		typeof( NativeWindow ).GetMethod( "Finalize", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( this, null );
	}
}
