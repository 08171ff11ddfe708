/*
 * Exposes the TCP decoder unchanged under the Udp namespace.
 */
using System.Text;
using BELROVEL.Hardware.RD06.Tcp;

namespace BELROVEL.Hardware.RD06.Udp
{ 
    public class Decoder : BELROVEL.Hardware.RD06.Tcp.Decoder
    {
        public Decoder()
        {
          
        }
    }
}
