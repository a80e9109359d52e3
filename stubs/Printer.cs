// Stand-in for the Windows printer: a printer device context whose pages are written as plain
// text lines to a file named from the device, in the folder that VT_PRINTER_FOLDER names (the
// temporary folder when unset). Not the Windows code; written from the module's callers.
using System;
using System.IO;

namespace NativeStandIn
{
	public static class Printer
	{
		/// <summary>
		/// The default printer as the profile's "device" entry: name, driver, port.
		/// </summary>
		public const string DefaultDevice = "TextPrinter,winspool,FILE:";

		public static string Folder
		{
			get { return Environment.GetEnvironmentVariable( "VT_PRINTER_FOLDER" ) ?? Path.GetTempPath(); }
		}

		internal class Document
		{
			internal string Path;
			internal StreamWriter Writer;

			internal int Write( string text )
			{
				if ( Writer == null ) return 0;
				Writer.WriteLine( text );
				Writer.Flush();
				return 1;
			}

			internal void Close()
			{
				if ( Writer != null ) Writer.Dispose();
				Writer = null;
			}
		}

		public static int CreateDc( string driver, string device )
		{
			if ( string.IsNullOrEmpty( device ) ) return 0;
			return Gdi.Add( new Gdi.DeviceContext { Document = new Document { Path = System.IO.Path.Combine( Folder, device + ".txt" ) }, Font = Gdi.StockObject( 16 ) } );
		}

		/// <summary>
		/// Starts a document: its lines are added to the device's file.
		/// </summary>
		public static int StartDocument( int dc )
		{
			Gdi.DeviceContext context = Gdi.Get<Gdi.DeviceContext>( dc );
			if ( context == null || context.Document == null ) return 0;
			Directory.CreateDirectory( Printer.Folder );
			context.Document.Writer = new StreamWriter( context.Document.Path, true );
			return 1;
		}

		/// <summary>
		/// The "device" entry of the "windows" section names the default printer; others give the default.
		/// </summary>
		public static unsafe uint ProfileString( string section, string key, string fallback, sbyte* buffer, uint size )
		{
			string value = section == "windows" && key == "device" ? DefaultDevice : fallback ?? "";
			uint count = 0;
			for ( ; count < value.Length && count + 1 < size; count++ ) buffer[count] = (sbyte)value[(int)count];
			if ( size > 0 ) buffer[count] = 0;
			return count;
		}

		/// <summary>
		/// Ends a page; the file takes the next page's lines after it.
		/// </summary>
		public static int EndPage( int dc )
		{
			Gdi.DeviceContext context = Gdi.Get<Gdi.DeviceContext>( dc );
			return context != null && context.Document != null && context.Document.Writer != null ? 1 : 0;
		}

		public static int EndDocument( int dc )
		{
			Gdi.DeviceContext context = Gdi.Get<Gdi.DeviceContext>( dc );
			if ( context == null || context.Document == null ) return 0;
			context.Document.Close();
			return 1;
		}
	}
}
