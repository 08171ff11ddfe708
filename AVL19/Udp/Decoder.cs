/*
 * Makes the Tcp decoder available in the Udp namespace, adding no members of its own.
 */
using System.Text;

namespace BELROVEL.Hardware.AVL19.Udp
{
    public class Decoder : Tcp.Decoder
    {
        /// <summary>
        /// Only calls the base constructor and sets up no state of its own.
        /// </summary>
        public Decoder()
            : base()
        {

        }

    }
}
