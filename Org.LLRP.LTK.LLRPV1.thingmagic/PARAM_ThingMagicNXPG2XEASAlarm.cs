/*
 * Holds a vendor-specific LLRP custom parameter (vendor 26554, subtype 47) that implements the
 * access-command op spec custom-parameter interface, and converts it between an object, the LLRP
 * binary bit layout and XML text. ToBitArray writes a header, the vendor and subtype, then
 * OpSpecID, AccessPassword, DivideRatio, TagEncoding, PilotTone and seven reserved bits, then any
 * nested custom parameters, and finally backfills the byte length. FromBitArray reads the same
 * layout in the same order, and its null cases leave the cursor where it started. ToString and
 * FromXmlNode write and read the element form. Both decoders pass nested parameters through
 * AddCustomParameter, which decides what the Custom list keeps.
 */
using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    public class PARAM_ThingMagicNXPG2XEASAlarm : PARAM_Custom, IAccessCommandOpSpec_Custom_Param
    {
        /// <summary>
        /// Number of reserved bits after the one-bit PilotTone. Both ToBitArray and FromBitArray
        /// skip them without writing or reading, so PilotTone plus padding fills one byte.
        /// </summary>
        private const ushort param_reserved_len7 = 7;

        /// <summary>
        /// VENDOR_ID and SUB_TYPE only read the base-class values that the constructor fills in.
        /// ToBitArray writes those same values, and FromBitArray compares incoming data against
        /// them.
        /// </summary>
        public uint VENDOR_ID
        {
            get { return this.VendorIdentifier; }
        }

        public uint SUB_TYPE
        {
            get { return this.ParameterSubtype; }
        }
        /// <summary>
        /// Each public field pairs with a private *_len width that is handed to
        /// Util.ConvertObjToBitArray. The two enums pass 8, while OpSpecID, AccessPassword and
        /// PilotTone pass 0, and the cursor then advances by whatever length the returned array
        /// has. FromBitArray reads these three as 16, 32 and 1 bits.
        /// </summary>
        public ushort OpSpecID = 0x0000;
        private Int16 OpSpecID_len = 0x00;
        public UInt32 AccessPassword = 0x00000000;
        private Int16 AccessPassword_len = 0x00;
        public ENUM_ThingMagicGen2DivideRatio DivideRatio;
        private Int16 DivideRatio_len = 0x08;
        public ENUM_ThingMagicGen2TagEncoding TagEncoding;
        private Int16 TagEncoding_len = 0x08;
        public bool PilotTone = false;
        private Int16 PilotTone_len = 0x00;
        /// <summary>
        /// Nested custom parameters, written after the fixed fields. The decoders fill it only
        /// through AddCustomParameter. The reference is readonly, but the contents can still
        /// change.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
        /// <summary>
        /// The vendor 26554 and subtype 47 set here identify this parameter in the bit stream.
        /// FromBitArray checks incoming data against the values a fresh instance carries.
        /// </summary>
        public PARAM_ThingMagicNXPG2XEASAlarm() : base() { this.VendorIdentifier = 26554; this.ParameterSubtype = 47; }

        /// <summary>
        /// Accepts a parameter only if it implements this type's custom-parameter interface or is
        /// exactly PARAM_Custom; a subclass of PARAM_Custom fails the GetType test. A refused
        /// parameter is not stored. FromBitArray stops on false, while FromXmlNode moves to the
        /// next node. A null argument passes the first test as null and then throws
        /// NullReferenceException at GetType.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param as IThingMagicNXPG2XEASAlarm_Custom_Param != null)
            {
                Custom.Add(param);
                return true;
            }

            if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes into a caller-supplied bool array starting at cursor and leaves cursor just past
        /// the last bit written. The array must already be large enough for the header, the fields
        /// and every nested parameter.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int start_of_param = cursor;
            // TV form: a set marker bit, then a 7-bit type number, with no length field.
            if (tvCoding)
            {
                bit_array[cursor] = true;
                cursor += 1;
                BitArray TypeB = Util.ConvertIntToBitArray(this.typeID, 7);
                TypeB.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // TLV form: 6 bits are skipped, then comes the 10-bit type, then 16 bits are held
                // open for the length, which is filled in at the end once the size is known.
                cursor += 6;
                BitArray TypeB = Util.ConvertIntToBitArray(this.TypeID, 10);
                TypeB.CopyTo(bit_array, cursor);
                cursor += 10;
                cursor += 16;
            }


            BitArray VenID = Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
            VenID.CopyTo(bit_array, cursor);
            cursor += 32;
            BitArray SubType = Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
            SubType.CopyTo(bit_array, cursor);
            cursor += 32;

            // Each field is converted in its own try block. If a conversion throws, nothing is
            // copied and the cursor does not move for that field.
            try
            {
                BitArray OpSpecID_array = Util.ConvertObjToBitArray(OpSpecID, OpSpecID_len);
                OpSpecID_array.CopyTo(bit_array, cursor);
                cursor += OpSpecID_array.Length;
            }
            catch { }



            try
            {
                BitArray AccessPassword_array = Util.ConvertObjToBitArray(AccessPassword, AccessPassword_len);
                AccessPassword_array.CopyTo(bit_array, cursor);
                cursor += AccessPassword_array.Length;
            }
            catch { }



            try
            {
                BitArray DivideRatio_array = Util.ConvertObjToBitArray(DivideRatio, DivideRatio_len);
                DivideRatio_array.CopyTo(bit_array, cursor);
                cursor += DivideRatio_array.Length;
            }
            catch { }



            try
            {
                BitArray TagEncoding_array = Util.ConvertObjToBitArray(TagEncoding, TagEncoding_len);
                TagEncoding_array.CopyTo(bit_array, cursor);
                cursor += TagEncoding_array.Length;
            }
            catch { }



            try
            {
                BitArray PilotTone_array = Util.ConvertObjToBitArray(PilotTone, PilotTone_len);
                PilotTone_array.CopyTo(bit_array, cursor);
                cursor += PilotTone_array.Length;
            }
            catch { }


            // Skips the 7 reserved bits without writing them, matching the skip in FromBitArray.
            cursor += param_reserved_len7;

            // Nested parameters are written in list order right after the reserved bits. Each one
            // advances the shared cursor itself, so their bits count toward this parameter's
            // length.
            if (Custom != null)
            {
                // Encode parameters (if there are any)
                int numParams = Custom.Length;
                for (int i = 0; i < numParams; i++)
                {
                    ((IParameter)Custom[i]).ToBitArray(ref bit_array, ref cursor);
                }
            }

            // Backfills the 16-bit slot at start_of_param+16 with the size in bytes. For example,
            // with no nested parameters and the widths FromBitArray reads (16+32+8+8+1+7 = 72
            // bits), the total is 32+64+72 = 168 bits, so 21 is stored. Integer division drops any
            // partial byte.
            if (!tvCoding)
            {
                uint length = (uint)((cursor - start_of_param) / (8));
                BitArray lengthB = Util.ConvertIntToBitArray(length, 16);
                lengthB.CopyTo(bit_array, start_of_param + 16);
            }
        }
        /// <summary>
        /// Decodes one instance at cursor, with length as the end of usable bits. It returns null
        /// when cursor is already at or past length, when the first bit marks TV form, or when the
        /// type, vendor or subtype differs. In every null case cursor ends where it started.
        /// </summary>
        public static PARAM_ThingMagicNXPG2XEASAlarm FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            int start_cursor;
            int end_of_param;
            if (cursor >= length) return null;

            ushort bit_count = 1;
            Int32 lvalue = 0x00;
            object objvalue;
            int decode_cursor; //Added to handle decoding failures
            PARAM_ThingMagicNXPG2XEASAlarm msg = new PARAM_ThingMagicNXPG2XEASAlarm();

            // The first bit picks the encoding, and only the TLV form (bit clear) is decoded.
            msg.tvCoding = bit_array[cursor];
            if (!msg.tvCoding)
            {

                start_cursor = cursor;
                cursor += 6;
                lvalue = (Int32)Util.CalculateVal(ref bit_array, ref cursor, 10);
                if (lvalue != msg.TypeID)
                {
                    cursor = start_cursor; //rewind bit_array because this is not the correct message type
                    return null;
                }

                // The stored length counts bytes from start_cursor, so end_of_param is the bit
                // just past this parameter. A stored length of 21 gives start_cursor+168.
                msg.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                end_of_param = start_cursor + (msg.length * 8);
                UInt32 tmp_vendor = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
                UInt32 tmp_subtype = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
                if (msg.VendorIdentifier != tmp_vendor || msg.ParameterSubtype != tmp_subtype)
                {
                    cursor = start_cursor;
                    return null;
                }

                // Once the header has matched, data that runs short is reported by throwing rather
                // than by returning null. Before each fixed field, the cursor is checked against
                // both the buffer end and the parameter end.
                if (cursor > length || cursor > end_of_param)
                {
                    throw new Exception("Input data is not a complete LLRP message");
                }
                bit_count = 16;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objvalue, typeof(ushort), bit_count);
                msg.OpSpecID = (ushort)objvalue;

                if (cursor > length || cursor > end_of_param)
                {
                    throw new Exception("Input data is not a complete LLRP message");
                }
                bit_count = 32;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objvalue, typeof(UInt32), bit_count);
                msg.AccessPassword = (UInt32)objvalue;

                if (cursor > length || cursor > end_of_param)
                {
                    throw new Exception("Input data is not a complete LLRP message");
                }
                bit_count = 8;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objvalue, typeof(UInt32), bit_count);
                msg.DivideRatio = (ENUM_ThingMagicGen2DivideRatio)(UInt32)objvalue;

                if (cursor > length || cursor > end_of_param)
                {
                    throw new Exception("Input data is not a complete LLRP message");
                }
                bit_count = 8;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objvalue, typeof(UInt32), bit_count);
                msg.TagEncoding = (ENUM_ThingMagicGen2TagEncoding)(UInt32)objvalue;

                if (cursor > length || cursor > end_of_param)
                {
                    throw new Exception("Input data is not a complete LLRP message");
                }
                bit_count = 1;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objvalue, typeof(bool), bit_count);
                msg.PilotTone = (bool)objvalue;

                // Skips the 7 reserved bits that pad PilotTone to a byte; their values are not
                // checked.
                cursor += param_reserved_len7;

            }
            else
            {
                return null;
            }
            // Reads nested custom parameters one at a time. It stops when one fails to decode,
            // ends past end_of_param, or is refused by AddCustomParameter. The cursor then goes
            // back to just before that attempt, and a decoded but refused parameter is discarded.
            while (true)
            {
                ICustom_Parameter tmp_param;        // Temperary parameter 
                decode_cursor = cursor;             // Save the last known good cursor
                bool status = false;                // Inner loop exit because of failed parameter detection
                //
                // only way to parse is tlv
                //
                {
                    tmp_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                    if (tmp_param != null)
                    {
                        if (cursor <= end_of_param && msg.AddCustomParameter(tmp_param))
                        {
                            status = true;
                        }
                    }
                }

                // rewind it because parameter decode has failed somewhere
                if (status == false)
                {
                    cursor = decode_cursor;
                    break;
                }
            }   // while
            // The cursor is left after the last accepted nested parameter and is not moved to
            // end_of_param.
            return msg;
        }

        /// <summary>
        /// Builds an XML element string with the core and extension namespace declarations and one
        /// child element per fixed field. Each nested parameter's own ToString output is indented
        /// inside it. Enums are written by name, which is the form FromXmlNode parses back.
        /// </summary>
        public override string ToString()
        {
            int numParams;
            string str = "<thingmagic:ThingMagicNXPG2XEASAlarm";
            str += "\r\n";

            str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            str += "\r\n";
            int i;
            str = str + "  <thingmagic:OpSpecID>" + Util.ConvertValueTypeToString(OpSpecID, "u16", "") + "</thingmagic:OpSpecID>";
            str += "\r\n";
            str = str + "  <thingmagic:AccessPassword>" + Util.ConvertValueTypeToString(AccessPassword, "u32", "") + "</thingmagic:AccessPassword>";
            str += "\r\n";
            str = str + "  <thingmagic:DivideRatio>" + DivideRatio.ToString() + "</thingmagic:DivideRatio>";
            str += "\r\n";
            str = str + "  <thingmagic:TagEncoding>" + TagEncoding.ToString() + "</thingmagic:TagEncoding>";
            str += "\r\n";
            str = str + "  <thingmagic:PilotTone>" + Util.ConvertValueTypeToString(PilotTone, "u1", "") + "</thingmagic:PilotTone>";
            str += "\r\n";


            if (null != Custom)
            {
                // iterate over Parameters we got
                numParams = Custom.Length;
                for (i = 0; i < numParams; i++)
                {
                    str += Util.Indent(Custom[i].ToString());
                }
            }

            str += "</thingmagic:ThingMagicNXPG2XEASAlarm>";
            str += "\r\n";
            return str;
        }

        /// <summary>
        /// Builds an instance from an XML element by looking up each fixed field by child name
        /// through XmlUtil.GetNodeValue. The enum values go through Enum.Parse, which throws on a
        /// name that is not a member.
        /// </summary>
        public static PARAM_ThingMagicNXPG2XEASAlarm FromXmlNode(XmlNode node)
        {
            ArrayList ParsedNodes = new ArrayList();
            String tmpStr;

            // Initialize our namespace resolver. This means that our XPath statements can omit
            // namespace identifiers for default namespace.
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // The empty prefix maps to the core LLRP namespace and thingmagic maps to the
            // extension namespace for lookups made with this manager.
            namespaceManager.AddNamespace(string.Empty, "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            namespaceManager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            namespaceManager.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            PARAM_ThingMagicNXPG2XEASAlarm result = new PARAM_ThingMagicNXPG2XEASAlarm();

            tmpStr = XmlUtil.GetNodeValue(node, "OpSpecID");
            result.OpSpecID = (ushort)Util.ParseValueTypeFromString(tmpStr, "u16", "");
            tmpStr = XmlUtil.GetNodeValue(node, "AccessPassword");
            result.AccessPassword = (UInt32)Util.ParseValueTypeFromString(tmpStr, "u32", "");
            tmpStr = XmlUtil.GetNodeValue(node, "DivideRatio");
            result.DivideRatio = (ENUM_ThingMagicGen2DivideRatio)Enum.Parse(typeof(ENUM_ThingMagicGen2DivideRatio), tmpStr);
            tmpStr = XmlUtil.GetNodeValue(node, "TagEncoding");
            result.TagEncoding = (ENUM_ThingMagicGen2TagEncoding)Enum.Parse(typeof(ENUM_ThingMagicGen2TagEncoding), tmpStr);
            tmpStr = XmlUtil.GetNodeValue(node, "PilotTone");
            result.PilotTone = (bool)Util.ParseValueTypeFromString(tmpStr, "u1", "");

            // An empty name list is passed, so every returned child node is handled by the
            // custom-parameter decoder below.
            string[] parameterArr = new string[] { };
            ArrayList parsedRequiredNodes = XmlUtil.GetXmlNodeCustomChildren(node, parameterArr, namespaceManager);
            if (null != parsedRequiredNodes)
            {
                for (int nodeCnt = 0; nodeCnt < parsedRequiredNodes.Count; nodeCnt++)
                {
                    // ParsedNodes records the nodes already added, so a node listed twice is added
                    // once. A node that decodes to null or is refused is not recorded, and the
                    // loop goes on.
                    if (ParsedNodes.Contains(parsedRequiredNodes[nodeCnt]))
                    {
                        continue;
                    }
                    ICustom_Parameter parsedParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)parsedRequiredNodes[nodeCnt]);
                    if (parsedParam != null)
                    {
                        if (result.AddCustomParameter(parsedParam))
                        {
                            ParsedNodes.Add(parsedRequiredNodes[nodeCnt]);
                        }
                    }
                }
            }

            return result;
        }
    }
}
