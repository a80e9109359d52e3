/*
 * Drives the engine on a fresh Vt's state block, disposed after each test: text goes in as bytes
 * through WriteTextBytes, keys go in through HandleKey, and the tests read back trimmed rows,
 * packed cells, the cursor and the bytes that VtKeyPress reports.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dart.PowerTCP.Emulation;
using Xunit;

/// <summary>
/// The engine through WriteTextBytes on the state block a Vt makes.
/// </summary>
public unsafe class EngineTests : IDisposable
{
	readonly Vt vt = new Vt();

	public void Dispose() { vt.Dispose(); }

	void Write( string text )
	{
		byte[] bytes = Encoding.GetEncoding( 28591 ).GetBytes( text );
		fixed ( byte* data = bytes ) Module.WriteTextBytes( vt.State, data, (uint)bytes.Length );
	}

	string Row( int row ) { return VtTests.Lines( vt )[row].TrimEnd(); }

	uint Cell( int row, int column ) { return Module.GetBufferPointer( vt.State )[row][column]; }

	int[] Cursor()
	{
		int column, row;
		Module.GetCursorCoordinates( vt.State, &column, &row );
		return new[] { row, column };
	}

	[Fact]
	public void CursorMovesAndErases()
	{
		// ESC[3;5H puts X at row 2, column 4 (zero-based), leaving the cursor at column 5. ESC[A
		// moves it up to row 1 for Y. ESC[2D and ESC[B bring it back so that z overwrites X.
		// ESC[10G then puts '!' at column 9.
		Write( "abcdef\u001b[3;5HX\u001b[AY\u001b[2D\u001b[Bz\u001b[10G!" );
		Assert.Equal( "abcdef", Row( 0 ) );
		Assert.Equal( "     Y", Row( 1 ) );
		Assert.Equal( "    z    !", Row( 2 ) );
		Write( "\u001b[1;3H\u001b[K\u001b[3;2H\u001b[1K" );
		Assert.Equal( "ab", Row( 0 ) );
		Assert.Equal( "    z    !", Row( 2 ) );
		// Deleting two cells at column 4 pulls '!' left from column 9 to column 7; inserting one
		// blank pushes it back to 8.
		Write( "\u001b[3;5H\u001b[2P" );
		Assert.Equal( "       !", Row( 2 ) );
		Write( "\u001b[1@" );
		Assert.Equal( "        !", Row( 2 ) );
		Write( "\u001b[2J" );
		Assert.Equal( "", vt.Text.Trim() );
		Write( "\u001b[5d\u001b[7Gq" );
		Assert.Equal( new[] { 4, 7 }, Cursor() );
	}

	[Fact]
	public void GraphicRenditionSetsTheCellBits()
	{
		// The six codes together set the high bits shown for 'a'. Each matching off code clears
		// its own part, so 'b' is the bare character, and 0 clears the bits that 31 set before
		// 'd'.
		Write( "\u001b[1;4;5;7;33;44ma\u001b[22;24;25;27;39;49mb\u001b[31mc\u001b[0md" );
		Assert.Equal( 0x27000000u | 0xF0000u | 'a', Cell( 0, 0 ) );
		Assert.Equal( (uint)'b', Cell( 0, 1 ) );
		Assert.Equal( 0x5000000u | 'c', Cell( 0, 2 ) );
		Assert.Equal( (uint)'d', Cell( 0, 3 ) );
	}

	[Fact]
	public void ScrollRegionScrollsOnlyItsRows()
	{
		// With rows 1-3 as the region, the line feed on row 3 scrolls "1" out and "new" fills row
		// 3. Reverse index on row 1 then scrolls down, dropping "new" while row 4 is untouched.
		Write( "top\r\n1\r\n2\r\n3\u001b[2;4r\u001b[4;1H\nnew\u001b[2;1H\u001bMback" );
		Assert.Equal( new[] { "top", "back", "2", "3", "" }, new[] { Row( 0 ), Row( 1 ), Row( 2 ), Row( 3 ), Row( 4 ) } );
		Write( "\u001b[r" );
		Assert.Equal( new[] { 0, 0 }, Cursor() );
	}

	[Fact]
	public void AutoWrapOnAndOff()
	{
		Write( new string( 'a', 80 ) + "b" );
		Assert.Equal( "b", Row( 1 ) );
		// With wrapping off, each character past column 79 overwrites the last cell, so e replaces
		// d.
		Write( "\u001b[?7l\u001b[3;1H" + new string( 'c', 80 ) + "de" );
		Assert.Equal( new string( 'c', 79 ) + "e", Row( 2 ) );
		Assert.Equal( "", Row( 3 ) );
	}

	[Fact]
	public void Vt52ModeAndSpecialGraphics()
	{
		Write( "\u001b[?2l" );
		Assert.Equal( TerminalType.Vt52, vt.TerminalType );
		// ESC Y takes row and column as bytes offset by 32, which puts x at row 2, column 5. Only
		// the q between ESC F and ESC G shows as '-'.
		Write( "\u001bY\x22\x25x\u001bAy\u001bFq\u001bGq\u001b[" );
		Assert.Equal( "      y-q", Row( 1 ) );
		Assert.Equal( "     x", Row( 2 ) );
		Write( "\u001b<\u001b(0lqk\u001b(B\x0eq\x0fq" );
		Assert.Equal( TerminalType.Vt100, vt.TerminalType );
		Assert.Equal( 0x100000u | 'l', Cell( 1, 9 ) );
		Assert.Equal( "      y-q+-+qq", Row( 1 ) );
		Write( "\u001b#6" );
		Assert.Equal( Styles.DoubleWide, vt[1, 0].Styles );
	}

	[Fact]
	public void SevenBitTypesShowTheNationalSet()
	{
		vt.NationalCharSet = NationalCharSet.German;
		// The first '[' is written before the 7-bit type is chosen and stays '['; the second is
		// written after it and shows the German set's 'Ä'.
		Write( "[\u001b[62;1\"p[" );
		Assert.Equal( TerminalType.Vt220_7, vt.TerminalType );
		Assert.Equal( "[Ä", Row( 0 ) );
	}

	[Fact]
	public void ModeSequenceChangesTheOptionAndCallsBack()
	{
		var events = new List<string>();
		vt.CursorKeysChanged += ( s, e ) => events.Add( "keys" );
		vt.ScreenSizeChanged += ( s, e ) => events.Add( "size" );
		vt.TabsChanged += ( s, e ) => events.Add( "tabs" );
		vt.LocalEchoChanged += ( s, e ) => events.Add( "echo" );
		Write( "\u001b[?1h\u001b[?3h\u001b[12l\u001b[3g\u001b[5GX\u001bH\r\tY" );
		Assert.Equal( CursorKeys.Application, vt.CursorKeys );
		Assert.Equal( 132, vt.Columns );
		Assert.True( vt.LocalEcho );
		Assert.Equal( new[] { 5 }, vt.Tabs );
		Assert.Equal( "    XY", Row( 0 ) );
		// Each change raises its own event once, in order; clearing all tabs and then setting one
		// each raise TabsChanged.
		Assert.Equal( new[] { "keys", "size", "echo", "tabs", "tabs" }, events );
	}

	[Fact]
	public void KeyBytesFollowCursorKeyAndKeypadModes()
	{
		var sent = new List<string>();
		vt.VtKeyPress += ( s, e ) => sent.Add( Encoding.ASCII.GetString( e.Data ) );
		// 37 and 97 are the Left and numpad-1 virtual keys, and 0x10000 marks a typed character.
		// Three of the eleven calls add no bytes. Numpad 1 sends ESC O q only in application
		// keypad mode, and its typed '1' is then dropped.
		Module.HandleKey( vt.State, 37, 0 );
		Module.HandleKey( vt.State, 97, 0 );
		Module.HandleKey( vt.State, '1', 0x10000 );
		vt.CursorKeys = CursorKeys.Application;
		vt.KeyPad = KeyPad.Application;
		vt.NewLine = NewLine.CrLf;
		Module.HandleKey( vt.State, 37, 0 );
		Module.HandleKey( vt.State, 97, 0 );
		Module.HandleKey( vt.State, '1', 0x10000 );
		Module.HandleKey( vt.State, 13, 0x10000 );
		vt.TerminalType = TerminalType.Vt52;
		Module.HandleKey( vt.State, 37, 0 );
		Module.HandleKey( vt.State, 97, 0 );
		Module.HandleKey( vt.State, 8, 0 );
		Module.HandleKey( vt.State, 8, 0x10000 );
		Assert.Equal( new[] { "\u001b[D", "1", "\u001bOD", "\u001bOq", "\r\n", "\u001bD", "\u001b?q", "\x7f" }, sent );
	}

	[Fact]
	public void HexStringDigitsAreWeighedByTheStringsLength()
	{
		fixed ( byte* text = Encoding.ASCII.GetBytes( "1F0\0" ) ) Assert.Equal( 0x1F0, Module.ParseHexString( vt.State, (sbyte*)text ) );
	}
}
