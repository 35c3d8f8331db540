/*
 * Encodes and decodes one vendor-defined LLRP custom parameter in binary and XML form, together
 * with any nested custom parameters. It holds four enable flags, which the decoder reads as one
 * bit each, a storage rule and a logging form. The constructor fixes the vendor identifier and
 * subtype: ToBitArray writes them, and FromBitArray checks them before reading any field,
 * rewinding and returning null on a mismatch so another decoder can try. The binary layout is a
 * TLV header, vendor, subtype, the flags, four reserved bits and two 8-bit enum values, then
 * nested parameters; the header length is patched in only after everything else is written.
 * ToString and FromXmlNode map the same fields to and from XML elements, and both decoders route
 * nested parameters through AddCustomParameter, which decides which ones are kept.
 */
namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    using System;
    using System.Collections;
    using System.Xml;
    using Org.LLRP.LTK.LLRPV1.DataType;

    /// <summary>
    /// PARAM_ThingMagicIDSLogMode
    /// </summary>
    public class PARAM_ThingMagicIDSLogMode : 
        PARAM_Custom, 
        IAccessCommandOpSpecResult_Custom_Param, 
        ICustom_Parameter, 
        IParameter
    {
        /// <summary>
        /// VENDOR_ID
        /// </summary>
        public uint VENDOR_ID
        {
            // Returns the identifier the constructor stores in the base class; ToBitArray writes
            // this value and FromBitArray compares input against it.
            get { return this.VendorIdentifier; }
        }

        /// <summary>
        /// SUB_TYPE
        /// </summary>
        public uint SUB_TYPE
        {
            // Exposes the subtype set by the constructor, the second key FromBitArray uses to
            // recognise this parameter.
            get { return this.ParameterSubtype; }
        }

        /// <summary>
        /// Width of the reserved gap after the four enable bits, which the encoder and decoder
        /// skip.
        /// </summary>
        private const UInt16 param_reserved_len6 = 4;

        /// <summary>
        /// FieldEnable
        /// </summary>
        public bool Ext1Enable = false;

        //BitArray: 1 bits
        private Int16 Ext1Enable_len = 0;

        /// <summary>
        /// FieldEnable
        /// </summary>
        public bool Ext2Enable = false;

        //BitArray: 1 bits
        private Int16 Ext2Enable_len = 0;

        /// <summary>
        /// FieldEnable
        /// </summary>
        public bool TempEnable = false;

        //BitArray: 1 bits
        private Int16 TempEnable_len = 0;

        /// <summary>
        /// FieldEnable
        /// </summary>
        public bool BattEnable = false;

        //BitArray: 1 bits
        private Int16 BattEnable_len = 0;

        // reserved: 4

        /// <summary>
        /// StorageRule
        /// </summary>
        public ENUM_ThingMagicCustomIDSStorageRule StorageRule;

        //BitArray: 8 bits
        private Int16 StorageRule_len = 8;

        /// <summary>
        /// LoggingForm
        /// </summary>
        public ENUM_ThingMagicCustomIDSLoggingForm LoggingForm;

        //BitArray: 8 bits
        private Int16 LoggingForm_len = 8;



        ///<summary> 
        /// CustomParameter
        /// List of Parameters (Permitted): PARAM_Custom
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary> 
        /// constructor
        /// </summary> 
        public PARAM_ThingMagicIDSLogMode()
        {
            // These two values identify the parameter on the wire: ToBitArray emits them after the
            // header, and FromBitArray rejects input whose vendor or subtype differs, so changing
            // either stops existing data from decoding as this class.
            this.VendorIdentifier = 26554;
            this.ParameterSubtype = 106;
        }
        
        /// <summary> AddCustomParameter
        /// amends adds a PARAM_Custom to the list of parameters in the message
        /// </summary> 
        /// <param name="param"> an instance of  PARAM_Custom</param>
        /// <returns> true if it could be added to the message
        /// else false</returns>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Parameters that implement this class's custom-param interface are kept. A null
            // argument fails this test and then throws at the GetType call below.
            if (param is IThingMagicIDSLogMode_Custom_Param)
            {
                this.Custom.Add(param); //List of Parameters (Permitted): PARAM_Custom
                return true;
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                // Only an object whose exact runtime type is PARAM_Custom reaches here; subclasses
                // of PARAM_Custom that lack the interface fall through and are refused.
                this.Custom.Add(param); //List of Parameters (Permitted): PARAM_Custom
                return true;
            }
            // A false result makes both decoders drop the parameter: FromBitArray rewinds and ends
            // its loop, and FromXmlNode skips the node.
            return false;
        }

        /// <summary> custom code - miscellaneous utility functions
        /// ToBitArray
        /// encode the PARAM_ThingMagicIDSLogMode parameter
        /// </summary> 
        /// <param name="bit_array"> a BitArray passed by reference</param>
        /// <param name="cursor"> an int passed by reference
        /// pointing to where to set the next bits</param>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // save cursor for length encoding
            int len_cursor = cursor;
            // determine t/v vs tlv coding
            if (this.tvCoding == true)
            {
                // Type-value form: a single set bit followed by a 7-bit type and no length field,
                // a form FromBitArray never accepts.
                bit_array[cursor++] = this.tvCoding;
                BitArray ba8 = Util.ConvertIntToBitArray(this.typeID, 7);
                ba8.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // reserved 
                cursor += 6;
                // typeID: 10 bits
                BitArray ba10 = Util.ConvertIntToBitArray(this.typeID, 10);
                // TLV form: the first 6 bits are skipped rather than written, so they keep
                // whatever the caller's buffer held; 10 type bits follow, and 16 bits are left
                // open for the length patched in at the end.
                ba10.CopyTo(bit_array, cursor);
                cursor += 10;
                // length: 16 bits
                cursor += 16;
            }
            
            //VendorIdentifier: 32 bits
            BitArray baVendorIdentifier = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
            // Vendor and subtype are written as full 32-bit values straight after the header in
            // both coding forms.
            baVendorIdentifier.CopyTo(bit_array, cursor);
            cursor += 32 ;

            //ParameterSubtype: 32 bits
            BitArray baParameterSubtype = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
            baParameterSubtype.CopyTo(bit_array, cursor);
            cursor += 32 ;
            
            //Ext1Enable: 1 bit
            try
            {
                // The bit width comes from the matching _len field, and the cursor advances by
                // however many bits the conversion returns. If the conversion or the copy throws,
                // the catch leaves the cursor in place and the field contributes no bits.
                BitArray baExt1Enable = Util.ConvertObjToBitArray(this.Ext1Enable, this.Ext1Enable_len);
                baExt1Enable.CopyTo(bit_array, cursor);
                cursor += baExt1Enable.Length;
            }
            catch { }

            //Ext2Enable: 1 bit
            try
            {
                BitArray baExt2Enable = Util.ConvertObjToBitArray(this.Ext2Enable, this.Ext2Enable_len);
                baExt2Enable.CopyTo(bit_array, cursor);
                cursor += baExt2Enable.Length;
            }
            catch { }

            //TempEnable: 1 bit
            try
            {
                BitArray baTempEnable = Util.ConvertObjToBitArray(this.TempEnable, this.TempEnable_len);
                baTempEnable.CopyTo(bit_array, cursor);
                cursor += baTempEnable.Length;
            }
            catch { }

            //BattEnable: 1 bit
            try
            {
                // FromBitArray expects each flag to take exactly one bit, so the four flags and
                // the gap below must total 8 bits for the enum fields to line up.
                BitArray baBattEnable = Util.ConvertObjToBitArray(this.BattEnable, this.BattEnable_len);
                baBattEnable.CopyTo(bit_array, cursor);
                cursor += baBattEnable.Length;
            }
            catch { }
            // Skips the 4 reserved bits without writing them; FromBitArray skips the same gap
            // after BattEnable.
            cursor += param_reserved_len6;

            //StorageRule: 8 bits
            try
            {
                // The enum is converted with the 8-bit width from StorageRule_len; the decoder
                // reads it back as an 8-bit unsigned value.
                BitArray baStorageRule = Util.ConvertObjToBitArray(this.StorageRule, this.StorageRule_len);
                baStorageRule.CopyTo(bit_array, cursor);
                cursor += baStorageRule.Length;
            }
            catch { }

            //LoggingForm: 8 bits
            try
            {
                BitArray baLoggingForm = Util.ConvertObjToBitArray(this.LoggingForm, this.LoggingForm_len);
                baLoggingForm.CopyTo(bit_array, cursor);
                cursor += baLoggingForm.Length;
            }
            catch { }

            // Nested parameters are appended after the fixed fields and move the shared cursor
            // themselves, so their bits count towards the length computed below.
            if (this.Custom != null)
            {
                // encode all parameters
                int num = this.Custom.Length;
                for (int i = 0; i < num; i++)
                {
                    this.Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            // set length field
            if (this.tvCoding == false) // length does not apply to t/v coding
            {
                // Byte length of everything from the header start, computed by integer division.
                // Worked example with no nested parameters and one bit per flag: 32 header + 32
                // vendor + 32 subtype + 4 flags + 4 reserved + 8 + 8 = 120 bits, giving 15.
                UInt32 len = (UInt32) (cursor - len_cursor) / 8;
                BitArray ba16 = Util.ConvertIntToBitArray(len, 16);
                // Written 16 bits past the start, into the slot left after the 6 reserved and 10
                // type bits. This must run last so the length covers the nested parameters.
                ba16.CopyTo(bit_array, len_cursor + 16);
            }
        }




        /// <summary> custom code - miscellaneous utility functions
        /// FromBitArray
        /// decode the PARAM_ThingMagicIDSLogMode parameter
        /// </summary>  
        /// <param name="bit_array"> BitArray to decode</param>
        /// <param name="cursor"> int passed by reference
        /// points to the cursor where decoding should start and
        /// from which the caller should check for number of bits</param>
        /// <returns>the decoded PARAM_ThingMagicIDSLogMode instance
        /// if the input was valid or else null</returns>
        public static PARAM_ThingMagicIDSLogMode FromBitArray(ref BitArray bit_array,ref int cursor, int length)
        {
            // check cursor
            if(cursor >= length)
            {
                // No bits remain at the starting position, so there is nothing to decode.
                return null;
            }
            
            int numElements_uint = 0;
            // Saved so every "not this type" exit can rewind the cursor, letting the caller try
            // its next decoder from the same place.
            int typeID_cursor = cursor;
            int numElements_string = 0;
            object iValue;
            
            PARAM_ThingMagicIDSLogMode val = new PARAM_ThingMagicIDSLogMode();
            int typeNum = 0;

            //
            // determine t/v vs tlv coding
            //
            val.tvCoding = bit_array[cursor];
            // support only tlv coding
            if(val.tvCoding == true)
            {
                // Type-value input is refused; the flag bit was read without moving the cursor, so
                // no rewind is needed.
                return null;
            }
            // reserved 
            cursor += 6;
            // typeID:10
            typeNum = (int)Util.CalculateVal(ref bit_array,ref cursor, 10);
            // The 6-bit skip above includes the flag bit just read, so the type comes from bits 6
            // to 15 of the header.
            if(typeNum != val.TypeID)
            {
                cursor = typeID_cursor;
                return null;    // not this type
            }
            // length:16
            val.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // End of this parameter in bits, measured from the header start; for example, a length
            // of 15 bytes puts the end 120 bits after typeID_cursor.
            int cursor_end = typeID_cursor + val.length * 8;
            
            // VendorIdentifier
            numElements_uint = 32;
            // Both 32-bit keys are read before either is checked, so the rewind to typeID_cursor
            // on a mismatch also undoes these reads.
            UInt32 iVendorIdentifier = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, numElements_uint);

            // ParameterSubtype
            numElements_uint = 32;
            UInt32 iParameterSubtype = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, numElements_uint);

            // check vendor and subtype
            if(
                (val.VendorIdentifier != iVendorIdentifier) ||
                (val.ParameterSubtype != iParameterSubtype)
            )
            {
                // A parameter with a matching type but another vendor or subtype is left for other
                // decoders by rewinding to its header.
                cursor = typeID_cursor;
                return null;    // not this type
            }
            
            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                // These checks throw rather than return null once the reads so far have passed
                // either the available bits or the declared parameter end.
                throw new Exception("Input data is not a complete LLRP message");
            }

            //Ext1Enable 
            numElements_string = 1;
            // Each flag consumes one bit and comes back boxed as a bool.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(bool), numElements_string);
            val.Ext1Enable = (bool)iValue;
        
            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            //Ext2Enable 
            numElements_string = 1;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(bool), numElements_string);
            val.Ext2Enable = (bool)iValue;
        
            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            //TempEnable 
            numElements_string = 1;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(bool), numElements_string);
            val.TempEnable = (bool)iValue;
        
            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            //BattEnable 
            numElements_string = 1;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(bool), numElements_string);
            val.BattEnable = (bool)iValue;
            // Skips the 4 reserved bits that ToBitArray leaves unwritten, before the next check,
            // so the check covers them too.
            cursor += param_reserved_len6;

            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            //StorageRule 
            numElements_uint = 8;
            // Read as an 8-bit unsigned value and cast to the enum. The cast does not check that
            // the number names a defined member, so any value from 0 to 255 is kept.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(UInt32), numElements_uint);
            val.StorageRule = (ENUM_ThingMagicCustomIDSStorageRule)(UInt32)iValue;
        
            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            //LoggingForm 
            numElements_uint = 8;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(UInt32), numElements_uint);
            val.LoggingForm = (ENUM_ThingMagicCustomIDSLoggingForm)(UInt32)iValue;
        
            // Decodes nested custom parameters one after another until the factory returns null, a
            // decoded parameter would end past cursor_end, or AddCustomParameter refuses it.
            while(true)
            {
                // Rewind point: a rejected or out-of-bounds parameter is undone, so the caller
                // sees the cursor just after the last accepted one.
                int temp_cursor = cursor;
                bool decodedCustomParameter = false;
                
                // try to decode a custom parameter
                ICustom_Parameter customParam = 
                    (ICustom_Parameter)
                        CustomParamDecodeFactory.DecodeCustomParameter(
                            ref bit_array, ref cursor, length);
                if(customParam != null)
                {
                    // A parameter that ends beyond this parameter's declared length belongs to the
                    // enclosing data, not to this one.
                    if(cursor <= cursor_end)
                    {
                        if(val.AddCustomParameter(customParam))
                        {
                            decodedCustomParameter = true;
                        }
                    }
                }
                
                // if nothing decoded stop
                if(decodedCustomParameter != true)
                {
                    cursor = temp_cursor;
                    break;
                }
            }
            
            // The cursor is left just after the last accepted nested parameter; it is not moved to
            // cursor_end.
            return val;
        }
        
        /// <summary> ToString</summary> 
        /// <returns> string of all fields</returns>
        override public string ToString()
        {
            int num = 0;

            string strOut = "<thingmagic:ThingMagicIDSLogMode";
            strOut += Environment.NewLine;
            // Declares the default LLRP namespace and the vendor prefix used on every child
            // element, plus the schema-instance namespace that schemaLocation needs.
            strOut += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            strOut += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            strOut += string.Format("    xmlns:{0}=\"{1}\"\n", "xsi", "http://www.w3.org/2001/XMLSchema-instance");
            strOut += string.Format("    xsi:{0}=\"{1} {2}\"", "schemaLocation", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + Environment.NewLine + ">";
            // Flags are formatted with the "u1" type code, the same code FromXmlNode passes when
            // parsing them back.
            strOut += Environment.NewLine;
            
            // Ext1Enable
            strOut += "  <thingmagic:Ext1Enable>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.Ext1Enable, "u1", "") + "</thingmagic:Ext1Enable>";
            strOut += Environment.NewLine;
        
            // Ext2Enable
            strOut += "  <thingmagic:Ext2Enable>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.Ext2Enable, "u1", "") + "</thingmagic:Ext2Enable>";
            strOut += Environment.NewLine;
        
            // TempEnable
            strOut += "  <thingmagic:TempEnable>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.TempEnable, "u1", "") + "</thingmagic:TempEnable>";
            strOut += Environment.NewLine;
        
            // BattEnable
            strOut += "  <thingmagic:BattEnable>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.BattEnable, "u1", "") + "</thingmagic:BattEnable>";
            strOut += Environment.NewLine;
        
            // StorageRule
            strOut += "  <thingmagic:StorageRule>" + this.StorageRule + "</thingmagic:StorageRule>";
            // The enums are appended through their own ToString, which gives the member name, or
            // the plain number for a value with no defined member.
            strOut += Environment.NewLine;
            
            // LoggingForm
            strOut += "  <thingmagic:LoggingForm>" + this.LoggingForm + "</thingmagic:LoggingForm>";
            strOut += Environment.NewLine;
        
            if (this.Custom != null)
            {
                // encode all parameters
                num = this.Custom.Length;
                for (int i = 0; i < num; i++)
                {
                    // Each nested parameter's XML is indented by Util.Indent and placed inside
                    // this element in list order.
                    strOut += Org.LLRP.LTK.LLRPV1.DataType.Util.Indent(this.Custom[i].ToString());
                }
            }
        
            strOut += "</thingmagic:ThingMagicIDSLogMode>";
            strOut += Environment.NewLine;
            return strOut;
        }

        /// <summary>
        /// Create a PARAM_ThingMagicIDSLogMode class based on values from the XmlNode
        /// </summary>
        /// <param name="node">reference to an xml node based on the Schema</param>
        /// <returns></returns>
        public static PARAM_ThingMagicIDSLogMode FromXmlNode(System.Xml.XmlNode node)
        {
            string strxNodeVal;
            ArrayList customXmlNodeList = new ArrayList(); 

            // Prefix table for the custom-children search below; the empty prefix and "llrp" both
            // map to the LLRP core namespace.
            XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            ns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            

            // Starts from a fresh instance, so vendor and subtype come from the constructor and
            // not from the XML.
            PARAM_ThingMagicIDSLogMode val= new PARAM_ThingMagicIDSLogMode();

            // Ext1Enable
            strxNodeVal = XmlUtil.GetNodeValue(node, "Ext1Enable");
            // Each field is looked up by element name through XmlUtil.GetNodeValue and parsed with
            // the same "u1" code that ToString uses.
            val.Ext1Enable = (bool)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strxNodeVal, "u1", "");
                        
            // Ext2Enable
            strxNodeVal = XmlUtil.GetNodeValue(node, "Ext2Enable");
            val.Ext2Enable = (bool)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strxNodeVal, "u1", "");
            
            // TempEnable
            strxNodeVal = XmlUtil.GetNodeValue(node, "TempEnable");
            val.TempEnable = (bool)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strxNodeVal, "u1", "");
            
            // BattEnable
            strxNodeVal = XmlUtil.GetNodeValue(node, "BattEnable");
            val.BattEnable = (bool)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strxNodeVal, "u1", "");
            
            // StorageRule
            strxNodeVal = XmlUtil.GetNodeValue(node, "StorageRule");
            // Enum.Parse accepts a member name or a numeric string and throws if the text matches
            // neither, so an unrecognised StorageRule fails the whole conversion; a numeric string
            // is accepted even if no member has that value.
            val.StorageRule = (ENUM_ThingMagicCustomIDSStorageRule)Enum.Parse(typeof(ENUM_ThingMagicCustomIDSStorageRule), strxNodeVal);
            
            // LoggingForm
            strxNodeVal = XmlUtil.GetNodeValue(node, "LoggingForm");
            val.LoggingForm = (ENUM_ThingMagicCustomIDSLoggingForm)Enum.Parse(typeof(ENUM_ThingMagicCustomIDSLoggingForm), strxNodeVal);
            
            string[] xpaths = new string[0];
            //Custom is type PARAM_Custom
            //List of Parameters (Permitted): PARAM_Custom 
            ArrayList fcList = XmlUtil.GetXmlNodeCustomChildren(node, xpaths, ns);
            if (fcList != null)
            {
                for (int i = 0; i < fcList.Count; i++)
                {
                    // customXmlNodeList records nodes already accepted, so a node that appears
                    // twice in fcList is decoded and added only once.
                    if (customXmlNodeList.Contains(fcList[i]) == false)
                    {
                        ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((System.Xml.XmlNode) fcList[i]);
                        if (customParam != null)
                        {
                            // Nodes the factory cannot decode, or that AddCustomParameter refuses,
                            // are skipped without any error.
                            if (val.AddCustomParameter(customParam))
                            {
                                customXmlNodeList.Add(fcList[i]);
                            }
                        }
                    }
                }
            }

            return val;
        }
    } // end PARAM_ThingMagicIDSLogMode
} // end namespace Org.LLRP.LTK.LLRPV1.thingmagic
