/*
 * Decodes UDP packets using the inherited TCP parsing unchanged.
 */
using System.Text;

namespace BELROVEL.Hardware.AVL05_3G.Udp
{
    public class Decoder : BELROVEL.Hardware.AVL05_3G.Tcp.Decoder
    {
        public Decoder() : base()
        {
        }

    }
}
