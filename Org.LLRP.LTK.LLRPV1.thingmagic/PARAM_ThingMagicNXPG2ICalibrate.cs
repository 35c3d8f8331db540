/*
 * Represents a vendor-specific LLRP access-command parameter (vendor 0x67BA, subtype 49) that
 * carries an OpSpecID and a 32-bit AccessPassword. It converts this parameter between objects, the
 * LLRP binary bit stream and XML. ToBitArray writes the header, vendor, subtype, the two fields
 * and any nested custom parameters, then fills in the byte length afterwards. FromBitArray reads
 * the same layout in the same order; when the type, vendor or subtype do not match, it returns
 * null and restores the cursor so a caller can try another decoder. Both decoders pass nested
 * custom parameters through AddCustomParameter, which decides which of them the Custom list keeps.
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
    /// Instances come from the constructor, which stamps the vendor and subtype identifiers, or
    /// from the static FromBitArray and FromXmlNode factories; the readonly Custom list is filled
    /// in place and never replaced.
    /// </summary>
    public class PARAM_ThingMagicNXPG2ICalibrate : PARAM_Custom, IAccessCommandOpSpec_Custom_Param
    {
        // Reserved Custom Param
        public uint VENDOR_ID
        {
            // Read-only view of the inherited VendorIdentifier, which the constructor sets and
            // FromBitArray compares against incoming data.
            get
            {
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

        // Parameter: OpSpecID
        public UInt16 OpSpecID = 0;
        /// <summary>
        /// Width passed to Util.ConvertObjToBitArray when encoding OpSpecID; nothing in this class
        /// changes it, while FromBitArray always reads a fixed 16 bits for this field.
        /// </summary>
        private Int16 OpSpecID_len = 0;

        // Parameter: AccessPassword
        public UInt32 AccessPassword = 0;
        private Int16 AccessPassword_len = 0;
        

        // Custom
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// FromBitArray builds a fresh instance first, so its vendor and subtype check compares
        /// against these constants and not against anything it has read.
        /// </summary>
        public PARAM_ThingMagicNXPG2ICalibrate()
        {
            this.VendorIdentifier = 0x000067BA;
            this.ParameterSubtype = 49;
        }
        // Add a custom parameter to the Custom array</summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Accepts a parameter that implements this parameter's custom-child interface, or one
            // whose runtime type is exactly PARAM_Custom, so a subclass without the interface is
            // refused; a refusal returns false and adds nothing, and a null param gets past the
            // cast as null and then throws on GetType.
            IThingMagicNXPG2ICalibrate_Custom_Param item = param as IThingMagicNXPG2ICalibrate_Custom_Param;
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
            // Start bit of this parameter: the TLV length is measured from here and written 16
            // bits after it.
            int initialCursor = cursor; // Keep track of this for error checking
        
            // TV form writes a 1 marker bit and a 7-bit type, 8 bits in all, with no length field;
            // TLV form skips 6 reserved bits, which keep the array's existing values, writes a
            // 10-bit type and leaves 16 bits for the length.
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

            // Vendor and subtype follow the header as two 32-bit words, in the order FromBitArray
            // checks them.
            BitArray VENDOR_ID_encoded = Util.ConvertIntToBitArray(VendorIdentifier,32);
            VENDOR_ID_encoded.CopyTo(bit_array, cursor);
            cursor += 32;
            BitArray SUB_TYPE_encoded = Util.ConvertIntToBitArray(ParameterSubtype,32);
            SUB_TYPE_encoded.CopyTo(bit_array, cursor);
            cursor += 32;

            // Encode required field OpSpecID: UInt16 (16)
            try
            {
                // If the conversion throws, the empty catch leaves the cursor where it was, so the
                // field is absent from the output.
                BitArray val = Util.ConvertObjToBitArray(OpSpecID, OpSpecID_len);
                val.CopyTo(bit_array, cursor); cursor += val.Length;
            }
            catch {}

            // Encode required field AccessPassword: UInt32 (32)
            try
            {
                BitArray val = Util.ConvertObjToBitArray(AccessPassword, AccessPassword_len);
                val.CopyTo(bit_array, cursor); cursor += val.Length;
            }
            catch {}

            // Custom parameters will already be encoded
            if (Custom != null)
            {
                for(int i = 0; i < Custom.Length; i++)
                {
                    // Each nested parameter writes its own header and advances the shared cursor,
                    // so its bits count toward this parameter's length.
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            // Encode the length of the parameter if TLV</summary>
            if (!tvCoding)
            {
                // Example: a TLV parameter with no children, whose fields take 16 and 32 bits,
                // spans 32+64+16+32 = 144 bits, so 18 bytes is written; integer division drops any
                // partial byte.
                UInt32 length = (uint)(cursor - initialCursor);
                length /= 8;
                BitArray len = Util.ConvertIntToBitArray(length, 16);
                // initialCursor + 16 skips the 6 reserved bits and the 10 type bits to reach the
                // length slot left blank earlier.
                len.CopyTo(bit_array, initialCursor + 16);
            }
        }

        // Decode from binary
        public static PARAM_ThingMagicNXPG2ICalibrate FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // Check for rechable end
            if (cursor >= length) return null;

            // Local vars
            int fieldLength = 0; // Keeps track of buffer length for skipping parameters we care not to understand
            int fieldCursor = cursor;
            Object TmpObj;
            PARAM_ThingMagicNXPG2ICalibrate tdValue = new PARAM_ThingMagicNXPG2ICalibrate();
            int type;
        
            // A set first bit means TV form, which this decoder does not handle, so it returns
            // null before moving the cursor; otherwise the 6 skipped bits cover that flag and the
            // reserved bits, and a mismatched 10-bit type puts the cursor back.
            tdValue.tvCoding = bit_array[cursor]; if(tdValue.tvCoding) { return null; } cursor += 6; type = (Int32)Util.CalculateVal(ref bit_array,ref cursor,10); if(type != tdValue.TypeID) { cursor = fieldCursor; return null; } // TLV Header
            tdValue.length = (UInt16)Util.DetermineFieldLength(ref bit_array,ref cursor);
            // The declared length is in bytes, so endCursor is the first bit after this parameter;
            // it bounds both the required fields and the custom children.
            int endCursor = fieldCursor + (tdValue.length * 8);

            UInt32 data_VendorIdentifier = (UInt32)Util.CalculateVal(ref bit_array,ref cursor,32);
            UInt32 data_ParameterSubtype = (UInt32)Util.CalculateVal(ref bit_array,ref cursor,32);
            // A different vendor or subtype means the bits belong to another custom parameter;
            // resetting the cursor lets the caller try a different decoder on them.
            if(tdValue.VendorIdentifier != data_VendorIdentifier || tdValue.ParameterSubtype != data_ParameterSubtype) { cursor = fieldCursor; return null; }

            // Required Field: OpSpecID
            if(cursor > length || cursor > endCursor) throw new Exception("Input data is not a complete LLRP message");
            // The check above throws once the cursor has passed the buffer or this parameter's
            // end; OpSpecID is then read as 16 bits regardless of OpSpecID_len.
            fieldLength = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out TmpObj, typeof(UInt16), fieldLength); 
            tdValue.OpSpecID = (UInt16)TmpObj;

            // Required Field: AccessPassword
            if(cursor > length || cursor > endCursor) throw new Exception("Input data is not a complete LLRP message");
            // AccessPassword is read as a fixed 32 bits and unboxed as UInt32.
            fieldLength = 32;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out TmpObj, typeof(UInt32), fieldLength); 
            tdValue.AccessPassword = (UInt32)TmpObj;


            // Custom Param Decode
            while(true)
            {
                int beforeCustCursor = cursor;
                bool subdecode = false;
                // The factory is bounded by the whole buffer length, not by endCursor, so a child
                // is kept only if it ends at or before endCursor and AddCustomParameter accepts
                // it.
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
                    // A child that fails to decode, runs past endCursor or is refused ends the
                    // loop, with the cursor moved back to before it so the enclosing decoder can
                    // read those bits.
                    break;
                }
            }

            return tdValue;
        }

        // Convert to string
        public override string ToString()
        {
            int count;
            // Builds the element by concatenation: an opening tag with namespace declarations, one
            // child element per field, each Custom child indented one level, and then the closing
            // tag.
            string result = "<thingmagic:ThingMagicNXPG2ICalibrate";
            result += "\r\n";
            // The bare default namespace is the core LLRP one, for unprefixed custom children, and
            // the thingmagic prefix points at the extension URI.
            result += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            result += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            result += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            result += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            result += "\r\n";

            // The u16 code here and the u32 code below are the same format codes that FromXmlNode
            // passes to ParseValueTypeFromString.
            result += "  <thingmagic:OpSpecID>" + Util.ConvertValueTypeToString(OpSpecID,"u16","") + "</thingmagic:OpSpecID>";
            result += "\r\n";

            result += "  <thingmagic:AccessPassword>" + Util.ConvertValueTypeToString(AccessPassword,"u32","") + "</thingmagic:AccessPassword>";
            result += "\r\n";

            if(Custom != null)
            {
                count = Custom.Length;
                for(int i = 0; i < count; i++)
                {
                    result += Util.Indent(Custom[i].ToString());
                }
            }
            result += "</thingmagic:ThingMagicNXPG2ICalibrate>";
            result += "\r\n"; // Final partial on own line
            return result;
        }

        // Read xml node
        public static PARAM_ThingMagicNXPG2ICalibrate FromXmlNode(XmlNode node)
        {
            ArrayList CustomList = new ArrayList();
            string strData;
            // The empty prefix and llrp both map to the core LLRP namespace and thingmagic maps to
            // the extension one, and this manager is passed to the custom-children lookup.
            XmlNamespaceManager nm = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nm.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nm.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nm.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            PARAM_ThingMagicNXPG2ICalibrate tdValue = new PARAM_ThingMagicNXPG2ICalibrate();
            
            strData = XmlUtil.GetNodeValue(node, "OpSpecID");
            // The casts unbox, so they throw InvalidCastException unless the parser returns
            // exactly a boxed UInt16 here and a boxed UInt32 below.
            tdValue.OpSpecID = (UInt16)Util.ParseValueTypeFromString(strData, "u16","");
            strData = XmlUtil.GetNodeValue(node, "AccessPassword");
            tdValue.AccessPassword = (UInt32)Util.ParseValueTypeFromString(strData, "u32","");
            // Custom
            string[] customChildren = {
                            };
            ArrayList custXmlNodes = XmlUtil.GetXmlNodeCustomChildren(node, customChildren, nm);
            if(custXmlNodes != null)
            {
                for(int i = 0; i < custXmlNodes.Count; i++)
                {
                    // CustomList holds the nodes already accepted, so a node that appears twice in
                    // the returned list is added only once; nodes that the factory cannot decode
                    // or that AddCustomParameter refuses are skipped without error.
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
