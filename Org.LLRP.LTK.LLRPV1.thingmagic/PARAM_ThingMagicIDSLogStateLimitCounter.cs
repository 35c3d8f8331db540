/*
 * Converts a vendor-specific custom LLRP parameter between its object form, the binary bit stream
 * and XML. The parameter holds four one-byte values and an optional list of nested custom
 * parameters. ToBitArray writes the header, the vendor identifier and subtype, the four bytes and
 * each nested parameter, then back-fills the byte length it skipped at the start. FromBitArray
 * reverses this: it rewinds the cursor and returns null when the type, vendor or subtype differ,
 * then takes nested parameters while they decode and fit. FromXmlNode reads the same values from
 * named child elements, and ToString writes them in that form.
 */
using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    public class PARAM_ThingMagicIDSLogStateLimitCounter : PARAM_Custom, IAccessCommandOpSpecResult_Custom_Param, ICustom_Parameter, IParameter
    {
        public uint VENDOR_ID { get { return VendorIdentifier; } }
        public uint SUB_TYPE { get { return ParameterSubtype; } }
        /// <summary>
        /// Each value field is paired with a length field that stays 0 and is passed to
        /// Util.ConvertObjToBitArray when encoding. Decoding ignores these and reads a fixed 8 bits
        /// per value.
        /// </summary>
        public Byte extremeLower = 0;
        short extremeLower_len = 0;
        public Byte lower = 0;
        short lower_len = 0;
        public Byte upper = 0;
        short upper_len = 0;
        public Byte extremeUpper = 0;
        short extremeUpper_len = 0;

        /// <summary>
        /// Holds nested custom parameters, which are encoded and printed in list order after the
        /// four bytes. Because it is readonly, only its contents can change, not the list itself.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// FromBitArray compares the incoming vendor identifier and subtype against these two
        /// values, and both must match exactly for the bits to decode as this type.
        /// </summary>
        public PARAM_ThingMagicIDSLogStateLimitCounter()
        {
            VendorIdentifier = 0x000067BA;
            ParameterSubtype = 81;
        }

        /// <summary>
        /// Accepts a parameter that implements IThingMagicIDSLogStateLimitCounter_Custom_Param, or
        /// one whose runtime type is exactly PARAM_Custom; a subclass of PARAM_Custom fails the
        /// second test. Otherwise it returns false and leaves Custom unchanged, which both decoders
        /// rely on. A null argument throws at the GetType call.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param as IThingMagicIDSLogStateLimitCounter_Custom_Param != null)
            { Custom.Add(param); return true; }
            else
            {
                if (param.GetType() == typeof(PARAM_Custom))
                { Custom.Add(param); return true; }
                else
                    return false;
            }
        }

	        /// <summary>
	        /// Writes into a caller-supplied array, which must already be large enough, and leaves
	        /// cursor just past the last bit written. The header takes one of two forms: the TV
	        /// form is a set flag bit plus 7 type bits, and the TLV form is 6 reserved bits, 10
	        /// type bits and a 16-bit length slot that is filled in at the end.
	        /// </summary>
	        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int param_start_position = cursor;

            if (tvCoding)
            {
                bit_array[cursor] = true;
                cursor++;
                System.Collections.BitArray vbits;
                vbits = Util.ConvertIntToBitArray(typeID, 7);
                vbits.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // reserved
                cursor += 6;
                System.Collections.BitArray vbits;
                vbits = Util.ConvertIntToBitArray(typeID, 10);
                vbits.CopyTo(bit_array, cursor);
                cursor += 10;

                // skip param length for now, will calculate and update later
                cursor += 16;
            }
            // In both header forms, the 32-bit vendor identifier and the 32-bit subtype come next.
            System.Collections.BitArray vendor_bits;
            vendor_bits = Util.ConvertIntToBitArray(VendorIdentifier, 32);
            vendor_bits.CopyTo(bit_array, cursor);
            cursor += 32;

            System.Collections.BitArray vendor_param_subtype_bits;
            vendor_param_subtype_bits = Util.ConvertIntToBitArray(ParameterSubtype, 32);
            vendor_param_subtype_bits.CopyTo(bit_array, cursor);
            cursor += 32;

            System.Collections.BitArray bits;

            // lvs encodable single-valued parameter extremeLower
            try
            { bits = Util.ConvertObjToBitArray(extremeLower, extremeLower_len);
                // Cursor moves by however many bits the conversion produced. If the conversion
                // throws, cursor stays put and this field adds no bits.
                bits.CopyTo(bit_array, cursor);
                cursor += bits.Length;}
            catch {}

            // lvs encodable single-valued parameter lower
            try
            { bits = Util.ConvertObjToBitArray(lower, lower_len);
                bits.CopyTo(bit_array, cursor);
                cursor += bits.Length;}
            catch {}

            // lvs encodable single-valued parameter upper
            try
            { bits = Util.ConvertObjToBitArray(upper, upper_len);
                bits.CopyTo(bit_array, cursor);
                cursor += bits.Length;}
            catch {}

            // lvs encodable single-valued parameter extremeUpper
            try
            { bits = Util.ConvertObjToBitArray(extremeUpper, extremeUpper_len);
                bits.CopyTo(bit_array, cursor);
                cursor += bits.Length;}
            catch {}

            // Each nested parameter advances the shared cursor itself, so its bits are counted in
            // the length computed below.
            if (Custom != null)
            {
                int custom_param_count = Custom.Length;
                for (int i = 0; i < custom_param_count; i++)
                {
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            // Only the TLV form carries a length, which covers the whole parameter including its
            // header, in bytes. For example, with 8 bits per value and no nested parameters, the
            // total is 32 + 64 + 32 = 128 bits, so the length is 16. The length goes 16 bits past
            // the start, after the reserved and type bits, and integer division drops any leftover
            // partial byte.
            if (!tvCoding)
            {
                // update the length header
                uint customParamByteLength = (uint)(cursor - param_start_position) / 8;
                System.Collections.BitArray bits_length;
                bits_length = Util.ConvertIntToBitArray(customParamByteLength, 16);
                bits_length.CopyTo(bit_array, param_start_position + 16);
            }
        }

        // decode binary to structured parameter
        public static PARAM_ThingMagicIDSLogStateLimitCounter FromBitArray(ref System.Collections.BitArray bit_array, ref int cursor, int length)
        {
            // A caller can try other parameter types after a null return, because null comes back
            // with cursor at its start. The method throws if a value would start past the end of
            // the data or of this parameter.
            if (cursor >= length) //not the minimum number of bits for this param
                return null;

            int len_dec = 0;
            int param_start_position = cursor;
            Object par_value;
            PARAM_ThingMagicIDSLogStateLimitCounter param = new PARAM_ThingMagicIDSLogStateLimitCounter();

            // reserved  (6 Bits)
            int type_num = 0;
                // The first bit is read without advancing the cursor, so the 6-bit skip below
                // covers it along with the other reserved bits. When that bit is set (TV form),
                // the method returns null.
                param.tvCoding = bit_array[cursor];
                if (param.tvCoding)
                {
                    return null;
                }
                cursor += 6;       
                type_num = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
            if (type_num != param.TypeID)
            {
                cursor = param_start_position;
                return null;
            }

            /*
             * cursor now points to param length
             * 
             * calculate end-of-parameter position using param length
             * use this to calculate end position of subparamers or fields
             * 
             */
            param.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // Gives the end of this parameter in bits, which bounds the value reads and the nested
            // loop. For example, a length of 16 puts the end 128 bits after the start.
            int param_end_position = param_start_position + param.length * 8;
            UInt32 VendorID = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 VendorParamSubType = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);

            if ((param.VendorIdentifier != VendorID) || (param.ParameterSubtype != VendorParamSubType))
            {
                cursor = param_start_position;
                return null;
            }

#region // parameter decoding start

            // lvs encodable field extremeLower

            if (cursor > length || cursor > param_end_position)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            // Each value is read as exactly 8 bits.
            len_dec = 8;

            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out par_value, typeof(Byte), len_dec);
            param.extremeLower = (Byte)par_value;

            // lvs encodable field lower

            if (cursor > length || cursor > param_end_position)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            len_dec = 8;

            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out par_value, typeof(Byte), len_dec);
            param.lower = (Byte)par_value;

            // lvs encodable field upper

            if (cursor > length || cursor > param_end_position)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            len_dec = 8;

            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out par_value, typeof(Byte), len_dec);
            param.upper = (Byte)par_value;

            // lvs encodable field extremeUpper

            if (cursor > length || cursor > param_end_position)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            len_dec = 8;

            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out par_value, typeof(Byte), len_dec);
            param.extremeUpper = (Byte)par_value;

            /*
             * Subparameter decoding start
             * 
             */

            while (true)
            {
                // Nested parameters keep decoding until the factory returns null, a decoded
                // parameter ends past param_end_position, or AddCustomParameter rejects it. In
                // each of those cases cursor goes back to where that attempt began, leaving the
                // bits for the caller.
                int temp_cur = cursor;
                bool find = false;

                ICustom_Parameter sub_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);

                if (sub_param != null)
                {
                    // Because the bound is checked after decoding, a nested parameter that
                    // overruns the end is dropped as a whole.
                    if (cursor <= param_end_position)
                    {
                        if (param.AddCustomParameter(sub_param))
                            find = true;
                    }
                }

                if (!find)
                {
                    cursor = temp_cur;
                    break;
                }
            }

#endregion // parameter decoding end

            return param;
        }

        public override string ToString()
        {
            int custom_param_count;
            // Builds an element with the core and vendor namespace declarations, one child element
            // per value, and each nested parameter's text indented by Util.Indent. The namespace
            // lines end in \n, while the other lines end in \r\n.
            string temp = "<thingmagic:ThingMagicIDSLogStateLimitCounter";

            temp += "\r\n";
            temp += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            temp += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            temp += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            temp += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            temp += "\r\n";
                // write lvs encodable parameter extremeLower
            temp += "  <thingmagic:extremeLower>" + Util.ConvertValueTypeToString(extremeLower, "u8", "") + "</thingmagic:extremeLower>";
            temp += "\r\n";
                // write lvs encodable parameter lower
            temp += "  <thingmagic:lower>" + Util.ConvertValueTypeToString(lower, "u8", "") + "</thingmagic:lower>";
            temp += "\r\n";
                // write lvs encodable parameter upper
            temp += "  <thingmagic:upper>" + Util.ConvertValueTypeToString(upper, "u8", "") + "</thingmagic:upper>";
            temp += "\r\n";
                // write lvs encodable parameter extremeUpper
            temp += "  <thingmagic:extremeUpper>" + Util.ConvertValueTypeToString(extremeUpper, "u8", "") + "</thingmagic:extremeUpper>";
            temp += "\r\n";
            if (Custom != null)
            {
                custom_param_count = Custom.Length;
                for (int i = 0; i < custom_param_count; i++)
                {
                    temp += Util.Indent(Custom[i].ToString());
                }
            }
            temp += "</thingmagic:ThingMagicIDSLogStateLimitCounter>";
            temp += "\r\n";

            return temp;
        }

        // decode XML node to structured parameter
        public static PARAM_ThingMagicIDSLogStateLimitCounter FromXmlNode(XmlNode node)
        {
            ArrayList nodeList = new ArrayList();
            string val;
              // Node must belong to a document, because a null OwnerDocument throws here. The
              // manager maps the default and llrp prefixes to the core schema and thingmagic to
              // the vendor schema for the custom-child lookup below.
              XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
              ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
              ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
              ns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

#region // parameter decoding start

            PARAM_ThingMagicIDSLogStateLimitCounter param = new PARAM_ThingMagicIDSLogStateLimitCounter();

            // lvs encodable field extremeLower

            val = XmlUtil.GetNodeValue(node, "extremeLower");

            // Each value is found by its child element name and parsed as u8 before the cast to
            // Byte.
            param.extremeLower = (Byte)Util.ParseValueTypeFromString(val, "u8", "");

            // lvs encodable field lower

            val = XmlUtil.GetNodeValue(node, "lower");

            param.lower = (Byte)Util.ParseValueTypeFromString(val, "u8", "");

            // lvs encodable field upper

            val = XmlUtil.GetNodeValue(node, "upper");

            param.upper = (Byte)Util.ParseValueTypeFromString(val, "u8", "");

            // lvs encodable field extremeUpper

            val = XmlUtil.GetNodeValue(node, "extremeUpper");

            param.extremeUpper = (Byte)Util.ParseValueTypeFromString(val, "u8", "");

            /*
             *  Subparameter decoding start
             */
              string[] choice_elements = { };
              // Each candidate child is decoded by the factory and kept only if AddCustomParameter
              // accepts it. nodeList records the accepted nodes so that the same node is never
              // added twice.
              ArrayList unknownSubTags = XmlUtil.GetXmlNodeCustomChildren(node, choice_elements, ns);
              if (unknownSubTags != null)
              {
                for (int i = 0; i < unknownSubTags.Count; i++)
                {
                    if (!nodeList.Contains(unknownSubTags[i]))
                    {
                        ICustom_Parameter sub_param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)unknownSubTags[i]);
                        if (sub_param != null)
                        {
                            if (param.AddCustomParameter(sub_param))
                                nodeList.Add(unknownSubTags[i]);
                        }
                    }
                }
              }

#endregion // parameter decoding end

            return param;
        }
                
    }
}

/* end of parameter definition */
