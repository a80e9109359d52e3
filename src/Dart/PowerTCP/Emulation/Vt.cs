using System;
using System.Windows.Forms;

namespace Dart.PowerTCP.Emulation
{
	/// <summary>
	/// Terminal emulator control: shows a host's output and turns keys into the bytes the host is sent.
	/// </summary>
	public class Vt : Control
	{
		public event EventHandler TerminalTypeChanged, PrintChanged, AutoRepeatChanged, AutoWrapChanged, ScreenSizeChanged,
			CursorKeysChanged, InverseChanged, KeyPadChanged, NewLineChanged, LocalEchoChanged, ScrollTypeChanged, TabsChanged;
		public new event VtKeyEventHandler KeyDown;
		public event DataEventHandler VtKeyPress;
		public event LineEventHandler Line;

		protected internal virtual void OnTerminalTypeChanged( EventArgs e ) { TerminalTypeChanged?.Invoke( this, e ); }
		protected internal virtual void OnPrintChanged( EventArgs e ) { PrintChanged?.Invoke( this, e ); }
		protected internal virtual void OnAutoRepeatChanged( EventArgs e ) { AutoRepeatChanged?.Invoke( this, e ); }
		protected internal virtual void OnAutoWrapChanged( EventArgs e ) { AutoWrapChanged?.Invoke( this, e ); }
		protected internal virtual void OnScreenSizeChanged( EventArgs e ) { ScreenSizeChanged?.Invoke( this, e ); }
		protected internal virtual void OnCursorKeysChanged( EventArgs e ) { CursorKeysChanged?.Invoke( this, e ); }
		protected internal virtual void OnInverseChanged( EventArgs e ) { InverseChanged?.Invoke( this, e ); }
		protected internal virtual void OnKeyPadChanged( EventArgs e ) { KeyPadChanged?.Invoke( this, e ); }
		protected internal virtual void OnNewLineChanged( EventArgs e ) { NewLineChanged?.Invoke( this, e ); }
		protected internal virtual void OnLocalEchoChanged( EventArgs e ) { LocalEchoChanged?.Invoke( this, e ); }
		protected internal virtual void OnScrollTypeChanged( EventArgs e ) { ScrollTypeChanged?.Invoke( this, e ); }
		protected internal virtual void OnTabsChanged( EventArgs e ) { TabsChanged?.Invoke( this, e ); }
		protected internal virtual void OnKeyDown( VtKeyEventArgs e ) { KeyDown?.Invoke( this, e ); }
		protected internal virtual void OnVtKeyPress( DataEventArgs e ) { VtKeyPress?.Invoke( this, e ); }
		protected internal virtual void OnLine( LineEventArgs e ) { Line?.Invoke( this, e ); }

		/// <summary>
		/// The terminal window's focus and mouse messages, handled as the control's own.
		/// </summary>
		internal void MyWndProc( ref Message m )
		{
			throw new NotImplementedException( "issue: The Vt control" );
		}
	}
}
