using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    /// <summary>
    /// Container of the Gen2 protocol's custom parameters inside ThingMagicProtocolConfiguration.
    /// It has no fields of its own: after the custom header come only the nested custom
    /// parameters that AddCustomParameter accepts, on the wire and in XML.
    /// </summary>
    public class PARAM_Gen2CustomParameters : PARAM_Custom
    {
        public uint VENDOR_ID { get { return VendorIdentifier; } }
        public uint SUB_TYPE { get { return ParameterSubtype; } }

        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        public PARAM_Gen2CustomParameters()
        {
            VendorIdentifier = 26554;
            // No file gives this subtype; it was chosen here among the unused ones.
            ParameterSubtype = 242;
        }

        /// <summary>
        /// Accepts parameters that implement this class's marker interface, or a plain
        /// PARAM_Custom matched by exact type; anything else is refused with false.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IGen2CustomParameters_Custom_Param || param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
                return true;
            }
            return false;
        }

        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int startCursor = cursor;
            BitArray bits;

            if (tvCoding)
            {
                bit_array[cursor] = true;
                cursor += 1;
                bits = Util.ConvertIntToBitArray(typeID, 7);
                bits.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // 6 reserved bits, the 10-bit type, and 16 bits for the length written at the end.
                cursor += 6;
                bits = Util.ConvertIntToBitArray(typeID, 10);
                bits.CopyTo(bit_array, cursor);
                cursor += 10;
                cursor += 16;
            }

            bits = Util.ConvertIntToBitArray(VendorIdentifier, 32);
            bits.CopyTo(bit_array, cursor);
            cursor += 32;
            bits = Util.ConvertIntToBitArray(ParameterSubtype, 32);
            bits.CopyTo(bit_array, cursor);
            cursor += 32;

            for (int i = 0; i < Custom.Length; i++)
            {
                Custom[i].ToBitArray(ref bit_array, ref cursor);
            }

            if (!tvCoding)
            {
                bits = Util.ConvertIntToBitArray((uint)(cursor - startCursor) / 8, 16);
                bits.CopyTo(bit_array, startCursor + 16);
            }
        }

        /// <summary>
        /// Returns null, with the cursor where it was, when the bits at the cursor are not this
        /// parameter.
        /// </summary>
        public static PARAM_Gen2CustomParameters FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            if (cursor >= length) return null;

            int startCursor = cursor;
            PARAM_Gen2CustomParameters param = new PARAM_Gen2CustomParameters();

            param.tvCoding = bit_array[cursor];
            if (param.tvCoding) return null;
            cursor += 6;

            if ((int)Util.CalculateVal(ref bit_array, ref cursor, 10) != param.TypeID)
            {
                cursor = startCursor;
                return null;
            }

            param.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
            int endCursor = startCursor + param.length * 8;

            uint vendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            uint subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            if (param.VendorIdentifier != vendorID || param.ParameterSubtype != subType)
            {
                cursor = startCursor;
                return null;
            }

            if (cursor > length || cursor > endCursor)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            // Nested custom parameters are read until one fails, runs past this parameter's end
            // or is refused; the cursor is then put back before it.
            while (true)
            {
                int customCursor = cursor;
                bool accepted = false;
                ICustom_Parameter custom = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (custom != null && cursor <= endCursor && param.AddCustomParameter(custom))
                {
                    accepted = true;
                }
                if (!accepted)
                {
                    cursor = customCursor;
                    break;
                }
            }

            return param;
        }

        public override string ToString()
        {
            string s = "<thingmagic:Gen2CustomParameters" + "\r\n";
            s += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            s += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            s += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            s += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            s += "\r\n";

            for (int i = 0; i < Custom.Length; i++)
            {
                s += Util.Indent(Custom[i].ToString());
            }

            s += "</thingmagic:Gen2CustomParameters>";
            s += "\r\n";
            return s;
        }

        public static PARAM_Gen2CustomParameters FromXmlNode(XmlNode node)
        {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

            PARAM_Gen2CustomParameters param = new PARAM_Gen2CustomParameters();

            ArrayList children = XmlUtil.GetXmlNodeCustomChildren(node, new string[] { }, nsmgr);
            if (children != null)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    // A child that is no custom parameter, or that this one refuses, is left out.
                    ICustom_Parameter custom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)children[i]);
                    if (custom != null)
                    {
                        param.AddCustomParameter(custom);
                    }
                }
            }

            return param;
        }
    }
}
