/*
 * Delegate signature for handlers that take a sender and DataEventArgs.
 */
namespace Dart.PowerTCP.Emulation
{
	public delegate void DataEventHandler( object sender, DataEventArgs e );
}
