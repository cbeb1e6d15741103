/*
 * Declares the handler type for data events that receive the client too.
 */
namespace Pixel.Server.Clients
{
    public delegate void NORTALIADataEventHandler(
        PixelServerNORTALIAClient c, NORTALIADataEventArgs e);
}
