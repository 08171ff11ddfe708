namespace BELROVEL.Hardware.TT11.Udp
{
    // UDP mode is same as TCP mode.
    public class Decoder : Tcp.Decoder
    {
    }
}
