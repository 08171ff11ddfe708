/*
 * Reuses the TCP decoder unchanged for UDP, adding no members.
 */
using Newtonsoft.Json.Linq;
using System.Text;

namespace BELROVEL.Hardware.Universal.Udp
{
    public class Decoder : Tcp.Decoder
    {
    }
}
