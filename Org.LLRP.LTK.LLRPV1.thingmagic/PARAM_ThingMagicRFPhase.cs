/*
 * Models a vendor-specific LLRP custom parameter that carries an unsigned 16-bit phase value plus
 * optional nested custom parameters. It implements the tag-report-data custom parameter interface.
 * ToBitArray writes the header, vendor identifier, subtype, phase and nested parameters, then
 * patches the byte length. FromBitArray reads the same layout and returns null unless the type,
 * vendor identifier and subtype match what the constructor sets. ToString and FromXmlNode give the
 * XML form, where the phase is text converted through the "u16" format. Both decoders take nested
 * parameters from CustomParamDecodeFactory, filtered by AddCustomParameter.
 */
using System.Collections;
using System;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.thingmagic{
    /// <summary>
    /// Defined in ThingMagic extension document
    /// Encoding namespace http://www.thingmagic.com/ltk/schema/extension/xml/1.0/
    /// </summary>
    public class PARAM_ThingMagicRFPhase : PARAM_Custom,
                            ITagReportData_Custom_Param,
                            Org.LLRP.LTK.LLRPV1.ICustom_Parameter,
                            Org.LLRP.LTK.LLRPV1.DataType.IParameter
    {
        #region Members        

        /// <summary>
        /// Exposes the vendor identifier stored in the base class by the constructor.
        /// </summary>
        public uint VENDOR_ID
        {
            get {
                return this.VendorIdentifier;
            }
        }

        public uint SUB_TYPE
        {
            get {
                return this.ParameterSubtype;
            }
        }

		/// <summary>
		/// FromBitArray reads this value as 16 bits. ToBitArray converts it using Phase_len as the
		/// width.
		/// </summary>
		public ushort Phase = 0; /* 16 Bit */
        private short Phase_len = 0;
         
        /// <summary>
        /// Readonly, so the list object stays the same. Nested parameters are appended through
        /// AddCustomParameter and encoded in list order.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
        #endregion
        /// <summary>
        /// These two values are the identity that FromBitArray checks, so the decoder's fresh
        /// instance already holds the expected pair before comparing.
        /// </summary>
        public PARAM_ThingMagicRFPhase()
        {
            this.VendorIdentifier = 0x000067BA;
            this.ParameterSubtype = 143;
        }

        /// <summary>
        /// Adds a parameter that implements this type's nested-parameter interface, or one whose
        /// runtime type is exactly PARAM_Custom, and reports whether it was added. A null argument
        /// reaches GetType and throws NullReferenceException.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            /*only accept params that are inherited by IThingMagicRFPhase_Custom_Param */
            IThingMagicRFPhase_Custom_Param check_param = param as IThingMagicRFPhase_Custom_Param;
            if (check_param != null)
            {
                this.Custom.Add(param);
                return true;
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                this.Custom.Add(param);
                return true;
            }
            return false;                
        }

        /// <summary>
        /// Writes into a caller-allocated bool array from cursor onward and advances cursor past
        /// everything written.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {

            /* save the start position */
            int cursor_start = cursor;
            
            // TV form writes a set marker bit and a 7-bit type code, and no length.
            if (this.tvCoding) {
                /* indicates this is encoded as TV */
                bit_array[cursor] = true;  cursor = cursor + 1; 
                /* TV parameter type code - 7 bits. This comprises of bit 1 of reserved field 
                 * and 6 bits for the actual value*/
                BitArray pType = Util.ConvertIntToBitArray((uint)this.typeID, 7);
                pType.CopyTo(bit_array, cursor); cursor = cursor + 7;
            }
            else {
                // In TLV form the reserved bits are left as they are, and the 16-bit length slot
                // is skipped for now and filled once all parts are written.
                cursor = cursor + 6;  /* skip the reserved field */
                /* Param type code */
                BitArray pType = Util.ConvertIntToBitArray((uint)this.typeID, 10);
                pType.CopyTo(bit_array, cursor); cursor = cursor + 10;
                /* reserving length field. At the end of this method, the
                 * length of the param will be computed and set at this
                 * reserved field */
                cursor = cursor + 16;
            }
            
            /* VendorId */
            BitArray bitArray_VendorIdentifier = Util.ConvertIntToBitArray(VendorIdentifier, 32);
            bitArray_VendorIdentifier.CopyTo(bit_array, cursor);
            cursor = cursor + 32;
            
            /*vendor subtype*/
            BitArray bitArray_ParameterSubtype = Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
            bitArray_ParameterSubtype.CopyTo(bit_array, cursor);
            cursor = cursor + 32;
            
            // If the conversion or copy throws, the exception is dropped and cursor keeps its
            // position, so the nested parameters follow directly.
            try {
                BitArray temp = Util.ConvertObjToBitArray(this.Phase, this.Phase_len);
                temp.CopyTo(bit_array, cursor);  cursor = cursor + temp.Length; 
            }catch {}

            if(Custom != null)
            {
                int custom_count = Custom.Length;
                for (int i = 0; i < custom_count; i++)
                {
                    // Each nested parameter encodes itself at the shared cursor and advances it.
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            /* calculate the length and store it in the reserved length field */
            if (!tvCoding)
            {
                // The byte count spans from cursor_start to the current cursor, nested parameters
                // included. For example, an advance of 112 bits gives 14. Integer division drops
                // any partial byte, and the value lands in the slot 16 bits after the start.
                uint length = (uint)((cursor - cursor_start) / 8);
                BitArray bit_length = Util.ConvertIntToBitArray(length, 16);
                bit_length.CopyTo(bit_array, cursor_start + 16);
            }
        }

        /// <summary>
        /// Decodes only the TLV form. A type, vendor or subtype mismatch returns null with cursor
        /// restored, and data cut short after the header throws.
        /// </summary>
        public static new PARAM_ThingMagicRFPhase FromBitArray(ref System.Collections.BitArray bit_array, ref int cursor, int length)
        {
            /* save the start position */
            int cursor_start = cursor;
            int cursor_end;
            // At or past the end of input nothing is read and null is returned.
            if (cursor >= length) return null;
            /* initialize an empty param */
            PARAM_ThingMagicRFPhase param = new PARAM_ThingMagicRFPhase();
            int parameterTypeValue = 0;

            // A set first bit means TV encoding, which this type never decodes. The cursor stays
            // put.
            param.tvCoding = bit_array[cursor];
            if (param.tvCoding)
            {
                return null;
            }
            else
            {
                cursor = cursor + 6;
                parameterTypeValue = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
                // Only the 10-bit type code after the 6 skipped reserved bits decides the match.
                if (parameterTypeValue != param.TypeID)
                {
                   cursor = cursor_start;
                   return null;
                }
                
                param.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                // For example, a declared length of 14 bytes sets cursor_end 112 bits past the
                // start: 96 bits of header, vendor and subtype plus the 16-bit phase.
                cursor_end = cursor_start + param.length * 8;
                uint vendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                uint subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                // A mismatch here means another vendor's or another subtype's parameter, so the
                // caller may try other decoders.
                if (param.VendorIdentifier != vendorID || param.ParameterSubtype != subType)
                {                    
                   cursor = cursor_start;
                   return null;
                }

                /* lets be sure cursor is right before proceeding */
                if ((cursor > length) || (cursor > cursor_end))
                {
                    // After 96 bits the cursor must still lie within the input and within the
                    // declared length.
                    throw new System.Exception("Input data is not a complete LLRP message");
                }
            }

            /* parse the value fields */
            
            {
                // The phase is read as 16 bits into a ushort. Any 16-bit value, 0 to 65535, is
                // accepted.
                int field_length = 16;  /* length of signed, unsigned, float value */
                object res;
				Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out res, typeof(ushort), field_length);
				param.Phase = (ushort)res;
            
            }
           
            // Repeats until a nested parameter fails to decode, overruns cursor_end, or is not
            // accepted by AddCustomParameter.
            while (true){
                 /*
                  DECODE OPTIONAL CUSTOM ParameterS if any correct parameters found..*/
                int prev_cursor = cursor;
				bool success_flag = false;
                ICustom_Parameter p = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if(p != null)
                {
                    // A nested parameter that ends beyond this parameter's declared length is
                    // discarded and stops the loop.
                    if ( cursor > cursor_end )
                    {
                        success_flag = false;
                    }
                    else
                    {
                        if (param.AddCustomParameter(p))
                        {
                            success_flag = true;
                        }
                    }
                }

                if (!success_flag)
                {
                    // Restores cursor to before the failed attempt, leaving those bits for the
                    // caller.
                    cursor = prev_cursor;
                    break;
                }
            }
            return param;
        }

        /// <summary>
        /// Produces an XML element with its own namespace declarations, containing the phase and
        /// then each nested parameter's XML, indented.
        /// </summary>
        public override string ToString()
        {
            int n;
            /* start the XML encoding */                        
            string str = "<thingmagic:ThingMagicRFPhase";
            str += "\r\n";
            /* set the name space*/
			str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
			str += "\r\n";

			// Formatted with the "u16" conversion, the same one FromXmlNode uses to parse it back.
			str += "  <thingmagic:Phase>" + Util.ConvertValueTypeToString(Phase, "u16", "") + "</thingmagic:Phase>";
			str += "\r\n";
            if (Custom != null)
            {
                n = Custom.Length;
                for (int i = 0; i < n; i++)
                {
                    str += Util.Indent(Custom[i].ToString());
                }
            }
            str += "</thingmagic:ThingMagicRFPhase>";
            str += "\r\n";           
            
            return str;            
        }



        /// <summary>
        /// this is to parse an XmlNode. e.g. one that's generated by
        /// ltkcpp into a C# instance of this type, named node
        /// </summary>
        public static PARAM_ThingMagicRFPhase FromXmlNode(XmlNode node)
        {
            // Holds nodes already decoded, so a node listed twice is not added twice.
            ArrayList parsed_nodes = new ArrayList();

            XmlNamespaceManager mgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // Maps the default and "llrp" prefixes to the core namespace and "thingmagic" to the
            // extension namespace, for finding custom children.
            mgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            mgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            mgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
                        
            /* init a new message */
            PARAM_ThingMagicRFPhase param = new PARAM_ThingMagicRFPhase();

            /* looking for child PARAMs */
            
				string named_value_str = XmlUtil.GetNodeValue(node, "Phase");
				// Converts the text of the Phase child with the "u16" conversion before narrowing
				// it to ushort.
				param.Phase = (ushort)Util.ParseValueTypeFromString(named_value_str, "u16", "");
				
            
            // An empty exclusion list means every child returned is tried as a nested custom
            // parameter.
            string[] exclusion_list = new string[] {};
			ArrayList custom_param_list = XmlUtil.GetXmlNodeCustomChildren(node, exclusion_list, mgr);			
			if(custom_param_list != null)
			{
                for(int i=0; i<custom_param_list.Count; i++)
                {
                    /* skipping already parsed nodes */
                    if(parsed_nodes.Contains(custom_param_list[i]))
                    {
                        continue;
                    }
                   
                    
                    // Nodes that do not decode, or that AddCustomParameter refuses, are skipped
                    // without error.
                    ICustom_Parameter  cp = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)custom_param_list[i]);
                    
                    if (cp != null)
                    {

                        if (param.AddCustomParameter(cp))
                        {
                            //mark it as parsed so we dont repear
                            parsed_nodes.Add(custom_param_list[i]);
                            
                        }
                    }
                }
			}
				
         
            return param;
        }    
    }
}
