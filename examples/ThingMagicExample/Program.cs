// Encodes a vendor control message and a reader configuration parameter to LLRP bits and XML,
// and decodes both back.
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.thingmagic;

/// <summary>
/// Main round-trips two LLRP objects through the same steps. It encodes each to bits, prints them
/// as hex, decodes the bits back and prints the XML that ToString yields. It then rebuilds the
/// object from that XML. The message is decoded by its own class, while the parameter goes through
/// the custom-parameter factory, which chooses a class by vendor identifier and subtype.
/// </summary>
static class Program
{
    static string Hex(bool[] bits)
    {
        // Whole bytes only: any trailing bits past a multiple of 8 are not printed.
        byte[] bytes = new byte[bits.Length / 8];
        // Bits are packed most significant first, so bit 9 sets 0x80 >> 1 = 0x40 in byte 1.
        for (int i = 0; i < bits.Length; i++)
            if (bits[i]) bytes[i / 8] |= (byte)(0x80 >> (i % 8));
        return Convert.ToHexString(bytes);
    }

    static void Main()
    {
        // A reader's answer to a power-cycle request, with its status.
        var response = new MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER { MSG_ID = 42 };
        response.LLRPStatus = new PARAM_LLRPStatus { StatusCode = 0, ErrorDescription = "power cycled" };

        bool[] messageBits = response.ToBitArray();
        Console.WriteLine("message bytes: " + Hex(messageBits));
        BitArray received = new BitArray(messageBits);
        int cursor = 0;
        // The cursor starts at 0 and advances past each decoded bit; received.Length bounds the
        // read.
        var decoded = MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER.FromBitArray(ref received, ref cursor, received.Length);
        Console.WriteLine(decoded.ToString());
        var parsed = MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER.FromString(decoded.ToString());
        Console.WriteLine("parsed back: message " + parsed.MSG_ID + ", status " + parsed.LLRPStatus.StatusCode + " \"" + parsed.LLRPStatus.ErrorDescription + "\"");
        Console.WriteLine();

        // A protocol configuration for SET_READER_CONFIG, holding the Gen2 custom parameters.
        var configuration = new PARAM_ThingMagicProtocolConfiguration { Gen2CustomParameters = new PARAM_Gen2CustomParameters() };

        // The 4096-bit buffer must hold the whole parameter; ToBitArray writes from length and
        // advances it, leaving the count of bits written.
        bool[] buffer = new bool[4096];
        int length = 0;
        configuration.ToBitArray(ref buffer, ref length);
        Console.WriteLine("parameter bytes: " + Hex(buffer.Take(length).ToArray()));
        BitArray parameterBits = new BitArray(buffer.Take(length).ToArray());
        // Reset because the message decode above moved it.
        cursor = 0;
        // This is null when the bits are not a Custom parameter.
        ICustom_Parameter custom = CustomParamDecodeFactory.DecodeCustomParameter(ref parameterBits, ref cursor, length);
        Console.WriteLine(custom.ToString());
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(custom.ToString());
        var fromXml = PARAM_ThingMagicProtocolConfiguration.FromXmlNode(doc.DocumentElement);
        Console.WriteLine("parsed back: " + fromXml.GetType().Name + " holding " + fromXml.Gen2CustomParameters.GetType().Name);
    }
}
