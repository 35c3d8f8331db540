/*
 * Converts two vendor-specific LLRP parameters between object fields, a binary TLV bit layout and
 * XML text. The first carries an optional nested command request and an 8-bit FIFOReadLength; the
 * second carries a Result code, an OpSpecID and a byte payload. Both write and read, in order, a
 * type header, the vendor identifier and subtype set in the constructor, their fixed fields, and
 * then any trailing custom parameters kept in Custom. FromBitArray accepts input only when type,
 * vendor and subtype match a fresh instance, and otherwise rewinds the cursor so another decoder
 * can try the same bits. ToString and FromXmlNode form the matching XML round trip.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Org.LLRP.LTK.LLRPV1.DataType;


namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    #region PARAM_ThingMagicIDSSL900AAccessFIFORead

    /// <summary>
    /// Binary body after the 32-bit header is a 32-bit vendor, a 32-bit subtype, the optional
    /// nested command request, FIFOReadLength, and then the custom parameters, in exactly that
    /// order.
    /// </summary>
    public class PARAM_ThingMagicIDSSL900AAccessFIFORead : PARAM_Custom, IAccessCommandOpSpec_Custom_Param
    {
        /// <summary>
        /// Read-only views of the base vendor and subtype values, which the constructor fixes and
        /// FromBitArray compares against the wire.
        /// </summary>
        public uint VENDOR_ID { get { return VendorIdentifier; } }
        public uint SUB_TYPE { get { return ParameterSubtype; } }
        /// <summary>
        /// When this is null, ToBitArray and ToString leave it out; FromBitArray sets it to
        /// whatever the nested decoder returns, which may be null.
        /// </summary>
        public PARAM_ThingMagicIDSSL900ACommandRequest ThingMagicIDSSL900ACommandRequest;
        public byte FIFOReadLength = 0;
        /// <summary>
        /// Width passed to Util.ConvertObjToBitArray when FIFOReadLength is encoded.
        /// </summary>
        private short FIFOReadLength_len = 0;
        /// <summary>
        /// Trailing custom parameters, filled through AddCustomParameter and written or printed
        /// after the fixed fields in list order.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();


        /// <summary>
        /// Sets the vendor identifier and subtype that ToBitArray writes and FromBitArray requires;
        /// the instance FromBitArray creates for comparison starts with these same values.
        /// </summary>
        public PARAM_ThingMagicIDSSL900AAccessFIFORead()
        {
            VendorIdentifier = 0x67ba;
            ParameterSubtype = 0x6f;
        }

        /// <summary>
        /// <para>Add custom parameter instance to this instance.</para>
        /// 
        /// </summary>
        /// <param name="param"> Object Instance </param>
        /// <returns> true if successfully added to custom list </returns>

        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Accepts any parameter that implements this class's custom-param interface. A null
            // argument makes prm null and then throws a NullReferenceException at param.GetType()
            // below.
            IThingMagicIDSSL900AAccessFIFORead_Custom_Param prm = param as IThingMagicIDSSL900AAccessFIFORead_Custom_Param;
            if (prm != null)
            {
                Custom.Add(param);
                return true;
            }
            // Supporting PARAM_Custom
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                // The type must match exactly, so a subclass of PARAM_Custom that lacks the
                // interface falls through to false.
                Custom.Add(param);
                return true;
            }
            // A refused parameter is not stored; FromBitArray stops its custom loop on false,
            // while FromXmlNode just skips that child.
            return false;
        }

        /// <summary>
        /// <para>Serialize this instance value to the incoming &quot;bit_array&quot;; cursor tell where to start encoding, and return the new ending cursor location.</para>
        /// </summary>
        /// <param name="bit_array">[ref] is the encoded bit array </param>
        /// <param name="cursor">[ref] indicates the starting point of encoding</param>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int count;
            // Remembers where the header starts so that the 16-bit length at sizeCursor+16 can be
            // filled in once the body size is known.
            int sizeCursor = cursor;
            BitArray ba;


            // TV form writes a true flag bit plus a 7-bit type and has no length field. TLV form
            // below writes a 10-bit type and reserves 16 bits for the length.
            if (this.tvCoding)
            {
                bit_array[cursor] = true;
                cursor++;
                ba = Util.ConvertIntToBitArray((uint)this.typeID, 7);
                ba.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // These 6 leading bits are not written, so they keep whatever the caller's array
                // already holds.
                cursor += 6;
                ba = Util.ConvertIntToBitArray((uint)this.typeID, 10);
                ba.CopyTo(bit_array, cursor);
                cursor += 10;
                // skip ahead so the real length can be written in later.
                cursor += 16;
            }


            // Vendor and subtype follow the header as two 32-bit fields, the same order
            // FromBitArray reads them in.
            ba = Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
            ba.CopyTo(bit_array, cursor);
            cursor += 32;

            ba = Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
            ba.CopyTo(bit_array, cursor);
            cursor += 32;


            // The nested request comes before FIFOReadLength, and FromBitArray decodes in that
            // same order, so swapping them would break the round trip.
            if (this.ThingMagicIDSSL900ACommandRequest != null)
            {
                this.ThingMagicIDSSL900ACommandRequest.ToBitArray(ref bit_array, ref cursor);
            }

            #region Encode FIFOReadLength

            // If the conversion or copy throws, the exception is swallowed, the cursor is not
            // advanced and FIFOReadLength is missing from the output.
            try
            {
                ba = Util.ConvertObjToBitArray(this.FIFOReadLength, this.FIFOReadLength_len);
                ba.CopyTo(bit_array, cursor);
                cursor = cursor + ba.Length;
            }
            catch
            {
            }

            #endregion

            if (this.Custom != null)
            {
                // Each custom parameter writes itself and advances the shared cursor, so they land
                // back to back in list order.
                count = this.Custom.Length;
                for (int i = 0; i < count; i++)
                {
                    (this.Custom[i]).ToBitArray(ref bit_array, ref cursor);
                }
            }

            // The length counts whole bytes from the header start. Header, vendor and subtype
            // alone give (32+32+32)/8 = 12, and 8 more body bits give 104/8 = 13. Integer division
            // drops any leftover bits.
            if (!tvCoding)
            {
                uint val = (uint)((cursor - sizeCursor) / 8);
                ba = Util.ConvertIntToBitArray(val, 16);
                ba.CopyTo(bit_array, sizeCursor + 16);
            }
        }

        /// <summary>
        /// From Serialized Incoming LTKCS encoded data
        /// <para>Serialized BitArray</para>
        /// <para>Cursor for the start of the encoded data</para>
        /// <para>Max length of the encoded data</para>
        /// </summary>


        public static PARAM_ThingMagicIDSSL900AAccessFIFORead FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {

            int startCursorPos = cursor;	// used to track the cursor position in this method

            object val;
            int sLen;
            PARAM_ThingMagicIDSSL900AAccessFIFORead decodedObject;
            int TypeID = 0;		// assume this invalid number until proven
            uint vendorId;
            uint subType;
            ICustom_Parameter custom;


            // With no bits left before the limit there is nothing to decode, and the cursor is
            // untouched.
            if (cursor >= length) return null;

            // We have enough bits left in our buffer to start decoding the fixed fields

            decodedObject = new PARAM_ThingMagicIDSSL900AAccessFIFORead();

            // Only peeks at the flag bit without advancing, so returning null for TV input leaves
            // the cursor at the start.
            decodedObject.tvCoding = bit_array[cursor];

            // If this is a TV type parameter, break out of the method now!  Since all we wanted
            // to do was extract the type from the input, we bail now.
            if (decodedObject.tvCoding)
            {
                return null;
            }

            // Skips the 6 reserved bits and reads the 10-bit type. On a mismatch the cursor is
            // rewound so the caller can offer the same bits to another decoder.
            cursor += 6;
            TypeID = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);

            // If this isn't the parameter to decode, then push the pointer back to its original
            // position and return a null.
            if (TypeID != decodedObject.TypeID)
            {
                cursor = startCursorPos;
                return null;
            }

            // Determine how many bytes both the length field and the data will consume
            decodedObject.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);

            // calculate end Position
            int endFieldPos = startCursorPos + (decodedObject.length * 8);

            // Both values must equal the constructor's. Otherwise the cursor goes back to the
            // header start, and the null tells the caller this is a different parameter.
            vendorId = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);

            if (!(decodedObject.VendorIdentifier == vendorId && decodedObject.ParameterSubtype == subType))
            {
                cursor = startCursorPos;
                return null;
            }


            // The nested decoder is given the overall limit, not endFieldPos, so the check below
            // catches a request that runs past this parameter's own length. For example, a length
            // of 20 bytes read at cursor 0 gives endFieldPos 160.
            decodedObject.ThingMagicIDSSL900ACommandRequest = PARAM_ThingMagicIDSSL900ACommandRequest.FromBitArray(ref bit_array, ref cursor, length);

            if (cursor > length || cursor > endFieldPos)
            {
                // Overrunning either bound aborts the whole decode with an exception instead of
                // returning null.
                throw new Exception("Input data is not a complete LLRP message");
            }

            #region Decode FIFOReadLength

            // FIFOReadLength is read as exactly 8 bits into a byte.
            sLen = 8;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out val, typeof(byte), sLen);
            decodedObject.FIFOReadLength = (byte)val;

            #endregion


            // Keeps taking custom parameters until one fails to decode, ends past endFieldPos, or
            // is refused by AddCustomParameter. That last attempt is rewound, so the caller sees
            // the cursor right after the final accepted parameter.
            while (true)
            {
                int customCursorPos = cursor;
                bool oneDecoded = false;

                custom = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (custom != null)
                {
                    if (cursor <= endFieldPos)
                    {
                        if (decodedObject.AddCustomParameter(custom))
                        {
                            oneDecoded = true;
                        }
                    }
                }
                if (oneDecoded == false)
                {
                    cursor = customCursorPos;
                    break;
                }
            }



            return decodedObject;			// return the good stuff!
        }		// End FromBitArray()

        /// <summary>
        /// <para>Returns an XML string detailing the content of this LTKCS instance.</para>
        /// </summary>
        /// <returns> string </returns>



        public override string ToString()
        {
            // Builds the XML by string concatenation: a root element with the core, vendor and xsi
            // namespace attributes, then children in the same order as the binary form.
            string s = "<thingmagic:ThingMagicIDSSL900AAccessFIFORead" + "\r\n";

            s += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            s += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            s += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            s += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n";
            s += ">\r\n";

            if (this.ThingMagicIDSSL900ACommandRequest != null)
            {
                // Nests the child's own XML text one level deeper.
                s += Util.Indent(this.ThingMagicIDSSL900ACommandRequest.ToString());
            }

            // Formatted as u8 by Util.ConvertValueTypeToString; FromXmlNode parses it back with
            // the same u8 format.
            s = s + "  <thingmagic:FIFOReadLength>" + Util.ConvertValueTypeToString(this.FIFOReadLength, "u8", "") + "</thingmagic:FIFOReadLength>" + "\r\n";


            if (this.Custom != null)
            {
                int count = this.Custom.Length;
                for (int i = 0; i < count; i++)
                {
                    s += Util.Indent((this.Custom[i]).ToString());
                }
            }

            s = s + "</thingmagic:ThingMagicIDSSL900AAccessFIFORead>" + "\r\n";
            return s;
        }


        /// <summary>
        /// Reverse of ToString: reads child elements by name from the given node and builds a new
        /// instance from them.
        /// </summary>
        public static PARAM_ThingMagicIDSSL900AAccessFIFORead FromXmlNode(XmlNode node)
        {
            ArrayList nodesUsed = new ArrayList();
            string s;


            // The node's OwnerDocument supplies the name table; for an XmlDocument itself
            // OwnerDocument is null, and a NullReferenceException follows.
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // Registers the core namespace under the empty prefix and under llrp, and the vendor
            // namespace under thingmagic, for the lookups below.
            namespaceManager.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            namespaceManager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            namespaceManager.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            PARAM_ThingMagicIDSSL900AAccessFIFORead val = new PARAM_ThingMagicIDSSL900AAccessFIFORead();


            XmlNodeList PARAM_ThingMagicIDSSL900ACommandRequestList = XmlUtil.GetXmlNodes(node, "ThingMagicIDSSL900ACommandRequest", namespaceManager);
            // Only the first matching child is decoded, and any extra ones are ignored.
            if (PARAM_ThingMagicIDSSL900ACommandRequestList.Count != 0)
            {
                val.ThingMagicIDSSL900ACommandRequest = PARAM_ThingMagicIDSSL900ACommandRequest.FromXmlNode(PARAM_ThingMagicIDSSL900ACommandRequestList[0]);
            }

            // The FIFOReadLength text is parsed as u8 and narrowed to byte.
            s = XmlUtil.GetNodeValue(node, "FIFOReadLength");
            val.FIFOReadLength = (byte)Util.ParseValueTypeFromString(s, "u8", "");

            // Names the child element already decoded above, handed to the helper that gathers the
            // remaining custom children.
            string[] specifiedNodeIds = { "ThingMagicIDSSL900ACommandRequest" };
            ArrayList customChildren = XmlUtil.GetXmlNodeCustomChildren(node, specifiedNodeIds, namespaceManager);

            if (customChildren != null)
            {
                for (int i = 0; i < customChildren.Count; i++)
                {
                    // nodesUsed keeps the same XmlNode from being added twice if it appears more
                    // than once in the list.
                    if (false == nodesUsed.Contains(customChildren[i]))
                    {
                        // A child that the factory cannot decode, or that AddCustomParameter
                        // refuses, is skipped without an error.
                        ICustom_Parameter custom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customChildren[i]);
                        if (custom != null)
                        {
                            if (val.AddCustomParameter(custom))
                            {
                                nodesUsed.Add(customChildren[i]);
                            }
                        }
                    }
                }
            }

            return val;
        }
    }

    #endregion PARAM_ThingMagicIDSSL900AAccessFIFORead

    #region PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult

    /// <summary>
    /// Binary body after the header is vendor, subtype, an 8-bit Result, OpSpecID, a
    /// length-prefixed byte payload, and then the custom parameters.
    /// </summary>
    public class PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult : PARAM_Custom, IAccessCommandOpSpecResult_Custom_Param
    {
        public uint VENDOR_ID { get { return VendorIdentifier; } }
        public uint SUB_TYPE { get { return ParameterSubtype; } }
        /// <summary>
        /// Enum-typed result code. The binary form uses Result_len bits, and the XML form uses the
        /// enum's string form.
        /// </summary>
        public ENUM_ThingMagicCustomTagOpSpecResultType Result;
        /// <summary>
        /// 8 bits, the same width FromBitArray reads for Result.
        /// </summary>
        private short Result_len = 0x08;
        public ushort OpSpecID = 0;
        private short OpSpecID_len = 0;
        /// <summary>
        /// Starts empty rather than null, so the count and payload are written unless a caller sets
        /// this to null.
        /// </summary>
        public ByteArray readPayLoad = new ByteArray();
        private short readPayLoad_len = 0;
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();


        /// <summary>
        /// Same vendor identifier as the request class but a different subtype; the subtype check
        /// in FromBitArray is what tells the two apart.
        /// </summary>
        public PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult()
        {
            VendorIdentifier = 0x67ba;
            ParameterSubtype = 0x70;
        }

        /// <summary>
        /// <para>Add custom parameter instance to this instance.</para>
        /// 
        /// </summary>
        /// <param name="param"> Object Instance </param>
        /// <returns> true if successfully added to custom list </returns>

        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Same acceptance rule as the request class, keyed to this class's interface. A null
            // argument throws at GetType.
            IThingMagicIDSSL900AAccessFIFOReadOpSpecResult_Custom_Param prm = param as IThingMagicIDSSL900AAccessFIFOReadOpSpecResult_Custom_Param;
            if (prm != null)
            {
                Custom.Add(param);
                return true;
            }
            // Supporting PARAM_Custom
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
                return true;
            }
            return false;
        }

        /// <summary>
        /// <para>Serialize this instance value to the incoming &quot;bit_array&quot;; cursor tell where to start encoding, and return the new ending cursor location.</para>
        /// </summary>
        /// <param name="bit_array">[ref] is the encoded bit array </param>
        /// <param name="cursor">[ref] indicates the starting point of encoding</param>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int count;
            int sizeCursor = cursor;
            BitArray ba;


            // Header handling mirrors the request class: TV writes a flag and a 7-bit type, while
            // TLV leaves 6 bits, writes a 10-bit type and reserves 16 length bits.
            if (this.tvCoding)
            {
                bit_array[cursor] = true;
                cursor++;
                ba = Util.ConvertIntToBitArray((uint)this.typeID, 7);
                ba.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                cursor += 6;
                ba = Util.ConvertIntToBitArray((uint)this.typeID, 10);
                ba.CopyTo(bit_array, cursor);
                cursor += 10;
                // skip ahead so the real length can be written in later.
                cursor += 16;
            }


            ba = Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
            ba.CopyTo(bit_array, cursor);
            cursor += 32;

            ba = Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
            ba.CopyTo(bit_array, cursor);
            cursor += 32;






            #region Encode Result

            try
            {
                // Result is encoded in Result_len = 8 bits. A failed conversion leaves the cursor
                // where it was and Result absent.
                ba = Util.ConvertObjToBitArray(this.Result, this.Result_len);
                ba.CopyTo(bit_array, cursor);
                cursor = cursor + ba.Length;
            }
            catch
            {
            }

            #endregion


            #region Encode OpSpecID

            try
            {
                // OpSpecID follows Result directly, with no padding between them.
                ba = Util.ConvertObjToBitArray(this.OpSpecID, this.OpSpecID_len);
                ba.CopyTo(bit_array, cursor);
                cursor = cursor + ba.Length;
            }
            catch
            {
            }

            #endregion


            if (this.readPayLoad != null)
            {
                // The payload goes out as a 16-bit element count followed by the bytes, so three
                // bytes give the count 3 and then 24 payload bits. Both steps share one try, so
                // the count is already written if encoding the bytes then throws.
                try
                {
                    // for non-fixed length types, encode an indication of the length first
                    ba = Util.ConvertIntToBitArray((uint)this.readPayLoad.Count, 16);
                    ba.CopyTo(bit_array, cursor);
                    cursor = cursor + 16;

                    ba = Util.ConvertObjToBitArray(this.readPayLoad, this.readPayLoad_len);
                    ba.CopyTo(bit_array, cursor);
                    cursor = cursor + ba.Length;
                }
                catch
                {
                }

            }

            if (this.Custom != null)
            {
                count = this.Custom.Length;
                for (int i = 0; i < count; i++)
                {
                    (this.Custom[i]).ToBitArray(ref bit_array, ref cursor);
                }
            }

            if (!tvCoding)
            {
                // Length fill-in works as in the request class, in whole bytes from the header
                // start; for example, 136 bits in total give 17.
                uint val = (uint)((cursor - sizeCursor) / 8);
                ba = Util.ConvertIntToBitArray(val, 16);
                ba.CopyTo(bit_array, sizeCursor + 16);
            }
        }

        /// <summary>
        /// From Serialized Incoming LTKCS encoded data
        /// <para>Serialized BitArray</para>
        /// <para>Cursor for the start of the encoded data</para>
        /// <para>Max length of the encoded data</para>
        /// </summary>


        public static PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {

            int startCursorPos = cursor;	// used to track the cursor position in this method

            object val;
            int sLen;
            PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult decodedObject;
            int TypeID = 0;		// assume this invalid number until proven
            uint vendorId;
            uint subType;
            ICustom_Parameter custom;


            if (cursor >= length) return null;

            // We have enough bits left in our buffer to start decoding the fixed fields

            decodedObject = new PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult();

            // Peeks at the TV flag without advancing, so TV input returns null with the cursor
            // unchanged.
            decodedObject.tvCoding = bit_array[cursor];

            // If this is a TV type parameter, break out of the method now!  Since all we wanted
            // to do was extract the type from the input, we bail now.
            if (decodedObject.tvCoding)
            {
                return null;
            }

            // Skips 6 reserved bits and reads the 10-bit type. A mismatch rewinds the cursor to
            // the header start.
            cursor += 6;
            TypeID = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);

            // If this isn't the parameter to decode, then push the pointer back to its original
            // position and return a null.
            if (TypeID != decodedObject.TypeID)
            {
                cursor = startCursorPos;
                return null;
            }

            // Determine how many bytes both the length field and the data will consume
            decodedObject.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);

            // calculate end Position
            int endFieldPos = startCursorPos + (decodedObject.length * 8);

            // Vendor and subtype must match the constructor's values; otherwise the cursor is
            // rewound and null is returned.
            vendorId = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);

            if (!(decodedObject.VendorIdentifier == vendorId && decodedObject.ParameterSubtype == subType))
            {
                cursor = startCursorPos;
                return null;
            }

            // Each fixed field is followed by this bounds check, so a truncated buffer throws
            // instead of yielding a partial object.
            if (cursor > length || cursor > endFieldPos)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }


            #region Decode Result

            sLen = 8;
            // Eight bits are read as a UInt32 and then cast to the enum, so any value from 0 to
            // 255 is stored even if no enum member has it.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out val, typeof(UInt32), sLen);
            decodedObject.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)(UInt32)val;

            if (cursor > length || cursor > endFieldPos)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            #endregion


            #region Decode OpSpecID

            sLen = 16;
            // OpSpecID is read as 16 bits.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out val, typeof(ushort), sLen);
            decodedObject.OpSpecID = (ushort)val;

            if (cursor > length || cursor > endFieldPos)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            #endregion

            #region Decode readPayLoad

            #region Decode readPayLoad

            // Determine how many bytes both the length field and the data will consume
            sLen = Util.DetermineFieldLength(ref bit_array, ref cursor);
            // DetermineFieldLength reads the 16-bit count written by ToBitArray, and sLen then
            // tells the converter how many payload elements to read into a ByteArray.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out val, typeof(ByteArray), sLen);
            decodedObject.readPayLoad = (ByteArray)val;

            #endregion

            #endregion


            // Same custom loop as the request class: stop at the first parameter that fails to
            // decode, overruns endFieldPos, or is refused, and rewind over it.
            while (true)
            {
                int customCursorPos = cursor;
                bool oneDecoded = false;

                custom = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (custom != null)
                {
                    if (cursor <= endFieldPos)
                    {
                        if (decodedObject.AddCustomParameter(custom))
                        {
                            oneDecoded = true;
                        }
                    }
                }
                if (oneDecoded == false)
                {
                    cursor = customCursorPos;
                    break;
                }
            }



            return decodedObject;			// return the good stuff!
        }		// End FromBitArray()

        /// <summary>
        /// <para>Returns an XML string detailing the content of this LTKCS instance.</para>
        /// </summary>
        /// <returns> string </returns>



        public override string ToString()
        {
            string s = "<thingmagic:ThingMagicIDSSL900AAccessFIFOReadOpSpecResult" + "\r\n";

            s += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            s += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            s += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            s += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n";
            s += ">\r\n";

            // Result is printed with the enum's default string form, which FromXmlNode feeds back
            // to Enum.Parse.
            s = s + "  <thingmagic:Result>" + this.Result + "</thingmagic:Result>" + "\r\n";
            s = s + "  <thingmagic:OpSpecID>" + Util.ConvertValueTypeToString(this.OpSpecID, "u16", "") + "</thingmagic:OpSpecID>" + "\r\n";
            if (this.readPayLoad != null)
            {
                // Left out when readPayLoad is null; the bytes are formatted as u8v, the same
                // format FromXmlNode parses.
                s = s + "  <thingmagic:readPayLoad>" + Util.ConvertArrayTypeToString(this.readPayLoad, "u8v", "") + "</thingmagic:readPayLoad>" + "\r\n";
            }


            if (this.Custom != null)
            {
                int count = this.Custom.Length;
                for (int i = 0; i < count; i++)
                {
                    s += Util.Indent((this.Custom[i]).ToString());
                }
            }

            s = s + "</thingmagic:ThingMagicIDSSL900AAccessFIFOReadOpSpecResult>" + "\r\n";
            return s;
        }


        /// <summary>
        /// Reverse of ToString for the result parameter: reads Result, OpSpecID and readPayLoad by
        /// element name, then the custom children.
        /// </summary>
        public static PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult FromXmlNode(XmlNode node)
        {
            ArrayList nodesUsed = new ArrayList();
            string s;


            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            namespaceManager.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            namespaceManager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            namespaceManager.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult val = new PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult();


            s = XmlUtil.GetNodeValue(node, "Result");
            // Enum.Parse is case-sensitive here and throws if the text is null or names no member.
            val.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)Enum.Parse(typeof(ENUM_ThingMagicCustomTagOpSpecResultType), s);

            s = XmlUtil.GetNodeValue(node, "OpSpecID");
            val.OpSpecID = (ushort)Util.ParseValueTypeFromString(s, "u16", "");

            s = XmlUtil.GetNodeValue(node, "readPayLoad");
            // The payload text is parsed as a u8v array into a ByteArray.
            val.readPayLoad = (ByteArray)Util.ParseArrayTypeFromString(s, "u8v", "");

            // Nothing is listed by name for this class, unlike the request class, which lists its
            // nested request element.
            string[] specifiedNodeIds = new string[0];
            ArrayList customChildren = XmlUtil.GetXmlNodeCustomChildren(node, specifiedNodeIds, namespaceManager);

            if (customChildren != null)
            {
                for (int i = 0; i < customChildren.Count; i++)
                {
                    // nodesUsed guards against adding the same child node twice.
                    if (false == nodesUsed.Contains(customChildren[i]))
                    {
                        ICustom_Parameter custom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customChildren[i]);
                        if (custom != null)
                        {
                            if (val.AddCustomParameter(custom))
                            {
                                nodesUsed.Add(customChildren[i]);
                            }
                        }
                    }
                }
            }

            return val;
        }
    }

    #endregion PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult

} // End Namespace
