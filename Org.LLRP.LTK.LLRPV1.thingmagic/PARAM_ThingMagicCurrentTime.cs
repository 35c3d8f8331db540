using System;
using System.Xml;
using System.Collections;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    using Org.LLRP.LTK.LLRPV1;
    using Org.LLRP.LTK.LLRPV1.DataType;

    /// <summary>
    /// Mandatory Parameter: 11.2:  Vendor Custom Parameter
    /// ThingMagic Reader Current Time
    /// <remarks>
    /// Provide the reader's current time on response to Get Reader Configuration command
    /// </remarks>
    /// <list type="table">
    /// <item><term>
    /// 	<para>String ReaderCurrentTime</para>
    /// </term>
    /// <description>
    /// 	<para>
    ///  Utf8 string holding the reader's current time
    /// 	</para>
    /// </description>
    /// </item>
    /// </list>
    /// </summary>
    /// IGET_READER_CONFIG_RESPONSE_Custom_Param Custom
    /// ISET_READER_CONFIG_Custom_Param Custom
    public class PARAM_ThingMagicCurrentTime : PARAM_Custom , IGET_READER_CONFIG_RESPONSE_Custom_Param , ISET_READER_CONFIG_Custom_Param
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
        /// Parameter ThingMagicCurrentTime
        /// </summary>
        public String ReaderCurrentTime = String.Empty;
        private Int16 ReaderCurrentTime_len = 0;

        /// <summary>
        ///  nested parameter
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// LLRP PARAM_ThingMagicCurrentTime
        /// </summary>
        public PARAM_ThingMagicCurrentTime()
        {
            // Together with subtype 9, this vendor number is what FromBitArray compares against
            // the decoded header; a parameter carrying any other pair is rejected as not ours.
            this.VendorIdentifier = 26554;
            this.ParameterSubtype = 9;
        }

        /// <summary>
        /// Add PARAM to nested ArrayList
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Only extensions declared as allowed inside this parameter, or a plain PARAM_Custom
            // of exactly that type, are accepted; anything else returns false and is not stored.
            if (param as IThingMagicCurrentTime_Custom_Param != null)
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
                // TV form: one flag bit then a 7-bit type, with no length field, so the length
                // back-patch at the end is skipped.
                bit_array[cursor] = true; cursor = cursor + 1;
                Util.ConvertIntToBitArray((uint)typeID, 7).CopyTo(bit_array, cursor);
                cursor = cursor + 7;
            }
            else
            {
                // TLV form: 6 reserved bits, 10-bit type, then 16 bits left blank here and filled
                // in once the total size is known.
                cursor = cursor + 6;
                Util.ConvertIntToBitArray((uint)typeID, 10).CopyTo(bit_array, cursor);
                cursor = cursor + 10;
                cursor = cursor + 16; // for length
            }
            Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor = cursor + 32;
            Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor = cursor + 32;

            if (ReaderCurrentTime != null) {try{
                // Writes the UTF-8 byte count as a 16-bit prefix, so text longer than 65535
                // bytes cannot be represented by this field.
                Util.ConvertIntToBitArray((uint)System.Text.Encoding.UTF8.GetByteCount(ReaderCurrentTime), 16).CopyTo(bit_array, cursor);
                cursor = cursor + 16;
                // The conversion runs twice, once to copy and once to measure; any exception skips
                // both steps and leaves the cursor unmoved, so the field is silently omitted.
                Util.ConvertObjToBitArray(ReaderCurrentTime, ReaderCurrentTime_len).CopyTo(bit_array, cursor);
                cursor = cursor + Util.ConvertObjToBitArray(ReaderCurrentTime, ReaderCurrentTime_len).Length;
            }catch{}}

            // Nested extensions are written after the time field, in list order; the decoder reads
            // them back in the same position.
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
                // Length is the byte count of everything from cursor_begin, header included, e.g.
                // 10 header bytes plus 2+19 for a 19-character time gives 31. Integer division
                // drops any partial byte.
                UInt32 mylen = ((UInt32)(cursor - cursor_begin) / 8);
                // The length sits 16 bits after the start, in the space reserved above.
                Util.ConvertIntToBitArray(mylen, 16).CopyTo(bit_array, (cursor_begin + 16));
            }
        }

        /// <summary>
        /// Decode a PARAM_ThingMagicCurrentTime object from bit_array begining in cursor location
        /// </summary>
        /// <param name="bit_array">BitArray holding the encoded data</param>
        /// <param name="cursor">current read position in bit_array</param>
        /// <param name="length">length of valid bits in bit_array</param>
        /// <returns>PARAM_ThingMagicCurrentTime instance</returns>
        public static PARAM_ThingMagicCurrentTime FromBitArray(ref System.Collections.BitArray bit_array, ref int cursor, int length)
        {
            // Returns null rather than throwing when no bits remain, so callers can probe for
            // optional parameters.
            if (cursor >= length) return (null);

            int cursor_begin = cursor; // save for calculating actual length

            Object myval;
            int myValueLength;
            // define holding Parameter var;
            PARAM_ThingMagicCurrentTime p = new PARAM_ThingMagicCurrentTime();

            Int32 p_typeid = 0;
            p.tvCoding = bit_array[cursor];
            // TV-coded input is not decoded; note the cursor is left unmoved here.
            if (p.tvCoding)
            {
                // not currently support this type
                return (null);
            }
            
            cursor = cursor + 6;	// skip reserved
            p_typeid = (Int32)Util.CalculateVal(ref bit_array, ref cursor, 10);
            if (p_typeid != p.TypeID)
            {
                // Rewinding lets the caller try another parameter type at the same position.
                cursor = cursor_begin;	// restore cursor if we're going to exit
                return (null);	// Exit - not our PARAMeter
            }

            p.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // Stop address is in bits: e.g. a length of 31 bytes ends 248 bits past the start.
            int cursor_stop_address = cursor_begin + (p.length * 8);

            UInt32 pVendID = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 pSubType = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);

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
            // Reads a length prefix, then that many UTF-8 bytes as text, mirroring the encoder's 16-bit
            // count plus text.
            myValueLength = Util.DetermineFieldLength(ref bit_array, ref cursor); Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out myval, typeof(String), myValueLength);
            p.ReaderCurrentTime = (String)myval;
            while(true)
            {
                int dropBack = cursor;
                bool bGoodParse = false;

            // Each trailing extension is decoded in turn; one that fails, overruns the stop
            // address or is refused by AddCustomParameter ends the loop with the cursor rewound,
            // leaving those bits for the caller.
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
            string strRet = "<thingmagic:ThingMagicCurrentTime";
            strRet += "\r\n";
            // The default namespace is the core LLRP one, for unprefixed custom children, and the
            // thingmagic prefix is the extension one.
            strRet += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            strRet += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            strRet += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            strRet += String.Format("    xsi:schemaLocation=\"{0} {1}\"" , "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd")+"\r\n";
            strRet += ">";
            strRet += "\r\n";
            // Null time omits the element entirely instead of writing an empty one.
            if (ReaderCurrentTime != null) { strRet += "  <thingmagic:ReaderCurrentTime>" + Util.ConvertArrayTypeToString(ReaderCurrentTime, "utf8v", "") + "</thingmagic:ReaderCurrentTime>"; strRet += "\r\n"; }
            if (Custom != null)
            {
                int cCount = Custom.Length;
                for (int nIndex = 0 ; nIndex < cCount ; nIndex++)
                {
                    strRet += Util.Indent(Custom[nIndex].ToString());
                }
            }

            strRet += "</thingmagic:ThingMagicCurrentTime>";
            strRet += "\r\n";
            return strRet;
        }

        /// <summary>
        /// Parse a PARAM_ThingMagicCurrentTime from an XML node
        /// </summary>
        /// <returns>PARAM_ThingMagicCurrentTime instance</returns>
        public static PARAM_ThingMagicCurrentTime FromXmlNode(XmlNode node)
        {
            ArrayList alreadyUnknown = new ArrayList(); // List created to track nodes already added to unknown extension list
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // The empty prefix and llrp prefix both map to the core namespace so lookups of either
            // form match.
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            // define holding Parameter var;
            PARAM_ThingMagicCurrentTime decodedParam = new PARAM_ThingMagicCurrentTime();

            String tmpVal;
            // A missing ReaderCurrentTime element is passed straight to the parser; what that
            // yields depends on XmlUtil and Util.
            tmpVal = XmlUtil.GetNodeValue(node, "ReaderCurrentTime"); decodedParam.ReaderCurrentTime = (String)Util.ParseArrayTypeFromString(tmpVal, "utf8v", "");;
            string[] custom_skip_list = { };
            ArrayList customParams = XmlUtil.GetXmlNodeCustomChildren(node, custom_skip_list, nsmgr);
            if (customParams != null)
            {
                for (int nIndex = 0 ; nIndex < customParams.Count ; nIndex++)
                {
                    // only parse nodes that have not already been parsed as unknown extensions
                    if (!alreadyUnknown.Contains(customParams[nIndex]))
                    {
                        // Children that no extension class recognises give null and are skipped.
                        ICustom_Parameter cParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customParams[nIndex]);
                        if(cParam != null)
                        {
                            if (decodedParam.AddCustomParameter(cParam))
                            {
                                // Recording accepted nodes keeps a node from being added twice
                                // should it appear again in the list.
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
