/*
 * Small holder classes, each wrapping one public enum or int field, so that a single setting value
 * can be passed around as an object reference.
 */
using Dart.PowerTCP.Emulation;

internal class CursorKeysRequirement
{
	public CursorKeys Keys;
}

internal class NewLineRequirement
{
	public NewLine LineEnding;
}

internal class KeyPadRequirement
{
	public KeyPad Pad;
}

internal class ScrollRequirement
{
	public Scroll ScrollMode;
}

internal class TerminalTypeRequirement
{
	public TerminalType Terminal;
}

internal class NumericRequirement
{
	public int Number;
}

internal class CharSetRequirement
{
	public CharSet CharacterSet;
}

internal class CursorStyleRequirement
{
	public CursorStyle Style;
}
