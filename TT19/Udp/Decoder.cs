/*
 * Gives the UDP namespace the TCP decoding unchanged, by inheritance alone.
 */
using System.Text;
using BELROVEL.Hardware.TT19;

namespace BELROVEL.Hardware.TT19.Udp
{
    public class Decoder : BELROVEL.Hardware.TT19.Tcp.Decoder
    {
    }
}
