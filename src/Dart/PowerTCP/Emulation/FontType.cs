/*
 * Kinds of font technology, with the distinct single-bit values 1, 2, 4 and 8.
 */
namespace Dart.PowerTCP.Emulation
{
	public enum FontType : int
	{
		OpenType = 8,
		TrueType = 4,
		Type1    = 2,
		Raster   = 1
	}
}
