/*
 * Models a vendor-specific LLRP custom parameter that carries one 8-bit fast-search enumeration
 * value plus optional nested custom parameters, and converts it to and from the binary and XML
 * forms. ToBitArray writes the header, vendor identifier, subtype, value and nested parameters,
 * then fills in the byte length at the end. FromBitArray reads the same layout and returns null
 * when the type, vendor identifier or subtype differ from the ones the constructor sets. ToString
 * and FromXmlNode handle the XML form. Both decoders pass nested parameters to
 * CustomParamDecodeFactory and keep only those that AddCustomParameter accepts.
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
    public class PARAM_ThingMagicFastSearchMode : PARAM_Custom,
                            IC1G2InventoryCommand_Custom_Param,
                            Org.LLRP.LTK.LLRPV1.ICustom_Parameter,
                            Org.LLRP.LTK.LLRPV1.DataType.IParameter
    {
        #region Members        

        /// <summary>
        /// Read-only view of the vendor identifier that the constructor stores in the base class.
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
        /// Stored on the wire in 8 bits (ThingMagicFastSearch_len) and in XML by its enumeration
        /// member name.
        /// </summary>
        public ENUM_ThingMagicFastSearchValue ThingMagicFastSearch; /* 8 Bit */            
        private short ThingMagicFastSearch_len = 8;
         
        /// <summary>
        /// Readonly, so the list object is never replaced. Entries are added through
        /// AddCustomParameter and encoded after the value, in list order.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
        #endregion
        /// <summary>
        /// FromBitArray compares decoded data against these two values, so every new instance,
        /// including the one used for decoding, must start with them.
        /// </summary>
        public PARAM_ThingMagicFastSearchMode()
        {
            this.VendorIdentifier = 0x000067BA;
            this.ParameterSubtype = 144;
        }

        /// <summary>
        /// Accepts a parameter that implements this type's nested-parameter interface, or one whose
        /// runtime type is exactly PARAM_Custom. Subclasses of PARAM_Custom that lack the interface
        /// are rejected. Returns whether it was added. A null argument passes the 'as' test as null
        /// and then throws NullReferenceException on GetType.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            /*only accept params that are inherited by IThingMagicFastSearchMode_Custom_Param */
            IThingMagicFastSearchMode_Custom_Param check_param = param as IThingMagicFastSearchMode_Custom_Param;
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
        /// Writes into a preallocated bool array, starting at cursor, and leaves cursor just past
        /// the last bit written. The caller must size the array to fit.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {

            /* save the start position */
            int cursor_start = cursor;
            
            // In TV form, one marker bit and a 7-bit type code are written and no length field
            // follows.
            if (this.tvCoding) {
                /* indicates this is encoded as TV */
                bit_array[cursor] = true;  cursor = cursor + 1; 
                /* TV parameter type code - 7 bits. This comprises of bit 1 of reserved field 
                 * and 6 bits for the actual value*/
                BitArray pType = Util.ConvertIntToBitArray((uint)this.typeID, 7);
                pType.CopyTo(bit_array, cursor); cursor = cursor + 7;
            }
            else {
                // The 6 reserved bits keep whatever the array already holds. The length slot after
                // the 10-bit type is skipped here and patched at the end, once the full size is
                // known.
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
            
            // Any exception from converting or copying the value is swallowed. In that case cursor
            // does not advance for the value and encoding goes on with the nested parameters.
            try {
                BitArray temp = Util.ConvertObjToBitArray(this.ThingMagicFastSearch, this.ThingMagicFastSearch_len);
                temp.CopyTo(bit_array, cursor);  cursor = cursor + temp.Length; 
            }catch {}

            if(Custom != null)
            {
                int custom_count = Custom.Length;
                // Each nested parameter writes itself and moves the shared cursor, so they end up
                // back to back after the value.
                for (int i = 0; i < custom_count; i++)
                {
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            /* calculate the length and store it in the reserved length field */
            if (!tvCoding)
            {
                // The byte count covers everything from cursor_start, including nested parameters.
                // With none, the size is 32 header bits, 32 vendor bits, 32 subtype bits and 8
                // value bits, which is 104 bits and gives 13. It is written 16 bits past the
                // start, into the slot skipped earlier.
                uint length = (uint)((cursor - cursor_start) / 8);
                BitArray bit_length = Util.ConvertIntToBitArray(length, 16);
                bit_length.CopyTo(bit_array, cursor_start + 16);
            }
        }

        /// <summary>
        /// Decodes only the TLV form. On a type, vendor or subtype mismatch it returns null and
        /// resets cursor to where it started, so a caller can try other decoders. Truncated data
        /// throws instead.
        /// </summary>
        public static new PARAM_ThingMagicFastSearchMode FromBitArray(ref System.Collections.BitArray bit_array, ref int cursor, int length)
        {
            /* save the start position */
            int cursor_start = cursor;
            int cursor_end;
            // Running out of input yields null without moving cursor.
            if (cursor >= length) return null;
            /* initialize an empty param */
            PARAM_ThingMagicFastSearchMode param = new PARAM_ThingMagicFastSearchMode();
            int parameterTypeValue = 0;

            // The first bit marks TV encoding. This parameter is never decoded from TV, and the
            // cursor is left unmoved.
            param.tvCoding = bit_array[cursor];
            if (param.tvCoding)
            {
                return null;
            }
            else
            {
                cursor = cursor + 6;
                parameterTypeValue = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
                // The 6 reserved bits are skipped unread and only the 10-bit type code is
                // compared.
                if (parameterTypeValue != param.TypeID)
                {
                   cursor = cursor_start;
                   return null;
                }
                
                param.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                // The declared length is in bytes and measured from cursor_start. For example, 13
                // puts cursor_end 104 bits after the start.
                cursor_end = cursor_start + param.length * 8;
                uint vendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                uint subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
                // Both values must match the constructor's, or the data belongs to a different
                // custom parameter.
                if (param.VendorIdentifier != vendorID || param.ParameterSubtype != subType)
                {                    
                   cursor = cursor_start;
                   return null;
                }

                /* lets be sure cursor is right before proceeding */
                if ((cursor > length) || (cursor > cursor_end))
                {
                    // The 96 header, vendor and subtype bits must fit within both the input length
                    // and the declared parameter length.
                    throw new System.Exception("Input data is not a complete LLRP message");
                }
            }

            /* parse the value fields */
            
            {
                // Reads 8 bits as an unsigned number and casts it to the enumeration. A number
                // with no named member is kept as is.
                int field_length = 8;  /* length of signed, unsigned, float value */
                object res;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out res, typeof(uint), field_length);
                param.ThingMagicFastSearch = (ENUM_ThingMagicFastSearchValue)(uint)res;
            
            }
           
            // Reads nested custom parameters until one fails to decode, runs past this parameter's
            // declared end, or is refused by AddCustomParameter.
            while (true){
                 /*
                  DECODE OPTIONAL CUSTOM ParameterS if any correct parameters found..*/
                int prev_cursor = cursor;
				bool success_flag = false;
                ICustom_Parameter p = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if(p != null)
                {
                    // A parameter that decodes but ends beyond cursor_end is thrown away and ends
                    // the loop, because it belongs to what follows.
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
                    // Rewinds to just before the failed attempt, so the caller sees the bits that
                    // were not consumed.
                    cursor = prev_cursor;
                    break;
                }
            }
            return param;
        }

        /// <summary>
        /// Builds an XML element that declares its own namespaces, with the value child first and
        /// then each nested parameter's XML, indented.
        /// </summary>
        public override string ToString()
        {
            int n;
            /* start the XML encoding */                        
            string str = "<thingmagic:ThingMagicFastSearchMode";
            str += "\r\n";
            /* set the name space*/
			str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
			str += "\r\n";

            
            // The enumeration is written by member name, which FromXmlNode parses back with
            // Enum.Parse.
            str += "  <thingmagic:ThingMagicFastSearch>" + this.ThingMagicFastSearch.ToString() + "</thingmagic:ThingMagicFastSearch>";
            str += "\r\n";
            if (Custom != null)
            {
                n = Custom.Length;
                for (int i = 0; i < n; i++)
                {
                    str += Util.Indent(Custom[i].ToString());
                }
            }
            str += "</thingmagic:ThingMagicFastSearchMode>";
            str += "\r\n";           
            
            return str;            
        }



        /// <summary>
        /// this is to parse an XmlNode. e.g. one that's generated by
        /// ltkcpp into a C# instance of this type, named node
        /// </summary>
        public static PARAM_ThingMagicFastSearchMode FromXmlNode(XmlNode node)
        {
            // Tracks nodes already added so that a node appearing twice in the custom-children
            // list is decoded only once.
            ArrayList parsed_nodes = new ArrayList();

            XmlNamespaceManager mgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // The default prefix and "llrp" both map to the core namespace, and "thingmagic" maps
            // to the extension namespace, for the child lookup below.
            mgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            mgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            mgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
                        
            /* init a new message */
            PARAM_ThingMagicFastSearchMode param = new PARAM_ThingMagicFastSearchMode();

            /* looking for child PARAMs */
            
				string named_value_str = XmlUtil.GetNodeValue(node, "ThingMagicFastSearch");
				// Enum.Parse throws if the text is missing or names no member. Numeric text is
				// accepted as well.
				param.ThingMagicFastSearch =
				(ENUM_ThingMagicFastSearchValue)Enum.Parse(typeof(ENUM_ThingMagicFastSearchValue),
				named_value_str);
				
            
            // Nothing is excluded, so every child that GetXmlNodeCustomChildren returns is tried
            // as a nested custom parameter.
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
                   
                    
                    // A node that fails to decode, or that AddCustomParameter refuses, is skipped
                    // silently.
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
