// Stand-in for the LLRP Toolkit core (Org.LLRP.LTK.LLRPV1.DataType), which no package registry
// serves: only the members the extension calls, written from how it calls them. Bits are packed
// most significant first, as LLRP specifies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Org.LLRP.LTK.LLRPV1.DataType
{
    /// <summary>Anything that writes itself into an LLRP bit stream.</summary>
    public interface IParameter
    {
        void ToBitArray(ref bool[] bit_array, ref int cursor);
    }

    /// <summary>An LLRP u8v field.</summary>
    public class ByteArray : List<byte>
    {
    }

    /// <summary>The custom parameters nested in a parameter or message.</summary>
    public class CustomParameterArrayList
    {
        private readonly List<ICustom_Parameter> items = new List<ICustom_Parameter>();

        public int Length { get { return items.Count; } }

        public ICustom_Parameter this[int index] { get { return items[index]; } }

        public void Add(ICustom_Parameter param)
        {
            items.Add(param);
        }
    }

    public static class Util
    {
        public static BitArray ConvertIntToBitArray(ulong val, int length)
        {
            BitArray bits = new BitArray(length);
            for (int i = 0; i < length; i++)
                bits[i] = ((val >> (length - 1 - i)) & 1) != 0;
            return bits;
        }

        public static ulong CalculateVal(ref BitArray bit_array, ref int cursor, long length)
        {
            ulong val = 0;
            for (long i = 0; i < length; i++)
                val = (val << 1) | (bit_array[cursor++] ? 1UL : 0UL);
            return val;
        }

        /// <summary>Reads the 16-bit element count that goes before a variable-length field.</summary>
        public static int DetermineFieldLength(ref BitArray bit_array, ref int cursor)
        {
            return (int)CalculateVal(ref bit_array, ref cursor, 16);
        }

        /// <summary>
        /// Encodes a field. A length of 0 takes the value's own width; arrays and strings are
        /// written element by element, 8 bits each, without their count.
        /// </summary>
        public static BitArray ConvertObjToBitArray(object obj, int length)
        {
            if (obj is ByteArray || obj is string)
            {
                byte[] bytes = obj is string ? Encoding.UTF8.GetBytes((string)obj) : ((ByteArray)obj).ToArray();
                BitArray bits = new BitArray(bytes.Length * 8);
                for (int i = 0; i < bytes.Length; i++)
                    for (int b = 0; b < 8; b++)
                        bits[i * 8 + b] = ((bytes[i] >> (7 - b)) & 1) != 0;
                return bits;
            }
            if (obj is bool)
                return ConvertIntToBitArray((bool)obj ? 1UL : 0UL, length > 0 ? length : 1);
            int width = obj is Enum ? NaturalWidth(Enum.GetUnderlyingType(obj.GetType())) : NaturalWidth(obj.GetType());
            return ConvertIntToBitArray(unchecked((ulong)Convert.ToInt64(obj, CultureInfo.InvariantCulture)), length > 0 ? length : width);
        }

        /// <summary>
        /// Decodes a field of the given type. For ByteArray and string the length is the element
        /// count, otherwise the number of bits.
        /// </summary>
        public static void ConvertBitArrayToObj(ref BitArray bit_array, ref int cursor, out object obj, Type type, int field_len)
        {
            if (type == typeof(ByteArray) || type == typeof(string))
            {
                ByteArray bytes = new ByteArray();
                for (int i = 0; i < field_len; i++)
                    bytes.Add((byte)CalculateVal(ref bit_array, ref cursor, 8));
                obj = type == typeof(string) ? (object)Encoding.UTF8.GetString(bytes.ToArray()) : bytes;
                return;
            }
            ulong val = CalculateVal(ref bit_array, ref cursor, field_len);
            if (type == typeof(bool))
                obj = val != 0;
            else if (type == typeof(int) || type == typeof(short) || type == typeof(sbyte) || type == typeof(long))
                obj = Convert.ChangeType((long)(val << (64 - field_len)) >> (64 - field_len), type, CultureInfo.InvariantCulture);
            else
                obj = Convert.ChangeType(val, type, CultureInfo.InvariantCulture);
        }

        private static int NaturalWidth(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: case TypeCode.SByte: return 8;
                case TypeCode.UInt16: case TypeCode.Int16: return 16;
                case TypeCode.UInt32: case TypeCode.Int32: return 32;
                case TypeCode.UInt64: case TypeCode.Int64: return 64;
                default: throw new ArgumentException("Not an LLRP field type: " + type);
            }
        }

        /// <summary>Writes u1 as true/false and u8, u16, u32, s32 as decimal numbers.</summary>
        public static string ConvertValueTypeToString(object val, string type, string format)
        {
            if (type == "u1")
                return (bool)val ? "true" : "false";
            return Convert.ToString(val, CultureInfo.InvariantCulture);
        }

        public static object ParseValueTypeFromString(string val, string type, string format)
        {
            val = val.Trim();
            switch (type)
            {
                case "u1": return val == "1" || val.Equals("true", StringComparison.OrdinalIgnoreCase);
                case "u8": return byte.Parse(val, CultureInfo.InvariantCulture);
                case "u16": return ushort.Parse(val, CultureInfo.InvariantCulture);
                case "u32": return uint.Parse(val, CultureInfo.InvariantCulture);
                case "s32": return int.Parse(val, CultureInfo.InvariantCulture);
                default: throw new ArgumentException("Unsupported LLRP value type: " + type);
            }
        }

        /// <summary>
        /// Writes u8v as space-separated decimals, or as hex digits with the "Hex" format, and
        /// utf8v as XML-escaped text.
        /// </summary>
        public static string ConvertArrayTypeToString(object val, string type, string format)
        {
            if (type == "utf8v")
                return SecurityElement.Escape((string)val);
            ByteArray bytes = (ByteArray)val;
            if (format == "Hex")
                return Convert.ToHexString(bytes.ToArray());
            return string.Join(" ", bytes);
        }

        public static object ParseArrayTypeFromString(string val, string type, string format)
        {
            if (type == "utf8v")
                return val ?? string.Empty;
            ByteArray bytes = new ByteArray();
            val = (val ?? string.Empty).Trim();
            if (format == "Hex")
                bytes.AddRange(Convert.FromHexString(val));
            else
                foreach (string s in val.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                    bytes.Add(byte.Parse(s, CultureInfo.InvariantCulture));
            return bytes;
        }

        /// <summary>Indents every line of an XML fragment by two spaces.</summary>
        public static string Indent(string xml)
        {
            return Regex.Replace(xml, "(?m)^(?=[^\r\n])", "  ");
        }
    }

    /// <summary>Look-ups in LLRP XML by local element name, whatever its namespace prefix.</summary>
    public static class XmlUtil
    {
        /// <summary>The text of the first child element with this name, or "" when there is none.</summary>
        public static string GetNodeValue(XmlNode node, string name)
        {
            XmlNodeList nodes = GetXmlNodes(node, name, null);
            return nodes.Count == 0 ? string.Empty : nodes[0].InnerText;
        }

        public static string GetNodeAttrValue(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes == null ? null : node.Attributes[name];
            return attr == null ? null : attr.Value;
        }

        /// <summary>The child elements with this local name.</summary>
        public static XmlNodeList GetXmlNodes(XmlNode node, string name, XmlNamespaceManager nsm)
        {
            return node.SelectNodes("*[local-name()='" + name + "']");
        }

        /// <summary>
        /// The child elements that may be parameters: not in the ignore list, and not a field,
        /// whose content is text alone.
        /// </summary>
        public static ArrayList GetXmlNodeCustomChildren(XmlNode node, string[] ignore, XmlNamespaceManager nsm)
        {
            ArrayList children = new ArrayList();
            foreach (XmlNode child in node.ChildNodes)
                if (child.NodeType == XmlNodeType.Element && !ignore.Contains(child.LocalName)
                    && (child.SelectSingleNode("*") != null || child.InnerText.Trim().Length == 0))
                    children.Add(child);
            return children;
        }
    }
}
