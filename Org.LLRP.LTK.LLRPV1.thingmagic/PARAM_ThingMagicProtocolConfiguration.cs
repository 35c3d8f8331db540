/*
 * Models a vendor-specific LLRP custom parameter that groups an optional Gen2 block, an optional
 * ISO18K6B block and any number of nested custom parameters, for reader-config get responses and
 * set requests. ToBitArray writes the TLV header, vendor identifier and subtype, then each present
 * child in that fixed order, and finally back-fills the 16-bit octet length. FromBitArray reads
 * the same layout back and returns null when the type, vendor identifier or subtype differ.
 * ToString and FromXmlNode handle the XML form, and both decoders route nested custom parameters
 * through AddCustomParameter so that only accepted kinds are kept.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
	public class PARAM_ThingMagicProtocolConfiguration : PARAM_Custom,
		IGET_READER_CONFIG_RESPONSE_Custom_Param,
		ISET_READER_CONFIG_Custom_Param
	{
		/// <summary>
		/// Optional children: null means the element is left out of both the binary and the XML
		/// output.
		/// </summary>
		public PARAM_Gen2CustomParameters Gen2CustomParameters;
		public PARAM_ISO18K6BCustomParameters ISO18K6BCustomParameters;

		/// <summary>
		/// Nested custom parameters in encoding order, filled through AddCustomParameter; readonly
		/// fixes the list reference, not its contents.
		/// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

		/// <summary>
		/// These getters expose the inherited identifier fields set in the constructor, which
		/// FromBitArray compares against incoming data.
		/// </summary>
		public uint VENDOR_ID
		{
			get
			{
				return VendorIdentifier ;
			}
		}

		public uint SUB_TYPE
		{
			get
			{
				return ParameterSubtype ;
			}
		}

        /// <summary>
        /// The vendor identifier and subtype 6 mark this parameter on the wire, and FromBitArray
        /// rejects input carrying other values.
        /// </summary>
        public PARAM_ThingMagicProtocolConfiguration() 
		{
			VendorIdentifier = 0x000067ba ;
			ParameterSubtype = 6 ;
		}

		/// <summary>
		/// Accepts a parameter that implements this class's custom-param interface, or one whose
		/// runtime type is exactly PARAM_Custom; other PARAM_Custom subclasses are refused with
		/// false. The binary decoder treats false as the signal to stop reading nested parameters.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if (param as IThingMagicProtocolConfiguration_Custom_Param != null)
			{
				Custom.Add(param);
				return true;
			}
			else if (param.GetType() == typeof(PARAM_Custom))
			{
				Custom.Add(param);
				return true;
			}
			return false;
		}

        /// <summary>
        /// Writes into a caller-sized array from cursor and leaves cursor after the last bit
        /// written. In TLV mode the first 6 bits are skipped untouched, and the 16-bit length slot
        /// is filled only once the total size is known.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref Int32 cursor)
		{
			Int32 len;
			// ptr keeps the start of this parameter, so the length can be written back at ptr +
			// 16, after the 6 skipped bits and the 10 type bits.
			Int32 ptr = cursor;

			if (tvCoding)
			{
				//Encoding type '1' - TV encoding
				bit_array[cursor++] = true;

				// Type occupies 7 bits in TV encoding
				BitArray typebits = Util.ConvertIntToBitArray(typeID, 7);
				typebits.CopyTo(bit_array, cursor);
				cursor = cursor + 7;
			}
			else
			{
				cursor = cursor + 6;

				// Type takes 10 bits in TLV encoding
				BitArray typebits = Util.ConvertIntToBitArray(typeID, 10);
				typebits.CopyTo(bit_array, cursor);
				cursor = cursor + 10;

				// Length takes 16 bits in TLV encoding
				cursor = cursor + 16;
			}

			BitArray VendorIdentifier_b = Util.ConvertIntToBitArray(VendorIdentifier, 32);
			VendorIdentifier_b.CopyTo(bit_array, cursor);
			cursor = cursor + 32;
			BitArray ParameterSubtype_b = Util.ConvertIntToBitArray(ParameterSubtype, 32);
			ParameterSubtype_b.CopyTo(bit_array, cursor);
			cursor = cursor + 32;
			if (null != Gen2CustomParameters)
			{
				Gen2CustomParameters.ToBitArray(ref bit_array, ref cursor);
			}
			if (null != ISO18K6BCustomParameters)
			{
				ISO18K6BCustomParameters.ToBitArray(ref bit_array, ref cursor);
			}

			if (null != Custom)
			{
				len = Custom.Length;
				for (int i = 0; i < len; i++)
				{
					Custom[i].ToBitArray(ref bit_array, ref cursor);
				}
			}

			// Example: a 32-bit header plus 32 bits of vendor identifier and 32 bits of subtype,
			// with no children, gives 96 bits, so a length of 12 octets is written.
			if (!tvCoding)
			{
				// Calculate the length
				// length = cursor - ptr (in bits); length is stored in number of octets
				uint bitLen = (uint) (cursor - ptr);
                bitLen /= 8;

                BitArray tempBitARMsgLen = Util.ConvertIntToBitArray(bitLen, 16);
				tempBitARMsgLen.CopyTo(bit_array, ptr + 16);
			}
		}

		
        /// <summary>
        /// Decodes one instance starting at cursor, where length is the end bit of the whole
        /// buffer. On a type, vendor or subtype mismatch it restores cursor and returns null, so
        /// the caller can try another parameter at the same spot. TV-coded input also returns null,
        /// and cursor has not moved at that point.
        /// </summary>
        public static PARAM_ThingMagicProtocolConfiguration FromBitArray(ref BitArray bit_array, ref Int32 cursor, Int32 length)
		{
			if (cursor >= length) return null;
			Int32 tempCursor = cursor;

			PARAM_ThingMagicProtocolConfiguration thingmagicprotocolconfiguration = new PARAM_ThingMagicProtocolConfiguration();

			Int32 paramType = 0;
			thingmagicprotocolconfiguration.tvCoding = bit_array[cursor];
			if (thingmagicprotocolconfiguration.tvCoding ) 
			{
				//This is a TV Enccoded parameter.
				//Should not come here.
				return null;
			}
			else
			{
				// Skips the first 6 header bits, including the flag bit just inspected.
				cursor = cursor + 6;
				paramType = (Int32) Util.CalculateVal(ref bit_array, ref cursor, 10);
				if (paramType != thingmagicprotocolconfiguration.TypeID)
				{
					cursor = tempCursor;
					return null;
				}

				//do not skip the mentioned bits, this will covered in the UDB
				thingmagicprotocolconfiguration.length = (UInt16) Util.DetermineFieldLength(ref bit_array, ref cursor);
				// endCursor is this parameter's end according to its own length field; for
				// example, 20 octets starting at bit 0 gives endCursor 160.
				Int32 endCursor = tempCursor + (thingmagicprotocolconfiguration.length*8);

				UInt32 param_VendorId = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
				UInt32 param_SubType = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
				if (thingmagicprotocolconfiguration.VendorIdentifier != param_VendorId ||
				    thingmagicprotocolconfiguration.ParameterSubtype != param_SubType)
				{
					cursor = tempCursor;
					return null;
				}
				// Both optional children are read in fixed order against the whole-buffer bound
				// length rather than endCursor, and a null result leaves that field unset.
				thingmagicprotocolconfiguration.Gen2CustomParameters = PARAM_Gen2CustomParameters.FromBitArray(ref bit_array, ref cursor, length);
				thingmagicprotocolconfiguration.ISO18K6BCustomParameters = PARAM_ISO18K6BCustomParameters.FromBitArray(ref bit_array, ref cursor, length);

				// Keeps reading nested custom parameters until one is not decoded, runs past
				// endCursor, or is refused. The cursor is rewound to the start of the one that
				// stopped the loop.
				while (true)
				{

					Int32 UnDecodedStartCursor = cursor;
					bool isDecodedParam = false;

        			ICustom_Parameter custom_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
					if (custom_param != null)
					{
                        // A parameter that decodes but ends past endCursor lies outside this one,
                        // so it is not added.
                        if (cursor <= endCursor)
                        {
                            if (thingmagicprotocolconfiguration.AddCustomParameter(custom_param))
                            {
                                isDecodedParam = true;
                            }
                        }
					}

					if (!isDecodedParam)
					{
						cursor = UnDecodedStartCursor;
						break;
					}
				}
			}

			return thingmagicprotocolconfiguration ;
		}

		/// <summary>
		/// Builds the XML by concatenation, with each child's own ToString indented one level
		/// through Util.Indent, in the same order as the binary encoding.
		/// </summary>
		public override string ToString()
		{
			Int32 len;

			// <thingmagic:ThingMagicProtocolConfiguration xmlns='http://www.llrp.org/ltk/schema/core/encoding/xml/1.0' xmlns:thingmagic='http://www.thingmagic.com/ltk/schema/extension/xml/1.0/' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://www.thingmagic.com/ltk/schema/extension/xml/1.0/ http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd'>
			//   <thingmagic:Gen2CustomParameters Parameters="0 or 1">Gen2CustomParameters</thingmagic:Gen2CustomParameters>
			//   <thingmagic:ISO18K6BCustomParameters Parameters="0 or 1">ISO18K6BCustomParameters</thingmagic:ISO18K6BCustomParameters>
			//   <llrp:Custom Parameters="zero or more">tlvEncodedData</llrp:Custom>
			// </thingmagic:ThingMagicProtocolConfiguration>

			String strThingMagicProtocolConfiguration = "<thingmagic:ThingMagicProtocolConfiguration";
			strThingMagicProtocolConfiguration += "\r\n";

			strThingMagicProtocolConfiguration += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			strThingMagicProtocolConfiguration += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			strThingMagicProtocolConfiguration += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			strThingMagicProtocolConfiguration += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";

			strThingMagicProtocolConfiguration += "\r\n";
			if (null != Gen2CustomParameters)
			{
				strThingMagicProtocolConfiguration += Util.Indent(Gen2CustomParameters.ToString());
			}
			if (null != ISO18K6BCustomParameters)
			{
				strThingMagicProtocolConfiguration += Util.Indent(ISO18K6BCustomParameters.ToString());
			}

			if (null != Custom)
			{
				len = Custom.Length;
				for (Int32 i = 0; i < len; i++)
				{
					strThingMagicProtocolConfiguration += Util.Indent(Custom[i].ToString());
				}
			}

			strThingMagicProtocolConfiguration += "</thingmagic:ThingMagicProtocolConfiguration>";
			strThingMagicProtocolConfiguration += "\r\n";

			return strThingMagicProtocolConfiguration;
		}

        /// <summary>
        /// Registers the empty prefix and llrp for the core schema, and thingmagic for the
        /// extension schema, before looking up child elements. Only the first matching Gen2 or
        /// ISO18K6B element is used.
        /// </summary>
        public static PARAM_ThingMagicProtocolConfiguration FromXmlNode(XmlNode node)
		{
			ArrayList decodedCustomParams = new ArrayList();


			XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

            PARAM_ThingMagicProtocolConfiguration param_ThingMagicProtocolConfiguration = new PARAM_ThingMagicProtocolConfiguration();

			XmlNodeList nodes;
			nodes = XmlUtil.GetXmlNodes(node, "Gen2CustomParameters", nsmgr);
			if (nodes.Count > 0)
			{
				param_ThingMagicProtocolConfiguration.Gen2CustomParameters = PARAM_Gen2CustomParameters.FromXmlNode(nodes[0]);
			}
			nodes = XmlUtil.GetXmlNodes(node, "ISO18K6BCustomParameters", nsmgr);
			if (nodes.Count > 0)
			{
				param_ThingMagicProtocolConfiguration.ISO18K6BCustomParameters = PARAM_ISO18K6BCustomParameters.FromXmlNode(nodes[0]);
			}

			// Names of the elements already decoded above, handed to the custom-child lookup.
			string[] parameterTagList = new string[]{ 
				"Gen2CustomParameters", 
				"ISO18K6BCustomParameters", 
			 };
			ArrayList xmlCustomList = XmlUtil.GetXmlNodeCustomChildren(node, parameterTagList, nsmgr);
			if (null != xmlCustomList)
			{
				for (Int32 i = 0; i < xmlCustomList.Count; i++)
				{
					// decodedCustomParams records nodes already accepted, so a node listed twice
					// is added once. Refused or undecodable nodes are skipped and the scan
					// continues, whereas the binary decoder stops at the first such parameter.
					if (!decodedCustomParams.Contains(xmlCustomList[i]))
					{
						ICustom_Parameter custom_param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)xmlCustomList[i]);
						if (custom_param != null)
						{
                            if (param_ThingMagicProtocolConfiguration.AddCustomParameter(custom_param))
                            {
                                decodedCustomParams.Add(xmlCustomList[i]);
                            }
						}
					}
				}
			}

			return param_ThingMagicProtocolConfiguration;
		}
	}
}
