/*
 * Scrolling mode; Jump is zero, so it is the default enum value.
 */
using System.ComponentModel;

namespace Dart.PowerTCP.Emulation
{
	[ System.ComponentModel.Description ("Smooth scrolling is slower, but may be easier on the eyes")
	]
	public enum Scroll : int
	{
		Smooth = 1,
		Jump = 0
	}
}
