/*
 * Line ending sent by the return key: Cr is 0 and CrLf is 1.
 */
using System.ComponentModel;

namespace Dart.PowerTCP.Emulation
{
	[ System.ComponentModel.Description ("The return key will generate either a CR or CR/LF pair")
	]
	public enum NewLine : int
	{
		CrLf = 1,
		Cr = 0,
	}
}
