using System;
using System.Xml;
using System.Collections;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    using Org.LLRP.LTK.LLRPV1;
    using Org.LLRP.LTK.LLRPV1.DataType;

    /// <summary>
    /// Mandatory Parameter: 11.3:  llrp Custom Parameter
    /// ThingMagic De-Duplication
    /// <remarks>
    /// Defines the parameters an LLRP Reader will use to de-duplicate tag reports for singulated and non-singulated based when configured to do so in the Set  Reader Configuration.
    /// </remarks>
    /// <list type="table">
    /// <item><term>
    /// 	<para>Boolean RecordHighestRSSI</para>
    /// </term>
    /// <description>
    /// 	<para>
    /// If true and the RC is different than the highest RSSI from previously recorded tag reads, the tag will be reported.
    /// This will result in more tag reports to be sent to a Client but likely the highest RSSI for a tag will be recorded.
    /// If false, no additional tag reporting will occur when the RC is different.
    ///     </para>
    /// </description>
    /// </item>
    /// <item><term>
    /// 	<para>Boolean UniqueByAntenna</para>
    /// </term>
    /// <description>
    /// 	<para>If true, a TagSeen is when distinct Antenna, EPC Bank and Word Offset/Count is seen for an inventory round. If false, TagSeen is only by the value of the memory bank and word count read.
    ///     </para>
    /// </description>
    /// </item>
    /// <item><term>
    /// 	<para>Boolean UniqueByData</para>
    /// </term>
    /// <description>
    /// 	<para>
    /// If true, distinct memory bank and word offset/count must have identical data.
    /// If one or more bytes of memory of the data read change, the report will be sent.
    /// If false, a tag is only uniquely reported based on the memory bank and word offset/count read.
    ///     </para>
    /// </description>
    /// </item>
    /// </list>
    /// </summary>
    /// IGET_READER_CONFIG_RESPONSE_Custom_Param Custom
    /// ISET_READER_CONFIG_Custom_Param Custom
    public class PARAM_ThingMagicDeDuplication : PARAM_Custom , IGET_READER_CONFIG_RESPONSE_Custom_Param , ISET_READER_CONFIG_Custom_Param
    {
        /// <summary>
        /// Vendor ID
        /// </summary>
        public uint VENDOR_ID { get { return (uint)(this.VendorIdentifier); } }

        /// <summary>
        /// Custom Parameter Subtype
        /// </summary>
        public uint SUB_TYPE { get { return (uint)(this.ParameterSubtype); } }
        /// <summary>
        /// Parameter reserved
        /// </summary>
        private const UInt16 param_reserved_len3 = 7;
        /// <summary>
        /// Parameter reserved
        /// </summary>
        private const UInt16 param_reserved_len5 = 7;
        /// <summary>
        /// Parameter reserved
        /// </summary>
        private const UInt16 param_reserved_len7 = 7;
        /// <summary>
        /// Parameter RecordHighestRSSI
        /// </summary>
        public Boolean RecordHighestRSSI = false;
        private Int16 RecordHighestRSSI_len = 0;
        /// <summary>
        /// Parameter UniqueByAntenna
        /// </summary>
        public Boolean UniqueByAntenna = false;
        private Int16 UniqueByAntenna_len = 0;
        /// <summary>
        /// Parameter UniqueByData
        /// </summary>
        public Boolean UniqueByData = false;
        private Int16 UniqueByData_len = 0;

        /// <summary>
        ///  nested parameter
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// LLRP PARAM_ThingMagicDeDuplication
        /// </summary>
        public PARAM_ThingMagicDeDuplication()
        {
            this.VendorIdentifier = 26554;
            // Subtype 10 with the vendor number identifies this parameter; FromBitArray rejects
            // any other pair.
            this.ParameterSubtype = 10;
        }

        /// <summary>
        /// Add PARAM to nested ArrayList
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Accepts only extensions declared for this parameter or an exact PARAM_Custom;
            // subclasses of PARAM_Custom not declared here are refused.
            if (param as IThingMagicDeDuplication_Custom_Param != null)
            {
                this.Custom.Add(param);
                return (true);
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                this.Custom.Add(param);
                return (true);
            }
            else return (false);
        }

        /// <summary>
        /// Encode to llrp bit array.
        /// </summary>
        /// <param name="bit_array">BitArray in which to store the encoded data</param>
        /// <param name="cursor">current write position in bit_array</param>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int cursor_begin = cursor;

            if (tvCoding)
            {
                // TV form has no length field, so no back-patch follows for it.
                bit_array[cursor] = true; cursor = cursor + 1;
                Util.ConvertIntToBitArray((uint)typeID, 7).CopyTo(bit_array, cursor);
                cursor = cursor + 7;
            }
            else
            {
                // TLV header: 6 reserved bits, 10-bit type, 16-bit length left blank until the
                // end.
                cursor = cursor + 6;
                Util.ConvertIntToBitArray((uint)typeID, 10).CopyTo(bit_array, cursor);
                cursor = cursor + 10;
                cursor = cursor + 16; // for length
            }
            Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor = cursor + 32;
            Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor = cursor + 32;

            try{
                // Each flag is one bit followed by 7 reserved bits, so each occupies a full byte
                // on the wire. A failed conversion skips the flag bit but the 7-bit skip still
                // runs, shifting later fields.
                Util.ConvertObjToBitArray(RecordHighestRSSI, RecordHighestRSSI_len).CopyTo(bit_array, cursor);
                cursor = cursor + Util.ConvertObjToBitArray(RecordHighestRSSI, RecordHighestRSSI_len).Length;
            }catch{}
            // Reserved bits are not written, only skipped, so they keep whatever the buffer
            // already held.
            cursor = cursor + param_reserved_len3; // reserved param_reserved_len3
            try{
                Util.ConvertObjToBitArray(UniqueByAntenna, UniqueByAntenna_len).CopyTo(bit_array, cursor);
                cursor = cursor + Util.ConvertObjToBitArray(UniqueByAntenna, UniqueByAntenna_len).Length;
            }catch{}
            cursor = cursor + param_reserved_len5; // reserved param_reserved_len5
            try{
                Util.ConvertObjToBitArray(UniqueByData, UniqueByData_len).CopyTo(bit_array, cursor);
                cursor = cursor + Util.ConvertObjToBitArray(UniqueByData, UniqueByData_len).Length;
            }catch{}
            cursor = cursor + param_reserved_len7; // reserved param_reserved_len7

            // Extensions follow the three flag bytes, matching where FromBitArray looks for them.
            if (Custom != null)
            {
                int cCount = Custom.Length;
                for (int nIndex = 0 ; nIndex < cCount ; nIndex++)
                {
                    ((IParameter)Custom[nIndex]).ToBitArray(ref bit_array, ref cursor);
                }
            }

            if (!tvCoding)
            {
                // Byte count from the parameter start: with no extensions, 10 header bytes plus 3
                // flag bytes gives 13.
                UInt32 mylen = ((UInt32)(cursor - cursor_begin) / 8);
                // Written 16 bits after the start, into the space reserved for the length.
                Util.ConvertIntToBitArray(mylen, 16).CopyTo(bit_array, (cursor_begin + 16));
            }
        }

        /// <summary>
        /// Decode a PARAM_ThingMagicDeDuplication object from bit_array begining in cursor location
        /// </summary>
        /// <param name="bit_array">BitArray holding the encoded data</param>
        /// <param name="cursor">current read position in bit_array</param>
        /// <param name="length">length of valid bits in bit_array</param>
        /// <returns>PARAM_ThingMagicDeDuplication instance</returns>
        public static PARAM_ThingMagicDeDuplication FromBitArray(ref System.Collections.BitArray bit_array, ref int cursor, int length)
        {
            // Null at end of data lets callers treat this parameter as optional.
            if (cursor >= length) return (null);

            int cursor_begin = cursor; // save for calculating actual length

            Object myval;
            int myValueLength;
            // define holding Parameter var;
            PARAM_ThingMagicDeDuplication p = new PARAM_ThingMagicDeDuplication();

            Int32 p_typeid = 0;
            p.tvCoding = bit_array[cursor];
            // TV-coded input is rejected without moving the cursor.
            if (p.tvCoding)
            {
                // not currently support this type
                return (null);
            }
            
            cursor = cursor + 6;	// skip reserved
            p_typeid = (Int32)Util.CalculateVal(ref bit_array, ref cursor, 10);
            if (p_typeid != p.TypeID)
            {
                // Rewind so the caller can try another parameter at the same bits.
                cursor = cursor_begin;	// restore cursor if we're going to exit
                return (null);	// Exit - not our PARAMeter
            }

            p.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // Bit address where this parameter must end; e.g. a length of 13 gives 104 bits past
            // the start.
            int cursor_stop_address = cursor_begin + (p.length * 8);

            UInt32 pVendID = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 pSubType = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);

            // A different vendor or subtype means another custom parameter; rewind and decline.
            if ((p.VendorIdentifier != pVendID)||(p.ParameterSubtype != pSubType))
            {
                cursor = cursor_begin;	// restore cursor if we're going to exit
                return (null);	// Exit - not our PARAMeter
            }

            // prevent over shooting the end of the parameter
            if ((cursor > length)||(cursor > cursor_stop_address))
            {
                // should not be less (exception thrown) so it must be more
                throw new Exception("Input data is not a complete LLRP message");
            }
            // Each flag is a single bit; the 7 reserved bits after it are skipped to keep byte
            // alignment with the encoder.
            myValueLength = 1; Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out myval, typeof(Boolean), myValueLength);
            p.RecordHighestRSSI = (Boolean)myval;
            cursor = cursor + param_reserved_len3;	// skip reserved

            // prevent over shooting the end of the parameter
            if ((cursor > length)||(cursor > cursor_stop_address))
            {
                // should not be less (exception thrown) so it must be more
                throw new Exception("Input data is not a complete LLRP message");
            }
            myValueLength = 1; Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out myval, typeof(Boolean), myValueLength);
            p.UniqueByAntenna = (Boolean)myval;
            cursor = cursor + param_reserved_len5;	// skip reserved

            // prevent over shooting the end of the parameter
            if ((cursor > length)||(cursor > cursor_stop_address))
            {
                // should not be less (exception thrown) so it must be more
                throw new Exception("Input data is not a complete LLRP message");
            }
            myValueLength = 1; Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out myval, typeof(Boolean), myValueLength);
            p.UniqueByData = (Boolean)myval;
            cursor = cursor + param_reserved_len7;	// skip reserved
            while(true)
            {
                int dropBack = cursor;
                bool bGoodParse = false;

            // Trailing extensions are read until one fails, overruns the stop address or is
            // refused, and the cursor is rewound to before that one.
            ICustom_Parameter anyParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if(anyParam != null)
                {
                    if (cursor <= cursor_stop_address)
                    {
                        if (p.AddCustomParameter(anyParam)) bGoodParse = true;
                    }
                }

                if (!bGoodParse)
                {
                    cursor = dropBack;
                    break;
                }
            } // loop through so long as we can parse
            return (p);
        }

        /// <summary>
        /// output the current XML formated parameter instance to an XML String
        /// </summary>
        /// <returns>XML format of param</returns>
        public override string ToString()
        {
            string strRet = "<thingmagic:ThingMagicDeDuplication";
            strRet += "\r\n";
            strRet += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            strRet += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            strRet += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            strRet += String.Format("    xsi:schemaLocation=\"{0} {1}\"" , "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd")+"\r\n";
            strRet += ">";
            strRet += "\r\n";
            // Booleans are written in u1 form, which FromXmlNode parses back with the same format.
            strRet += "  <thingmagic:RecordHighestRSSI>" + Util.ConvertValueTypeToString(RecordHighestRSSI, "u1", "") + "</thingmagic:RecordHighestRSSI>"; strRet += "\r\n";
            strRet += "  <thingmagic:UniqueByAntenna>" + Util.ConvertValueTypeToString(UniqueByAntenna, "u1", "") + "</thingmagic:UniqueByAntenna>"; strRet += "\r\n";
            strRet += "  <thingmagic:UniqueByData>" + Util.ConvertValueTypeToString(UniqueByData, "u1", "") + "</thingmagic:UniqueByData>"; strRet += "\r\n";
            if (Custom != null)
            {
                int cCount = Custom.Length;
                for (int nIndex = 0 ; nIndex < cCount ; nIndex++)
                {
                    strRet += Util.Indent(Custom[nIndex].ToString());
                }
            }

            strRet += "</thingmagic:ThingMagicDeDuplication>";
            strRet += "\r\n";
            return strRet;
        }

        /// <summary>
        /// Parse a PARAM_ThingMagicDeDuplication from an XML node
        /// </summary>
        /// <returns>PARAM_ThingMagicDeDuplication instance</returns>
        public static PARAM_ThingMagicDeDuplication FromXmlNode(XmlNode node)
        {
            ArrayList alreadyUnknown = new ArrayList(); // List created to track nodes already added to unknown extension list
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // Both the empty prefix and llrp map to the core namespace, so either spelling of core
            // elements resolves.
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            // define holding Parameter var;
            PARAM_ThingMagicDeDuplication decodedParam = new PARAM_ThingMagicDeDuplication();

            String tmpVal;
            // Each flag element is read by name; the cast assumes the u1 parser yields a Boolean.
            tmpVal = XmlUtil.GetNodeValue(node, "RecordHighestRSSI"); decodedParam.RecordHighestRSSI = (Boolean)Util.ParseValueTypeFromString(tmpVal, "u1", "");;
            tmpVal = XmlUtil.GetNodeValue(node, "UniqueByAntenna"); decodedParam.UniqueByAntenna = (Boolean)Util.ParseValueTypeFromString(tmpVal, "u1", "");;
            tmpVal = XmlUtil.GetNodeValue(node, "UniqueByData"); decodedParam.UniqueByData = (Boolean)Util.ParseValueTypeFromString(tmpVal, "u1", "");;
            string[] custom_skip_list = { };
            ArrayList customParams = XmlUtil.GetXmlNodeCustomChildren(node, custom_skip_list, nsmgr);
            if (customParams != null)
            {
                for (int nIndex = 0 ; nIndex < customParams.Count ; nIndex++)
                {
                    // only parse nodes that have not already been parsed as unknown extensions
                    if (!alreadyUnknown.Contains(customParams[nIndex]))
                    {
                        // Unrecognised child nodes decode to null and are left out.
                        ICustom_Parameter cParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customParams[nIndex]);
                        if(cParam != null)
                        {
                            if (decodedParam.AddCustomParameter(cParam))
                            {
                                // Accepted nodes are remembered so a repeated entry is not added
                                // twice.
                                alreadyUnknown.Add(customParams[nIndex]);
                            }
                        }
                    }
                }
            }

            return (decodedParam);
        }
    }
}
