// Stand-in for the Windows user calls the module makes: window classes, child windows whose
// messages reach the class's window procedure, posting, invalidation, a vertical scroll bar, caret,
// timers, key state and system colours, over Mono's Windows Forms. Not the Windows code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace NativeStandIn
{
	[UnmanagedFunctionPointer( CallingConvention.StdCall )]
	public delegate int WindowProcedure( int window, uint message, uint wParam, int lParam );

	public static unsafe class User
	{
		static readonly Dictionary<string, WindowProcedure> classes = new Dictionary<string, WindowProcedure>();

		public static ushort RegisterClass( string name, IntPtr procedure )
		{
			classes[name] = (WindowProcedure)Marshal.GetDelegateForFunctionPointer( procedure, typeof( WindowProcedure ) );
			return (ushort)classes.Count;
		}

		/// <summary>
		/// Makes a child control of the class inside the parent's control, with a vertical bar when
		/// the style holds WS_VSCROLL; WM_CREATE reaches the procedure before this returns, its
		/// lParam pointing at a block whose first field is param.
		/// </summary>
		public static int CreateWindow( string className, uint style, int width, int height, int parent, void* param )
		{
			WindowProcedure procedure;
			if ( !classes.TryGetValue( className, out procedure ) ) return 0;
			Control owner = Control.FromHandle( new IntPtr( parent ) );
			ChildWindow child = new ChildWindow( procedure, ( style & 0x200000 ) != 0 );
			if ( width > 0 && height > 0 ) child.Size = new Size( width, height );
			else if ( owner != null ) child.Size = owner.ClientSize;
			int handle = child.Handle.ToInt32();
			void* create = Kernel.GlobalAlloc( 48 );
			*(int*)create = (int)param;
			procedure( handle, 1, 0, (int)create );
			Kernel.GlobalFree( create );
			if ( owner != null ) owner.Controls.Add( child );
			return handle;
		}

		internal static ChildWindow Find( int window )
		{
			ChildWindow child = window == 0 ? null : Control.FromHandle( new IntPtr( window ) ) as ChildWindow;
			return child != null && !child.IsDisposed ? child : null;
		}

		public static int Exists( int window ) { return Find( window ) != null ? 1 : 0; }

		public static int Post( int window, uint message, uint wParam, int lParam )
		{
			ChildWindow child = Find( window );
			if ( child == null || !child.IsHandleCreated ) return 0;
			child.BeginInvoke( (MethodInvoker)delegate { if ( !child.IsDisposed ) child.Procedure( window, message, wParam, lParam ); } );
			return 1;
		}

		public static int Send( int window, uint message, uint wParam, int lParam )
		{
			ChildWindow child = Find( window );
			return child == null ? 0 : child.Procedure( window, message, wParam, lParam );
		}

		public static int Invalidate( int window )
		{
			ChildWindow child = Find( window );
			if ( child == null ) return 0;
			child.Invalidate();
			return 1;
		}

		public static int Destroy( int window )
		{
			ChildWindow child = Find( window );
			if ( child == null ) return 0;
			child.Dispose();
			return 1;
		}

		public static int Move( int window, int x, int y, int width, int height )
		{
			ChildWindow child = Find( window );
			if ( child == null ) return 0;
			child.SetBounds( x, y, width, height );
			return 1;
		}

		/// <summary>
		/// Sets the scroll position of bar 0 (horizontal) or 1 (vertical); returns the old one.
		/// </summary>
		public static int SetScrollPosition( int window, int bar, int position )
		{
			ChildWindow child = Find( window );
			if ( child == null ) return 0;
			int old = child.ScrollPositions[bar & 1];
			child.ScrollPositions[bar & 1] = position;
			child.ShowScrollPosition();
			return old;
		}

		/// <summary>
		/// Sets the vertical bar's range and page (the rows a thumb spans); returns its position.
		/// </summary>
		public static int SetScrollInfo( int window, int bar, int minimum, int maximum, int page )
		{
			ChildWindow child = Find( window );
			if ( child == null || child.Bar == null || bar != 1 ) return 0;
			child.Bar.Minimum = minimum;
			child.Bar.Maximum = maximum;
			child.Bar.LargeChange = Math.Max( 1, page );
			child.ShowScrollPosition();
			return child.Bar.Value;
		}

		public static int CreateCaret( int window, int width, int height )
		{
			ChildWindow child = Find( window );
			if ( child == null ) return 0;
			child.Caret.Size = new Size( width, height );
			child.Invalidate();
			return 1;
		}

		public static int DestroyCaret( int window )
		{
			ChildWindow child = Find( window );
			if ( child == null ) return 0;
			child.Caret = Rectangle.Empty;
			child.CaretShown = false;
			return 1;
		}

		public static int SetCaretPosition( int window, int x, int y )
		{
			ChildWindow child = Find( window );
			if ( child == null ) return 0;
			child.Caret.Location = new Point( x, y );
			child.Invalidate();
			return 1;
		}

		public static int ShowCaret( int window, int shown )
		{
			ChildWindow child = Find( window );
			if ( child == null ) return 0;
			child.CaretShown = shown != 0;
			child.Invalidate();
			return 1;
		}

		/// <summary>
		/// Sends WM_TIMER (0x113) to the window every interval.
		/// </summary>
		public static int SetTimer( int window, int interval )
		{
			ChildWindow child = Find( window );
			if ( child == null ) return 0;
			Timer timer = new Timer { Interval = Math.Max( 1, interval ) };
			timer.Tick += delegate { if ( child.IsDisposed ) timer.Dispose(); else child.Procedure( window, 0x113, 1, 0 ); };
			child.Disposed += delegate { timer.Dispose(); };
			timer.Start();
			return 1;
		}

		/// <summary>
		/// Shift (16), Control (17) and Alt (18): negative while held.
		/// </summary>
		public static short KeyState( int key )
		{
			Keys modifiers = Control.ModifierKeys;
			bool down = key == 16 ? ( modifiers & Keys.Shift ) != 0 : key == 17 ? ( modifiers & Keys.Control ) != 0 : key == 18 && ( modifiers & Keys.Alt ) != 0;
			return down ? (short)-32768 : (short)0;
		}

		static readonly Color[] systemColors = {
			SystemColors.ScrollBar, SystemColors.Desktop, SystemColors.ActiveCaption, SystemColors.InactiveCaption, SystemColors.Menu,
			SystemColors.Window, SystemColors.WindowFrame, SystemColors.MenuText, SystemColors.WindowText, SystemColors.ActiveCaptionText,
			SystemColors.ActiveBorder, SystemColors.InactiveBorder, SystemColors.AppWorkspace, SystemColors.Highlight, SystemColors.HighlightText,
			SystemColors.Control, SystemColors.ControlDark, SystemColors.GrayText, SystemColors.ControlText, SystemColors.InactiveCaptionText,
			SystemColors.ControlLightLight };

		/// <summary>
		/// A system colour by its Windows index, red in the low byte.
		/// </summary>
		public static uint SystemColor( int index )
		{
			return (uint)ColorTranslator.ToWin32( index >= 0 && index < systemColors.Length ? systemColors[index] : SystemColors.Window );
		}
	}

	/// <summary>
	/// A window of a registered class: its messages go to the class's procedure, then to the
	/// default handling; a paint runs the procedure's WM_PAINT over the paint's Graphics.
	/// </summary>
	internal class ChildWindow : Control
	{
		internal readonly WindowProcedure Procedure;
		internal readonly int[] ScrollPositions = new int[2];
		internal Rectangle Caret;
		internal bool CaretShown;
		internal Graphics PaintGraphics;
		internal readonly VScrollBar Bar;
		readonly HashSet<int> keysDown = new HashSet<int>();
		bool charSeen;

		internal ChildWindow( WindowProcedure procedure, bool verticalBar )
		{
			Procedure = procedure;
			SetStyle( ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.Selectable, true );
			if ( verticalBar )
			{
				Bar = new VScrollBar { Dock = DockStyle.Right, Maximum = 0, LargeChange = 1 };
				Bar.Scroll += OnBarScroll;
				// Like Windows' own bar, it never keeps the keyboard.
				Bar.GotFocus += delegate { Focus(); };
				Controls.Add( Bar );
			}
		}

		internal void ShowScrollPosition()
		{
			if ( Bar != null ) Bar.Value = Math.Max( Bar.Minimum, Math.Min( ScrollPositions[1], Bar.Maximum - Bar.LargeChange + 1 ) );
		}

		/// <summary>
		/// A click or drag on the bar reaches the procedure as Windows sends it: WM_VSCROLL with the
		/// code in the low word and the thumb position in the high word. The bar then shows the
		/// position the procedure set.
		/// </summary>
		void OnBarScroll( object sender, ScrollEventArgs e )
		{
			Procedure( Handle.ToInt32(), 0x115, (uint)e.Type | (uint)e.NewValue << 16, 0 );
			e.NewValue = Bar.Value;
		}

		protected override bool IsInputKey( Keys keyData ) { return true; }
		protected override bool IsInputChar( char charCode ) { return true; }

		/// <summary>
		/// Hands Mono's messages to the procedure as Windows delivers them: a key down has bit 30
		/// set only while its key up is not seen yet, and one WM_CHAR follows a key down.
		/// </summary>
		protected override void WndProc( ref Message m )
		{
			int key = (int)m.WParam.ToInt64(), lParam = (int)m.LParam.ToInt64();
			// The bar's own WM_VSCROLL (lParam its handle) carries no position: OnBarScroll sends it.
			bool pass = m.Msg != 0xF && m.Msg != 0x14 && m.Msg != 1 && IsHandleCreated && !( m.Msg == 0x115 && lParam != 0 );
			switch ( m.Msg )
			{
				case 0x100: case 0x104:
					lParam = keysDown.Add( key ) ? lParam & ~0x40000000 : lParam | 0x40000000;
					charSeen = false;
					break;
				case 0x101: case 0x105: keysDown.Remove( key ); break;
				case 8: keysDown.Clear(); break; // a key let go in another window is up
				case 0x102:
					pass &= !charSeen;
					charSeen = true;
					break;
			}
			if ( pass ) Procedure( m.HWnd.ToInt32(), (uint)m.Msg, (uint)key, lParam );
			base.WndProc( ref m );
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			PaintGraphics = e.Graphics;
			try { Procedure( Handle.ToInt32(), 0xF, 0, 0 ); }
			finally { PaintGraphics = null; }
			if ( CaretShown && !Caret.Size.IsEmpty )
				using ( Brush brush = new SolidBrush( Color.FromArgb( 150, Color.Gray ) ) )
					e.Graphics.FillRectangle( brush, Caret );
		}
	}
}
