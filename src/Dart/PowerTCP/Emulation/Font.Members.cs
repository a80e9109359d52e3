using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace Dart.PowerTCP.Emulation
{
	public partial class Font
	{
		private string name;
		private float size;
		private FontStyle style;
		private CharSet charSet;

		public string Name { get { return name; } }
		public float Size { get { return size; } }

		/// <summary>
		/// The character set the font is made with.
		/// </summary>
		internal CharSet CharSet { get { return charSet; } }

		private void Initialize(string familyName, float emSize, FontStyle style, CharSet charset)
		{
			this.name = familyName;
			this.size = emSize;
			this.style = style;
			this.charSet = charset;
			this.charSetList = new System.Collections.ArrayList();
			this.charSetList.Add(charset);
		}

		/// <summary>
		/// Reads the face and size back from a font handle.
		/// </summary>
		private Font(IntPtr hfont)
		{
			string face = NativeStandIn.Gdi.FontFace(hfont.ToInt32());
			if (face == null)
				throw new ArgumentException("not a font handle", "hfont");
			Initialize(face, NativeStandIn.Gdi.FontSize(hfont.ToInt32()), FontStyle.Regular, CharSet.All);
		}

		/// <summary>
		/// A font from an enumeration record: its face, first character set and type.
		/// </summary>
		private unsafe Font(tagENUMLOGFONTEXA* pelfe, tagNEWTEXTMETRICEXA* atm, uint fontType)
		{
			Initialize(new string(((sbyte*)pelfe) + 28), 10, FontStyle.Regular, (CharSet)((byte*)pelfe)[23]);
			this.logFont = *pelfe;
			this.fontType = (FontType)(fontType & 0xF);
		}

		private Font(SerializationInfo info, StreamingContext context)
		{
			Initialize(info.GetString("Name"), info.GetSingle("Size"), (FontStyle)info.GetInt32("Style"), (CharSet)info.GetInt32("CharSet"));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Size", size);
			info.AddValue("Style", (int)style);
			info.AddValue("CharSet", (int)charSet);
		}

		/// <summary>
		/// The installed font faces, sorted by name, enumerated once; fixed-pitch ones only when asked.
		/// </summary>
		public static unsafe Font[] GetFonts(bool fixedPitchOnly)
		{
			fontList = new System.Collections.ArrayList();
			tagLOGFONTA all = default(tagLOGFONTA);
			all.lfCharSet = 1;
			Module.EnumFontFamiliesExA(null, &all, EnumFonts, fixedPitchOnly ? 1 : 0, 0);
			return (Font[])fontList.ToArray(typeof(Font));
		}
	}
}
