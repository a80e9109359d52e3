/*
 * Character attribute flags, each a separate bit, so styles combine with bitwise OR; Normal is
 * zero and means no bits are set.
 */
using System;

namespace Dart.PowerTCP.Emulation
{
	[Flags]
	public enum Styles : int
	{
		Blink               = 4,
		Inverse             = 1,
		SpecialGraphic      = 0x80,
		DoubleHighBottom    = 0x40,
		DoubleHighTop       = 0x20,
		DoubleWide          = 0x10,
		Underline           = 8,
		Bold                = 2,
		Normal              = 0
	}
}
