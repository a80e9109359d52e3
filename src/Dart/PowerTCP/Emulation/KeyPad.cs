/*
 * Chooses whether the numeric keypad sends digits or application codes; Numeric is zero.
 */
using System.ComponentModel;

namespace Dart.PowerTCP.Emulation
{
	[ System.ComponentModel.Description ("Numerica keypad can generate numeric or application-specific codes")
	]
	public enum KeyPad : int
	{
		Application = 1,
		Numeric = 0
	}
}
