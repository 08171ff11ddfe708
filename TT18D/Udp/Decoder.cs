/*
 * Decodes frames exactly as the TCP decoder does, adding nothing.
 */
using System.Text;
using BELROVEL.Hardware.TT18D.Tcp;

namespace BELROVEL.Hardware.TT18D.Udp
{
    public class Decoder : Tcp.Decoder
    {
    }
}
