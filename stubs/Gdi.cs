// Stand-in for the Windows GDI calls the module makes: device contexts over a paint's Graphics,
// fonts from a LOGFONT, brushes, stock objects, filling, text out, text metrics and font-family
// enumeration, over System.Drawing. Not the Windows code; written from the module's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Text;

namespace NativeStandIn
{
	public static unsafe class Gdi
	{
		internal class DeviceContext
		{
			internal Graphics Graphics;
			internal int Font, Brush;
			internal Color Text = Color.Black, Back = Color.White;
			internal bool OwnsGraphics;
			internal Printer.Document Document;
		}

		internal class FontObject
		{
			internal string Face;
			internal int Height, Width;
			internal System.Drawing.Font Font;
			internal int CellWidth;
		}

		static readonly Dictionary<int, object> objects = new Dictionary<int, object>();
		static int next = 64;

		internal static int Add( object value )
		{
			lock ( objects ) { objects[++next] = value; return next; }
		}

		internal static T Get<T>( int handle ) where T : class
		{
			object value;
			lock ( objects ) return objects.TryGetValue( handle, out value ) ? value as T : null;
		}

		/// <summary>
		/// Stock object n (a brush below 10, a fixed font from 10 on), made once and never deleted.
		/// </summary>
		public static int StockObject( int index )
		{
			lock ( objects )
			{
				if ( !objects.ContainsKey( index + 1 ) )
					objects[index + 1] = index < 10 ? (object)( index == 5 ? Color.Empty : Color.FromArgb( 255 * ( 4 - Math.Min( index, 4 ) ) / 4, 255 * ( 4 - Math.Min( index, 4 ) ) / 4, 255 * ( 4 - Math.Min( index, 4 ) ) / 4 ) )
						: NewFont( FontFamily.GenericMonospace.Name, -13, 0, 400, false, false );
				return index + 1;
			}
		}

		public static int CreateBrush( uint color ) { return Add( ColorTranslator.FromWin32( (int)( color & 0xFFFFFF ) ) ); }

		public static int CreateFont( string face, int height, int width, int weight, bool italic, bool underline )
		{
			return Add( NewFont( face, height, width, weight, italic, underline ) );
		}

		static FontObject NewFont( string face, int height, int width, int weight, bool italic, bool underline )
		{
			FontStyle style = ( weight >= 700 ? FontStyle.Bold : 0 ) | ( italic ? FontStyle.Italic : 0 ) | ( underline ? FontStyle.Underline : 0 );
			System.Drawing.Font font = new System.Drawing.Font( face, Math.Max( 1, Math.Abs( height == 0 ? 13 : height ) ), style, GraphicsUnit.Pixel );
			FontObject result = new FontObject { Face = font.Name, Height = font.Height, Width = width, Font = font };
			using ( Bitmap bitmap = new Bitmap( 1, 1 ) )
			using ( Graphics graphics = Graphics.FromImage( bitmap ) )
				result.CellWidth = (int)Math.Round( graphics.MeasureString( "MMMMMMMMMM", font, PointF.Empty, StringFormat.GenericTypographic ).Width / 10 );
			if ( width == 0 ) result.Width = Math.Max( 1, result.CellWidth );
			return result;
		}

		public static string FontFace( int font ) { FontObject value = Get<FontObject>( font ); return value == null ? null : value.Face; }
		public static float FontSize( int font ) { FontObject value = Get<FontObject>( font ); return value == null ? 0 : value.Font.SizeInPoints; }

		/// <summary>
		/// Deletes a font, brush or device context.
		/// </summary>
		public static int Delete( int handle )
		{
			object value;
			lock ( objects )
			{
				if ( handle <= 64 || !objects.TryGetValue( handle, out value ) ) return 0;
				objects.Remove( handle );
			}
			FontObject font = value as FontObject;
			if ( font != null ) font.Font.Dispose();
			DeviceContext dc = value as DeviceContext;
			if ( dc != null && dc.OwnsGraphics ) dc.Graphics.Dispose();
			if ( dc != null && dc.Document != null ) dc.Document.Close();
			return 1;
		}

		/// <summary>
		/// A device context over the Graphics of the window's paint in progress.
		/// </summary>
		public static int BeginPaint( int window )
		{
			ChildWindow child = User.Find( window );
			if ( child == null || child.PaintGraphics == null ) return 0;
			return Add( new DeviceContext { Graphics = child.PaintGraphics, Font = StockObject( 16 ) } );
		}

		public static int WindowDc( int window )
		{
			ChildWindow child = User.Find( window );
			if ( window != 0 && child == null ) return 0;
			// Window 0 is the screen: a context for fonts and metrics, with nothing to draw on.
			return Add( new DeviceContext { Graphics = child == null ? null : child.CreateGraphics(), OwnsGraphics = child != null, Font = StockObject( 16 ) } );
		}

		/// <summary>
		/// Selects a font or brush; returns the one it replaces.
		/// </summary>
		public static int Select( int dc, int handle )
		{
			DeviceContext context = Get<DeviceContext>( dc );
			object value = Get<object>( handle );
			if ( context == null || value == null ) return 0;
			int old;
			if ( value is FontObject ) { old = context.Font; context.Font = handle; }
			else { old = context.Brush; context.Brush = handle; }
			return old;
		}

		public static uint SetTextColor( int dc, uint color )
		{
			DeviceContext context = Get<DeviceContext>( dc );
			if ( context == null ) return 0;
			uint old = (uint)ColorTranslator.ToWin32( context.Text );
			context.Text = ColorTranslator.FromWin32( (int)( color & 0xFFFFFF ) );
			return old;
		}

		public static uint SetBackColor( int dc, uint color )
		{
			DeviceContext context = Get<DeviceContext>( dc );
			if ( context == null ) return 0;
			uint old = (uint)ColorTranslator.ToWin32( context.Back );
			context.Back = ColorTranslator.FromWin32( (int)( color & 0xFFFFFF ) );
			return old;
		}

		public static int FillRectangle( int dc, int left, int top, int right, int bottom, int brush )
		{
			DeviceContext context = Get<DeviceContext>( dc );
			object color = Get<object>( brush );
			if ( context == null || !( color is Color ) || context.Graphics == null ) return 0;
			using ( SolidBrush solid = new SolidBrush( (Color)color ) )
				context.Graphics.FillRectangle( solid, left, top, right - left, bottom - top );
			return 1;
		}

		/// <summary>
		/// Draws the text in cells of the selected font, over the background colour; on a printer
		/// context it becomes a line of the printed page.
		/// </summary>
		public static int TextOut( int dc, int x, int y, string text )
		{
			DeviceContext context = Get<DeviceContext>( dc );
			if ( context == null ) return 0;
			if ( context.Document != null ) return context.Document.Write( text );
			FontObject font = Get<FontObject>( context.Font ) ?? Get<FontObject>( StockObject( 16 ) );
			using ( SolidBrush back = new SolidBrush( context.Back ) )
			using ( SolidBrush fore = new SolidBrush( context.Text ) )
			{
				context.Graphics.FillRectangle( back, x, y, font.Width * text.Length, font.Height );
				for ( int i = 0; i < text.Length; i++ )
				{
					var state = context.Graphics.Save();
					context.Graphics.TranslateTransform( x + i * font.Width, y );
					context.Graphics.ScaleTransform( (float)font.Width / Math.Max( 1, font.CellWidth ), 1 );
					context.Graphics.DrawString( text[i].ToString(), font.Font, fore, 0, 0, StringFormat.GenericTypographic );
					context.Graphics.Restore( state );
				}
			}
			return 1;
		}

		public static int TextMetrics( int dc, out int height, out int averageWidth )
		{
			DeviceContext context = Get<DeviceContext>( dc );
			FontObject font = context == null ? null : Get<FontObject>( context.Font );
			height = font == null ? 0 : font.Height;
			averageWidth = font == null ? 0 : font.Width;
			return font == null ? 0 : 1;
		}

		/// <summary>
		/// Calls back once a family with the bytes of an enumeration record: the character set at
		/// byte 23, the pitch (1 fixed, 2 variable) at byte 27 and the face name from byte 28.
		/// </summary>
		public static int EnumFontFamilies( Func<IntPtr, uint, int> callback )
		{
			byte* record = stackalloc byte[188];
			using ( InstalledFontCollection installed = new InstalledFontCollection() )
			using ( Bitmap bitmap = new Bitmap( 1, 1 ) )
			using ( Graphics graphics = Graphics.FromImage( bitmap ) )
				foreach ( FontFamily family in installed.Families )
				{
					if ( !family.IsStyleAvailable( FontStyle.Regular ) ) continue;
					bool fixedPitch;
					using ( System.Drawing.Font font = new System.Drawing.Font( family, 12, FontStyle.Regular, GraphicsUnit.Pixel ) )
						fixedPitch = Math.Abs( graphics.MeasureString( "iiii", font, PointF.Empty, StringFormat.GenericTypographic ).Width
							- graphics.MeasureString( "WWWW", font, PointF.Empty, StringFormat.GenericTypographic ).Width ) < 0.5;
					for ( int i = 0; i < 188; i++ ) record[i] = 0;
					*(int*)record = -12;
					*(int*)( record + 16 ) = 400;
					record[27] = (byte)( fixedPitch ? 1 : 2 );
					byte[] name = Encoding.Default.GetBytes( family.Name );
					for ( int i = 0; i < name.Length && i < 31; i++ ) record[28 + i] = name[i];
					if ( callback( (IntPtr)record, 4 ) == 0 ) return 0;
				}
			return 1;
		}
	}
}
