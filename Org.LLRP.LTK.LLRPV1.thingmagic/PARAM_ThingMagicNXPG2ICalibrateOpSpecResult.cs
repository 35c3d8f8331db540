/*
 * Represents the vendor-specific result parameter (vendor 0x67BA, subtype 50) that reports a
 * result code, the OpSpecID it answers and a variable-length CalibrateData byte block, plus any
 * nested custom parameters. It converts this parameter between objects, the LLRP binary bit stream
 * and XML. ToBitArray writes the header, vendor and subtype, then the fields in declaration order
 * and the children, and fills in the byte length last. FromBitArray reads the same order; it
 * returns null and restores the cursor on a foreign type, vendor or subtype, and it stops at the
 * first child that fails. AddCustomParameter filters which nested parameters are kept.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Text;
using System.Collections.Generic;

using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    /// <summary>
    /// The constructor stamps subtype 50 under vendor 0x67BA, and FromBitArray checks incoming bits
    /// against those values before reading any field.
    /// </summary>
    public class PARAM_ThingMagicNXPG2ICalibrateOpSpecResult : PARAM_Custom, IAccessCommandOpSpecResult_Custom_Param
    {
        // Reserved Custom Param
        public uint VENDOR_ID
        {
            get
            {
                // Read-only view of the inherited VendorIdentifier set by the constructor.
                return this.VendorIdentifier;
            }
        }

        public uint SUB_TYPE
        {
            get
            {
                return this.ParameterSubtype;
            }
        }

        // Parameter: Result
        public ENUM_ThingMagicCustomTagOpSpecResultType Result;
        /// <summary>
        /// Result is encoded with this 8-bit width, which matches the 8 bits FromBitArray reads
        /// back.
        /// </summary>
        private Int16 Result_len = 8;

        // Parameter: OpSpecID
        public UInt16 OpSpecID = 0;
        private Int16 OpSpecID_len = 0;

        // Parameter: CalibrateData
        public ByteArray CalibrateData = new ByteArray();
        /// <summary>
        /// Width handed to the converter for the byte block; the block's element count is written
        /// separately as a 16-bit prefix taken from CalibrateData.Count.
        /// </summary>
        private Int16 CalibrateData_len = 0;

        // Custom
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// FromBitArray creates an instance through this constructor, so its identifier check
        /// compares against these constants.
        /// </summary>
        public PARAM_ThingMagicNXPG2ICalibrateOpSpecResult()
        {
            this.VendorIdentifier = 0x000067BA;
            this.ParameterSubtype = 50;
        }
        // Add a custom parameter to the Custom array</summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Keeps a parameter that implements this result's custom-child interface or whose
            // runtime type is exactly PARAM_Custom; anything else returns false and is not added,
            // and a null param throws on GetType after the cast.
            IThingMagicNXPG2ICalibrateOpSpecResult_Custom_Param item = param as IThingMagicNXPG2ICalibrateOpSpecResult_Custom_Param;
            if (item != null)
            {
                Custom.Add(param);
                return true;
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
                return true;
            }
            return false;
        }

        // Encoding class to binary</summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // Start bit of this parameter, used for measuring the TLV length and for locating the
            // length slot at initialCursor + 16.
            int initialCursor = cursor; // Keep track of this for error checking
        
            // TV form writes 1 marker bit plus a 7-bit type and has no length; TLV form skips 6
            // reserved bits, writes a 10-bit type and leaves room for a 16-bit length.
            if (tvCoding)
            {
                // Parameter Type (6 bits) 
                bit_array[cursor] = true; cursor++;
                BitArray typeArray = Util.ConvertIntToBitArray((uint)typeID, 7);
                typeArray.CopyTo(bit_array, cursor); cursor += 7;
            }

            else
            {
                // Reserved (6 bits) 
                cursor += 6;

                // Parameter Type (10 bits) 
                BitArray typeArray = Util.ConvertIntToBitArray((uint)typeID, 10);
                typeArray.CopyTo(bit_array, cursor); cursor += 10;

                // Parameter Length (16 bits)
                cursor += 16; // Go past the length, this will be filled in later
            }

            // Vendor and subtype are written as two 32-bit words straight after the header, in the
            // order the decoder expects them.
            BitArray VENDOR_ID_encoded = Util.ConvertIntToBitArray(VendorIdentifier,32);
            VENDOR_ID_encoded.CopyTo(bit_array, cursor);
            cursor += 32;
            BitArray SUB_TYPE_encoded = Util.ConvertIntToBitArray(ParameterSubtype,32);
            SUB_TYPE_encoded.CopyTo(bit_array, cursor);
            cursor += 32;

            // Encode required field Result: ENUM_ThingMagicCustomTagOpSpecResultType (8)
            try
            {
                // As with every field here, if the conversion throws, the catch leaves the cursor
                // unmoved and the field is absent from the output.
                BitArray val = Util.ConvertObjToBitArray(Result, Result_len);
                val.CopyTo(bit_array, cursor); cursor += val.Length;
            }
            catch {}

            // Encode required field OpSpecID: UInt16 (16)
            try
            {
                BitArray val = Util.ConvertObjToBitArray(OpSpecID, OpSpecID_len);
                val.CopyTo(bit_array, cursor); cursor += val.Length;
            }
            catch {}

            // Encode required variable length field CalibrateData: ByteArray
            if(CalibrateData != null)
            {
                try
                {
                    // Var length field encoding, get length first, encode then shift cursor
                    BitArray varlen = Util.ConvertIntToBitArray((uint)CalibrateData.Count,16);
                    varlen.CopyTo(bit_array, cursor); cursor += 16;
                        BitArray val  = Util.ConvertObjToBitArray(CalibrateData, CalibrateData_len);
                    val.CopyTo(bit_array, cursor); cursor += val.Length;
                }
                catch {}
            }

            // Custom parameters will already be encoded
            if (Custom != null)
            {
                for(int i = 0; i < Custom.Length; i++)
                {
                    // Each child writes its own header and moves the shared cursor forward, so its
                    // bits are included in the length computed below.
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            // Encode the length of the parameter if TLV</summary>
            if (!tvCoding)
            {
                // Example: with a 3-byte CalibrateData, no children, and OpSpecID taking 16 bits,
                // the parameter spans 32+64+8+16+16+24 = 160 bits, so 20 bytes is written.
                UInt32 length = (uint)(cursor - initialCursor);
                length /= 8;
                BitArray len = Util.ConvertIntToBitArray(length, 16);
                len.CopyTo(bit_array, initialCursor + 16);
            }
        }

        // Decode from binary
        public static PARAM_ThingMagicNXPG2ICalibrateOpSpecResult FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // Check for rechable end
            if (cursor >= length) return null;

            // Local vars
            int fieldLength = 0; // Keeps track of buffer length for skipping parameters we care not to understand
            int fieldCursor = cursor;
            Object TmpObj;
            PARAM_ThingMagicNXPG2ICalibrateOpSpecResult tdValue = new PARAM_ThingMagicNXPG2ICalibrateOpSpecResult();
            int type;
        
            // A set first bit marks TV form, which this decoder rejects with null before the
            // cursor moves; otherwise the 6 skipped bits are the flag and reserved bits, and a
            // type mismatch restores the cursor.
            tdValue.tvCoding = bit_array[cursor]; if(tdValue.tvCoding) { return null; } cursor += 6; type = (Int32)Util.CalculateVal(ref bit_array,ref cursor,10); if(type != tdValue.TypeID) { cursor = fieldCursor; return null; } // TLV Header
            tdValue.length = (UInt16)Util.DetermineFieldLength(ref bit_array,ref cursor);
            // The length is in bytes, so endCursor is the bit just past this parameter and bounds
            // the field reads and the children that are kept.
            int endCursor = fieldCursor + (tdValue.length * 8);

            UInt32 data_VendorIdentifier = (UInt32)Util.CalculateVal(ref bit_array,ref cursor,32);
            UInt32 data_ParameterSubtype = (UInt32)Util.CalculateVal(ref bit_array,ref cursor,32);
            // A mismatched vendor or subtype resets the cursor and returns null, leaving the bits
            // for whichever decoder owns them.
            if(tdValue.VendorIdentifier != data_VendorIdentifier || tdValue.ParameterSubtype != data_ParameterSubtype) { cursor = fieldCursor; return null; }

            // Required Field: Result
            if(cursor > length || cursor > endCursor) throw new Exception("Input data is not a complete LLRP message");
            fieldLength = 8;
            // Result is read as an 8-bit unsigned number into a UInt32 and then cast through int
            // to the enum; that cast does not check that the value names a defined member.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out TmpObj, typeof(UInt32), fieldLength); 
            tdValue.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)(int)(UInt32)TmpObj;

            // Required Field: OpSpecID
            if(cursor > length || cursor > endCursor) throw new Exception("Input data is not a complete LLRP message");
            fieldLength = 16;
            // OpSpecID is read as a fixed 16 bits and unboxed as UInt16, whatever OpSpecID_len
            // holds.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out TmpObj, typeof(UInt16), fieldLength); 
            tdValue.OpSpecID = (UInt16)TmpObj;

            // Required Variable Field: CalibrateData
            if(cursor > length || cursor > endCursor) throw new Exception("Input data is not a complete LLRP message");
            // DetermineFieldLength consumes the count prefix written by ToBitArray, and its result
            // sizes the ByteArray read that follows.
            fieldLength = Util.DetermineFieldLength(ref bit_array,ref cursor);
            Util.ConvertBitArrayToObj(ref bit_array,ref cursor,out TmpObj,typeof(ByteArray),fieldLength); 
            tdValue.CalibrateData = (ByteArray)TmpObj;


            // Custom Param Decode
            while(true)
            {
                int beforeCustCursor = cursor;
                bool subdecode = false;
                // The factory is given the whole buffer length; a child counts only if it ends at
                // or before endCursor and AddCustomParameter accepts it.
                ICustom_Parameter cust = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (cust != null)
                {
                    if(cursor <= endCursor)
                    {
                        if(tdValue.AddCustomParameter(cust))
                        {
                            subdecode = true;
                        }
                    }
                }
                // Decode Fields.  packing bits can force us into passing PARAM length.</summary>
                if (!subdecode)
                {
                    // Reset to last point where custom params still valid
                    cursor = beforeCustCursor;
                    // The first child that fails, overruns endCursor or is refused ends decoding,
                    // with the cursor put back to just before that child.
                    break;
                }
            }

            return tdValue;
        }

        // Convert to string
        public override string ToString()
        {
            int count;
            // Assembles the XML element as a string: an opening tag with the core, extension and
            // schema-instance namespace declarations, one element per field, the indented Custom
            // children, and the closing tag.
            string result = "<thingmagic:ThingMagicNXPG2ICalibrateOpSpecResult";
            result += "\r\n";
            result += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            result += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            result += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            result += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            result += "\r\n";

            // Result is written by enum member name, which is a form Enum.Parse in FromXmlNode
            // accepts.
            result += "  <thingmagic:Result>" + Result.ToString() + "</thingmagic:Result>";
            result += "\r\n";

            result += "  <thingmagic:OpSpecID>" + Util.ConvertValueTypeToString(OpSpecID,"u16","") + "</thingmagic:OpSpecID>";
            result += "\r\n";

            if(CalibrateData != null)
            {
                // CalibrateData uses the u8v array format, the same code that
                // ParseArrayTypeFromString receives when reading it back; a null array writes no
                // element at all.
                result += "  <thingmagic:CalibrateData>" + Util.ConvertArrayTypeToString(CalibrateData,"u8v","") + "</thingmagic:CalibrateData>";
                result += "\r\n";
            }
            if(Custom != null)
            {
                count = Custom.Length;
                for(int i = 0; i < count; i++)
                {
                    // Each child's own XML is indented one level by Util.Indent before it is
                    // appended.
                    result += Util.Indent(Custom[i].ToString());
                }
            }
            result += "</thingmagic:ThingMagicNXPG2ICalibrateOpSpecResult>";
            result += "\r\n"; // Final partial on own line
            return result;
        }

        // Read xml node
        public static PARAM_ThingMagicNXPG2ICalibrateOpSpecResult FromXmlNode(XmlNode node)
        {
            ArrayList CustomList = new ArrayList();
            string strData;
            // The default and llrp prefixes both resolve to the core LLRP namespace and thingmagic
            // to the extension one, for the custom-children lookup below.
            XmlNamespaceManager nm = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nm.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nm.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nm.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            PARAM_ThingMagicNXPG2ICalibrateOpSpecResult tdValue = new PARAM_ThingMagicNXPG2ICalibrateOpSpecResult();
            
            strData = XmlUtil.GetNodeValue(node, "Result");
            // Enum.Parse is case-sensitive here and throws ArgumentException for text that is
            // neither a member name nor a number.
            tdValue.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)Enum.Parse(typeof(ENUM_ThingMagicCustomTagOpSpecResultType), strData);
            strData = XmlUtil.GetNodeValue(node, "OpSpecID");
            tdValue.OpSpecID = (UInt16)Util.ParseValueTypeFromString(strData, "u16","");
            strData = XmlUtil.GetNodeValue(node, "CalibrateData");
            // The cast throws InvalidCastException unless the parser returns a ByteArray for the
            // u8v format.
            tdValue.CalibrateData = (ByteArray)Util.ParseArrayTypeFromString(strData, "u8v","");
            // Custom
            string[] customChildren = {
                            };
            ArrayList custXmlNodes = XmlUtil.GetXmlNodeCustomChildren(node, customChildren, nm);
            if(custXmlNodes != null)
            {
                for(int i = 0; i < custXmlNodes.Count; i++)
                {
                    // CustomList records the nodes already accepted, so a repeated node is added
                    // once, and nodes the factory cannot decode or AddCustomParameter refuses are
                    // silently skipped.
                    if(!CustomList.Contains(custXmlNodes[i]))
                    {
                        ICustom_Parameter cust = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)custXmlNodes[i]);
                        if (cust != null)
                        {
                            if (tdValue.AddCustomParameter(cust))
                            {
                                CustomList.Add(custXmlNodes[i]);
                            }
                        }
                    }
                }
            }
            return tdValue;
        }
    } // End class
} // End Namespace
