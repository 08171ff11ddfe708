/*
 * Reuses the TCP decoding unchanged for UDP packets.
 */
namespace BELROVEL.Hardware.WINCE07.Udp
{
    public class Decoder : BELROVEL.Hardware.WINCE07.Tcp.Decoder
    {
    }
}
