/*
 * Converts a vendor-specific custom LLRP parameter between its object form, the binary bit stream
 * and XML. The parameter holds a 16-bit MeasurementAddressPointer, an 8-bit NumMemReplacements, a
 * 16-bit NumMeasurements, a 1-bit Active flag and optional nested custom parameters. ToBitArray
 * writes the header, vendor identifier and subtype, the four values, 7 reserved bits and the
 * nested parameters, then back-fills the byte length. FromBitArray checks type, vendor and
 * subtype, rewinding and returning null on a mismatch, reads the same widths, skips the same
 * reserved bits and takes nested parameters while they fit. FromXmlNode and ToString use one child
 * element per value.
 */
using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    public class PARAM_ThingMagicIDSLogStateSystemStatus : PARAM_Custom, IAccessCommandOpSpecResult_Custom_Param, ICustom_Parameter, IParameter
    {
        public uint VENDOR_ID { get { return VendorIdentifier; } }
        public uint SUB_TYPE { get { return ParameterSubtype; } }
        /// <summary>
        /// The value fields are written and read in declaration order. Their paired _len fields
        /// stay 0 and are used only when encoding.
        /// </summary>
        public UInt16 MeasurementAddressPointer = 0;
        short MeasurementAddressPointer_len = 0;
        public Byte NumMemReplacements = 0;
        short NumMemReplacements_len = 0;
        public UInt16 NumMeasurements = 0;
        short NumMeasurements_len = 0;
        public bool Active = false;
        short Active_len = 0;

        /// <summary>
        /// Nested custom parameters are emitted after the reserved bits, in list order, and the
        /// list contents can change but the list itself cannot.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// FromBitArray requires both of these values to match exactly before it decodes any
        /// fields.
        /// </summary>
        public PARAM_ThingMagicIDSLogStateSystemStatus()
        {
            VendorIdentifier = 0x000067BA;
            ParameterSubtype = 82;
        }

        /// <summary>
        /// Accepts a parameter that implements IThingMagicIDSLogStateSystemStatus_Custom_Param, or
        /// one whose runtime type is exactly PARAM_Custom, and returns false otherwise. A null
        /// argument throws at GetType.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param as IThingMagicIDSLogStateSystemStatus_Custom_Param != null)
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
	    /// Gives the number of reserved bits after the 1-bit Active value. With it the values total
	    /// 16 + 8 + 16 + 1 + 7 = 48 bits, a whole 6 bytes, so the byte-length division below loses
	    /// nothing.
	    /// </summary>
	    private const ushort param_reserved_len6 = 7;

        /// <summary>
        /// The caller's array must already hold every bit written, and cursor ends just past the
        /// last one. In TLV form, the 16-bit length slot after the reserved and type bits is
        /// skipped and written at the end.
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
            // The vendor identifier and the subtype, 32 bits each, follow both header forms.
            System.Collections.BitArray vendor_bits;
            vendor_bits = Util.ConvertIntToBitArray(VendorIdentifier, 32);
            vendor_bits.CopyTo(bit_array, cursor);
            cursor += 32;

            System.Collections.BitArray vendor_param_subtype_bits;
            vendor_param_subtype_bits = Util.ConvertIntToBitArray(ParameterSubtype, 32);
            vendor_param_subtype_bits.CopyTo(bit_array, cursor);
            cursor += 32;

            System.Collections.BitArray bits;

            // lvs encodable single-valued parameter MeasurementAddressPointer
            try
            { bits = Util.ConvertObjToBitArray(MeasurementAddressPointer, MeasurementAddressPointer_len);
                // Cursor moves by the width the conversion produced. If the conversion throws,
                // this value adds nothing and cursor is not moved.
                bits.CopyTo(bit_array, cursor);
                cursor += bits.Length;}
            catch {}

            // lvs encodable single-valued parameter NumMemReplacements
            try
            { bits = Util.ConvertObjToBitArray(NumMemReplacements, NumMemReplacements_len);
                bits.CopyTo(bit_array, cursor);
                cursor += bits.Length;}
            catch {}

            // lvs encodable single-valued parameter NumMeasurements
            try
            { bits = Util.ConvertObjToBitArray(NumMeasurements, NumMeasurements_len);
                bits.CopyTo(bit_array, cursor);
                cursor += bits.Length;}
            catch {}

            // lvs encodable single-valued parameter Active
            try
            { bits = Util.ConvertObjToBitArray(Active, Active_len);
                bits.CopyTo(bit_array, cursor);
                cursor += bits.Length;}
            catch {}

            // The reserved bits are skipped rather than written, so they keep whatever the array
            // already held there.
            cursor += param_reserved_len6;

            // Nested parameters come after the reserved bits and move the shared cursor
            // themselves, so they are part of the computed length.
            if (Custom != null)
            {
                int custom_param_count = Custom.Length;
                for (int i = 0; i < custom_param_count; i++)
                {
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            // Gives the whole parameter in bytes, header included, and only the TLV form has this
            // field. For example, with the widths the decoder reads and no nested parameters, 32 +
            // 64 + 48 = 144 bits gives a length of 18. It is stored 16 bits past the start.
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
        public static PARAM_ThingMagicIDSLogStateSystemStatus FromBitArray(ref System.Collections.BitArray bit_array, ref int cursor, int length)
        {
            // A null return leaves cursor at its start, for the TV form and for a type, vendor or
            // subtype mismatch, so the caller can try other types. The method throws when a value
            // would begin past the data or past this parameter's end.
            if (cursor >= length) //not the minimum number of bits for this param
                return null;

            int len_dec = 0;
            int param_start_position = cursor;
            Object par_value;
            PARAM_ThingMagicIDSLogStateSystemStatus param = new PARAM_ThingMagicIDSLogStateSystemStatus();

            // reserved  (6 Bits)
            int type_num = 0;
                // The flag bit is read in place, so the following 6-bit skip covers it along with
                // the other reserved bits.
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
            // Marks the parameter end in bits, which is the bound for the value reads and the
            // nested loop. For example, a length of 18 puts it 144 bits after the start.
            int param_end_position = param_start_position + param.length * 8;
            UInt32 VendorID = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 VendorParamSubType = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);

            if ((param.VendorIdentifier != VendorID) || (param.ParameterSubtype != VendorParamSubType))
            {
                cursor = param_start_position;
                return null;
            }

#region // parameter decoding start

            // lvs encodable field MeasurementAddressPointer

            if (cursor > length || cursor > param_end_position)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            // The decoder reads fixed widths: 16, 8 and 16 bits, then 1 bit for Active.
            len_dec = 16;

            // The bounds check only tests where a value begins, so a value that starts before the
            // end is read in full.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out par_value, typeof(UInt16), len_dec);
            param.MeasurementAddressPointer = (UInt16)par_value;

            // lvs encodable field NumMemReplacements

            if (cursor > length || cursor > param_end_position)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            len_dec = 8;

            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out par_value, typeof(Byte), len_dec);
            param.NumMemReplacements = (Byte)par_value;

            // lvs encodable field NumMeasurements

            if (cursor > length || cursor > param_end_position)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            len_dec = 16;

            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out par_value, typeof(UInt16), len_dec);
            param.NumMeasurements = (UInt16)par_value;

            // lvs encodable field Active

            if (cursor > length || cursor > param_end_position)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            len_dec = 1;

            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out par_value, typeof(bool), len_dec);
            param.Active = (bool)par_value;

            // Skips the 7 reserved bits to match ToBitArray, so the nested parameters line up on
            // the byte boundary where the encoder placed them.
            cursor += param_reserved_len6;
            /*
             * Subparameter decoding start
             * 
             */

            while (true)
            {
                // Each pass saves the cursor first. When the factory returns null, the parameter
                // ends past param_end_position or AddCustomParameter rejects it, cursor is
                // restored and the loop stops, leaving those bits for the caller.
                int temp_cur = cursor;
                bool find = false;

                ICustom_Parameter sub_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);

                if (sub_param != null)
                {
                    // The end check follows decoding, so a nested parameter that overruns is
                    // discarded whole.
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
            // Writes one child element per value, with Active shown in u1 form, and then each
            // nested parameter's text indented. The namespace lines end in \n, while the other
            // lines end in \r\n.
            string temp = "<thingmagic:ThingMagicIDSLogStateSystemStatus";

            temp += "\r\n";
            temp += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            temp += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            temp += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            temp += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            temp += "\r\n";
                // write lvs encodable parameter MeasurementAddressPointer
            temp += "  <thingmagic:MeasurementAddressPointer>" + Util.ConvertValueTypeToString(MeasurementAddressPointer, "u16", "") + "</thingmagic:MeasurementAddressPointer>";
            temp += "\r\n";
                // write lvs encodable parameter NumMemReplacements
            temp += "  <thingmagic:NumMemReplacements>" + Util.ConvertValueTypeToString(NumMemReplacements, "u8", "") + "</thingmagic:NumMemReplacements>";
            temp += "\r\n";
                // write lvs encodable parameter NumMeasurements
            temp += "  <thingmagic:NumMeasurements>" + Util.ConvertValueTypeToString(NumMeasurements, "u16", "") + "</thingmagic:NumMeasurements>";
            temp += "\r\n";
                // write lvs encodable parameter Active
            temp += "  <thingmagic:Active>" + Util.ConvertValueTypeToString(Active, "u1", "") + "</thingmagic:Active>";
            temp += "\r\n";
            if (Custom != null)
            {
                custom_param_count = Custom.Length;
                for (int i = 0; i < custom_param_count; i++)
                {
                    temp += Util.Indent(Custom[i].ToString());
                }
            }
            temp += "</thingmagic:ThingMagicIDSLogStateSystemStatus>";
            temp += "\r\n";

            return temp;
        }

        // decode XML node to structured parameter
        public static PARAM_ThingMagicIDSLogStateSystemStatus FromXmlNode(XmlNode node)
        {
            ArrayList nodeList = new ArrayList();
            string val;
              // Node must have an OwnerDocument, because a null one throws here. The manager maps
              // the default and llrp prefixes to the core schema and thingmagic to the vendor
              // schema for the custom-child lookup.
              XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
              ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
              ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
              ns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

#region // parameter decoding start

            PARAM_ThingMagicIDSLogStateSystemStatus param = new PARAM_ThingMagicIDSLogStateSystemStatus();

            // lvs encodable field MeasurementAddressPointer

            val = XmlUtil.GetNodeValue(node, "MeasurementAddressPointer");

            // Each value is found by child element name and parsed with the same format codes
            // ToString uses (u16, u8, u16, u1) before its cast.
            param.MeasurementAddressPointer = (UInt16)Util.ParseValueTypeFromString(val, "u16", "");

            // lvs encodable field NumMemReplacements

            val = XmlUtil.GetNodeValue(node, "NumMemReplacements");

            param.NumMemReplacements = (Byte)Util.ParseValueTypeFromString(val, "u8", "");

            // lvs encodable field NumMeasurements

            val = XmlUtil.GetNodeValue(node, "NumMeasurements");

            param.NumMeasurements = (UInt16)Util.ParseValueTypeFromString(val, "u16", "");

            // lvs encodable field Active

            val = XmlUtil.GetNodeValue(node, "Active");

            param.Active = (bool)Util.ParseValueTypeFromString(val, "u1", "");

            /*
             *  Subparameter decoding start
             */
              string[] choice_elements = { };
              // Each candidate child is passed to the factory and added only if AddCustomParameter
              // accepts it. nodeList stops the same node from being added twice.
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
