/*
 * Empty decoder class for the HTTP transport, with no members.
 */
using System.Text;

namespace BELROVEL.Hardware.Universal.Http
{
    public class Decoder
    {
    }
}
