/*
 * Reuses the Tcp decoder's Decode unchanged under the Udp namespace.
 */
namespace BELROVEL.Hardware.TT18CUS.Udp {
    public class Decoder : Tcp.Decoder {

        public Decoder() : base() {
        }

    }
}
