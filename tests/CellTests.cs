/*
 * Checks how a Cell unpacks one packed uint into colours, styles and a displayable character.
 */
using System.Drawing;
using Dart.PowerTCP.Emulation;
using Xunit;

public class CellTests
{
	[Fact]
	public void PackedValueDecodesColoursStylesAndCharacter()
	{
		// The low byte 0x41 is the character, read back as "A"; the high bits set here give red on
		// white, bold and underlined, overriding the two Color arguments.
		Cell cell = new Cell( 0x85000041 | 0x20000 | 0x80000, Color.Gray, Color.Navy );
		Assert.Equal( Color.Red, cell.ForeColor );
		Assert.Equal( Color.White, cell.BackColor );
		Assert.Equal( Styles.Bold | Styles.Underline, cell.Styles );
		Assert.Equal( "A", cell.ToString() );

		Cell plain = new Cell( 0x90000041, Color.Gray, Color.Navy );
		Assert.Equal( Color.Gray, plain.ForeColor );
		Assert.Equal( Color.Navy, plain.BackColor );
	}

	[Fact]
	public void LineSizeFieldAndSpecialGraphics()
	{
		Assert.Equal( Styles.DoubleWide, new Cell( 0xC00041, Color.Black, Color.White ).Styles );
		Assert.Equal( Styles.DoubleHighTop, new Cell( 0x400041, Color.Black, Color.White ).Styles );
		Assert.Equal( Styles.DoubleHighBottom, new Cell( 0x800041, Color.Black, Color.White ).Styles );
		// Bit 0x100000 marks a special-graphics cell: a stored 'l', 'q' or 'x' reads back as '+',
		// '-' or '|', while a plain 'x' stays itself.
		Assert.Equal( (byte)'+', new Cell( 0x100000 | 'l', Color.Black, Color.White ).Character );
		Assert.Equal( (byte)'-', new Cell( 0x100000 | 'q', Color.Black, Color.White ).Character );
		Assert.Equal( (byte)'|', new Cell( 0x100000 | 'x', Color.Black, Color.White ).Character );
		Assert.Equal( (byte)'x', new Cell( 'x', Color.Black, Color.White ).Character );
	}
}
