/*
 * Wraps a native terminal engine reached through Module. The constructor allocates a control
 * block, creates the engine state and binds the block to this control; later, OnHandleCreated
 * attaches a child terminal window that OnResize keeps sized to the client area. Host output
 * enters through Write. Every mode, look and history property then goes through Module option
 * calls or reads fields of the state at fixed offsets. The On... methods raise the public events,
 * and MyWndProc turns the terminal window's focus and mouse messages into the control's own
 * events. Dispose releases the window, binding, state and block in that order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dart.PowerTCP.Emulation
{
	/// <summary>
	/// Terminal emulator control: shows a host's output and turns keys into the bytes the host is sent.
	/// </summary>
	public class Vt : Control
	{
		/// <summary>
		/// The 12-byte block handed to most Module calls; its word at offset 4 holds the state
		/// pointer and offset 8 holds the terminal binding.
		/// </summary>
		private unsafe CPowerVt* control;
		private unsafe TerminalState* state;
		private TerminalWindow terminalWindow;
		/// <summary>
		/// The attached terminal window's handle, zero until OnHandleCreated runs.
		/// </summary>
		private IntPtr terminalHandle;
		private Font font;

		public event EventHandler TerminalTypeChanged, PrintChanged, AutoRepeatChanged, AutoWrapChanged, ScreenSizeChanged,
			CursorKeysChanged, InverseChanged, KeyPadChanged, NewLineChanged, LocalEchoChanged, ScrollTypeChanged, TabsChanged;
		public new event VtKeyEventHandler KeyDown;
		public event DataEventHandler VtKeyPress;
		public event LineEventHandler Line;

		public unsafe Vt()
		{
			this.control = (CPowerVt*)Module.GlobalAllocNative( 12 );
			this.state = Module.CreateState( (CUnmanagedPowerVt*)this.control, 500 );
			*(int*)( (byte*)this.control + 4 ) = (int)this.state;
			Module.BindTerminal( (TerminalHandle*)( (byte*)this.control + 8 ), this );
			// If these differ from the current colours, the overridden change handlers push them
			// into the state.
			base.ForeColor = SystemColors.WindowText;
			base.BackColor = SystemColors.Window;
			// Goes through this class's Font setter, so the engine's fonts are built right away.
			this.Font = new Font( FontFamily.GenericMonospace, 10 );
		}

		internal unsafe TerminalState* State { get { return this.state; } }

		protected override unsafe void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );
			WindowHandle* window = Module.AttachWindow( this.control, (WindowHandle*)this.Handle.ToInt32() );
			this.terminalHandle = new IntPtr( (int)window );
			this.terminalWindow = new TerminalWindow( window, this );
			// Calls OnResize so the new terminal window takes the client size at once rather than
			// on the next resize.
			this.OnResize( e );
		}

		protected override unsafe void OnResize( EventArgs e )
		{
			base.OnResize( e );
			// Keeps the terminal window covering the whole client area at position 0,0.
			Module.MoveWindowNative( (WindowHandle*)this.terminalHandle.ToInt32(), 0, 0, this.ClientSize.Width, this.ClientSize.Height, 1 );
		}

		protected override unsafe void Dispose( bool disposing )
		{
			// A null block means teardown already ran, so a second Dispose skips the native calls
			// and only reaches base.Dispose.
			if ( this.control != null )
			{
				if ( this.terminalWindow != null )
				{
					// The window is shut down first, then the binding, state and block are freed;
					// the pointers are nulled last so nothing freed is reused here.
					this.terminalWindow.Shutdown();
				}
				Module.UnbindTerminal( (TerminalHandle*)( (byte*)this.control + 8 ) );
				Module.DisposeState( this.state, 1 );
				Module.DisposeUnmanaged( (CUnmanagedPowerVt*)this.control, 1 );
				this.control = null;
				this.state = null;
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Clicking or focusing the control gives the terminal window the keyboard.
		/// </summary>
		protected override void OnGotFocus( EventArgs e )
		{
			base.OnGotFocus( e );
			// Focus is forwarded only when the handle maps to a managed control that is not
			// already focused. MyWndProc raises OnGotFocus when the terminal window gets focus,
			// and at that point it is focused, so no loop arises.
			Control terminal = Control.FromHandle( this.terminalHandle );
			if ( terminal != null && !terminal.Focused )
			{
				terminal.Focus();
			}
		}

		#region Output and screen
		public unsafe void Write( byte[] data )
		{
			// Pinning keeps the array from moving during the native call; an empty array pins as a
			// null pointer with length 0.
			fixed ( byte* bytes = data )
			{
				Module.WriteBytes( this.control, bytes, (uint)data.Length );
			}
		}

		public unsafe void Write( string text )
		{
			fixed ( char* chars = text )
			{
				// The length passed is in UTF-16 units, not bytes.
				Module.WriteChars( this.control, (ushort*)chars, (uint)text.Length );
			}
		}

		/// <summary>
		/// The screen's rows, joined by CR LF.
		/// </summary>
		public override unsafe string Text
		{
			get
			{
				// A disposed control reports an empty screen.
				if ( this.control == null ) return "";
				uint length = 0;
				// The first query, with a null buffer, only sizes the text. The buffer gets one
				// spare slot, and length is raised by one so the second query knows the room. The
				// string is cut at the length the second call leaves.
				Module.QueryWideString( this.control, null, &length );
				char[] text = new char[length + 1];
				fixed ( char* buffer = text )
				{
					length++;
					Module.QueryWideString( this.control, (ushort*)buffer, &length );
				}
				return new string( text, 0, (int)length );
			}
			// Setting Text goes through Write(string), the same path as host output.
			set { this.Write( value ); }
		}

		public unsafe string SelectedText
		{
			get
			{
				// Starts with room for the selection area plus one. If the engine reports a length
				// that fills the room, it retries with length + 1: room 11 and length 15 means a
				// retry with 16. No selection yields an empty string.
				uint room = (uint)Module.GetSelectionArea( this.control ) + 1;
				while ( true )
				{
					char[] text = new char[room];
					uint length = room, selected;
					fixed ( char* buffer = text )
					{
						Module.QueryWideRange( this.control, (ushort*)buffer, &length, &selected );
					}
					if ( selected == 0 ) return "";
					if ( length < room ) return new string( text, 0, (int)length );
					room = length + 1;
				}
			}
		}

		/// <summary>
		/// The cell at a row and column of the screen.
		/// </summary>
		public unsafe Cell this[int row, int column]
		{
			get
			{
				// Rows and Columns are read from the engine on each call, so the check follows the
				// current screen size; with 24 rows, row 24 throws.
				if ( row < 0 || row >= this.Rows || column < 0 || column >= this.Columns ) throw new ArgumentOutOfRangeException();
				// The cell takes the control's current fore and back colours as its defaults.
				return new Cell( Module.GetNativeBufferPointer( this.control )[row][column], this.ForeColor, this.BackColor );
			}
		}
		#endregion

		#region Modes
		/// <summary>
		/// Every mode setter goes through here; the handled flag the engine writes is not used.
		/// </summary>
		private unsafe void Apply( int option, uint value )
		{
			int handled;
			Module.ApplyTerminalOption( (CUnmanagedPowerVt*)this.control, option, value, &handled );
		}

		private unsafe uint Option( int option ) { return Module.GetOption( this.control, option ); }

		public unsafe TerminalType TerminalType
		{
			get { return (TerminalType)Module.GetTerminalType( this.control ); }
			// The setter passes the type's numeric value itself as the option, with value 1.
			set { this.Apply( (int)value, 1 ); }
		}

		public PrintType Print
		{
			// The controller option is checked first, so it wins when both are on; both zero means
			// Off.
			get { return this.Option( 29 ) != 0 ? PrintType.Controller : this.Option( 6 ) != 0 ? PrintType.Auto : PrintType.Off; }
			set
			{
				// The options for unwanted modes are cleared before the wanted one is set. Auto
				// clears 29 and sets 6, Controller clears 6 and sets 29, and Off clears both.
				if ( value != PrintType.Auto ) this.Apply( 6, 0 );
				if ( value != PrintType.Controller ) this.Apply( 29, 0 );
				if ( value != PrintType.Off ) this.Apply( value == PrintType.Auto ? 6 : 29, 1 );
			}
		}

		public bool AutoRepeat { get { return this.Option( 7 ) != 0; } set { this.Apply( 7, value ? 1u : 0u ); } }
		public bool AutoWrap { get { return this.Option( 8 ) != 0; } set { this.Apply( 8, value ? 1u : 0u ); } }
		public int Columns { get { return (int)this.Option( 15 ); } set { this.Apply( 15, (uint)value ); } }

		public unsafe int Rows
		{
			get { return (int)this.Option( 33 ); }
			set { this.Apply( 33, (uint)value ); }
		}

		public CursorKeys CursorKeys { get { return (CursorKeys)this.Option( 19 ); } set { this.Apply( 19, (uint)value ); } }
		public bool Inverse { get { return this.Option( 23 ) != 0; } set { this.Apply( 23, value ? 1u : 0u ); } }
		public KeyPad KeyPad { get { return (KeyPad)this.Option( 24 ); } set { this.Apply( 24, (uint)value ); } }
		public NewLine NewLine { get { return (NewLine)this.Option( 25 ); } set { this.Apply( 25, (uint)value ); } }

		/// <summary>
		/// Typed bytes are shown as well as sent (send/receive mode off).
		/// </summary>
		public bool LocalEcho { get { return this.Option( 27 ) == 0; } set { this.Apply( 27, value ? 0u : 1u ); } }
		public Scroll Scroll { get { return (Scroll)this.Option( 35 ); } set { this.Apply( 35, (uint)value ); } }

		/// <summary>
		/// The columns that hold a tab stop.
		/// </summary>
		public unsafe int[] Tabs
		{
			get
			{
				System.Collections.Generic.List<int> stops = new System.Collections.Generic.List<int>();
				// Scans Module.RowCells bytes starting at Module.TabsField in the state; each
				// nonzero byte marks a stop, and its 0-based column is reported.
				for ( int column = 0; column < Module.RowCells; column++ )
					if ( ( (byte*)this.state )[Module.TabsField + column] != 0 ) stops.Add( column );
				return stops.ToArray();
			}
			set
			{
				// 0x20000 is sent first, then each stop goes to option 40 as column + 1, so [8,
				// 16] sends 9 and 17.
				this.Apply( 40, 0x20000 );
				foreach ( int column in value ) this.Apply( 40, (uint)column + 1 );
			}
		}

		public unsafe CursorStyle CursorStyle
		{
			// The style is the int at state offset 28, the same value the Font setter and the
			// window's focus handling reapply.
			get { return (CursorStyle)( *(int*)( (byte*)this.state + 28 ) ); }
			set
			{
				Module.ApplyDisplaySetting( this.state, (int)value );
				// After a new style is applied, the caret's visibility is refreshed so it takes
				// effect.
				Module.RefreshCaretVisibility( this.state );
			}
		}

		/// <summary>
		/// The national set shown in the twelve national positions while the type is a 7-bit one.
		/// </summary>
		public unsafe NationalCharSet NationalCharSet
		{
			get { return (NationalCharSet)( *(int*)( (byte*)this.state + Module.NationalField ) ); }
			// Written straight into the state, with no Module call following it.
			set { *(int*)( (byte*)this.state + Module.NationalField ) = (int)value; }
		}
		#endregion

		#region Looks and history
		protected override unsafe void OnForeColorChanged( EventArgs e )
		{
			base.OnForeColorChanged( e );
			// ToWin32 gives a 0x00BBGGRR value, so pure red is passed as 0x0000FF.
			Module.SetForegroundColor( this.state, (uint)ColorTranslator.ToWin32( this.ForeColor ) );
		}

		protected override unsafe void OnBackColorChanged( EventArgs e )
		{
			base.OnBackColorChanged( e );
			Module.SetBackgroundColor( this.state, (uint)ColorTranslator.ToWin32( this.BackColor ) );
		}

		/// <summary>
		/// Kept in a managed field because the getter never reads the state; the initial value
		/// reaches the engine only once the setter runs.
		/// </summary>
		private Color boldColor = SystemColors.WindowText;

		/// <summary>
		/// The colour of bold text in the default colour.
		/// </summary>
		public unsafe Color BoldColor
		{
			get { return this.boldColor; }
			set
			{
				this.boldColor = value;
				Module.SetHighlightColor( this.state, (uint)ColorTranslator.ToWin32( value ) );
			}
		}

		/// <summary>
		/// The font the screen is drawn with; the engine builds its fonts from it.
		/// </summary>
		public new unsafe Font Font
		{
			get { return this.font; }
			set
			{
				this.font = value;
				// The face goes out NUL-terminated in the system's default ANSI code page, as the
				// native sbyte* expects.
				byte[] name = System.Text.Encoding.Default.GetBytes( value.Name + "\0" );
				fixed ( byte* face = name )
				{
					// Points become pixels at 96 per inch and are negated as a GDI character
					// height: 10 pt gives 10 * 96 / 72 = 13.33, rounded to 13 and passed as -13.
					Module.BuildFonts( this.state, (sbyte*)face, -(int)Math.Round( value.Size * 96 / 72 ), (int)value.CharSet );
				}
				// Reapplies the current cursor style from offset 28 so the display picks up the
				// new fonts.
				Module.ApplyDisplaySetting( this.state, *(int*)( (byte*)this.state + 28 ) );
			}
		}

		/// <summary>
		/// How many lines scrolled off the top are kept.
		/// </summary>
		public unsafe int HistoryLines
		{
			// Read from the state at offset 7192, but set through the block with SetLineCount.
			get { return *(int*)( (byte*)this.state + 7192 ); }
			set { Module.SetLineCount( this.control, value ); }
		}

		/// <summary>
		/// The first line shown: 0 is the oldest kept line, the history's count the live screen.
		/// </summary>
		public unsafe int TopLine
		{
			get { return Module.GetTopLine( this.control ); }
			set
			{
				// Both the block's top line and the state's scroll position are updated.
				Module.SetTopLine( this.control, value );
				Module.ScrollToLine( this.state, value );
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Each raises its event only when a handler is attached; being protected internal virtual,
		/// they can be called from within the assembly and overridden by subclasses.
		/// </summary>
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
		/// The terminal window's focus and mouse messages, raised as the control's own events.
		/// </summary>
		internal void MyWndProc( ref Message m )
		{
			// x is the signed low word of lParam and y the high word: 0x00140030 gives x 48 and y
			// 20. The message range picks the button, 0x201 to 0x203 being left, 0x204 to 0x206
			// right and the rest middle. Double-click messages count 2 clicks.
			int l = m.LParam.ToInt32(), w = m.WParam.ToInt32();
			MouseButtons buttons = m.Msg <= 0x203 ? MouseButtons.Left : m.Msg <= 0x206 ? MouseButtons.Right : MouseButtons.Middle;
			MouseEventArgs mouse = new MouseEventArgs( buttons, m.Msg == 0x203 || m.Msg == 0x206 || m.Msg == 0x209 ? 2 : 1, (short)l, l >> 16, 0 );
			switch ( m.Msg )
			{
				case 0x7: this.OnGotFocus( EventArgs.Empty ); break;
				case 0x8: this.OnLostFocus( EventArgs.Empty ); break;
				// On a move, the current state of the mouse buttons is reported instead of the
				// range-derived button.
				case 0x200: this.OnMouseMove( new MouseEventArgs( Control.MouseButtons, 0, (short)l, l >> 16, 0 ) ); break;
				case 0x201: case 0x204: case 0x207: this.OnMouseDown( mouse ); break;
				// A button-up raises MouseUp and then MouseClick.
				case 0x202: case 0x205: case 0x208: this.OnMouseUp( mouse ); this.OnMouseClick( mouse ); break;
				case 0x203: case 0x206: case 0x209: this.OnMouseDoubleClick( mouse ); break;
				case 0x2a1: this.OnMouseHover( EventArgs.Empty ); break;
				case 0x2a3: this.OnMouseLeave( EventArgs.Empty ); break;
			}
		}
		#endregion
	}
}
