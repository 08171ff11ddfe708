/*
 * Reuses the TCP decoder unchanged, so UDP payloads parse identically.
 */
using System.Text;
using BELROVEL.Hardware.TT18;

namespace BELROVEL.Hardware.TT18.Udp
{
    public class Decoder : BELROVEL.Hardware.TT18.Tcp.Decoder
    {
    }
}
