/*
 * Empty decoder class for the MQTT transport, with no members.
 */
using System.Text;

namespace BELROVEL.Hardware.Universal.MQTT
{
    public class Decoder
    {
    }
}
