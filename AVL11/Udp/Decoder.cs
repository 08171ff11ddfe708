/*
 * Reuses every TCP decoder method unchanged and adds no overrides.
 */
namespace BELROVEL.Hardware.AVL11.Udp
{
    public class Decoder : Tcp.Decoder
    {
    }
}
