// Stand-in for the LLRP Toolkit core (Org.LLRP.LTK.LLRPV1), which no package registry serves:
// only the members the extension calls, written from how it calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1
{
    public interface ICustom_Parameter : IParameter
    {
    }

    // The core parameters and messages that take custom parameters; a vendor's parameter
    // declares where it may be nested by implementing these.
    public interface IAccessCommandOpSpec_Custom_Param : ICustom_Parameter { }
    public interface IAccessCommandOpSpecResult_Custom_Param : ICustom_Parameter { }
    public interface IAccessSpec_Custom_Param : ICustom_Parameter { }
    public interface IC1G2InventoryCommand_Custom_Param : ICustom_Parameter { }
    public interface IGET_READER_CAPABILITIES_RESPONSE_Custom_Param : ICustom_Parameter { }
    public interface IGET_READER_CONFIG_RESPONSE_Custom_Param : ICustom_Parameter { }
    public interface IROReportSpec_Custom_Param : ICustom_Parameter { }
    public interface ISET_READER_CONFIG_Custom_Param : ICustom_Parameter { }
    public interface ITagReportData_Custom_Param : ICustom_Parameter { }

    /// <summary>An LLRP parameter: TV (1-bit flag, 7-bit type) or TLV (10-bit type, 16-bit byte length).</summary>
    public abstract class Parameter : IParameter
    {
        public bool tvCoding;
        protected uint typeID;
        public ushort length;

        public uint TypeID { get { return typeID; } }

        public abstract void ToBitArray(ref bool[] bit_array, ref int cursor);

        /// <summary>Writes a TLV header whose length is filled in by EndTlv.</summary>
        protected void BeginTlv(bool[] bit_array, ref int cursor)
        {
            Util.ConvertIntToBitArray(typeID, 10).CopyTo(bit_array, cursor + 6);
            cursor += 32;
        }

        protected static void EndTlv(bool[] bit_array, int start, int cursor)
        {
            Util.ConvertIntToBitArray((uint)(cursor - start) / 8, 16).CopyTo(bit_array, start + 16);
        }

        /// <summary>
        /// Reads a TLV header of this parameter's type and returns the bit where the parameter
        /// ends; -1, with the cursor unmoved, when the next bits are another parameter.
        /// </summary>
        protected int ReadTlv(ref BitArray bit_array, ref int cursor, int length, int minBytes)
        {
            if (cursor >= length || bit_array[cursor])
                return -1;
            int start = cursor;
            cursor += 6;
            if (Util.CalculateVal(ref bit_array, ref cursor, 10) != typeID)
            {
                cursor = start;
                return -1;
            }
            this.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
            int end = start + this.length * 8;
            if (this.length < minBytes || end > length)
                throw new Exception("Input data is not a complete LLRP message");
            return end;
        }
    }

    /// <summary>
    /// LLRP's Custom parameter (type 1023): a vendor identifier, a subtype and the vendor's data.
    /// It carries a custom parameter that no loaded class claims, data bytes and all.
    /// </summary>
    public class PARAM_Custom : Parameter, ICustom_Parameter
    {
        public uint VendorIdentifier;
        public uint ParameterSubtype;
        public ByteArray Data = new ByteArray();

        public PARAM_Custom()
        {
            typeID = 1023;
        }

        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int start = cursor;
            BeginTlv(bit_array, ref cursor);
            Util.ConvertIntToBitArray(VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            Util.ConvertIntToBitArray(ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            BitArray data = Util.ConvertObjToBitArray(Data, 0);
            data.CopyTo(bit_array, cursor);
            cursor += data.Length;
            EndTlv(bit_array, start, cursor);
        }

        public static PARAM_Custom FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            PARAM_Custom param = new PARAM_Custom();
            int end = param.ReadTlv(ref bit_array, ref cursor, length, 12);
            if (end < 0)
                return null;
            param.VendorIdentifier = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            param.ParameterSubtype = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            object data;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out data, typeof(ByteArray), (end - cursor) / 8);
            param.Data = (ByteArray)data;
            return param;
        }

        public override string ToString()
        {
            return "<llrp:Custom xmlns:llrp=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\">\r\n"
                + "  <llrp:VendorIdentifier>" + VendorIdentifier + "</llrp:VendorIdentifier>\r\n"
                + "  <llrp:ParameterSubtype>" + ParameterSubtype + "</llrp:ParameterSubtype>\r\n"
                + "  <llrp:Data>" + Util.ConvertArrayTypeToString(Data, "u8v", "Hex") + "</llrp:Data>\r\n"
                + "</llrp:Custom>\r\n";
        }

        public static PARAM_Custom FromXmlNode(XmlNode node)
        {
            PARAM_Custom param = new PARAM_Custom();
            param.VendorIdentifier = (uint)Util.ParseValueTypeFromString(XmlUtil.GetNodeValue(node, "VendorIdentifier"), "u32", "");
            param.ParameterSubtype = (uint)Util.ParseValueTypeFromString(XmlUtil.GetNodeValue(node, "ParameterSubtype"), "u32", "");
            param.Data = (ByteArray)Util.ParseArrayTypeFromString(XmlUtil.GetNodeValue(node, "Data"), "u8v", "Hex");
            return param;
        }
    }

    /// <summary>LLRP's LLRPStatus parameter (type 287): a status code and an error description.</summary>
    public class PARAM_LLRPStatus : Parameter
    {
        public ushort StatusCode;
        public string ErrorDescription = string.Empty;

        public PARAM_LLRPStatus()
        {
            typeID = 287;
        }

        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int start = cursor;
            BeginTlv(bit_array, ref cursor);
            Util.ConvertIntToBitArray(StatusCode, 16).CopyTo(bit_array, cursor);
            cursor += 16;
            BitArray text = Util.ConvertObjToBitArray(ErrorDescription, 0);
            Util.ConvertIntToBitArray((uint)text.Length / 8, 16).CopyTo(bit_array, cursor);
            cursor += 16;
            text.CopyTo(bit_array, cursor);
            cursor += text.Length;
            EndTlv(bit_array, start, cursor);
        }

        /// <summary>Null, with the cursor unmoved, when the next bits are not an LLRPStatus.</summary>
        public static PARAM_LLRPStatus FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            PARAM_LLRPStatus param = new PARAM_LLRPStatus();
            int end = param.ReadTlv(ref bit_array, ref cursor, length, 8);
            if (end < 0)
                return null;
            param.StatusCode = (ushort)Util.CalculateVal(ref bit_array, ref cursor, 16);
            object text;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out text, typeof(string), Util.DetermineFieldLength(ref bit_array, ref cursor));
            param.ErrorDescription = (string)text;
            // Field and parameter error details, which this stand-in does not model, are skipped.
            cursor = end;
            return param;
        }

        public override string ToString()
        {
            return "<LLRPStatus>\r\n"
                + "  <StatusCode>" + StatusCode + "</StatusCode>\r\n"
                + "  <ErrorDescription>" + Util.ConvertArrayTypeToString(ErrorDescription, "utf8v", "") + "</ErrorDescription>\r\n"
                + "</LLRPStatus>\r\n";
        }

        public static PARAM_LLRPStatus FromXmlNode(XmlNode node)
        {
            PARAM_LLRPStatus param = new PARAM_LLRPStatus();
            param.StatusCode = (ushort)Util.ParseValueTypeFromString(XmlUtil.GetNodeValue(node, "StatusCode"), "u16", "");
            param.ErrorDescription = (string)Util.ParseArrayTypeFromString(XmlUtil.GetNodeValue(node, "ErrorDescription"), "utf8v", "");
            return param;
        }
    }

    /// <summary>An LLRP message header: 3 reserved bits, version, 10-bit type, length and ID.</summary>
    public abstract class Message
    {
        public byte version = 1;
        public ushort msgType;
        public uint msgLen;
        public uint msgID;

        public uint MSG_ID { get { return msgID; } set { msgID = value; } }

        public abstract bool[] ToBitArray();
    }

    /// <summary>LLRP's CUSTOM_MESSAGE (type 1023): a vendor identifier and an 8-bit subtype.</summary>
    public abstract class MSG_CUSTOM_MESSAGE : Message
    {
        public uint VendorIdentifier;
        public byte MessageSubtype;

        protected MSG_CUSTOM_MESSAGE()
        {
            msgType = 1023;
        }

        public uint VendorID { get { return VendorIdentifier; } set { VendorIdentifier = value; } }
        public byte SubType { get { return MessageSubtype; } set { MessageSubtype = value; } }
    }

    /// <summary>
    /// Decodes a custom parameter into the loaded class that has its vendor identifier and
    /// subtype (binary), or its element name (XML); else into a plain PARAM_Custom.
    /// </summary>
    public static class CustomParamDecodeFactory
    {
        private delegate object BinaryDecoder(ref BitArray bit_array, ref int cursor, int length);

        private sealed class Registry
        {
            public int AssemblyCount;
            public readonly Dictionary<ulong, List<BinaryDecoder>> Binary = new Dictionary<ulong, List<BinaryDecoder>>();
            public readonly Dictionary<string, Func<XmlNode, object>> Xml = new Dictionary<string, Func<XmlNode, object>>();
        }

        private static Registry registry;

        private static Registry Classes
        {
            get
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                Registry current = registry;
                if (current != null && current.AssemblyCount == assemblies.Length)
                    return current;
                current = new Registry { AssemblyCount = assemblies.Length };
                foreach (Type type in assemblies.SelectMany(LoadableTypes))
                {
                    if (type == typeof(PARAM_Custom) || !typeof(PARAM_Custom).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    PARAM_Custom sample = (PARAM_Custom)Activator.CreateInstance(type);
                    MethodInfo fromBits = type.GetMethod("FromBitArray", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly, null,
                        new[] { typeof(BitArray).MakeByRefType(), typeof(int).MakeByRefType(), typeof(int) }, null);
                    MethodInfo fromXml = type.GetMethod("FromXmlNode", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly, null,
                        new[] { typeof(XmlNode) }, null);
                    if (fromBits != null)
                    {
                        ulong key = ((ulong)sample.VendorIdentifier << 32) | sample.ParameterSubtype;
                        if (!current.Binary.ContainsKey(key))
                            current.Binary[key] = new List<BinaryDecoder>();
                        current.Binary[key].Add((BinaryDecoder)Delegate.CreateDelegate(typeof(BinaryDecoder), fromBits));
                    }
                    if (fromXml != null && type.Name.StartsWith("PARAM_"))
                        current.Xml[type.Name.Substring(6)] = (Func<XmlNode, object>)Delegate.CreateDelegate(typeof(Func<XmlNode, object>), fromXml);
                }
                registry = current;
                return current;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        public static ICustom_Parameter DecodeCustomParameter(ref BitArray bit_array, ref int cursor, int length)
        {
            int start = cursor;
            PARAM_Custom custom = PARAM_Custom.FromBitArray(ref bit_array, ref cursor, length);
            if (custom == null)
                return null;
            int end = cursor;
            List<BinaryDecoder> decoders;
            if (Classes.Binary.TryGetValue(((ulong)custom.VendorIdentifier << 32) | custom.ParameterSubtype, out decoders))
            {
                foreach (BinaryDecoder decode in decoders)
                {
                    cursor = start;
                    ICustom_Parameter param = decode(ref bit_array, ref cursor, length) as ICustom_Parameter;
                    if (param != null)
                        return param;
                }
            }
            cursor = end;
            return custom;
        }

        /// <summary>Null for an element that is neither Custom nor a loaded parameter class.</summary>
        public static ICustom_Parameter DecodeXmlNodeToCustomParameter(XmlNode node)
        {
            if (node.LocalName == "Custom")
                return PARAM_Custom.FromXmlNode(node);
            Func<XmlNode, object> decode;
            if (Classes.Xml.TryGetValue(node.LocalName, out decode))
                return decode(node) as ICustom_Parameter;
            return null;
        }
    }
}

namespace Org.LLRP.LTK.LLRPV1.Diagnostic
{
    // Two extension files import the core's diagnostic namespace but use nothing from it; a
    // namespace exists in an assembly only through a type, so this empty one stands for it.
    internal static class NamespaceAnchor
    {
    }
}
