/*
 * Converts one vendor-specific LLRP custom parameter, holding a 32-bit raw value, two 16-bit
 * values, an 8-bit identifier, two one-bit flags, 6 reserved bits and a trailing byte, between the
 * LLRP bit stream, an XML string and an XmlNode. ToBitArray writes the header, then the fields in
 * declaration order with the reserved gap after the flags, then nested custom parameters, and
 * back-patches the byte length. FromBitArray checks type, vendor and subtype before reading the
 * same layout and skipping the same gap. Nested parameters reach the shared Custom list only
 * through AddCustomParameter, and ToString and FromXmlNode use matching element names and type
 * codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    /// <summary>
    /// Implements the op-spec, op-spec-result and custom-parameter interfaces so this parameter can
    /// nest inside access commands, their results, or another custom parameter.
    /// </summary>
    public class PARAM_ThingMagicIDSSLBlock1 : PARAM_Custom, IAccessCommandOpSpec_Custom_Param, IAccessCommandOpSpecResult_Custom_Param, ICustom_Parameter
    {
        /// <summary>
        /// Width, in bits, of the gap after the two one-bit flags; with them it fills exactly one
        /// byte (1 + 1 + 6 = 8), so RFU starts on a byte boundary. Encoder and decoder both skip
        /// it.
        /// </summary>
        private const ushort param_reserved_len8 = 6;

        /// <summary>
        /// Expose the inherited identifiers fixed in the constructor; the binary decoder rejects
        /// input whose vendor or subtype differs from these.
        /// </summary>
        public uint VENDOR_ID { get { return this.VendorIdentifier; } }
        public uint SUB_TYPE { get { return this.ParameterSubtype; } }

        /// <summary>
        /// 32 bits on the wire and u32 in XML; SLInit and TInit below are 16 bits and u16.
        /// </summary>
        public uint raw = 	default(uint);
        /// <summary>
        /// Passed as the width argument to ConvertObjToBitArray when encoding; the decoder uses its
        /// own local widths rather than these fields.
        /// </summary>
        private Int16 raw_len = 0;

        public ushort SLInit = 	default(ushort);
        private Int16 SLInit_len = 0;

        public ushort TInit = 	default(ushort);
        private Int16 TInit_len = 0;

        /// <summary>
        /// 8 bits on the wire and u8 in XML.
        /// </summary>
        public byte SensorID = 	default(byte);
        private Int16 SensorID_len = 0;

        /// <summary>
        /// One bit on the wire and u1 in XML, as is algorithmEnable below.
        /// </summary>
        public bool enableNegative = 	default(bool);
        private Int16 enableNegative_len = 0;

        public bool algorithmEnable = 	default(bool);
        private Int16 algorithmEnable_len = 0;

        /// <summary>
        /// The last fixed field, 8 bits, written after the reserved gap.
        /// </summary>
        public byte RFU = 	default(byte);
        private Int16 RFU_len = 0;

        /// <summary>
        /// Nested parameters in acceptance order, written after every fixed field by both
        /// ToBitArray and ToString.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// Sets the vendor identifier and subtype that FromBitArray requires an incoming header to
        /// carry.
        /// </summary>
        public PARAM_ThingMagicIDSSLBlock1()
        {
		    this.VendorIdentifier = 26554;
		    this.ParameterSubtype = 123;
        }
        
        /// <summary>
        /// Returns false instead of throwing for a parameter not allowed here; FromBitArray treats
        /// false as the end of its nested-parameter list.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
           // Anything implementing this parameter's marker interface is allowed as a child.
           if (param as IThingMagicIDSSLBlock1_Custom_Param != null)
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

        /// <summary>
        /// Appends this parameter at cursor in a caller-sized bool array and leaves cursor just
        /// past it, which lets the caller write the next parameter straight after.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // Start position, needed to measure the total size and to locate the length slot
            // later.
            int cursorSaved4Len = cursor;

            // TV form uses a set flag bit plus a 7-bit type and has no length field.
            if(this.tvCoding)
            {
                System.Collections.BitArray ba; // used to translate integers/bits
                bit_array[cursor] = true;
                cursor += 1;

                ba = Util.ConvertIntToBitArray((uint)this.typeID, 7);
                ba.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // TLV form skips 6 reserved bits, writes the 10-bit type, and then reserves 16
                // bits for the length.
                cursor += 6;

                System.Collections.BitArray ba; // used to translate integers/bits
                ba = Util.ConvertIntToBitArray((uint)this.typeID, 10);
                ba.CopyTo(bit_array, cursor);
                cursor += 10;

                cursor += 16;
            }

            // Both forms continue with the 32-bit vendor identifier and 32-bit subtype.
            System.Collections.BitArray id_ba = Util.ConvertIntToBitArray((uint)this.VendorIdentifier, 32);
            id_ba.CopyTo(bit_array, cursor);
            cursor += 32;

            id_ba = Util.ConvertIntToBitArray((uint)this.ParameterSubtype, 32);
            id_ba.CopyTo(bit_array, cursor);
            cursor += 32;

            // A field whose conversion throws is skipped and adds nothing to cursor, so every
            // later field shifts earlier in the output.
            if (raw != null)
            {
                try
                {
                    System.Collections.BitArray raw_ba = Util.ConvertObjToBitArray(this.raw, this.raw_len);
                    raw_ba.CopyTo(bit_array, cursor);
                    cursor += raw_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            if (SLInit != null)
            {
                try
                {
                    System.Collections.BitArray SLInit_ba = Util.ConvertObjToBitArray(this.SLInit, this.SLInit_len);
                    SLInit_ba.CopyTo(bit_array, cursor);
                    cursor += SLInit_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            if (TInit != null)
            {
                try
                {
                    System.Collections.BitArray TInit_ba = Util.ConvertObjToBitArray(this.TInit, this.TInit_len);
                    TInit_ba.CopyTo(bit_array, cursor);
                    cursor += TInit_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            if (SensorID != null)
            {
                try
                {
                    System.Collections.BitArray SensorID_ba = Util.ConvertObjToBitArray(this.SensorID, this.SensorID_len);
                    SensorID_ba.CopyTo(bit_array, cursor);
                    cursor += SensorID_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            if (enableNegative != null)
            {
                try
                {
                    // The two flags take one bit each, so after them cursor is 2 bits into the
                    // byte that the reserved gap completes.
                    System.Collections.BitArray enableNegative_ba = Util.ConvertObjToBitArray(this.enableNegative, this.enableNegative_len);
                    enableNegative_ba.CopyTo(bit_array, cursor);
                    cursor += enableNegative_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            if (algorithmEnable != null)
            {
                try
                {
                    System.Collections.BitArray algorithmEnable_ba = Util.ConvertObjToBitArray(this.algorithmEnable, this.algorithmEnable_len);
                    algorithmEnable_ba.CopyTo(bit_array, cursor);
                    cursor += algorithmEnable_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            // Advances past the reserved bits without writing them, so they keep whatever the
            // array already held.
            cursor += param_reserved_len8;

            if (RFU != null)
            {
                try
                {
                    System.Collections.BitArray RFU_ba = Util.ConvertObjToBitArray(this.RFU, this.RFU_len);
                    RFU_ba.CopyTo(bit_array, cursor);
                    cursor += RFU_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            // Each nested parameter moves the shared cursor forward itself.
            if(Custom != null)
            {
               int Custom_count = this.Custom.Length;
               for (int i = 0; i < Custom_count; i++)
               {
                  this.Custom[i].ToBitArray(ref bit_array, ref cursor);
               }
            }

            if(!this.tvCoding)
            {
                //Set length of message
                uint length = (uint)(cursor - cursorSaved4Len)/8;
                // The length is the byte count from this parameter's first bit to cursor. For
                // example, a 96-bit header plus 32 + 16 + 16 + 8 + 1 + 1 + 6 + 8 = 88 field bits
                // and no children gives 184 bits, which is 23 bytes. It is written 16 bits past
                // the start.
                System.Collections.BitArray len_ba = Util.ConvertIntToBitArray(length, 16);
                len_ba.CopyTo(bit_array, cursorSaved4Len + 16);
            }
        }

        /// <summary>
        /// Returns null with cursor restored when the bits at cursor are not this parameter, so the
        /// caller can try another type there; it throws once the header matches but the body
        /// overruns.
        /// </summary>
        public static PARAM_ThingMagicIDSSLBlock1 FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // length is the absolute bit index where the input ends.
            if (cursor >= length) // If there are no more bits to process
                return null;

            int outer_length = 0;
            int cursorSaved4length = cursor;

            //Initialize a parameter type object
            PARAM_ThingMagicIDSSLBlock1 ret_param = new PARAM_ThingMagicIDSSLBlock1();
            int typeNum = 0;
            // TV-form input is not decoded as this parameter; null is returned before cursor has
            // moved.
            ret_param.tvCoding = bit_array[cursor];
            if(ret_param.tvCoding) //This is not a TLV-encoded parameter
            {
                return null;
            }
            else //This is a TLV-encoded parameter
            {
                // Steps over the 6 reserved bits to the 10-bit type.
                cursor += 6;
                typeNum = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
                if(typeNum != ret_param.TypeID) //Incorrect type value
                {
                    // Restores cursor so the same bits can be tried as another parameter.
                    cursor = cursorSaved4length;
                    return null;
                }
                // The returned count is handled as bytes covering the whole parameter, header
                // included.
                ret_param.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                // Absolute end bit of this parameter. For example, a start at bit 0 with length 23
                // gives 184.
                outer_length = cursorSaved4length + (ret_param.length * 8) ;
                uint VendorIdentifierTmp = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                uint ParameterSubtypeTmp = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                // A custom header for another vendor or subtype is not this parameter, so cursor
                // is rewound and null is returned.
                if((ret_param.VendorIdentifier != VendorIdentifierTmp) || (ret_param.ParameterSubtype != ParameterSubtypeTmp))
                {
                    cursor = cursorSaved4length;
                    return null;
                }

            }

            // Before each field, cursor must lie within both the input and this parameter's
            // declared end.
            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            // These local widths, 32, 16, 16, 8, 1 and 1, then the 6-bit gap and 8, define the
            // layout the decoder expects and must match the encoder's field order.
            int raw_len = 32;
            object raw_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out raw_obj, typeof(uint), raw_len);
            ret_param.raw = (uint) raw_obj;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            int SLInit_len = 16;
            object SLInit_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out SLInit_obj, typeof(ushort), SLInit_len);
            ret_param.SLInit = (ushort) SLInit_obj;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            int TInit_len = 16;
            object TInit_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out TInit_obj, typeof(ushort), TInit_len);
            ret_param.TInit = (ushort) TInit_obj;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            int SensorID_len = 8;
            object SensorID_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out SensorID_obj, typeof(byte), SensorID_len);
            ret_param.SensorID = (byte) SensorID_obj;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            // A one-bit width read as bool; algorithmEnable follows immediately in the next bit.
            int enableNegative_len = 1;
            object enableNegative_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out enableNegative_obj, typeof(bool), enableNegative_len);
            ret_param.enableNegative = (bool) enableNegative_obj;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            int algorithmEnable_len = 1;
            object algorithmEnable_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out algorithmEnable_obj, typeof(bool), algorithmEnable_len);
            ret_param.algorithmEnable = (bool) algorithmEnable_obj;

            // Skips the reserved gap so that RFU is read from the next byte boundary, matching the
            // encoder.
            cursor += param_reserved_len8;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            int RFU_len = 8;
            object RFU_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out RFU_obj, typeof(byte), RFU_len);
            ret_param.RFU = (byte) RFU_obj;

            // Decodes nested parameters while they decode, end within this parameter, and are
            // accepted; the first failure is rewound and ends the loop.
            while (true) //Get Custom
            {
                int cursorSavedForCustomLoop = cursor;
                bool decodeSuccess = false;
                ICustom_Parameter CustomTmp = 
                    CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (CustomTmp != null)
                {
                    // A nested parameter that decodes but ends past this parameter's end belongs
                    // to the enclosing data, so it is not kept.
                    if(cursor <= outer_length)
                    {
                        if (ret_param.AddCustomParameter(CustomTmp))
                        {
                            decodeSuccess = true;
                        }
                    }
                }
                if(decodeSuccess)
                {
                    continue;
                }
                else
                {
                    // Puts back whatever the failed attempt consumed, leaving those bits for the
                    // caller.
                    cursor = cursorSavedForCustomLoop;
                }
                break;
            }

            return ret_param;
        }

        /// <summary>
        /// Produces an XML element carrying namespace declarations, one child per fixed field,
        /// including the flags as u1, and each nested parameter's XML, indented. The reserved bits
        /// do not appear.
        /// </summary>
        public override string ToString()
        {
            int Custom_count;

            string retStr = "<thingmagic:ThingMagicIDSSLBlock1";

            // Write namespace definitions
            retStr += "\r\n";
            // The core schema becomes the default namespace, and the vendor prefix is declared for
            // the child elements.
            retStr += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            retStr += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            retStr += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            retStr += String.Format(@"    xsi:schemaLocation=""{0} {1}""", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n" + ">";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:raw>" + Util.ConvertValueTypeToString(this.raw, "u32", "") + @"</thingmagic:raw>";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:SLInit>" + Util.ConvertValueTypeToString(this.SLInit, "u16", "") + @"</thingmagic:SLInit>";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:TInit>" + Util.ConvertValueTypeToString(this.TInit, "u16", "") + @"</thingmagic:TInit>";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:SensorID>" + Util.ConvertValueTypeToString(this.SensorID, "u8", "") + @"</thingmagic:SensorID>";
            retStr += "\r\n";

            // Booleans use the u1 type code both here and when parsed back in FromXmlNode.
            retStr += "  " + "<thingmagic:enableNegative>" + Util.ConvertValueTypeToString(this.enableNegative, "u1", "") + @"</thingmagic:enableNegative>";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:algorithmEnable>" + Util.ConvertValueTypeToString(this.algorithmEnable, "u1", "") + @"</thingmagic:algorithmEnable>";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:RFU>" + Util.ConvertValueTypeToString(this.RFU, "u8", "") + @"</thingmagic:RFU>";
            retStr += "\r\n";

            // Util.Indent nests each child's own XML text under this element.
            if (this.Custom != null)
            {
               Custom_count = this.Custom.Length;
               for (int i = 0; i < Custom_count; i++)
               {
                  retStr += Util.Indent(this.Custom[i].ToString());
               }
            }
            // Closing tag
            retStr += "</thingmagic:ThingMagicIDSSLBlock1>";
            retStr += "\r\n";
            return retStr;
        }

	    /// <summary>
	    /// Fills the fields from child elements by name, then turns the remaining custom child
	    /// elements into nested parameters.
	    /// </summary>
	    public static PARAM_ThingMagicIDSSLBlock1 FromXmlNode(XmlNode node)
	    {
            ArrayList nodesProcessed = new ArrayList();
            String value;
            // The prefix mappings allow the custom-children lookup to resolve the core and vendor
            // namespaces.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");


            PARAM_ThingMagicIDSSLBlock1 ret_param = new PARAM_ThingMagicIDSSLBlock1();


            // Each value is parsed with the type code ToString writes and cast to the field type;
            // u16 values are cast to ushort and u1 values to bool.
            value = XmlUtil.GetNodeValue(node, "raw");
            ret_param.raw = (uint) Util.ParseValueTypeFromString(value, "u32", "");

            value = XmlUtil.GetNodeValue(node, "SLInit");
            ret_param.SLInit = (ushort) Util.ParseValueTypeFromString(value, "u16", "");

            value = XmlUtil.GetNodeValue(node, "TInit");
            ret_param.TInit = (ushort) Util.ParseValueTypeFromString(value, "u16", "");

            value = XmlUtil.GetNodeValue(node, "SensorID");
            ret_param.SensorID = (byte) Util.ParseValueTypeFromString(value, "u8", "");

            value = XmlUtil.GetNodeValue(node, "enableNegative");
            ret_param.enableNegative = (bool) Util.ParseValueTypeFromString(value, "u1", "");

            value = XmlUtil.GetNodeValue(node, "algorithmEnable");
            ret_param.algorithmEnable = (bool) Util.ParseValueTypeFromString(value, "u1", "");

            value = XmlUtil.GetNodeValue(node, "RFU");
            ret_param.RFU = (byte) Util.ParseValueTypeFromString(value, "u8", "");

            // The name list is empty, so no child names are reserved here when collecting
            // candidate custom children.
            String[] CustomNodeNames = { };
            ArrayList Custom_nodes = XmlUtil.GetXmlNodeCustomChildren(node, CustomNodeNames, nsmgr);
            if (Custom_nodes != null)
            {
                for (int i = 0; i < Custom_nodes.Count; i++)
                {
                    // nodesProcessed prevents a node that has already been accepted from being
                    // added again.
                    if (!nodesProcessed.Contains(Custom_nodes[i]))
                    {
                        ICustom_Parameter p = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)Custom_nodes[i]);
                        if (p != null)
                        {
                            if (ret_param.AddCustomParameter(p))
                            {
                                nodesProcessed.Add(Custom_nodes[i]);
                            }
                        }
                    }
                }
            }

            // Children that fail to decode or are refused by AddCustomParameter are dropped
            // without an error.
            return ret_param ;
        }
    }
}
