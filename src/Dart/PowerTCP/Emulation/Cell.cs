using System.Drawing;

using Dart.PowerTCP.Emulation;


namespace Dart.PowerTCP.Emulation
{
	/// <summary>
	/// Cell is a single dot-matrix character cell including
	/// a character, a foreground color, and a background color
	/// </summary>
	[Microsoft.VisualC.MiscellaneousBits(1)]
	public struct Cell
	{	uint val;
		/// <summary>
		/// Resolved once in the constructor from val's colour bits, so later changes to the default
		/// colours do not affect an existing cell.
		/// </summary>
		Color color, bcolor;

		/// <summary>
		/// Initializes a new instance of the Cell class.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="foreColor"></param>
		/// <param name="backColor"></param>
		public Cell(uint val, Color foreColor, Color backColor)
		{
			this.val = val;

			// Bits 24-27 pick the foreground: 1..8 give a fixed colour, and 0 or 9..15 fall back
			// to foreColor. Example: val 0x05000041 gives Red.
			if((this.val&0xf000000)==0x1000000)
				this.color=Color.Black;
			else if((this.val&0xf000000)==0x2000000)
				this.color=Color.Blue;
			else if((this.val&0xf000000)==0x3000000)
				this.color=Color.Green;
			else if((this.val&0xf000000)==0x4000000)
				this.color=Color.Cyan;
			else if((this.val&0xf000000)==0x5000000)
				this.color=Color.Red;
			else if((this.val&0xf000000)==0x6000000)
				this.color=Color.Magenta;
			else if((this.val&0xf000000)==0x7000000)
				this.color=Color.Yellow;
			else if((this.val&0xf000000)==0x8000000)
				this.color=Color.White;
			else
				this.color=foreColor;

			// Bits 28-31 pick the background in the same way; 0x80000000 gives White, and any
			// value above 8 uses backColor.
			if((this.val&0xf0000000)==0x10000000)
				this.bcolor=Color.Black;
			else if((this.val&0xf0000000)==0x20000000)
				this.bcolor=Color.Blue;
			else if((this.val&0xf0000000)==0x30000000)
				this.bcolor=Color.Green;
			else if((this.val&0xf0000000)==0x40000000)
				this.bcolor=Color.Cyan;
			else if((this.val&0xf0000000)==0x50000000)
				this.bcolor=Color.Red;
			else if((this.val&0xf0000000)==0x60000000)
				this.bcolor=Color.Magenta;
			else if((this.val&0xf0000000)==0x70000000)
				this.bcolor=Color.Yellow;
			else if((this.val&0xf0000000)==0x80000000)
				this.bcolor=Color.White;
			else
				this.bcolor=backColor;
		}

		/// <summary>
		/// Gets the fore color.
		/// </summary>
		/// <value>Color</value>
		public Color ForeColor
		{
			get
			{
				return color;
			}
		}

		/// <summary>
		/// Gets the background color.
		/// </summary>
		/// <value>Color</value>
		public Color BackColor
		{
			get
			{
				return bcolor;
			}
		}

		/// <summary>
		/// Gets the text styles.
		/// </summary>
		/// <value>Styles</value>
		public Styles Styles
		{
			get
			{
				Styles style=new Styles();

				if((val&0x10000)!=0)
					style|=Styles.Inverse;
				if((val&0x20000)!=0)
					style|=Styles.Bold;
				if((val&0x40000)!=0)
					style|=Styles.Blink;
				if((val&0x80000)!=0)
					style|=Styles.Underline;

				// Bits 22 and 23 form one field: both set means DoubleWide, bit 22 alone means top
				// half and bit 23 alone means bottom half, so the order of checks matters.
				if ((val&0xC00000)==0xC00000)
				{
					style|=Styles.DoubleWide;
				}
				else if((val&0x400000)!=0)
				{
					style |= Styles.DoubleHighTop;
				}
				else if((val&0x800000)!=0)
				{
					style |= Styles.DoubleHighBottom;
				}

				if((val&0x100000)!=0)
					style|=Styles.SpecialGraphic;

				return style;
			}
		}

		/// <summary>
		/// Gets raw character.
		/// </summary>
		/// <value>The raw character.</value>
		public byte RawCharacter
		{
			get
			{
				// Low byte only; bits 8-15 are never read by this struct.
				return (byte)val;
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			byte[] chrs=new byte[1];
			chrs[0]=Character;
			// Uses the system ANSI code page, so the text shown for bytes above 127 depends on the
			// machine.
			return System.Text.Encoding.Default.GetString(chrs,0,1);
		}

		/// <summary>
		/// Gets the character.
		/// </summary>
		/// <value>byte</value>
		public byte Character
		{ 	
			get
			{
				byte chr=(byte)val;

				// With the special-graphic bit (0x100000) set, line-drawing codes become ASCII:
				// corners and junctions j-n and t-w become '+', horizontal lines o-s become '-',
				// and x becomes '|'. Every other byte passes through unchanged.
				if((val&0x100000)!=0)
					switch(chr)
					{
						case (byte)'j':
						case (byte)'k':
						case (byte)'l':
						case (byte)'m':
						case (byte)'n':
						case (byte)'t':
						case (byte)'u':
						case (byte)'v':
						case (byte)'w':
							chr=(byte)'+';
							break;
						case (byte)'o':
						case (byte)'p':
						case (byte)'q':
						case (byte)'r':
						case (byte)'s':
							chr=(byte)'-';
							break;
						case (byte)'x':
							chr=(byte)'|';
							break;
					}

				return chr;
			}
		}
	}
}
