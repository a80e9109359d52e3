/*
 * Names character sets by integer codes that all lie between 0 and 0xff, so each one fits in a
 * single byte.
 */
namespace Dart.PowerTCP.Emulation
{
	public enum CharSet : int
	{
		Vt = 0xdc,
		Baltic = 0xba,
		Mac = 0x4d,
		Cyrillic = 0xcc,
		Eastern_European = 0xee,
		Thai = 0xde,
		Vietnamese = 0xa3,
		Turkish = 0xa2,
		Greek = 0xa1,
		Arabic = 0xb2,
		Hebrew = 0xb1,
		Johab = 130,
		Oem = 0xff,
		ChineseBig5 = 0x88,
		Gb2312 = 0x86,
		Hangeul = 0x81,
		ShiftJis = 0x80,
		Symbol = 2,
		All = 1,
		Western = 0
	}
}
