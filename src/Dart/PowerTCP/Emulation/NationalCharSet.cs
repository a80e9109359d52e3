/*
 * National character set choices for 7-bit operation, numbered one after another from Ascii at 0
 * up to Swiss at 12.
 */
using System.ComponentModel;

namespace Dart.PowerTCP.Emulation
{
	[ System.ComponentModel.Description ("Under 7-bit operation, some non-ASCII latin characters may be displayed")
	]
	public enum NationalCharSet : int
	{
		Swiss         = 12,
		Swedish       = 11,
		Spanish       = 10,
		Portuguese    = 9,
		NorwegianDanish = 8,
		Italian       = 7,
		German        = 6,
		FrenchCanadian  = 5,
		French        = 4,
		Finnish       = 3,
		Dutch         = 2,
		British       = 1,
		Ascii         = 0,
	}
}
