/*
 * Print modes run from Off at 0 up to Controller at 2, and each member's Description attribute
 * gives its explanation.
 */
using System.ComponentModel;

namespace Dart.PowerTCP.Emulation
{
	[ System.ComponentModel.Description ("Specifies what to print")
	]
	public enum PrintType : int
	{
		[ System.ComponentModel.Description ("Print data as received but do not display it")
		] Controller = 2,
		[ System.ComponentModel.Description ("Print text as displayed")
		] Auto = 1,
		[ System.ComponentModel.Description ("Disable printing")
		] Off = 0
	}
}
