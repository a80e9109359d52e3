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

		public string Name { get { return name; } }
		public float Size { get { return size; } }

		private void Initialize(string familyName, float emSize, FontStyle style, CharSet charset)
		{
			throw new NotImplementedException("issue: Font, FontForm and FontDialog");
		}

		private Font(IntPtr hfont)
		{
			throw new NotImplementedException("issue: Font, FontForm and FontDialog");
		}

		private unsafe Font(tagENUMLOGFONTEXA* pelfe, tagNEWTEXTMETRICEXA* atm, uint fontType)
		{
			throw new NotImplementedException("issue: Font, FontForm and FontDialog");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			throw new NotImplementedException("issue: Font, FontForm and FontDialog");
		}
	}
}
