/*
 * Chooses how the cursor is drawn; Invisible is 2, after Underline's 1.
 */
using System.ComponentModel;

namespace Dart.PowerTCP.Emulation
{
	[ System.ComponentModel.Description ("Cursor can be shown as a block, underline, or invisible")
	]
	public enum CursorStyle : int
	{
		Block     = 0,
		Invisible = 2,
		Underline = 1
	}
}
