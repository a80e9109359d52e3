/*
 * Delegate signature for handlers that take a sender and LineEventArgs.
 */
namespace Dart.PowerTCP.Emulation
{
	public delegate void LineEventHandler( object sender, LineEventArgs e );
}
