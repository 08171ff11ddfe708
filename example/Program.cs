// Decodes one message with a decoder class of the library and prints the result as indented JSON.
// dotnet run --project example -- <decoder class> <method> <message: hex of a binary frame, or JSON text>
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

if (args.Length != 3)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <decoder class> <method> <hex frame | JSON text>");
    return 2;
}

Type type = typeof(BELROVEL.Hardware.WF502.Tcp.Decoder).Assembly.GetType(args[0], true);
object decoder = Activator.CreateInstance(type);
object message = args[2].TrimStart().StartsWith("{") ? args[2] : Convert.FromHexString(args[2]);
MethodInfo method = type.GetMethod(args[1]) ?? throw new ArgumentException("no public method " + args[1] + " in " + args[0]);
ParameterInfo[] parameters = method.GetParameters();

object[] arguments = { message };
if (parameters[0].ParameterType != message.GetType())
{
    // the method takes a decoded packet: decode the message into it first, with the class's own method
    MethodInfo decode = type.GetMethods().First(m => m.ReturnType == parameters[0].ParameterType
        && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == message.GetType());
    object packet = decode.Invoke(decoder, new[] { message });
    arguments = parameters.Length > 1 ? new[] { packet, message } : new[] { packet };
}

Console.WriteLine(JsonConvert.SerializeObject(method.Invoke(decoder, arguments), Formatting.Indented));
return 0;
