using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    /// <summary>
    /// This is the tag authentication parameter, with offset, protection mode, block count,
    /// profile, optional TAM1 data and custom sub-parameters. It is converted to and from LLRP TLV
    /// bits and XML.
    /// </summary>
    public class PARAM_ThingMagicNXPTAM2AuthenticationData : PARAM_Custom, IAccessCommandOpSpec_Custom_Param,IThingMagicNXPAuthentication_Custom_Param
    {
        // Define Vendor ID and Sub Type as per the Vendor Spec
        public uint VENDOR_ID { get { return this.VendorIdentifier; } }
        public uint SUB_TYPE { get { return this.ParameterSubtype; } }

        public ushort offset = 0;
        private short offset_len = 0;

        public byte ProtMode = 0;
        private short ProtMode_len = 0;

        public byte BlockCount = 0;
        private short BlockCount_len = 0;

        public ENUM_ThingMagicNXPProfileType profile;
        private short profile_len = 8;
        public PARAM_ThingMagicNXPTAM1AuthenticationData ThingMagicNXPTAM1AuthenticationData;

        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
        /// <summary>
        /// These two values are what FromBitArray compares against. Changing them changes which
        /// wire parameters this class claims.
        /// </summary>
        public PARAM_ThingMagicNXPTAM2AuthenticationData()
        {
            //Vendor ID
            this.VendorIdentifier = 26554;

            //Parameter subtype
            this.ParameterSubtype = 152;
        }
		
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            //user has to create custom parameter class which implements one of the parent interface.
            // Example: custom parameter reporttype will have to implement ITagReportData_Custom interface.
            //This function take the param and create instance of it.

            //This is just filter, to make sure the custom parameter is the right parent.
            // should not be null or different class type.
            IThingMagicNXPTAM2AuthenticationData_Custom_Param customParam = param as IThingMagicNXPTAM2AuthenticationData_Custom_Param;

            // Accepted are parameters that implement this class's custom interface, or whose
            // runtime type is exactly PARAM_Custom. Other PARAM_Custom subclasses are refused. A
            // null param reaches param.GetType() and throws NullReferenceException.
            if (customParam != null)
            {
                Custom.Add(param);
            }
            
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
            }

            else
                return false;

            return true;

        }

        /// <summary>
        ///  Set all the value(s) via the variables to corresponding bit Array.
        /// </summary>
        /// &param bit_array - Bit Array
        /// &param cursor - pointer of the bit_array
        public override void ToBitArray(ref bool[] bit_array, ref int cursor) 
        {
            //typeID is an abstract datatype used in Parameter or message class.
            int startCursor = cursor;

            BitArray tempBit;

            // The TV form uses a one-byte header: a set first bit plus a 7-bit type. The TLV form
            // uses 32 bits: 6 reserved, 10 type, 16 length.
            if (tvCoding == true)
            {
                //Since TV paramater is one byte, first bit should be 1
                bit_array[cursor] = true;
                cursor += 1;
                tempBit = Util.ConvertIntToBitArray(typeID, 7);
                tempBit.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                //first 6 bits is reserved for TLV type
                cursor += 6;
                tempBit = Util.ConvertIntToBitArray(typeID, 10);
                tempBit.CopyTo(bit_array, cursor);
                cursor += 10;

                //Space for the tlv length. The length value is written at the end of encoding.
                cursor += 16;
            }

            //Copy 32 bit of vendorid to cursor position through temporary bit array
            tempBit = Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
            tempBit.CopyTo(bit_array, cursor);
            cursor += 32;


            //Copy 32 bit of subtype to cursor position through temporary bit array
            tempBit = Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
            tempBit.CopyTo(bit_array, cursor);
            cursor += 32;
#region "Encode Function Body"

            try
            {
                tempBit = Util.ConvertObjToBitArray(offset, offset_len);
                tempBit.CopyTo(bit_array, cursor);
                cursor = cursor + tempBit.Length;
            }
            catch { }

            try
            {
                tempBit = Util.ConvertObjToBitArray(ProtMode, ProtMode_len);
                tempBit.CopyTo(bit_array, cursor);
                cursor = cursor + tempBit.Length;
            }
            catch { }

            try
            {
                tempBit = Util.ConvertObjToBitArray(BlockCount, BlockCount_len);
                tempBit.CopyTo(bit_array, cursor);
                cursor = cursor + tempBit.Length;
            }
            catch { }

            try
            {
                tempBit = Util.ConvertObjToBitArray(profile, profile_len);
                tempBit.CopyTo(bit_array, cursor);
                cursor = cursor + tempBit.Length;
            }
            catch { }
	          	// The TAM1 data is written before the custom list, the same order FromBitArray
	          	// reads them in.
	          	if (null != ThingMagicNXPTAM1AuthenticationData)
            {
                ThingMagicNXPTAM1AuthenticationData.ToBitArray(ref bit_array, ref cursor);
            }

	          	if (null != Custom)
            {
                int count = Custom.Length;
                for (int i = 0; i < count; i++)
                {
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }
#endregion

            //For TLV Parameter, length field is must. followed by headers, 
            if (tvCoding == false)
            {
                // The length field counts whole bytes from startCursor, header included. For
                // example, a cursor that advanced 160 bits gives totalVal 20. Integer division
                // drops any trailing bits that do not fill a byte.
                uint totalVal = (uint)(cursor - startCursor) / 8;
                tempBit = Util.ConvertIntToBitArray(totalVal, 16);
                // This goes back into the 16 bits skipped after the 6 reserved and 10 type bits.
                // It has to run after every field and sub-parameter is encoded, or the length
                // would be short.
                tempBit.CopyTo(bit_array, startCursor + 16);	//skip 16bit; 6bit reserver and 10 bit type coding
            }
        }

        /// <summary>
        /// Static method used to create instance of the class on recevice of the 
        /// user defined parameter from the reader.
        /// </summary>
        /// <param name="bit_array">Bit array received from the reader</param>
        /// <param name="cursor">The start position pointer in the bit array</param>
        /// <param name="length">The array length of the bit array</param>
        public static PARAM_ThingMagicNXPTAM2AuthenticationData FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            //Store the Pointer value to return in case of improper fields
            int old_cursor = cursor;

#region "Decode Function body Variable Declaration"
            object temp_val;
            int val = 0;
            int parseVal;
#endregion
            

            #region "Validate input"
            //Condition to check for empty Bit Array
            if (cursor >= length) { return null; }
            #endregion

            //Instance of the Reponsetype for which this function is called.
            PARAM_ThingMagicNXPTAM2AuthenticationData parameterInstance = new PARAM_ThingMagicNXPTAM2AuthenticationData();
            int end_cursor = 0;

            parameterInstance.tvCoding = bit_array[cursor];

            #region "Validate TLV Header's"
            // A TV-coded header is rejected. The cursor has only been read, not moved, so no
            // rollback is needed.
            if (parameterInstance.tvCoding == true) { return null; }
            cursor = cursor + 6;

            //TLV code for User Defined Parameter
            val = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);

            // Restoring the cursor before returning null lets the caller try another parameter
            // type at the same position.
            if (val != parameterInstance.TypeID)
            {
                cursor = old_cursor;
                return null;
            }

            parameterInstance.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // end_cursor is the bit position where this parameter ends. For example, old_cursor 64 and
            // length 20 give 64 + 160 = 224. Sub-parameters are accepted only if they finish at or
            // before it.
            end_cursor = old_cursor + (parameterInstance.length * 8);

            //Added For Custom Parameter Vendor and Subtype..
            uint vendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            uint subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);

            // All custom parameters share one TLV type, so only the vendor and subtype pair tell
            // this parameter apart from others. On a mismatch the cursor is rolled back.
            if (parameterInstance.VendorIdentifier != vendorID || parameterInstance.ParameterSubtype != subType)
            {
                cursor = old_cursor;
                return null;
            }
            #endregion

            //validate the field length
            if (cursor > length || cursor > end_cursor)
            {
                // The check runs after the vendor header, before any field is read, so a truncated
                // buffer throws instead of yielding partial values.
                throw new Exception("Input data is not a complete LLRP message");
            }
#region "Decode Function Body"
            //parse the offset field. 16 should be replaced by the limit bits
            parseVal = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out temp_val, typeof(System.UInt16), parseVal);
            parameterInstance.offset = (System.UInt16)temp_val;

            //validate the field length
            if (cursor > length || cursor > end_cursor)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            //parse the ProtMode field. 8 should be replaced by the limit bits
            parseVal = 8;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out temp_val, typeof(System.Byte), parseVal);
            parameterInstance.ProtMode = (System.Byte)temp_val;

            //validate the field length
            if (cursor > length || cursor > end_cursor)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            //parse the BlockCount field. 8 should be replaced by the limit bits
            parseVal = 8;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out temp_val, typeof(System.Byte), parseVal);
            parameterInstance.BlockCount = (System.Byte)temp_val;

            //validate the field length
            if (cursor > length || cursor > end_cursor)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            //parse the profile field. 8 should be replaced by the limit bits
            parseVal = 8;
            // The 8-bit profile is read as UInt32 because the enum cast below takes that type.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out temp_val, typeof(System.UInt32), parseVal);
            parameterInstance.profile = (ENUM_ThingMagicNXPProfileType)(System.UInt32)temp_val;

            // Decoding is positional: TAM1 data is expected right after the fixed fields, matching
            // the encode order. It is bounded by the whole array length, not by end_cursor.
            parameterInstance.ThingMagicNXPTAM1AuthenticationData = PARAM_ThingMagicNXPTAM1AuthenticationData.FromBitArray(ref bit_array, ref cursor, length);
            // Custom sub-parameters are consumed until one fails to decode, ends past end_cursor, or is
            // rejected by AddCustomParameter. In each of those cases the cursor returns to where
            // that attempt began.
            while (true)
            {
                int custom_cursor = cursor;
                bool find_custom_param = false;
                ICustom_Parameter p = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (p != null)
                {
                    // A parameter that ends beyond end_cursor belongs to the enclosing data, so it is not
                    // added here.
                    if (cursor <= end_cursor)
                    {
                        if (parameterInstance.AddCustomParameter(p))
                        {
                            find_custom_param = true;
                        }
                    }
                }
                if (!find_custom_param)
                {
                    cursor = custom_cursor;
                    break;
                }
            }
#endregion

            //return the instance of the parameter to the caller
            return parameterInstance;
        }

        /// <summary>
        /// Converts Parameter Instance value to string
        /// </summary>
        public override string ToString()
        {
            int count;
            // The output is a standalone XML element that declares the thingmagic namespace
            // itself, so it can be parsed on its own.
            string retValue = "<thingmagic:ThingMagicNXPTAM2AuthenticationData";
            retValue += "\r\n";

            //Name Space Defination
            retValue += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            retValue += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            retValue += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            retValue += String.Format("    xsi:schemaLocation=\"{0} {1}\"",
                                      "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/",
                                      "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/" + "thingmagic.xsd") + "\r\n>";
            retValue += "\r\n";

#region "ToString Function Body"
            retValue += "  <thingmagic:offset>" + Util.ConvertValueTypeToString(offset, "u16", "") + "</thingmagic:offset>";
            retValue += "\r\n";

            retValue += "  <thingmagic:ProtMode>" + Util.ConvertValueTypeToString(ProtMode, "u8", "") + "</thingmagic:ProtMode>";
            retValue += "\r\n";

            retValue += "  <thingmagic:BlockCount>" + Util.ConvertValueTypeToString(BlockCount, "u8", "") + "</thingmagic:BlockCount>";
            retValue += "\r\n";

            retValue += "  <thingmagic:profile>" + profile.ToString() + "</thingmagic:profile>";
            retValue += "\r\n";

	          	if (null != ThingMagicNXPTAM1AuthenticationData)
            {
                retValue += Util.Indent(ThingMagicNXPTAM1AuthenticationData.ToString());
            }

	          	if (null != Custom)
            {
                count = Custom.Length;
                for (int i = 0; i < count; i++)
                {
                    retValue += Util.Indent(Custom[i].ToString());
                }
            }
#endregion
            retValue += "</thingmagic:ThingMagicNXPTAM2AuthenticationData>";
            retValue += "\r\n";

            return retValue;
        }

        /// <summary>
        /// Converts an TLV XmlNode into a ThingMagicNXPTAM2AuthenticationData Class
        /// </summary>
        /// <param name="node"></param>
        /// <returns>Return an instance of ThingMagicNXPTAM2AuthenticationData</returns> 
        public static PARAM_ThingMagicNXPTAM2AuthenticationData FromXmlNode(XmlNode node)
        {
            //if there is any custom parameter add to the ArrayListData Structure
            ArrayList custom_nodes = new ArrayList();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            //define the namespace. The default name space should also be registered with a prefix like this sample:
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

#region "FromXmlNode Variable Declaration"
            string strval;
            PARAM_ThingMagicNXPTAM2AuthenticationData retInst = new PARAM_ThingMagicNXPTAM2AuthenticationData();
            XmlNodeList found_node;
            string[] param_array;
            ArrayList foundCustomParam;
            ICustom_Parameter c;
            int count;
#endregion

            //FromXMLNode Function body

#region "Read XmlNode and Fill Values"
            strval = XmlUtil.GetNodeValue(node, "offset");
            retInst.offset = (System.UInt16)Util.ParseValueTypeFromString(strval, "u16", "");

            strval = XmlUtil.GetNodeValue(node, "ProtMode");
            retInst.ProtMode = (System.Byte)Util.ParseValueTypeFromString(strval, "u8", "");

            strval = XmlUtil.GetNodeValue(node, "BlockCount");
            retInst.BlockCount = (System.Byte)Util.ParseValueTypeFromString(strval, "u8", "");

            strval = XmlUtil.GetNodeValue(node, "profile");
                        // Enum.Parse throws if the element is missing or holds an unknown name. It
                        // also accepts a numeric string.
                        retInst.profile = (ENUM_ThingMagicNXPProfileType)Enum.Parse(typeof(ENUM_ThingMagicNXPProfileType), strval);

            found_node = XmlUtil.GetXmlNodes(node, "ThingMagicNXPTAM1AuthenticationData", nsmgr);
            if (found_node.Count > 0)
            {
                retInst.ThingMagicNXPTAM1AuthenticationData = PARAM_ThingMagicNXPTAM1AuthenticationData.FromXmlNode(found_node[0]);
            }
            // TAM1 is named here so the custom-child search skips it and it is not decoded a
            // second time as a custom parameter.
            param_array = new string[]{
	          	"ThingMagicNXPTAM1AuthenticationData",};
            foundCustomParam = XmlUtil.GetXmlNodeCustomChildren(node, param_array, nsmgr);
            if (foundCustomParam != null)
            {
                count = foundCustomParam.Count;
                for (int i = 0; i < count; i++)
                {
                    // custom_nodes records the nodes already added, so a node listed twice is
                    // decoded only once.
                    if (!custom_nodes.Contains(foundCustomParam[i]))
                    {
                        c = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)foundCustomParam[i]);
                        if (c != null)
                        {
                            if (retInst.AddCustomParameter(c))
                            {
                                custom_nodes.Add(foundCustomParam[i]);
                            }
                        }
                    }
                }
            }

#endregion

            return retInst;

        }
    }

    /// <summary>
    /// This is the tag command request parameter, with an operation id, an access password and
    /// custom sub-parameters. It is converted to and from LLRP TLV bits and XML.
    /// </summary>
    public class PARAM_ThingMagicNXPCommandRequest : PARAM_Custom, IAccessCommandOpSpec_Custom_Param
    {
        // Define Vendor ID and Sub Type as per the Vendor Spec
        public uint VENDOR_ID { get { return this.VendorIdentifier; } }
        public uint SUB_TYPE { get { return this.ParameterSubtype; } }

        public ushort OpSpecID = 0;
        private short OpSpecID_len = 0;

        public uint AccessPassword = 0;
        private short AccessPassword_len = 0;

        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
        public PARAM_ThingMagicNXPCommandRequest()
        {
            //Vendor ID
            this.VendorIdentifier = 26554;

            //Parameter subtype
            this.ParameterSubtype = 160;
        }
		
        /// <summary>
        /// Accepted are parameters that implement this class's custom interface, or whose runtime
        /// type is exactly PARAM_Custom. A null param throws NullReferenceException at
        /// param.GetType().
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            //user has to create custom parameter class which implements one of the parent interface.
            // Example: custom parameter reporttype will have to implement ITagReportData_Custom interface.
            //This function take the param and create instance of it.

            //This is just filter, to make sure the custom parameter is the right parent.
            // should not be null or different class type.
            IThingMagicNXPCommandRequest_Custom_Param customParam = param as IThingMagicNXPCommandRequest_Custom_Param;

            if (customParam != null)
            {
                Custom.Add(param);
            }
            
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
            }

            else
                return false;

            return true;

        }

        /// <summary>
        ///  Set all the value(s) via the variables to corresponding bit Array.
        /// </summary>
        /// &param bit_array - Bit Array
        /// &param cursor - pointer of the bit_array
        public override void ToBitArray(ref bool[] bit_array, ref int cursor) 
        {
            //typeID is an abstract datatype used in Parameter or message class.
            int startCursor = cursor;

            BitArray tempBit;

            // The TV form uses a one-byte header: a set first bit plus a 7-bit type. The TLV form
            // uses 32 bits: 6 reserved, 10 type, 16 length.
            if (tvCoding == true)
            {
                //Since TV paramater is one byte, first bit should be 1
                bit_array[cursor] = true;
                cursor += 1;
                tempBit = Util.ConvertIntToBitArray(typeID, 7);
                tempBit.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                //first 6 bits is reserved for TLV type
                cursor += 6;
                tempBit = Util.ConvertIntToBitArray(typeID, 10);
                tempBit.CopyTo(bit_array, cursor);
                cursor += 10;

                //Space for the tlv length. The length value is written at the end of encoding.
                cursor += 16;
            }

            //Copy 32 bit of vendorid to cursor position through temporary bit array
            tempBit = Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
            tempBit.CopyTo(bit_array, cursor);
            cursor += 32;


            //Copy 32 bit of subtype to cursor position through temporary bit array
            tempBit = Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
            tempBit.CopyTo(bit_array, cursor);
            cursor += 32;
#region "Encode Function Body"

            try
            {
                tempBit = Util.ConvertObjToBitArray(OpSpecID, OpSpecID_len);
                tempBit.CopyTo(bit_array, cursor);
                cursor = cursor + tempBit.Length;
            }
            catch { }

            try
            {
                tempBit = Util.ConvertObjToBitArray(AccessPassword, AccessPassword_len);
                tempBit.CopyTo(bit_array, cursor);
                cursor = cursor + tempBit.Length;
            }
            catch { }
	          	if (null != Custom)
            {
                int count = Custom.Length;
                for (int i = 0; i < count; i++)
                {
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }
#endregion

            //For TLV Parameter, length field is must. followed by headers, 
            if (tvCoding == false)
            {
                uint totalVal = (uint)(cursor - startCursor) / 8;
                tempBit = Util.ConvertIntToBitArray(totalVal, 16);
                tempBit.CopyTo(bit_array, startCursor + 16);	//skip 16bit; 6bit reserver and 10 bit type coding
            }
        }

        /// <summary>
        /// Static method used to create instance of the class on recevice of the 
        /// user defined parameter from the reader.
        /// </summary>
        /// <param name="bit_array">Bit array received from the reader</param>
        /// <param name="cursor">The start position pointer in the bit array</param>
        /// <param name="length">The array length of the bit array</param>
        public static PARAM_ThingMagicNXPCommandRequest FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            //Store the Pointer value to return in case of improper fields
            int old_cursor = cursor;

#region "Decode Function body Variable Declaration"
            object temp_val;
            int val = 0;
            int parseVal;
#endregion
            

            #region "Validate input"
            //Condition to check for empty Bit Array
            if (cursor >= length) { return null; }
            #endregion

            //Instance of the Reponsetype for which this function is called.
            PARAM_ThingMagicNXPCommandRequest parameterInstance = new PARAM_ThingMagicNXPCommandRequest();
            int end_cursor = 0;

            parameterInstance.tvCoding = bit_array[cursor];

            #region "Validate TLV Header's"
            if (parameterInstance.tvCoding == true) { return null; }
            cursor = cursor + 6;

            //TLV code for User Defined Parameter
            val = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);

            // Restoring the cursor lets the caller try another parameter type at the same
            // position.
            if (val != parameterInstance.TypeID)
            {
                cursor = old_cursor;
                return null;
            }

            // end_cursor is the bit position where this parameter ends. For example, old_cursor 0 and
            // length 18 give 144.
            parameterInstance.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
            end_cursor = old_cursor + (parameterInstance.length * 8);

            //Added For Custom Parameter Vendor and Subtype..
            uint vendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            uint subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);

            // Vendor and subtype are the only things that separate this parameter from other
            // custom ones sharing the TLV type.
            if (parameterInstance.VendorIdentifier != vendorID || parameterInstance.ParameterSubtype != subType)
            {
                cursor = old_cursor;
                return null;
            }
            #endregion

            //validate the field length
            if (cursor > length || cursor > end_cursor)
            {
                // The check runs before any field is read, so a truncated buffer throws instead of
                // yielding partial values.
                throw new Exception("Input data is not a complete LLRP message");
            }
#region "Decode Function Body"
            //parse the OpSpecID field. 16 should be replaced by the limit bits
            parseVal = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out temp_val, typeof(System.UInt16), parseVal);
            parameterInstance.OpSpecID = (System.UInt16)temp_val;

            //validate the field length
            if (cursor > length || cursor > end_cursor)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            //parse the AccessPassword field. 32 should be replaced by the limit bits
            parseVal = 32;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out temp_val, typeof(System.UInt32), parseVal);
            parameterInstance.AccessPassword = (System.UInt32)temp_val;

            // Custom sub-parameters are read until one fails, overruns end_cursor or is refused. The
            // cursor is then reset to the start of that attempt.
            while (true)
            {
                int custom_cursor = cursor;
                bool find_custom_param = false;
                ICustom_Parameter p = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (p != null)
                {
                    // A parameter ending past end_cursor belongs to the enclosing data, not to this one.
                    if (cursor <= end_cursor)
                    {
                        if (parameterInstance.AddCustomParameter(p))
                        {
                            find_custom_param = true;
                        }
                    }
                }
                if (!find_custom_param)
                {
                    cursor = custom_cursor;
                    break;
                }
            }
#endregion

            //return the instance of the parameter to the caller
            return parameterInstance;
        }

        /// <summary>
        /// Converts Parameter Instance value to string
        /// </summary>
        public override string ToString()
        {
            int count;
            // The output is a standalone XML element that declares the thingmagic namespace
            // itself.
            string retValue = "<thingmagic:ThingMagicNXPCommandRequest";
            retValue += "\r\n";

            //Name Space Defination
            retValue += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            retValue += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            retValue += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            retValue += String.Format("    xsi:schemaLocation=\"{0} {1}\"",
                                      "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/",
                                      "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/" + "thingmagic.xsd") + "\r\n>";
            retValue += "\r\n";

#region "ToString Function Body"
            retValue += "  <thingmagic:OpSpecID>" + Util.ConvertValueTypeToString(OpSpecID, "u16", "") + "</thingmagic:OpSpecID>";
            retValue += "\r\n";

            retValue += "  <thingmagic:AccessPassword>" + Util.ConvertValueTypeToString(AccessPassword, "u32", "") + "</thingmagic:AccessPassword>";
            retValue += "\r\n";

	          	if (null != Custom)
            {
                count = Custom.Length;
                for (int i = 0; i < count; i++)
                {
                    retValue += Util.Indent(Custom[i].ToString());
                }
            }
#endregion
            retValue += "</thingmagic:ThingMagicNXPCommandRequest>";
            retValue += "\r\n";

            return retValue;
        }

        /// <summary>
        /// Converts an TLV XmlNode into a ThingMagicNXPCommandRequest Class
        /// </summary>
        /// <param name="node"></param>
        /// <returns>Return an instance of ThingMagicNXPCommandRequest</returns> 
        public static PARAM_ThingMagicNXPCommandRequest FromXmlNode(XmlNode node)
        {
            //if there is any custom parameter add to the ArrayListData Structure
            ArrayList custom_nodes = new ArrayList();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            //define the namespace. The default name space should also be registered with a prefix like this sample:
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

#region "FromXmlNode Variable Declaration"
            string strval;
            PARAM_ThingMagicNXPCommandRequest retInst = new PARAM_ThingMagicNXPCommandRequest();
            string[] param_array;
            ArrayList foundCustomParam;
            ICustom_Parameter c;
            int count;
#endregion

            //FromXMLNode Function body

#region "Read XmlNode and Fill Values"
            strval = XmlUtil.GetNodeValue(node, "OpSpecID");
            retInst.OpSpecID = (System.UInt16)Util.ParseValueTypeFromString(strval, "u16", "");

            strval = XmlUtil.GetNodeValue(node, "AccessPassword");
            retInst.AccessPassword = (System.UInt32)Util.ParseValueTypeFromString(strval, "u32", "");

            // This parameter has no named sub-parameters, so every child the search returns is a
            // custom candidate.
            param_array = new string[]{
	          	};
            foundCustomParam = XmlUtil.GetXmlNodeCustomChildren(node, param_array, nsmgr);
            if (foundCustomParam != null)
            {
                count = foundCustomParam.Count;
                for (int i = 0; i < count; i++)
                {
                    // custom_nodes records added nodes, so a repeated node is decoded only once.
                    if (!custom_nodes.Contains(foundCustomParam[i]))
                    {
                        c = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)foundCustomParam[i]);
                        if (c != null)
                        {
                            if (retInst.AddCustomParameter(c))
                            {
                                custom_nodes.Add(foundCustomParam[i]);
                            }
                        }
                    }
                }
            }

#endregion

            return retInst;

        }
    }
}
