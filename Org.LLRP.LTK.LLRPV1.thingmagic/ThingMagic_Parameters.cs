/*
 * Encodes and decodes three vendor extension parameters of the LLRP protocol: a 16-bit product ID,
 * a 16-bit product group ID and a UTF-8 product group name. Each class sets its vendor and subtype
 * numbers in its constructor, and the decoders compare incoming data against a fresh instance to
 * recognise their own parameter. ToBitArray writes the TLV header, vendor, subtype and field,
 * appends nested custom parameters, then goes back to fill in the byte length. FromBitArray
 * reverses this and consumes nested parameters only while they fit inside that length, and
 * FromXmlNode and ToString convert the same data to and from the XML form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    /// THIS IS A GENERATED FILE - DO NOT MODIFY THIS FILE, IT WILL BE OVERWRITTEN

    //The Unique ID for the Product this tag is mounted on.
    public class PARAM_ReaderProductID : PARAM_Custom
    {
        /// <summary>
        /// Read-only views of the vendor and subtype numbers the constructor assigns, so callers
        /// can identify the parameter without touching the inherited fields.
        /// </summary>
        public UInt32 VENDOR_ID
        {
            get
            {
                return VendorIdentifier;
            }
        }

        public uint SUB_TYPE
        {
            get
            {
                return ParameterSubtype;
            }
        }

        /// <summary>
        /// The single data field of this parameter; it is always encoded as 16 bits, and decoding
        /// reads exactly 16 bits back.
        /// </summary>
        public UInt16 ProductID = 0;
        /// <summary>
        /// Passed unchanged as the length argument to ConvertObjToBitArray; nothing in this class
        /// assigns it, so it stays 0.
        /// </summary>
        private Int16 ProductID_len = 0;

        /// <summary>
        /// Nested extension parameters accepted by AddCustomParameter; ToBitArray and ToString emit
        /// them after the fixed field, in the order they were added.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// These two numbers are the identity of the parameter: FromBitArray builds a new instance
        /// and rejects input whose vendor or subtype differs from them.
        /// </summary>
        public PARAM_ReaderProductID()
        {
            VendorIdentifier = 26554;
            ParameterSubtype = 172;
        }

        #region IPARAMETER Members

        /// <summary>
        /// Accepts a child if it implements this parameter's marker interface, or if its runtime
        /// type is exactly PARAM_Custom; subclasses of PARAM_Custom without the interface are
        /// rejected and false is returned. Both callers here check for null before calling, since
        /// GetType needs an object.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IReaderProductID_Custom_Param)
            {
                Custom.Add(param);
                return true;
            }
            if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
                return true;
            }
            return false;
        }



        /// <summary>
        /// Writes into a preallocated bool array starting at cursor and leaves cursor just past the
        /// parameter. The array must be large enough and must already hold zeros where the reserved
        /// bits and the length are skipped. With no children the TLV form takes 32 header bits, 32
        /// vendor, 32 subtype and 16 data bits, which is 112 bits.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int i;
            int paramCursor = cursor;

            BitArray temp;

            // field Ver
            if (tvCoding)
            {
                // TV form: one set flag bit and a 7-bit type, with no length field, so the
                // back-patch at the end is skipped.
                bit_array[cursor] = true; cursor += 1;

                temp = Util.ConvertIntToBitArray(typeID, 7);
                temp.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // TLV form: 6 reserved bits, a 10-bit type and a 16-bit length that is left blank
                // here and filled in once the full size is known.
                cursor += 6; // length already set to 0

                temp = Util.ConvertIntToBitArray(typeID, 10);
                temp.CopyTo(bit_array, cursor);
                cursor += 10;

                cursor += 16; // length already set to 0
            }

            // field VendorIdentifier
            temp = Util.ConvertIntToBitArray(VendorIdentifier, 32);
            temp.CopyTo(bit_array, cursor);
            cursor += 32;

            // field ParameterSubtype
            temp = Util.ConvertIntToBitArray(ParameterSubtype, 32);
            temp.CopyTo(bit_array, cursor);
            cursor += 32;

            // field ProductID
            try
            {
                // If the conversion throws, nothing is written for this field and cursor does not
                // move.
                temp = Util.ConvertObjToBitArray(ProductID, ProductID_len);
                temp.CopyTo(bit_array, cursor);
                cursor += temp.Length;
            }
            catch
            {
            }

            // Each child writes its own bits and advances the shared cursor, so children are laid
            // out back to back in list order.
            if (this.Custom != null)
            {
                int count = this.Custom.Length;
                for (i = 0; i < count; i++)
                {
                    this.Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            // if tlv coding then we need to set the length field
            if (!tvCoding)
            {
                // Bits written since paramCursor divided by 8 gives the byte length; the 112-bit
                // example gives 14, which goes into the 16 bits starting 16 bits after
                // paramCursor, right after the reserved bits and type.
                uint len = (uint)(cursor - paramCursor) / 8;
                temp = Util.ConvertIntToBitArray(len, 16);
                temp.CopyTo(bit_array, paramCursor + 16);
            }
        }

        /// <summary>
        /// Returns null without consuming input when the data at cursor is not this parameter, so a
        /// caller can try other decoders at the same position. On success cursor ends after the
        /// last nested parameter that belonged to it, and length is the total number of valid bits
        /// in bit_array.
        /// </summary>
        public static PARAM_ReaderProductID FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {

            // Nothing left to read, so there is no parameter here.
            if (cursor >= length) { return null; }

            int paramCursor = cursor;
            object tempPar;
            int fieldLength = 0;

            PARAM_ReaderProductID temp = new PARAM_ReaderProductID();

            int tempTypeID = 0;

            // The first bit separates the TV and TLV forms; only TLV is decoded, and cursor has
            // not moved yet when null is returned.
            temp.tvCoding = bit_array[cursor];

            if (temp.tvCoding)
            {
                // this is a type 'V' parameter
                // This parameter does not exist in LLRP (i.e. LLRP doesn't have any Ver type parameters)
                return null;
            }
            else
            {
                // this is a type 'TLV' parameter
                cursor += 6;

                // A different type means some other parameter starts here; cursor is rewound to
                // where this call began.
                tempTypeID = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
                if (tempTypeID != temp.TypeID)
                {
                    // This isn't the correct custom code.
                    cursor = paramCursor;
                    return null;
                }
                // decode length
                temp.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                // Bit position where this parameter ends; a length of 14 bytes starting at bit 0
                // gives 112.
                int paramEnd = paramCursor + temp.length * 8;

                uint VenID = (uint)(ulong)Util.CalculateVal(ref bit_array, ref cursor, 32);
                uint SubtypeID = (uint)(ulong)Util.CalculateVal(ref bit_array, ref cursor, 32);
                // Compares against the numbers the new instance got from its constructor, so input
                // from another vendor or subtype is handed back untouched.
                if (temp.VendorIdentifier != VenID || temp.ParameterSubtype != SubtypeID)
                {
                    // This isn't the correct custom code.
                    cursor = paramCursor;
                    return null;
                }
                // The header claims more than the buffer or the declared length holds, which is
                // treated as truncated input rather than as a mismatch.
                if (cursor > length || cursor > paramEnd) { throw new Exception("Input data is not a complete LLRP message"); }

                // A UInt16 always takes 16 bits, so no length prefix is read for this field.
                fieldLength = 16;

                // entire field will always be present
                // Custom Field Var UInt16 ProductID
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out tempPar, typeof(UInt16), fieldLength);
                temp.ProductID = (UInt16)tempPar;
                // Keeps decoding nested custom parameters until one fails to decode, runs past
                // paramEnd, or is refused by AddCustomParameter.
                while (true)
                {
                    int tempCursor = cursor;
                    bool keepgoing = false;
                    // The factory is given the whole buffer length, not paramEnd, so a child may
                    // decode successfully yet reach into whatever follows this parameter.
                    ICustom_Parameter par = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                    if (par != null)
                    {
                        // A child that ends beyond this parameter belongs to the enclosing data,
                        // so it is dropped and the loop stops.
                        if (cursor > paramEnd)
                        {
                            // past the current parameter, break
                        }
                        else
                        {
                            if (temp.AddCustomParameter(par))
                            {
                                keepgoing = true;
                            }
                        }
                    }
                    if (!keepgoing)
                    {
                        // Rewinds past the rejected attempt so the caller reads that data again.
                        cursor = tempCursor;
                        break;
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Produces XML text for logging. It declares the core LLRP namespace as the default and
        /// the extension namespace as the thingmagic prefix, and indents any nested parameters under the root element.
        /// </summary>
        public override string ToString()
        {
            int i;
            // custom parameter
            string s = "<thingmagic:ReaderProductID";
            s += "\r\n";
            s += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            s += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            s += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            s += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            s += "\r\n";


            // The value is printed in decimal form through the u16 converter, inside a prefixed
            // child element.
            s += "  <thingmagic:ProductID>" + Util.ConvertValueTypeToString(ProductID, "u16", "") + "</thingmagic:ProductID>";
            s += "\r\n";


            if (this.Custom != null)
            {
                int count = this.Custom.Length;
                for (i = 0; i < count; i++)
                {
                    // Each nested parameter's own XML is indented one level under this element.
                    s += Util.Indent(this.Custom[i].ToString());
                }
            }


            s += "</thingmagic:ReaderProductID>";
            s += "\r\n";
            return s;
        }

        /// <summary>
        /// Builds the parameter from an XML element: reads the ProductID child, then offers every
        /// custom child element to the factory. The node must belong to a document, because its
        /// name table is needed.
        /// </summary>
        public static PARAM_ReaderProductID FromXmlNode(XmlNode node)
        {
            ArrayList usedNodes = new ArrayList();
            string tempXmlString;

            // The empty prefix and the llrp prefix both map to the core namespace, so unprefixed
            // and llrp-prefixed names resolve the same way.
            XmlNamespaceManager nsman = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsman.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsman.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsman.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

            PARAM_ReaderProductID temp = new PARAM_ReaderProductID();
            // handle attributes

            // handle elements

            tempXmlString = XmlUtil.GetNodeValue(node, "ProductID");
            // The text of the ProductID child is parsed with the same u16 format that ToString
            // writes, so the two round-trip.
            temp.ProductID = (UInt16)Util.ParseValueTypeFromString(tempXmlString, "u16", "");
            // An empty list of namespaces is passed, so which children count as custom is decided
            // by GetXmlNodeCustomChildren and the manager alone.
            string[] customNamespaces = new string[] { };
            ArrayList customNodes = XmlUtil.GetXmlNodeCustomChildren(node, customNamespaces, nsman);
            if (customNodes != null)
                for (int i = 0; i < customNodes.Count; i++)
                {
                    // usedNodes records accepted nodes; if the same node appears twice in the list
                    // it is added only once.
                    if (!usedNodes.Contains(customNodes[i]))
                    {
                        ICustom_Parameter par = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customNodes[i]);
                        if (par != null)
                        {
                            // A child the factory decodes but this parameter refuses is skipped
                            // without error.
                            if (temp.AddCustomParameter(par))
                            {
                                usedNodes.Add(customNodes[i]);
                            }
                        }

                    }
                }


            return temp;
        }

        #endregion
    }


    //The Unique Product ID for a Group of Products, identifying the type of product.
    public class PARAM_ReaderProductGroupID : PARAM_Custom
    {
        /// <summary>
        /// Same read-only identity accessors as the class above, returning this parameter's own
        /// vendor and subtype.
        /// </summary>
        public UInt32 VENDOR_ID
        {
            get
            {
                return VendorIdentifier;
            }
        }

        public uint SUB_TYPE
        {
            get
            {
                return ParameterSubtype;
            }
        }

        /// <summary>
        /// Sixteen-bit group identifier; it is encoded and decoded the same way as the product ID
        /// above.
        /// </summary>
        public UInt16 ProductGroupID = 0;
        private Int16 ProductGroupID_len = 0;

        /// <summary>
        /// Holds only children that pass AddCustomParameter; the list reference never changes.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// Same vendor number as the product ID parameter, but a different subtype, which is the
        /// only thing that tells the two apart in the encoded data.
        /// </summary>
        public PARAM_ReaderProductGroupID()
        {
            VendorIdentifier = 26554;
            ParameterSubtype = 173;
        }

        #region IPARAMETER Members

        /// <summary>
        /// Accepts children implementing this class's own marker interface, or an exact
        /// PARAM_Custom; a child meant for the product ID parameter is refused unless it also
        /// implements this interface.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IReaderProductGroupID_Custom_Param)
            {
                Custom.Add(param);
                return true;
            }
            if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
                return true;
            }
            return false;
        }



        /// <summary>
        /// Same layout as the product ID encoder: a 32-bit header, vendor and subtype, then 16 data
        /// bits and the children, with the byte length back-patched for TLV.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int i;
            int paramCursor = cursor;

            BitArray temp;

            // field Ver
            if (tvCoding)
            {
                bit_array[cursor] = true; cursor += 1;

                temp = Util.ConvertIntToBitArray(typeID, 7);
                temp.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                cursor += 6; // length already set to 0

                temp = Util.ConvertIntToBitArray(typeID, 10);
                temp.CopyTo(bit_array, cursor);
                cursor += 10;

                cursor += 16; // length already set to 0
            }

            // field VendorIdentifier
            temp = Util.ConvertIntToBitArray(VendorIdentifier, 32);
            temp.CopyTo(bit_array, cursor);
            cursor += 32;

            // field ParameterSubtype
            temp = Util.ConvertIntToBitArray(ParameterSubtype, 32);
            temp.CopyTo(bit_array, cursor);
            cursor += 32;

            // field ProductGroupID
            try
            {
                temp = Util.ConvertObjToBitArray(ProductGroupID, ProductGroupID_len);
                temp.CopyTo(bit_array, cursor);
                cursor += temp.Length;
            }
            catch
            {
            }

            if (this.Custom != null)
            {
                int count = this.Custom.Length;
                for (i = 0; i < count; i++)
                {
                    this.Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            // if tlv coding then we need to set the length field
            if (!tvCoding)
            {
                // With no children, 112 bits gives a length of 14 bytes, written 16 bits after
                // paramCursor.
                uint len = (uint)(cursor - paramCursor) / 8;
                temp = Util.ConvertIntToBitArray(len, 16);
                temp.CopyTo(bit_array, paramCursor + 16);
            }
        }

        /// <summary>
        /// Mirrors the product ID decoder; the subtype check is what keeps it from accepting a
        /// product ID parameter that has the same vendor and layout.
        /// </summary>
        public static PARAM_ReaderProductGroupID FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {

            if (cursor >= length) { return null; }

            int paramCursor = cursor;
            object tempPar;
            int fieldLength = 0;

            PARAM_ReaderProductGroupID temp = new PARAM_ReaderProductGroupID();

            int tempTypeID = 0;

            temp.tvCoding = bit_array[cursor];

            if (temp.tvCoding)
            {
                // this is a type 'V' parameter
                // This parameter does not exist in LLRP (i.e. LLRP doesn't have any Ver type parameters)
                return null;
            }
            else
            {
                // this is a type 'TLV' parameter
                cursor += 6;

                tempTypeID = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
                if (tempTypeID != temp.TypeID)
                {
                    // This isn't the correct custom code.
                    cursor = paramCursor;
                    return null;
                }
                // decode length
                temp.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                int paramEnd = paramCursor + temp.length * 8;

                uint VenID = (uint)(ulong)Util.CalculateVal(ref bit_array, ref cursor, 32);
                uint SubtypeID = (uint)(ulong)Util.CalculateVal(ref bit_array, ref cursor, 32);
                // Rejecting here rewinds cursor, so a product ID parameter at this position is
                // left for its own decoder.
                if (temp.VendorIdentifier != VenID || temp.ParameterSubtype != SubtypeID)
                {
                    // This isn't the correct custom code.
                    cursor = paramCursor;
                    return null;
                }
                // The fixed header must fit in both the buffer and the declared length before the
                // data field is read.
                if (cursor > length || cursor > paramEnd) { throw new Exception("Input data is not a complete LLRP message"); }

                fieldLength = 16;

                // entire field will always be present
                // Custom Field Var UInt16 ProductGroupID
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out tempPar, typeof(UInt16), fieldLength);
                temp.ProductGroupID = (UInt16)tempPar;
                // Consumes trailing custom children while they decode, fit before paramEnd and are
                // accepted.
                while (true)
                {
                    int tempCursor = cursor;
                    bool keepgoing = false;
                    ICustom_Parameter par = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                    if (par != null)
                    {
                        if (cursor > paramEnd)
                        {
                            // past the current parameter, break
                        }
                        else
                        {
                            if (temp.AddCustomParameter(par))
                            {
                                keepgoing = true;
                            }
                        }
                    }
                    if (!keepgoing)
                    {
                        cursor = tempCursor;
                        break;
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Same XML shape as the product ID text, with this parameter's element names.
        /// </summary>
        public override string ToString()
        {
            int i;
            // custom parameter
            string s = "<thingmagic:ReaderProductGroupID";
            s += "\r\n";
            s += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            s += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            s += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            s += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            s += "\r\n";


            s += "  <thingmagic:ProductGroupID>" + Util.ConvertValueTypeToString(ProductGroupID, "u16", "") + "</thingmagic:ProductGroupID>";
            s += "\r\n";


            if (this.Custom != null)
            {
                int count = this.Custom.Length;
                for (i = 0; i < count; i++)
                {
                    s += Util.Indent(this.Custom[i].ToString());
                }
            }


            s += "</thingmagic:ReaderProductGroupID>";
            s += "\r\n";
            return s;
        }

        /// <summary>
        /// Reads the ProductGroupID child and collects custom children in the same way as the
        /// product ID parser.
        /// </summary>
        public static PARAM_ReaderProductGroupID FromXmlNode(XmlNode node)
        {
            ArrayList usedNodes = new ArrayList();
            string tempXmlString;

            XmlNamespaceManager nsman = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsman.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsman.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsman.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

            PARAM_ReaderProductGroupID temp = new PARAM_ReaderProductGroupID();
            // handle attributes

            // handle elements

            tempXmlString = XmlUtil.GetNodeValue(node, "ProductGroupID");
            // The value is parsed with the u16 format, matching what ToString prints.
            temp.ProductGroupID = (UInt16)Util.ParseValueTypeFromString(tempXmlString, "u16", "");
            string[] customNamespaces = new string[] { };
            ArrayList customNodes = XmlUtil.GetXmlNodeCustomChildren(node, customNamespaces, nsman);
            if (customNodes != null)
                for (int i = 0; i < customNodes.Count; i++)
                {
                    if (!usedNodes.Contains(customNodes[i]))
                    {
                        ICustom_Parameter par = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customNodes[i]);
                        if (par != null)
                        {
                            if (temp.AddCustomParameter(par))
                            {
                                usedNodes.Add(customNodes[i]);
                            }
                        }

                    }
                }


            return temp;
        }

        #endregion
    }


    //The Unique Group ID for the Reader.
    public class PARAM_ReaderProductGroup : PARAM_Custom
    {
        /// <summary>
        /// Identity accessors for the product group name parameter.
        /// </summary>
        public UInt32 VENDOR_ID
        {
            get
            {
                return VendorIdentifier;
            }
        }

        public uint SUB_TYPE
        {
            get
            {
                return ParameterSubtype;
            }
        }

        /// <summary>
        /// Variable-length text; it starts empty rather than null, and a null value leaves the
        /// field out of both encoding and XML output.
        /// </summary>
        public string ProductGroup = string.Empty;
        private Int16 ProductGroup_len = 0;

        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// Third subtype under the same vendor number, used by FromBitArray to recognise this
        /// parameter.
        /// </summary>
        public PARAM_ReaderProductGroup()
        {
            VendorIdentifier = 26554;
            ParameterSubtype = 174;
        }

        #region IPARAMETER Members

        /// <summary>
        /// Accepts children implementing this class's marker interface, or an exact PARAM_Custom,
        /// and refuses all others.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IReaderProductGroup_Custom_Param)
            {
                Custom.Add(param);
                return true;
            }
            if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
                return true;
            }
            return false;
        }



        /// <summary>
        /// Unlike the two fixed-size parameters, the field here is a 16-bit count followed by the
        /// string data, so the total length depends on the text.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int i;
            int paramCursor = cursor;

            BitArray temp;

            // field Ver
            if (tvCoding)
            {
                bit_array[cursor] = true; cursor += 1;

                temp = Util.ConvertIntToBitArray(typeID, 7);
                temp.CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                cursor += 6; // length already set to 0

                temp = Util.ConvertIntToBitArray(typeID, 10);
                temp.CopyTo(bit_array, cursor);
                cursor += 10;

                cursor += 16; // length already set to 0
            }

            // field VendorIdentifier
            temp = Util.ConvertIntToBitArray(VendorIdentifier, 32);
            temp.CopyTo(bit_array, cursor);
            cursor += 32;

            // field ParameterSubtype
            temp = Util.ConvertIntToBitArray(ParameterSubtype, 32);
            temp.CopyTo(bit_array, cursor);
            cursor += 32;

            // field ProductGroup
            if (ProductGroup != null)
            {
                try
                {
                    // The count written here is ProductGroup's UTF-8 byte count. FromBitArray reads this same
                    // 16-bit count back through DetermineFieldLength before reading the string.
                    temp = Util.ConvertIntToBitArray((uint)System.Text.Encoding.UTF8.GetByteCount(ProductGroup), 16);
                    temp.CopyTo(bit_array, cursor);
                    cursor += 16;
                    temp = Util.ConvertObjToBitArray(ProductGroup, ProductGroup_len);
                    temp.CopyTo(bit_array, cursor);
                    cursor += temp.Length;
                }
                catch
                {
                }
            }

            if (this.Custom != null)
            {
                int count = this.Custom.Length;
                for (i = 0; i < count; i++)
                {
                    this.Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }

            // if tlv coding then we need to set the length field
            if (!tvCoding)
            {
                // The back-patched length covers the count, the string bits and all children.
                uint len = (uint)(cursor - paramCursor) / 8;
                temp = Util.ConvertIntToBitArray(len, 16);
                temp.CopyTo(bit_array, paramCursor + 16);
            }
        }

        /// <summary>
        /// Same recognition and rewind rules as the other decoders, but the field is read through a
        /// length prefix instead of at a fixed width.
        /// </summary>
        public static PARAM_ReaderProductGroup FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {

            if (cursor >= length) { return null; }

            int paramCursor = cursor;
            object tempPar;
            int fieldLength = 0;

            PARAM_ReaderProductGroup temp = new PARAM_ReaderProductGroup();

            int tempTypeID = 0;

            temp.tvCoding = bit_array[cursor];

            if (temp.tvCoding)
            {
                // this is a type 'V' parameter
                // This parameter does not exist in LLRP (i.e. LLRP doesn't have any Ver type parameters)
                return null;
            }
            else
            {
                // this is a type 'TLV' parameter
                cursor += 6;

                tempTypeID = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
                if (tempTypeID != temp.TypeID)
                {
                    // This isn't the correct custom code.
                    cursor = paramCursor;
                    return null;
                }
                // decode length
                temp.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
                int paramEnd = paramCursor + temp.length * 8;

                uint VenID = (uint)(ulong)Util.CalculateVal(ref bit_array, ref cursor, 32);
                uint SubtypeID = (uint)(ulong)Util.CalculateVal(ref bit_array, ref cursor, 32);
                if (temp.VendorIdentifier != VenID || temp.ParameterSubtype != SubtypeID)
                {
                    // This isn't the correct custom code.
                    cursor = paramCursor;
                    return null;
                }
                // The length check covers only the header; the string and children are read
                // afterwards.
                if (cursor > length || cursor > paramEnd) { throw new Exception("Input data is not a complete LLRP message"); }

                // Reads the 16-bit count that ToBitArray wrote and passes it to
                // ConvertBitArrayToObj as the field length for the string.
                fieldLength = Util.DetermineFieldLength(ref bit_array, ref cursor);

                // entire field will always be present
                // Custom Field Var UTF8v ProductGroup
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out tempPar, typeof(string), fieldLength);
                temp.ProductGroup = (string)tempPar;
                // Children follow the string; as in the other decoders, a child that runs past
                // paramEnd or is refused ends the loop with cursor rewound.
                while (true)
                {
                    int tempCursor = cursor;
                    bool keepgoing = false;
                    ICustom_Parameter par = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                    if (par != null)
                    {
                        if (cursor > paramEnd)
                        {
                            // past the current parameter, break
                        }
                        else
                        {
                            if (temp.AddCustomParameter(par))
                            {
                                keepgoing = true;
                            }
                        }
                    }
                    if (!keepgoing)
                    {
                        cursor = tempCursor;
                        break;
                    }
                }
            }

            return temp;
        }

        public override string ToString()
        {
            int i;
            // custom parameter
            string s = "<thingmagic:ReaderProductGroup";
            s += "\r\n";
            s += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            s += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
            s += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            s += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
            s += "\r\n";


            // A null group name produces no element at all, rather than an empty one.
            if (ProductGroup != null)
            {

                // The text goes through the utf8v array converter rather than the value-type
                // converter used for the numeric IDs.
                s += "  <thingmagic:ProductGroup>" + Util.ConvertArrayTypeToString(ProductGroup, "utf8v", "") + "</thingmagic:ProductGroup>";
                s += "\r\n";
            }


            if (this.Custom != null)
            {
                int count = this.Custom.Length;
                for (i = 0; i < count; i++)
                {
                    s += Util.Indent(this.Custom[i].ToString());
                }
            }


            s += "</thingmagic:ReaderProductGroup>";
            s += "\r\n";
            return s;
        }

        /// <summary>
        /// Reads the ProductGroup child as utf8v text, then offers custom children to the factory
        /// as the other parsers do.
        /// </summary>
        public static PARAM_ReaderProductGroup FromXmlNode(XmlNode node)
        {
            ArrayList usedNodes = new ArrayList();
            string tempXmlString;

            XmlNamespaceManager nsman = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsman.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsman.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsman.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

            PARAM_ReaderProductGroup temp = new PARAM_ReaderProductGroup();
            // handle attributes

            // handle elements

            tempXmlString = XmlUtil.GetNodeValue(node, "ProductGroup");
            // The utf8v format matches the one ToString uses, so text written by ToString parses
            // back to the same string.
            temp.ProductGroup = (string)Util.ParseArrayTypeFromString(tempXmlString, "utf8v", "");
            string[] customNamespaces = new string[] { };
            ArrayList customNodes = XmlUtil.GetXmlNodeCustomChildren(node, customNamespaces, nsman);
            if (customNodes != null)
                for (int i = 0; i < customNodes.Count; i++)
                {
                    if (!usedNodes.Contains(customNodes[i]))
                    {
                        ICustom_Parameter par = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customNodes[i]);
                        if (par != null)
                        {
                            if (temp.AddCustomParameter(par))
                            {
                                usedNodes.Add(customNodes[i]);
                            }
                        }

                    }
                }


            return temp;
        }

        #endregion
    }

}
