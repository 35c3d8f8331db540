/*
 * Models a vendor-specific LLRP custom parameter that carries one region identifier, encoded in 8
 * bits, plus any number of nested custom parameters, for reader-config get responses and set
 * requests. The binary encoder writes the header, vendor identifier, subtype, RegionID and then
 * each nested parameter, and back-fills the octet length last. Decoding reads the same order,
 * checks the type, vendor identifier and subtype first, and throws if the data ends before
 * RegionID. In the XML form produced by ToString and read by FromXmlNode, RegionID appears as the
 * enum member name.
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
	public class PARAM_ThingMagicRegionConfiguration : PARAM_Custom,
		IGET_READER_CONFIG_RESPONSE_Custom_Param,
		ISET_READER_CONFIG_Custom_Param
	{
		// set the length to the number of bits in this field
		short RegionID_len = 8;
		/// <summary>
		/// On the wire this takes RegionID_len (8) bits and is decoded from 8 bits.
		/// </summary>
		public ENUM_ThingMagicRegionID RegionID;

		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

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

        public PARAM_ThingMagicRegionConfiguration() 
		{
			VendorIdentifier = 0x000067ba ;
			// Subtype 5 sets this parameter apart from the protocol configuration (subtype 6)
			// under the same vendor identifier.
			ParameterSubtype = 5 ;
		}

		/// <summary>
		/// Accepts implementers of this class's custom-param interface, or objects whose runtime
		/// type is exactly PARAM_Custom; anything else returns false, which ends the binary
		/// decoder's nested loop.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if (param as IThingMagicRegionConfiguration_Custom_Param != null)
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
        /// Follows the same header and length steps as the protocol configuration encoder, with
        /// RegionID placed right after the subtype.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref Int32 cursor)
		{
			Int32 len;
			// ptr is the parameter start, used to write the length at ptr + 16 at the end.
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
            // If the conversion or copy throws, cursor stays where it was and encoding goes on
            // with the nested parameters.
            try
			{
				BitArray RegionID_b = Util.ConvertObjToBitArray(RegionID, RegionID_len);
				RegionID_b.CopyTo(bit_array, cursor);
				cursor = cursor + RegionID_b.Length;
			}
			catch {}

			if (null != Custom)
			{
				len = Custom.Length;
				for (int i = 0; i < len; i++)
				{
					Custom[i].ToBitArray(ref bit_array, ref cursor);
				}
			}

			// Example: 32 header bits plus 64 for vendor identifier and subtype plus 8 for
			// RegionID, with no nested parameters, is 104 bits, stored as length 13.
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
        /// Returns null with cursor restored when the type, vendor identifier or subtype differ.
        /// TV-coded input also returns null without moving cursor.
        /// </summary>
        public static PARAM_ThingMagicRegionConfiguration FromBitArray(ref BitArray bit_array, ref Int32 cursor, Int32 length)
		{
			if (cursor >= length) return null;
			Int32 tempCursor = cursor;
			object objVal;
            Int32 fieldLen = 0;

			PARAM_ThingMagicRegionConfiguration thingmagicregionconfiguration = new PARAM_ThingMagicRegionConfiguration();

			Int32 paramType = 0;
			thingmagicregionconfiguration.tvCoding = bit_array[cursor];
			if (thingmagicregionconfiguration.tvCoding ) 
			{
				//This is a TV Enccoded parameter.
				//Should not come here.
				return null;
			}
			else
			{
				cursor = cursor + 6;
				paramType = (Int32) Util.CalculateVal(ref bit_array, ref cursor, 10);
				if (paramType != thingmagicregionconfiguration.TypeID)
				{
					cursor = tempCursor;
					return null;
				}

				//do not skip the mentioned bits, this will covered in the UDB
				thingmagicregionconfiguration.length = (UInt16) Util.DetermineFieldLength(ref bit_array, ref cursor);
				// endCursor is the bit position where this parameter ends, taken from its own
				// length field.
				Int32 endCursor = tempCursor + (thingmagicregionconfiguration.length*8);

				UInt32 param_VendorId = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
				UInt32 param_SubType = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
				if (thingmagicregionconfiguration.VendorIdentifier != param_VendorId ||
				    thingmagicregionconfiguration.ParameterSubtype != param_SubType)
				{
					cursor = tempCursor;
					return null;
				}

				// Unlike the mismatch cases, running out of data before RegionID throws instead of
				// returning null.
				if (cursor > length || cursor > endCursor)
					throw new Exception("Input data is not a complete LLRP message");

				
				// fieldLen here carries the 8-bit field width, matching RegionID_len.
				fieldLen = 8;					
                // The 8-bit value is cast straight to the enum, so a number with no named member
                // is still stored, because an enum cast does not check.
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objVal, typeof(UInt32), fieldLen);
				thingmagicregionconfiguration.RegionID = (ENUM_ThingMagicRegionID)(UInt32) objVal;


				// This loop stops at the first nested parameter that fails to decode, ends past
				// endCursor or is refused, and rewinds cursor to that parameter's start.
				while (true)
				{

					Int32 UnDecodedStartCursor = cursor;
					bool isDecodedParam = false;

        			ICustom_Parameter custom_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
					if (custom_param != null)
					{
                        if (cursor <= endCursor)
                        {
                            if (thingmagicregionconfiguration.AddCustomParameter(custom_param))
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

			return thingmagicregionconfiguration ;
		}

		/// <summary>
		/// Mirrors the binary layout; the nested parameters are each indented one level.
		/// </summary>
		public override string ToString()
		{
			Int32 len;

			// <thingmagic:ThingMagicRegionConfiguration xmlns='http://www.llrp.org/ltk/schema/core/encoding/xml/1.0' xmlns:thingmagic='http://www.thingmagic.com/ltk/schema/extension/xml/1.0/' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://www.thingmagic.com/ltk/schema/extension/xml/1.0/ http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd'>
			//   <thingmagic:RegionID>ENUM_ThingMagicRegionID</thingmagic:RegionID>
			//   <llrp:Custom Parameters="zero or more">tlvEncodedData</llrp:Custom>
			// </thingmagic:ThingMagicRegionConfiguration>

			String strThingMagicRegionConfiguration = "<thingmagic:ThingMagicRegionConfiguration";
			strThingMagicRegionConfiguration += "\r\n";

			strThingMagicRegionConfiguration += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			strThingMagicRegionConfiguration += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			strThingMagicRegionConfiguration += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			strThingMagicRegionConfiguration += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";

			strThingMagicRegionConfiguration += "\r\n";
			// RegionID is written as its enum name, which FromXmlNode turns back into a value with
			// Enum.Parse.
			strThingMagicRegionConfiguration += "  <thingmagic:RegionID>" + RegionID.ToString() + "</thingmagic:RegionID>";
			strThingMagicRegionConfiguration += "\r\n";

			if (null != Custom)
			{
				len = Custom.Length;
				for (Int32 i = 0; i < len; i++)
				{
					strThingMagicRegionConfiguration += Util.Indent(Custom[i].ToString());
				}
			}

			strThingMagicRegionConfiguration += "</thingmagic:ThingMagicRegionConfiguration>";
			strThingMagicRegionConfiguration += "\r\n";

			return strThingMagicRegionConfiguration;
		}

        /// <summary>
        /// Builds an instance from an XML element, after registering the core and extension
        /// namespace prefixes used by the lookups.
        /// </summary>
        public static PARAM_ThingMagicRegionConfiguration FromXmlNode(XmlNode node)
		{
			ArrayList decodedCustomParams = new ArrayList();


			XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

            PARAM_ThingMagicRegionConfiguration param_ThingMagicRegionConfiguration = new PARAM_ThingMagicRegionConfiguration();

			String strValue;

			strValue = XmlUtil.GetNodeValue(node, "RegionID");

			// Enum.Parse accepts a member name or a numeric string; an unrecognised name throws
			// rather than falling back to a default.
			param_ThingMagicRegionConfiguration.RegionID = (ENUM_ThingMagicRegionID)Enum.Parse(typeof(ENUM_ThingMagicRegionID), strValue);

			// Left empty because RegionID is read above as a field value, not as a child
			// parameter.
			string[] parameterTagList = new string[]{
			 };
			ArrayList xmlCustomList = XmlUtil.GetXmlNodeCustomChildren(node, parameterTagList, nsmgr);
			if (null != xmlCustomList)
			{
				for (Int32 i = 0; i < xmlCustomList.Count; i++)
				{
					// Nodes already accepted are not added twice. Nodes that fail to decode or are
					// refused are skipped, and the scan goes on to the rest.
					if (!decodedCustomParams.Contains(xmlCustomList[i]))
					{
						ICustom_Parameter custom_param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)xmlCustomList[i]);
						if (custom_param != null)
						{
                            if (param_ThingMagicRegionConfiguration.AddCustomParameter(custom_param))
                            {
                                decodedCustomParams.Add(xmlCustomList[i]);
                            }
						}
					}
				}
			}

			return param_ThingMagicRegionConfiguration;
		}
	}
}
