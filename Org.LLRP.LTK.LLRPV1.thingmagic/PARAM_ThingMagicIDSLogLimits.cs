namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    using System;
    using System.Collections;
    using System.Xml;
    using Org.LLRP.LTK.LLRPV1.DataType;

    /// <summary>
    /// PARAM_ThingMagicIDSLogLimits
    /// </summary>
    public class PARAM_ThingMagicIDSLogLimits : 
        PARAM_Custom, 
        IAccessCommandOpSpecResult_Custom_Param, 
        IAccessCommandOpSpec_Custom_Param, 
        ICustom_Parameter, 
        IParameter
    {
        /// <summary>
        /// VENDOR_ID
        /// </summary>
        public uint VENDOR_ID
        {
            // Same vendor identifier as the log mode parameter; only the subtype tells the two
            // apart.
            get { return this.VendorIdentifier; }
        }

        /// <summary>
        /// SUB_TYPE
        /// </summary>
        public uint SUB_TYPE
        {
            get { return this.ParameterSubtype; }
        }
	
        /// <summary>
        /// extremeLower
        /// </summary>
        public UInt16 extremeLower = 0;

        //BitArray: 16 bits
        private Int16 extremeLower_len = 0;

        /// <summary>
        /// lower
        /// </summary>
        public UInt16 lower = 0;

        //BitArray: 16 bits
        private Int16 lower_len = 0;

        /// <summary>
        /// upper
        /// </summary>
        public UInt16 upper = 0;

        //BitArray: 16 bits
        private Int16 upper_len = 0;

        /// <summary>
        /// extremeUpper
        /// </summary>
        public UInt16 extremeUpper = 0;

        //BitArray: 16 bits
        private Int16 extremeUpper_len = 0;


        ///<summary> 
        /// CustomParameter
        /// List of Parameters (Permitted): PARAM_Custom
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();


        /// <summary> 
        /// constructor
        /// </summary> 
        public PARAM_ThingMagicIDSLogLimits()
        {
            this.VendorIdentifier = 26554;
            // Subtype 107 is what FromBitArray requires in addition to the vendor identifier.
            this.ParameterSubtype = 107;
        }
        
        /// <summary> AddCustomParameter
        /// amends adds a PARAM_Custom to the list of parameters in the message
        /// </summary> 
        /// <param name="param"> an instance of  PARAM_Custom</param>
        /// <returns> true if it could be added to the message
        /// else false</returns>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Accepts a nested parameter only if it carries the marker permitted here or is
            // exactly the generic PARAM_Custom.
            if (param is IThingMagicIDSLogLimits_Custom_Param)
            {
                this.Custom.Add(param); //List of Parameters (Permitted): PARAM_Custom
                return true;
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                this.Custom.Add(param); //List of Parameters (Permitted): PARAM_Custom
                return true;
            }
            return false;
        }

        /// <summary> custom code - miscellaneous utility functions
        /// ToBitArray
        /// encode the PARAM_ThingMagicIDSLogLimits parameter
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
                // The t/v header has no length field, so the length is written only in TLV mode.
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
                ba10.CopyTo(bit_array, cursor);
                cursor += 10;
                // length: 16 bits
                cursor += 16;
            }
            
            //VendorIdentifier: 32 bits
            BitArray baVendorIdentifier = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
            baVendorIdentifier.CopyTo(bit_array, cursor);
            cursor += 32 ;

            //ParameterSubtype: 32 bits
            BitArray baParameterSubtype = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
            baParameterSubtype.CopyTo(bit_array, cursor);
            cursor += 32 ;
            
            //extremeLower: 16 bits
            try
            {
                // The _len fields are 0, so the width comes from the value's UInt16 type; an
                // exception drops the field and misaligns everything after it.
                BitArray baextremeLower = Util.ConvertObjToBitArray(this.extremeLower, this.extremeLower_len);
                baextremeLower.CopyTo(bit_array, cursor);
                cursor += baextremeLower.Length;
            }
            catch { }

            //lower: 16 bits
            try
            {
                BitArray balower = Util.ConvertObjToBitArray(this.lower, this.lower_len);
                balower.CopyTo(bit_array, cursor);
                cursor += balower.Length;
            }
            catch { }

            //upper: 16 bits
            try
            {
                BitArray baupper = Util.ConvertObjToBitArray(this.upper, this.upper_len);
                baupper.CopyTo(bit_array, cursor);
                cursor += baupper.Length;
            }
            catch { }

            //extremeUpper: 16 bits
            try
            {
                BitArray baextremeUpper = Util.ConvertObjToBitArray(this.extremeUpper, this.extremeUpper_len);
                baextremeUpper.CopyTo(bit_array, cursor);
                cursor += baextremeUpper.Length;
            }
            catch { }

            // Nested parameters follow the four fixed 16-bit limits and are counted in the length.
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
                // For example, a 32-bit header, 64 bits of vendor and subtype, and four 16-bit
                // limits make 160 bits, which gives a length of 20 bytes when there are no nested
                // parameters.
                UInt32 len = (UInt32) (cursor - len_cursor) / 8;
                BitArray ba16 = Util.ConvertIntToBitArray(len, 16);
                ba16.CopyTo(bit_array, len_cursor + 16);
            }
        }




        /// <summary> custom code - miscellaneous utility functions
        /// FromBitArray
        /// decode the PARAM_ThingMagicIDSLogLimits parameter
        /// </summary>  
        /// <param name="bit_array"> BitArray to decode</param>
        /// <param name="cursor"> int passed by reference
        /// points to the cursor where decoding should start and
        /// from which the caller should check for number of bits</param>
        /// <returns>the decoded PARAM_ThingMagicIDSLogLimits instance
        /// if the input was valid or else null</returns>
        public static PARAM_ThingMagicIDSLogLimits FromBitArray(ref BitArray bit_array,ref int cursor, int length)
        {
            // check cursor
            if(cursor >= length)
            {
                return null;
            }
            
            int numElements_uint = 0;
            int typeID_cursor = cursor;
            object iValue;
            
            PARAM_ThingMagicIDSLogLimits val = new PARAM_ThingMagicIDSLogLimits();
            int typeNum = 0;

            //
            // determine t/v vs tlv coding
            //
            val.tvCoding = bit_array[cursor];
            // support only tlv coding
            if(val.tvCoding == true)
            {
                // Only TLV is decoded; a t/v-coded input returns null without restoring the
                // cursor.
                return null;
            }
            // reserved 
            cursor += 6;
            // typeID:10
            typeNum = (int)Util.CalculateVal(ref bit_array,ref cursor, 10);
            if(typeNum != val.TypeID)
            {
                // Restores the cursor so that other decoders can try the same bits.
                cursor = typeID_cursor;
                return null;    // not this type
            }
            // length:16
            val.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // The end bound is in bits, counted from the start of the header: the length in bytes
            // times 8.
            int cursor_end = typeID_cursor + val.length * 8;
            
            // VendorIdentifier
            numElements_uint = 32;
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
                // A matching TLV type is shared by all custom parameters, so the vendor and
                // subtype must also match.
                cursor = typeID_cursor;
                return null;    // not this type
            }
            
            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                // Each check runs only before a field is read, so the last limit is never checked
                // for overrun.
                throw new Exception("Input data is not a complete LLRP message");
            }

            //extremeLower 
            numElements_uint = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(UInt16), numElements_uint);
            // The limits are decoded as unsigned 16-bit values, and no ordering between them is
            // enforced.
            val.extremeLower = (UInt16)iValue;
        
            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            //lower 
            numElements_uint = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(UInt16), numElements_uint);
            val.lower = (UInt16)iValue;
        
            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            //upper 
            numElements_uint = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(UInt16), numElements_uint);
            val.upper = (UInt16)iValue;
        
            // check cursor
            if(cursor > length || cursor > cursor_end)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            //extremeUpper 
            numElements_uint = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out iValue, typeof(UInt16), numElements_uint);
            val.extremeUpper = (UInt16)iValue;
        
            // Reads nested parameters until one fails, passes cursor_end, or is refused, then
            // rewinds to just before that one.
            while(true)
            {
                int temp_cursor = cursor;
                bool decodedCustomParameter = false;
                
                // try to decode a custom parameter
                ICustom_Parameter customParam = 
                    (ICustom_Parameter)
                        CustomParamDecodeFactory.DecodeCustomParameter(
                            ref bit_array, ref cursor, length);
                if(customParam != null)
                {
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
            
            return val;
        }
        
        /// <summary> ToString</summary> 
        /// <returns> string of all fields</returns>
        override public string ToString()
        {
            int num = 0;

            string strOut = "<thingmagic:ThingMagicIDSLogLimits";
            strOut += Environment.NewLine;
            strOut += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            strOut += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            strOut += string.Format("    xmlns:{0}=\"{1}\"\n", "xsi", "http://www.w3.org/2001/XMLSchema-instance");
            strOut += string.Format("    xsi:{0}=\"{1} {2}\"", "schemaLocation", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + Environment.NewLine + ">";
            strOut += Environment.NewLine;
            
            // extremeLower
            strOut += "  <thingmagic:extremeLower>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.extremeLower, "u16", "") + "</thingmagic:extremeLower>";
            strOut += Environment.NewLine;
        
            // lower
            strOut += "  <thingmagic:lower>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.lower, "u16", "") + "</thingmagic:lower>";
            strOut += Environment.NewLine;
        
            // upper
            strOut += "  <thingmagic:upper>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.upper, "u16", "") + "</thingmagic:upper>";
            strOut += Environment.NewLine;
        
            // extremeUpper
            strOut += "  <thingmagic:extremeUpper>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.extremeUpper, "u16", "") + "</thingmagic:extremeUpper>";
            strOut += Environment.NewLine;
        
            if (this.Custom != null)
            {
                // encode all parameters
                num = this.Custom.Length;
                for (int i = 0; i < num; i++)
                {
                    strOut += Org.LLRP.LTK.LLRPV1.DataType.Util.Indent(this.Custom[i].ToString());
                }
            }
        
            strOut += "</thingmagic:ThingMagicIDSLogLimits>";
            strOut += Environment.NewLine;
            return strOut;
        }

        /// <summary>
        /// Create a PARAM_ThingMagicIDSLogLimits class based on values from the XmlNode
        /// </summary>
        /// <param name="node">reference to an xml node based on the Schema</param>
        /// <returns></returns>
        public static PARAM_ThingMagicIDSLogLimits FromXmlNode(System.Xml.XmlNode node)
        {
            string strxNodeVal;
            ArrayList customXmlNodeList = new ArrayList(); 

            XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            ns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            

            PARAM_ThingMagicIDSLogLimits val= new PARAM_ThingMagicIDSLogLimits();

            // extremeLower
            strxNodeVal = XmlUtil.GetNodeValue(node, "extremeLower");
            // The limits are parsed without any range or ordering check; a missing or invalid
            // element fails in the parse or in the cast.
            val.extremeLower = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strxNodeVal, "u16", "");
                        
            // lower
            strxNodeVal = XmlUtil.GetNodeValue(node, "lower");
            val.lower = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strxNodeVal, "u16", "");
            
            // upper
            strxNodeVal = XmlUtil.GetNodeValue(node, "upper");
            val.upper = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strxNodeVal, "u16", "");
            
            // extremeUpper
            strxNodeVal = XmlUtil.GetNodeValue(node, "extremeUpper");
            val.extremeUpper = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strxNodeVal, "u16", "");
            
            string[] xpaths = new string[0];
            //Custom is type PARAM_Custom
            //List of Parameters (Permitted): PARAM_Custom 
            ArrayList fcList = XmlUtil.GetXmlNodeCustomChildren(node, xpaths, ns);
            if (fcList != null)
            {
                for (int i = 0; i < fcList.Count; i++)
                {
                    // Guards against adding the same XML node twice.
                    if (customXmlNodeList.Contains(fcList[i]) == false)
                    {
                        ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((System.Xml.XmlNode) fcList[i]);
                        if (customParam != null)
                        {
                            // Nodes that decode but are not permitted here are dropped without any
                            // error.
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
    } // end PARAM_ThingMagicIDSLogLimits
} // end namespace Org.LLRP.LTK.LLRPV1.thingmagic
