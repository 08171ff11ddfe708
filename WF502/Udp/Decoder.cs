/*
 * Decodes UDP frames with the inherited TCP decoder, adding no overrides.
 */
using System.Text;

namespace BELROVEL.Hardware.WF502.Udp
{
    public class Decoder : Tcp.Decoder
    {
    }
}
