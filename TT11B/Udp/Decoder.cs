/*
 * UDP reports share the TCP byte layout, so decoding is inherited unchanged.
 */
using System.Text;

namespace BELROVEL.Hardware.TT11B.Udp
{
    public class Decoder : Tcp.Decoder
    {
    }
}
