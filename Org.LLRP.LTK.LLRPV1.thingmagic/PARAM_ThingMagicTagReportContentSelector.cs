/*
 * Models a vendor-specific LLRP custom parameter that carries one 8-bit phase-mode enumeration
 * value plus optional nested custom parameters. It implements the RO report spec custom parameter
 * interface. ToBitArray emits the header, vendor identifier, subtype, value and nested parameters,
 * then stores the byte length. FromBitArray reverses that layout and returns null when the type,
 * vendor identifier or subtype differ from the pair the constructor sets. ToString writes the XML
 * form with the enumeration by name, and FromXmlNode parses it back. Both decoders pass nested
 * parameters to CustomParamDecodeFactory and keep those AddCustomParameter accepts.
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
    public class PARAM_ThingMagicTagReportContentSelector : PARAM_Custom,
                            IROReportSpec_Custom_Param,
                            Org.LLRP.LTK.LLRPV1.ICustom_Parameter,
                            Org.LLRP.LTK.LLRPV1.DataType.IParameter
    {
        #region Members        

        /// <summary>
        /// Returns the vendor identifier stored in the base class by the constructor.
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
        /// Occupies 8 bits on the wire (PhaseMode_len) and appears in XML as its enumeration member
        /// name.
        /// </summary>
        public ENUM_ThingMagicPhaseMode PhaseMode; /* 8 Bit */            
        private short PhaseMode_len = 8;
         
        /// <summary>
        /// The list reference is readonly. Entries come from AddCustomParameter and are encoded
        /// after PhaseMode in list order.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
        #endregion
        /// <summary>
        /// FromBitArray checks decoded input against this identifier and subtype, so each instance
        /// must be created with them.
        /// </summary>
        public PARAM_ThingMagicTagReportContentSelector()
        {
            this.VendorIdentifier = 0x000067BA;
            this.ParameterSubtype = 142;
        }

        /// <summary>
        /// A parameter is accepted if it implements this type's nested-parameter interface or its
        /// runtime type is exactly PARAM_Custom. The result tells whether it was added. Passing
        /// null throws NullReferenceException at GetType.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            /*only accept params that are inherited by IThingMagicTagReportContentSelector_Custom_Param */
            IThingMagicTagReportContentSelector_Custom_Param check_param = param as IThingMagicTagReportContentSelector_Custom_Param;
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
        /// Encodes into a preallocated bool array from cursor, leaving cursor after the last bit
        /// written.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {

            /* save the start position */
            int cursor_start = cursor;
            
            // TV form is a set marker bit plus a 7-bit type code, with no length field.
            if (this.tvCoding) {
                /* indicates this is encoded as TV */
                bit_array[cursor] = true;  cursor = cursor + 1; 
                /* TV parameter type code - 7 bits. This comprises of bit 1 of reserved field 
                 * and 6 bits for the actual value*/
                BitArray pType = Util.ConvertIntToBitArray((uint)this.typeID, 7);
                pType.CopyTo(bit_array, cursor); cursor = cursor + 7;
            }
            else {
                // The 6 reserved bits are not written. The 16-bit length slot after the type code
                // is skipped and filled at the end.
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
            
            // An exception while converting or copying PhaseMode is swallowed and cursor is not
            // advanced for it.
            try {
                BitArray temp = Util.ConvertObjToBitArray(this.PhaseMode, this.PhaseMode_len);
                temp.CopyTo(bit_array, cursor);  cursor = cursor + temp.Length; 
            }catch {}

            if(Custom != null)
            {
                int custom_count = Custom.Length;
                for (int i = 0; i < custom_count; i++)
                {
                    // Nested parameters are written one after another at the shared cursor.
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            /* calculate the length and store it in the reserved length field */
            if (!tvCoding)
            {
                // Counts bytes from cursor_start. Without nested parameters that is 32 + 32 + 32 +
                // 8 = 104 bits, giving 13, stored 16 bits past the start.
                uint length = (uint)((cursor - cursor_start) / 8);
                BitArray bit_length = Util.ConvertIntToBitArray(length, 16);
                bit_length.CopyTo(bit_array, cursor_start + 16);
            }
        }

        /// <summary>
        /// Decodes only TLV data. It returns null and rewinds cursor when the type, vendor or
        /// subtype do not match, and throws when the input ends too early.
        /// </summary>
        public static new PARAM_ThingMagicTagReportContentSelector FromBitArray(ref System.Collections.BitArray bit_array, ref int cursor, int length)
        {
            /* save the start position */
            int cursor_start = cursor;
            int cursor_end;
            // No bits remain to read, so null is returned and cursor is unchanged.
            if (cursor >= length) return null;
            /* initialize an empty param */
            PARAM_ThingMagicTagReportContentSelector param = new PARAM_ThingMagicTagReportContentSelector();
            int parameterTypeValue = 0;

            // A set first bit marks TV encoding, which is never decoded here, and the cursor is
            // not moved.
            param.tvCoding = bit_array[cursor];
            if (param.tvCoding)
            {
                return null;
            }
            else
            {
                cursor = cursor + 6;
                parameterTypeValue = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
                // The 6 reserved bits are skipped without checking, and only the 10-bit type code
                // is compared.
                if (parameterTypeValue != param.TypeID)
                {
                   cursor = cursor_start;
                   return null;
                }
                
                param.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                // The length is in bytes from cursor_start. For example, 13 places cursor_end 104
                // bits after the start.
                cursor_end = cursor_start + param.length * 8;
                uint vendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                uint subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                // The vendor identifier and subtype read from the data must both equal the
                // constructor's values.
                if (param.VendorIdentifier != vendorID || param.ParameterSubtype != subType)
                {                    
                   cursor = cursor_start;
                   return null;
                }

                /* lets be sure cursor is right before proceeding */
                if ((cursor > length) || (cursor > cursor_end))
                {
                    // After 96 bits of header, vendor and subtype, the cursor must still be within
                    // the input and within the declared length.
                    throw new System.Exception("Input data is not a complete LLRP message");
                }
            }

            /* parse the value fields */
            
            {
                // Reads 8 bits as an unsigned number and casts it to the enumeration. Numbers
                // without a named member are kept unchanged.
                int field_length = 8;  /* length of signed, unsigned, float value */
                object res;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out res, typeof(uint), field_length);
                param.PhaseMode = (ENUM_ThingMagicPhaseMode)(uint)res;
            
            }
           
            // Decodes nested custom parameters one by one until one fails, overruns cursor_end, or
            // is refused by AddCustomParameter.
            while (true){
                 /*
                  DECODE OPTIONAL CUSTOM ParameterS if any correct parameters found..*/
                int prev_cursor = cursor;
				bool success_flag = false;
                ICustom_Parameter p = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if(p != null)
                {
                    // A parameter that decoded but ended past this parameter's declared end is
                    // dropped and ends the loop.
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
                    // Moves back to where the failed attempt began, so those bits remain for the
                    // caller.
                    cursor = prev_cursor;
                    break;
                }
            }
            return param;
        }

        /// <summary>
        /// Builds an XML element declaring its namespaces, with PhaseMode followed by each nested
        /// parameter's XML, indented.
        /// </summary>
        public override string ToString()
        {
            int n;
            /* start the XML encoding */                        
            string str = "<thingmagic:ThingMagicTagReportContentSelector";
            str += "\r\n";
            /* set the name space*/
			str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
			str += "\r\n";

            
            // The member name is written, which FromXmlNode turns back into the enumeration with
            // Enum.Parse.
            str += "  <thingmagic:PhaseMode>" + this.PhaseMode.ToString() + "</thingmagic:PhaseMode>";
            str += "\r\n";
            if (Custom != null)
            {
                n = Custom.Length;
                for (int i = 0; i < n; i++)
                {
                    str += Util.Indent(Custom[i].ToString());
                }
            }
            str += "</thingmagic:ThingMagicTagReportContentSelector>";
            str += "\r\n";           
            
            return str;            
        }



        /// <summary>
        /// this is to parse an XmlNode. e.g. one that's generated by
        /// ltkcpp into a C# instance of this type, named node
        /// </summary>
        public static PARAM_ThingMagicTagReportContentSelector FromXmlNode(XmlNode node)
        {
            // Remembers decoded nodes, so a node listed twice in the custom-children list is added
            // only once.
            ArrayList parsed_nodes = new ArrayList();

            XmlNamespaceManager mgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // The default and "llrp" prefixes both refer to the core namespace, and "thingmagic"
            // refers to the extension namespace.
            mgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            mgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            mgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
                        
            /* init a new message */
            PARAM_ThingMagicTagReportContentSelector param = new PARAM_ThingMagicTagReportContentSelector();

            /* looking for child PARAMs */
            
				string named_value_str = XmlUtil.GetNodeValue(node, "PhaseMode");
				// Enum.Parse throws on missing text or an unknown member name, and also accepts
				// numeric text.
				param.PhaseMode =
				(ENUM_ThingMagicPhaseMode)Enum.Parse(typeof(ENUM_ThingMagicPhaseMode),
				named_value_str);
				
            
            // With no exclusions, every child returned is attempted as a nested custom parameter.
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
                   
                    
                    // A node that decodes to null, or that AddCustomParameter rejects, is ignored.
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
