using System;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Dart.PowerTCP.Emulation;

namespace Dart.PowerTCP.Emulation
{
	/// <summary>
	/// Font is an extension to System.Drawing.Font used to access all
	/// of the character sets available
	/// with a particular font.
	/// </summary>
	[Serializable()]
	public partial class Font : MarshalByRefObject,  IComparable, ISerializable
	{
		/// <summary>
		/// Shared list of enumerated fonts, kept sorted by name so EnumFonts can binary-search it;
		/// one entry per face name.
		/// </summary>
		static ArrayList fontList;

		#region ExistingCharSets Property
		/// <summary>
		/// Collects every CharSet reported for this face; EnumFonts appends one entry per extra
		/// callback for the same name, so duplicates are not filtered.
		/// </summary>
		private ArrayList charSetList;

		/// <summary>
		/// Gets the existing character sets.
		/// </summary>
		/// <value>The existing character sets.</value>
		public ArrayList ExistingCharSets
		{
			get { return charSetList; }
		}

		#endregion

		#region LogFont field

		private tagENUMLOGFONTEXA logFont;
		private FontType fontType;

		#region Type Property
		/// <summary>
		/// Gets the font type.
		/// </summary>
		/// <value>The type.</value>
		public FontType Type
		{
			get { return fontType; }
		}

		#endregion
		#endregion

		#region FromHfont method
		/// <summary>
		/// Converts the <see cref="FromHfont"/> to a <see cref="Font"/>.
		/// </summary>
		/// <param name="hfont">The font.</param>
		/// <returns>Font</returns>
		public static Font FromHfont(IntPtr hfont)
		{
			return new Font(hfont);
		}

		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the Font class with the specified attributes.
		/// </summary>
		/// <param name="familyName">The name of the font family.</param>
		/// <param name="emSize">The em-size in points</param>
		/// <param name="style">Font style</param>
		/// <param name="charset">The character set</param>
		public Font(string familyName, float emSize, FontStyle style, CharSet charset)
		{
			Initialize(familyName, emSize, style, charset);
		}

		/// <summary>
		/// Initializes a new instance of the Font class with the specified attributes.
		/// </summary>
		/// <param name="family">The <see cref="FontFamily"/> of the new <see cref="Font"/>.</param>
		/// <param name="emSize">The em-size in points</param>
		/// <param name="style">Font style</param>
		/// <param name="charset">The character set</param>
		public Font(FontFamily family, float emSize, FontStyle style, CharSet charset)
		{
			Initialize(family.Name, emSize, style, charset);
		}

		/// <summary>
		/// Initializes a new instance of the Font class with the specified attributes.
		/// </summary>
		/// <param name="familyName">The name of the font family.</param>
		/// <param name="emSize">The em-size in points</param>
		/// <param name="style">Font style</param>
		public Font(string familyName, float emSize, FontStyle style)
		{
			Initialize(familyName, emSize, style, CharSet.All);
		}

		/// <summary>
		/// Initializes a new instance of the Font class with the specified attributes.
		/// </summary>
		/// <param name="family">The <see cref="FontFamily"/> of the new <see cref="Font"/>.</param>
		/// <param name="emSize">The em-size in points</param>
		/// <param name="style">Font style</param>
		public Font(FontFamily family, float emSize, FontStyle style)
		{
			Initialize(family.Name, emSize, style, CharSet.All);
		}

		/// <summary>
		/// Initializes a new instance of the Font class with the specified attributes.
		/// </summary>
		/// <param name="familyName">The name of the font family.</param>
		/// <param name="emSize">The em-size in points</param>
		public Font(string familyName, float emSize)
		{
			Initialize(familyName, emSize, FontStyle.Regular, CharSet.All);
		}

		/// <summary>
		/// Initializes a new instance of the Font class with the specified attributes.
		/// </summary>
		/// <param name="family">The <see cref="FontFamily"/> of the new <see cref="Font"/>.</param>
		/// <param name="emSize">The em-size in points</param>
		public Font(FontFamily family, float emSize)
		{
			Initialize(family.Name, emSize, FontStyle.Regular, CharSet.All);
		}

		/// <summary>
		/// Initializes a new instance of the Font class with the specified attributes.
		/// </summary>
		/// <param name="prototype">An existing Font</param>
		/// <param name="style">Font style</param>
		public Font(Font prototype, FontStyle style)
		{
			Initialize(prototype.Name, prototype.Size, style, CharSet.All);
		}

		#endregion

		#region ToString method
		///<summary>
		/// Returns a string representing the current <see cref="Font"/> object.
		///</summary>
		/// <returns>String representation of the current Font</returns>
		public override string ToString()
		{
			return Name;
		}
		#endregion

		#region CompareTo method
		/// <summary>
		/// Compares this <see cref="Font"/> to another.
		/// </summary>
		/// <param name="o">The object to compare with.</param>
		/// <returns>Integer</returns>
		public int CompareTo(object o)
		{
			// Compares the name with the argument object itself, which is what lets BinarySearch
			// above match a plain string against the stored fonts.
			return Name.CompareTo(o);
		}

		#endregion
		#region EnumFonts method
		/// <summary>
		/// Font enumeration callback. Returning 1 every time keeps enumeration going; a non-zero
		/// param limits the list to fixed-pitch faces.
		/// </summary>
		unsafe static private int EnumFonts(tagENUMLOGFONTEXA* pelfe, tagNEWTEXTMETRICEXA* atm, uint fontType, int param)
		{
			// Byte 27 is read as the pitch-and-family byte; when its low bit is clear the face is
			// skipped, but only if param asked for fixed pitch.
			if(param!=0
				&& (((byte*)pelfe)[27]&1)==0 //FIXED_PITCH
				)
				return 1;

			// Faces whose byte 23 (the charset byte) equals 100 are never listed.
			if (((byte*)pelfe)[23] == 100)
				return 1;

			// The face name starts at byte 28 as a null-terminated ANSI string; the search is on
			// this string even though the list holds Font objects.
			int i = fontList.BinarySearch(new string(((sbyte*)pelfe)+28));
			if(i<0)
			{
				// The complement of a negative BinarySearch result is the insertion point, which
				// keeps the list sorted for later searches.
				fontList.Insert(~i,new Font(pelfe,atm,fontType));
			}
			else
			{
				// Same face seen again under another character set: only the charset is recorded,
				// and the first Font keeps its other attributes.
				CharSet c = (CharSet)((byte*)pelfe)[23];

				((Font)fontList[i]).charSetList.Add(c);
			}
			return 1;
		}

		#endregion
	}
}
