/*
 * Converts one vendor-specific LLRP custom parameter, holding a 32-bit raw value and four 8-bit
 * values, between the LLRP binary bit stream, an XML string and an XmlNode. ToBitArray writes the
 * header, then the fixed fields in declaration order, then the nested custom parameters, and
 * finally back-patches the byte length into the header. FromBitArray reads that same layout back,
 * after first checking the type, vendor and subtype. Both decoders pass nested parameters through
 * AddCustomParameter, which decides what lands in the shared Custom list. ToString and FromXmlNode
 * use the same element names, so their output and input line up field by field.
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
    /// The interfaces let this parameter be placed inside access-command op specs and their
    /// results, or inside another custom parameter.
    /// </summary>
    public class PARAM_ThingMagicIDSSLBlock0 : PARAM_Custom, IAccessCommandOpSpec_Custom_Param, IAccessCommandOpSpecResult_Custom_Param, ICustom_Parameter
    {
        /// <summary>
        /// Read-only views of the inherited identifiers that the constructor fixes; FromBitArray
        /// compares incoming values against these same fields.
        /// </summary>
        public uint VENDOR_ID { get { return this.VendorIdentifier; } }
        public uint SUB_TYPE { get { return this.ParameterSubtype; } }

        /// <summary>
        /// Encoded as 32 bits on the wire and as a u32 in XML; the four byte fields that follow are
        /// 8 bits each and u8 in XML.
        /// </summary>
        public uint raw = 	default(uint);
        /// <summary>
        /// Passed as the width argument to ConvertObjToBitArray when encoding; decoding uses its
        /// own local widths instead.
        /// </summary>
        private Int16 raw_len = 0;

        public byte TimeMax = 	default(byte);
        private Int16 TimeMax_len = 0;

        public byte TimeMin = 	default(byte);
        private Int16 TimeMin_len = 0;

        public byte TimeStd = 	default(byte);
        private Int16 TimeStd_len = 0;

        public byte Ea = 	default(byte);
        private Int16 Ea_len = 0;

        /// <summary>
        /// Nested parameters in the order they were accepted; ToBitArray and ToString emit them in
        /// this same order after the fixed fields.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// Fixes the vendor identifier and subtype, so a freshly built instance is what
        /// FromBitArray tests incoming headers against.
        /// </summary>
        public PARAM_ThingMagicIDSSLBlock0()
        {
		    this.VendorIdentifier = 26554;
		    this.ParameterSubtype = 122;
        }
        
        /// <summary>
        /// Returns false rather than throwing when a parameter is not allowed here; the binary
        /// decoder relies on that false to stop its nested-parameter loop and rewind.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
           // Accepts anything that implements the interface marking it as allowed inside this
           // parameter.
           if (param as IThingMagicIDSSLBlock0_Custom_Param != null)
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
        /// Writes into a caller-sized bool array starting at cursor and advances cursor past
        /// everything written, so the caller can append the next parameter directly.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // Kept so that, once the body is written, the total size can be measured and the
            // length slot can be found again.
            int cursorSaved4Len = cursor;

            // TV form: one set flag bit followed by a 7-bit type, with no length field.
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
                // TLV form: 6 reserved bits are skipped and left as they are in the array, then
                // the 10-bit type is written.
                cursor += 6;

                System.Collections.BitArray ba; // used to translate integers/bits
                ba = Util.ConvertIntToBitArray((uint)this.typeID, 10);
                ba.CopyTo(bit_array, cursor);
                cursor += 10;

                // Reserves the 16-bit length slot; it is filled only after the body size is known.
                cursor += 16;
            }

            // Vendor identifier and subtype follow the header in both forms, 32 bits each.
            System.Collections.BitArray id_ba = Util.ConvertIntToBitArray((uint)this.VendorIdentifier, 32);
            id_ba.CopyTo(bit_array, cursor);
            cursor += 32;

            id_ba = Util.ConvertIntToBitArray((uint)this.ParameterSubtype, 32);
            id_ba.CopyTo(bit_array, cursor);
            cursor += 32;

            // Each field's conversion is wrapped so that a failure just skips that field and
            // leaves cursor unmoved for it.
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

            if (TimeMax != null)
            {
                try
                {
                    System.Collections.BitArray TimeMax_ba = Util.ConvertObjToBitArray(this.TimeMax, this.TimeMax_len);
                    TimeMax_ba.CopyTo(bit_array, cursor);
                    cursor += TimeMax_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            if (TimeMin != null)
            {
                try
                {
                    System.Collections.BitArray TimeMin_ba = Util.ConvertObjToBitArray(this.TimeMin, this.TimeMin_len);
                    TimeMin_ba.CopyTo(bit_array, cursor);
                    cursor += TimeMin_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            if (TimeStd != null)
            {
                try
                {
                    System.Collections.BitArray TimeStd_ba = Util.ConvertObjToBitArray(this.TimeStd, this.TimeStd_len);
                    TimeStd_ba.CopyTo(bit_array, cursor);
                    cursor += TimeStd_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            if (Ea != null)
            {
                try
                {
                    System.Collections.BitArray Ea_ba = Util.ConvertObjToBitArray(this.Ea, this.Ea_len);
                    Ea_ba.CopyTo(bit_array, cursor);
                    cursor += Ea_ba.Length;
                }
                catch (Exception)
                {
                }
            }

            // Each nested parameter advances the shared cursor itself, so their bits follow one
            // another.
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
                // The length counts bytes from the start of this parameter, header included. For
                // example, if 160 bits were written in total, the value is 20, and it lands in the
                // slot 16 bits past the start, right after the reserved bits and type.
                System.Collections.BitArray len_ba = Util.ConvertIntToBitArray(length, 16);
                len_ba.CopyTo(bit_array, cursorSaved4Len + 16);
            }
        }

        /// <summary>
        /// Returns null without throwing when the bits at cursor are not this parameter, so a
        /// caller can try other parameter types at the same position; it throws only once the
        /// header has matched but the body runs past the available bits.
        /// </summary>
        public static PARAM_ThingMagicIDSSLBlock0 FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // length is an absolute bit position in bit_array, not a size.
            if (cursor >= length) // If there are no more bits to process
                return null;

            int outer_length = 0;
            int cursorSaved4length = cursor;

            //Initialize a parameter type object
            PARAM_ThingMagicIDSSLBlock0 ret_param = new PARAM_ThingMagicIDSSLBlock0();
            int typeNum = 0;
            // A set first bit marks TV form; this parameter is decoded only in TLV form, so null
            // is returned and cursor has not moved.
            ret_param.tvCoding = bit_array[cursor];
            if(ret_param.tvCoding) //This is not a TLV-encoded parameter
            {
                return null;
            }
            else //This is a TLV-encoded parameter
            {
                // Skips the reserved bits to reach the 10-bit type.
                cursor += 6;
                typeNum = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
                // Restores cursor so the caller can retry the same bits as some other parameter.
                if(typeNum != ret_param.TypeID) //Incorrect type value
                {
                    cursor = cursorSaved4length;
                    return null;
                }
                ret_param.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                // Converts the byte length to an absolute end bit. For example, a parameter
                // starting at bit 64 with length 20 ends at 64 + 160 = 224.
                outer_length = cursorSaved4length + (ret_param.length * 8) ;
                uint VendorIdentifierTmp = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                uint ParameterSubtypeTmp = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                // A generic custom parameter with a different vendor or subtype is not this one,
                // so cursor is rewound and null is returned.
                if((ret_param.VendorIdentifier != VendorIdentifierTmp) || (ret_param.ParameterSubtype != ParameterSubtypeTmp))
                {
                    cursor = cursorSaved4length;
                    return null;
                }

            }

            // Checked before each field: cursor must not already be past the end of the input or
            // past this parameter's declared end.
            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            // Field widths here, 32 then 8, 8, 8 and 8, set the layout the decoder expects, so
            // they must match the order and sizes used when encoding.
            int raw_len = 32;
            object raw_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out raw_obj, typeof(uint), raw_len);
            ret_param.raw = (uint) raw_obj;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            int TimeMax_len = 8;
            object TimeMax_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out TimeMax_obj, typeof(byte), TimeMax_len);
            ret_param.TimeMax = (byte) TimeMax_obj;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            int TimeMin_len = 8;
            object TimeMin_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out TimeMin_obj, typeof(byte), TimeMin_len);
            ret_param.TimeMin = (byte) TimeMin_obj;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            int TimeStd_len = 8;
            object TimeStd_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out TimeStd_obj, typeof(byte), TimeStd_len);
            ret_param.TimeStd = (byte) TimeStd_obj;

            if ((cursor > length) || (cursor > outer_length))
            {   /* Output data is not a complete LLRP message*/
                throw new Exception("Input data is not a complete LLRP message");
            }
            int Ea_len = 8;
            object Ea_obj;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out Ea_obj, typeof(byte), Ea_len);
            ret_param.Ea = (byte) Ea_obj;

            // Keeps decoding nested parameters until one fails, lies outside this parameter, or is
            // refused by AddCustomParameter; the failing attempt is rewound so the caller sees the
            // bits untouched.
            while (true) //Get Custom
            {
                int cursorSavedForCustomLoop = cursor;
                bool decodeSuccess = false;
                ICustom_Parameter CustomTmp = 
                    CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (CustomTmp != null)
                {
                    // A nested parameter that decodes but ends past this parameter's end belongs
                    // to something else, so it is not kept.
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
                    // Undoes whatever the failed decode consumed before leaving the loop.
                    cursor = cursorSavedForCustomLoop;
                }
                break;
            }

            return ret_param;
        }

        /// <summary>
        /// Builds an XML element with namespace declarations, one child element per fixed field,
        /// and each nested parameter's own XML, indented, before the closing tag.
        /// </summary>
        public override string ToString()
        {
            int Custom_count;

            string retStr = "<thingmagic:ThingMagicIDSSLBlock0";

            // Write namespace definitions
            retStr += "\r\n";
            // Declares the core schema as the default namespace and the vendor prefix used by
            // every child element below.
            retStr += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            retStr += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            retStr += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            retStr += String.Format(@"    xsi:schemaLocation=""{0} {1}""", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n" + ">";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:raw>" + Util.ConvertValueTypeToString(this.raw, "u32", "") + @"</thingmagic:raw>";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:TimeMax>" + Util.ConvertValueTypeToString(this.TimeMax, "u8", "") + @"</thingmagic:TimeMax>";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:TimeMin>" + Util.ConvertValueTypeToString(this.TimeMin, "u8", "") + @"</thingmagic:TimeMin>";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:TimeStd>" + Util.ConvertValueTypeToString(this.TimeStd, "u8", "") + @"</thingmagic:TimeStd>";
            retStr += "\r\n";

            retStr += "  " + "<thingmagic:Ea>" + Util.ConvertValueTypeToString(this.Ea, "u8", "") + @"</thingmagic:Ea>";
            retStr += "\r\n";

            // Nested parameters render themselves; Util.Indent shifts their text so it nests under
            // this element.
            if (this.Custom != null)
            {
               Custom_count = this.Custom.Length;
               for (int i = 0; i < Custom_count; i++)
               {
                  retStr += Util.Indent(this.Custom[i].ToString());
               }
            }
            // Closing tag
            retStr += "</thingmagic:ThingMagicIDSSLBlock0>";
            retStr += "\r\n";
            return retStr;
        }

	    /// <summary>
	    /// Reads fields by element name from the node's children, then decodes any extra child
	    /// elements as nested custom parameters.
	    /// </summary>
	    public static PARAM_ThingMagicIDSSLBlock0 FromXmlNode(XmlNode node)
	    {
            ArrayList nodesProcessed = new ArrayList();
            String value;
            // Maps the empty, llrp and vendor prefixes so that the custom-children lookup can
            // resolve names in these namespaces.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");


            PARAM_ThingMagicIDSSLBlock0 ret_param = new PARAM_ThingMagicIDSSLBlock0();


            // Each value is parsed with the same type code that ToString uses to write it, u32
            // here and u8 below, and is then cast to the field's type.
            value = XmlUtil.GetNodeValue(node, "raw");
            ret_param.raw = (uint) Util.ParseValueTypeFromString(value, "u32", "");

            value = XmlUtil.GetNodeValue(node, "TimeMax");
            ret_param.TimeMax = (byte) Util.ParseValueTypeFromString(value, "u8", "");

            value = XmlUtil.GetNodeValue(node, "TimeMin");
            ret_param.TimeMin = (byte) Util.ParseValueTypeFromString(value, "u8", "");

            value = XmlUtil.GetNodeValue(node, "TimeStd");
            ret_param.TimeStd = (byte) Util.ParseValueTypeFromString(value, "u8", "");

            value = XmlUtil.GetNodeValue(node, "Ea");
            ret_param.Ea = (byte) Util.ParseValueTypeFromString(value, "u8", "");

            String[] CustomNodeNames = { };
            // With an empty name list, no child name is reserved here, so the helper is passed
            // only the namespace manager for finding candidate custom children.
            ArrayList Custom_nodes = XmlUtil.GetXmlNodeCustomChildren(node, CustomNodeNames, nsmgr);
            if (Custom_nodes != null)
            {
                for (int i = 0; i < Custom_nodes.Count; i++)
                {
                    // nodesProcessed records nodes already accepted, so the same node is not added
                    // twice.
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

            // A node that decodes to null or is refused by AddCustomParameter is simply left out;
            // no error is raised.
            return ret_param ;
        }
    }
}
