/*
 * Delegate signature for handlers that take a sender and VtKeyEventArgs.
 */
namespace Dart.PowerTCP.Emulation
{
	public delegate void VtKeyEventHandler( object sender, VtKeyEventArgs e );
}
