/*
 * Exposes Tcp.DecoderFromTTP under the Udp namespace, adding no behaviour of its own.
 */
using BELROVEL.Hardware.RD06.Tcp;

namespace BELROVEL.Hardware.RD06.Udp
{   
    public class DecoderFromTTP : BELROVEL.Hardware.RD06.Tcp.DecoderFromTTP
    {
        public DecoderFromTTP()
        {
           
        }
    }
}
