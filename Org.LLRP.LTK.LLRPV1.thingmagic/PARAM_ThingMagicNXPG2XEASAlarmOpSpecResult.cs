/*
 * Holds the vendor-specific LLRP custom parameter with vendor 26554 and subtype 48, which
 * implements the access-command op spec result interface. It carries a Result code, an OpSpecID
 * and a variable-length EASAlarmCode byte array, and converts them between an object, LLRP bits
 * and XML text. ToBitArray writes the header, vendor and subtype, Result, OpSpecID, a 16-bit
 * element count followed by the bytes, then nested custom parameters, and finally backfills the
 * byte length. FromBitArray reads the same order and returns null with an unmoved cursor for
 * TV-coded data or a different type, vendor or subtype. No reserved bits follow the fields, so the
 * byte array ends the fixed part.
 */
using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    public class PARAM_ThingMagicNXPG2XEASAlarmOpSpecResult : PARAM_Custom, IAccessCommandOpSpecResult_Custom_Param
    {

        /// <summary>
        /// VENDOR_ID and SUB_TYPE only read the base-class values set by the constructor.
        /// ToBitArray writes them, and FromBitArray compares incoming data against them.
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
        /// FromBitArray reads Result as 8 bits and OpSpecID as 16 bits. For OpSpecID and
        /// EASAlarmCode the width passed is 0, so the encoded size is whatever
        /// Util.ConvertObjToBitArray returns.
        /// </summary>
        public ENUM_ThingMagicCustomTagOpSpecResultType Result;
        private Int16 Result_len = 0x08;
        public ushort OpSpecID = 0x0000;
        private Int16 OpSpecID_len = 0x00;
        /// <summary>
        /// Starts as a new ByteArray rather than null, so by default ToBitArray writes its count
        /// prefix and ToString writes the element. Setting it to null drops the count, the bytes
        /// and the XML element.
        /// </summary>
        public ByteArray EASAlarmCode = new ByteArray();
        private Int16 EASAlarmCode_len = 0x00;
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
        /// <summary>
        /// Subtype 48 tells this result apart from the subtype-47 parameter that shares the same
        /// vendor number.
        /// </summary>
        public PARAM_ThingMagicNXPG2XEASAlarmOpSpecResult() : base() { this.VendorIdentifier = 26554; this.ParameterSubtype = 48; }

        /// <summary>
        /// Accepts a parameter only if it implements this type's custom-parameter interface or is
        /// exactly PARAM_Custom, not a subclass. FromBitArray stops reading nested parameters on
        /// false, and FromXmlNode skips to the next node. A null argument throws
        /// NullReferenceException at GetType.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param as IThingMagicNXPG2XEASAlarmOpSpecResult_Custom_Param != null)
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
        /// Writes into a caller-supplied bool array from cursor onward, and the array must already
        /// hold room for everything written. Cursor ends just past the last bit.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int start_of_param = cursor;
            // TV form: one set bit plus a 7-bit type, with no length slot.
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
                // TLV form: 6 skipped bits, the 10-bit type, then 16 bits held open for the length
                // that is backfilled below.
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

            // If a conversion throws, that field is not copied and the cursor stays where it was.
            try
            {
                BitArray Result_array = Util.ConvertObjToBitArray(Result, Result_len);
                Result_array.CopyTo(bit_array, cursor);
                cursor += Result_array.Length;
            }
            catch { }


            try
            {
                BitArray OpSpecID_array = Util.ConvertObjToBitArray(OpSpecID, OpSpecID_len);
                OpSpecID_array.CopyTo(bit_array, cursor);
                cursor += OpSpecID_array.Length;
            }
            catch { }


            // The array is written as a 16-bit element count followed by the converted elements.
            // FromBitArray reads the count back and uses it to size the read. Both parts sit in
            // one try block, so a throw after the count leaves the count written.
            if (EASAlarmCode != null)
            {
                try
                {
                    BitArray EASAlarmCode_CountArray = Util.ConvertIntToBitArray((uint)EASAlarmCode.Count, 16);
                    EASAlarmCode_CountArray.CopyTo(bit_array, cursor);
                    cursor += 16;
                    BitArray EASAlarmCode_array = Util.ConvertObjToBitArray(EASAlarmCode, EASAlarmCode_len);
                    EASAlarmCode_array.CopyTo(bit_array, cursor);
                    cursor += EASAlarmCode_array.Length;
                }
                catch { }
            }


            // Nested parameters follow in list order and advance the shared cursor themselves, so
            // they count toward the backfilled length.
            if (Custom != null)
            {
                // Encode parameters (if there are any)
                int numParams = Custom.Length;
                for (int i = 0; i < numParams; i++)
                {
                    ((IParameter)Custom[i]).ToBitArray(ref bit_array, ref cursor);
                }
            }

            // Stores (cursor - start_of_param)/8 at start_of_param+16. With a 2-byte EASAlarmCode,
            // no nested parameters and 8 bits per byte, the total is 32+64+8+16+16+16 = 152 bits,
            // so 19 is stored.
            if (!tvCoding)
            {
                uint length = (uint)((cursor - start_of_param) / (8));
                BitArray lengthB = Util.ConvertIntToBitArray(length, 16);
                lengthB.CopyTo(bit_array, start_of_param + 16);
            }
        }
        /// <summary>
        /// Decodes one instance at cursor, with length as the end of usable bits. It returns null,
        /// with cursor left where it started, if cursor is at or past length, the first bit marks
        /// TV form, or the type, vendor or subtype differs.
        /// </summary>
        public static PARAM_ThingMagicNXPG2XEASAlarmOpSpecResult FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            int start_cursor;
            int end_of_param;
            if (cursor >= length) return null;

            int bit_count = 1;
            Int32 lvalue = 0x00;
            object objvalue;
            int decode_cursor; //Added to handle decoding failures
            PARAM_ThingMagicNXPG2XEASAlarmOpSpecResult msg = new PARAM_ThingMagicNXPG2XEASAlarmOpSpecResult();

            // Only the TLV form (first bit clear) is decoded; a set bit returns null below.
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

                // The length is in bytes from start_cursor, so a stored 19 puts end_of_param at
                // start_cursor+152.
                msg.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                end_of_param = start_cursor + (msg.length * 8);
                UInt32 tmp_vendor = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
                UInt32 tmp_subtype = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
                if (msg.VendorIdentifier != tmp_vendor || msg.ParameterSubtype != tmp_subtype)
                {
                    cursor = start_cursor;
                    return null;
                }

                // After the header matches, each fixed field first checks the cursor against the
                // buffer end and the parameter end, and throws on data that runs short.
                if (cursor > length || cursor > end_of_param)
                {
                    throw new Exception("Input data is not a complete LLRP message");
                }
                bit_count = 8;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objvalue, typeof(UInt32), bit_count);
                msg.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)(UInt32)objvalue;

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
                // Reads the count prefix written by ToBitArray and passes it to
                // ConvertBitArrayToObj as the size of the ByteArray to read, so the bits consumed
                // follow the stored count.
                bit_count = Util.DetermineFieldLength(ref bit_array, ref cursor);
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objvalue, typeof(ByteArray), bit_count);
                msg.EASAlarmCode = (ByteArray)objvalue;

            }
            else
            {
                return null;
            }
            // Decodes nested custom parameters until one fails, ends beyond end_of_param, or is
            // refused by AddCustomParameter. The cursor then rewinds to just before that attempt,
            // and a refused parameter is dropped.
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
            // Cursor is left after the last accepted nested parameter, not at end_of_param.
            return msg;
        }

        /// <summary>
        /// Builds the XML element text with namespace declarations, the fixed fields and each
        /// nested parameter indented inside. Result is written by enum name, which FromXmlNode
        /// parses back. EASAlarmCode uses the "u8v" array format and is omitted when null.
        /// </summary>
        public override string ToString()
        {
            int numParams;
            string str = "<thingmagic:ThingMagicNXPG2XEASAlarmOpSpecResult";
            str += "\r\n";

            str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            str += "\r\n";
            int i;
            str = str + "  <thingmagic:Result>" + Result.ToString() + "</thingmagic:Result>";
            str += "\r\n";
            str = str + "  <thingmagic:OpSpecID>" + Util.ConvertValueTypeToString(OpSpecID, "u16", "") + "</thingmagic:OpSpecID>";
            str += "\r\n";
            if (EASAlarmCode != null)
            {
                str = str + "  <thingmagic:EASAlarmCode>" + Util.ConvertArrayTypeToString(EASAlarmCode, "u8v", "") + "</thingmagic:EASAlarmCode>";
                str += "\r\n";
            }

            if (null != Custom)
            {
                // iterate over Parameters we got
                numParams = Custom.Length;
                for (i = 0; i < numParams; i++)
                {
                    str += Util.Indent(Custom[i].ToString());
                }
            }

            str += "</thingmagic:ThingMagicNXPG2XEASAlarmOpSpecResult>";
            str += "\r\n";
            return str;
        }

        /// <summary>
        /// Builds an instance from an XML element. Result goes through Enum.Parse, which throws on
        /// an unknown name. EASAlarmCode is parsed with the same "u8v" format that ToString writes.
        /// </summary>
        public static PARAM_ThingMagicNXPG2XEASAlarmOpSpecResult FromXmlNode(XmlNode node)
        {
            ArrayList ParsedNodes = new ArrayList();
            String tmpStr;

            // Initialize our namespace resolver. This means that our XPath statements can omit
            // namespace identifiers for default namespace.
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // The empty prefix resolves to the core LLRP namespace and thingmagic resolves to the
            // extension namespace for lookups that use this manager.
            namespaceManager.AddNamespace(string.Empty, "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            namespaceManager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            namespaceManager.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            PARAM_ThingMagicNXPG2XEASAlarmOpSpecResult result = new PARAM_ThingMagicNXPG2XEASAlarmOpSpecResult();

            tmpStr = XmlUtil.GetNodeValue(node, "Result");
            result.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)Enum.Parse(typeof(ENUM_ThingMagicCustomTagOpSpecResultType), tmpStr);
            tmpStr = XmlUtil.GetNodeValue(node, "OpSpecID");
            result.OpSpecID = (ushort)Util.ParseValueTypeFromString(tmpStr, "u16", "");
            tmpStr = XmlUtil.GetNodeValue(node, "EASAlarmCode");
            result.EASAlarmCode = (ByteArray)Util.ParseArrayTypeFromString(tmpStr, "u8v", "");

            // No named child parameters are listed, so every node returned here goes to the
            // custom-parameter decoder.
            string[] parameterArr = new string[] { };
            ArrayList parsedRequiredNodes = XmlUtil.GetXmlNodeCustomChildren(node, parameterArr, namespaceManager);
            if (null != parsedRequiredNodes)
            {
                for (int nodeCnt = 0; nodeCnt < parsedRequiredNodes.Count; nodeCnt++)
                {
                    // Nodes already added are skipped, so a node listed twice is added once. A
                    // node that decodes to null or is refused is not recorded, and the loop
                    // continues.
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
