/*
 * Emulated terminal types; no member is zero, so a default TerminalType value matches none of
 * them.
 */
using System.ComponentModel;

namespace Dart.PowerTCP.Emulation
{
	[ System.ComponentModel.Description ("Several Digital terminat types are emulated")
	]
	public enum TerminalType : int
	{
		Vt320_8 = 46,
		Vt320_7 = 45,
		Vt220_8 = 5,
		Vt220_7 = 4,
		Vt100   = 3,
		Vt52    = 2,
		Tty     = 1
	}
}
