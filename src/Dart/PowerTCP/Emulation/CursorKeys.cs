/*
 * Chooses whether arrow keys send normal or application codes; Normal is zero.
 */
using System.ComponentModel;

namespace Dart.PowerTCP.Emulation
{
	[ System.ComponentModel.Description ("Arrow keys can generate normal or application-specific codes")
	] 
	public enum CursorKeys : int
	{
		Application = 1,
		Normal = 0
	}
}
