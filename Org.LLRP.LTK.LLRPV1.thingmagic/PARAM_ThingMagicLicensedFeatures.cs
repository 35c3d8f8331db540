/*
 * Carries a vendor custom LLRP parameter whose payload is a variable-length byte array,
 * LicensedFeatures, followed by nested custom parameters. It implements only the
 * GET_READER_CONFIG_RESPONSE custom-parameter interface, not the SET_READER_CONFIG one. On the
 * wire the array is written as a 16-bit element count and then the elements, inside a header whose
 * byte length ToBitArray fills in last and FromBitArray uses to bound nested decoding. In XML the
 * array appears as hex, and nested parameters in both formats are filtered by AddCustomParameter.
 */
using System;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    /// <summary>
    /// PARAM_ThingMagicLicensedFeatures.
    /// </summary>
    /// 
    [XmlRoot(ElementName="ThingMagicLicensedFeatures",Namespace="http://www.thingmagic.com/ltk/schema/extension/xml/1.0/")]
	public class PARAM_ThingMagicLicensedFeatures : PARAM_Custom , IGET_READER_CONFIG_RESPONSE_Custom_Param ,ICustom_Parameter
	{
		/// <summary>
		/// Read-only mirrors of the base identifiers, hidden from XML serialization by XmlIgnore.
		/// </summary>
		[XmlIgnore]
		public uint VENDOR_ID
		{
			get
			{
				return this.VendorIdentifier;
			}
		}
		
		[XmlIgnore]
		public uint SUB_TYPE
		{
			get
			{
				return this.ParameterSubtype;
			}
		}
		public ByteArray LicensedFeatures = new ByteArray();
		private Int16 LicensedFeatures_len;
		
		// Parameters
		[XmlArrayItem("Custom",typeof(ICustom_Parameter))]
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		
		/// <summary>
		/// FromBitArray rejects any decoded header whose vendor or subtype differs from this pair.
		/// </summary>
		public PARAM_ThingMagicLicensedFeatures()
		{
			VendorIdentifier = 26554;
			ParameterSubtype = 146;
		}
		
		/// <summary>
		/// Accepts IThingMagicLicensedFeatures_Custom_Param implementers, or objects whose runtime
		/// type is exactly PARAM_Custom; other types, including PARAM_Custom subclasses without the
		/// interface, return false. A null argument throws at param.GetType().
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if (param as IThingMagicLicensedFeatures_Custom_Param != null)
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
		 // ToBitArray 
		public override void ToBitArray(ref bool[] bit_array , ref int cursor)
		{
			// Start position of Message
			// We need this value to update the length
			int start_position = cursor;
			// The TV branch writes a flag bit and a 7-bit type and no length; FromBitArray returns
			// null on such input.
			if (tvCoding == true)
			{
				bit_array[cursor] = true;
				cursor++;
				// Convert typeID to BitArray
				System.Collections.BitArray msg_type = Util.ConvertIntToBitArray((uint)this.typeID , 7);
				msg_type.CopyTo(bit_array , cursor);
				cursor += 7;
			}
			else
			{
				cursor += 6;// Skip 6 Reserved
			
				// Convert TypeID to BitArray
				System.Collections.BitArray msg_type = Util.ConvertIntToBitArray((uint)typeID , 10);
				msg_type.CopyTo(bit_array , cursor);
				cursor += 10;
			
				// Left blank until all fields and nested parameters are written, since the length
				// covers them all.
				cursor += 16;// Skip the Length field which is calculated at last
			}
			// VendorIdentifier
			// Convert VendorIdentifier to BitArray
			System.Collections.BitArray vendor = Util.ConvertIntToBitArray(this.VendorIdentifier , 32);
			vendor.CopyTo(bit_array , cursor);
			cursor += 32;
			// ParameterSubtype
			// Convert ParameterSubtype to BitArray
			System.Collections.BitArray subtype = Util.ConvertIntToBitArray(this.ParameterSubtype , 32);
			subtype.CopyTo(bit_array , cursor);
			cursor += 32;
			 // LicensedFeatures 
			if (LicensedFeatures != null)
			{
				try
				{
					//Convert field Length of LicensedFeatures Length
					System.Collections.BitArray len_LicensedFeatures = Util.ConvertIntToBitArray((uint)this.LicensedFeatures.Count , 16);
					len_LicensedFeatures.CopyTo(bit_array , cursor);
					cursor += 16;
					//Convert Class LicensedFeatures to BitArray
					System.Collections.BitArray LicensedFeatures_class = Util.ConvertObjToBitArray(this.LicensedFeatures , LicensedFeatures_len);
					LicensedFeatures_class.CopyTo(bit_array , cursor);
					cursor += LicensedFeatures_class.Length;
				}
				catch (Exception ex)
				{
                    ex.ToString();
                }
            }
            // Nested parameters follow the array at the shared cursor, so their bits are part of
            // this parameter's length.
            if (Custom != null)
            {
                int count = Custom.Length;
                for (int i = 0; i < count; i++)
                {
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }
            if (tvCoding == false)
            {
                // Length
                uint length = (uint)(cursor - start_position) / 8;
                System.Collections.BitArray msg_length = Util.ConvertIntToBitArray(length, 16);
                msg_length.CopyTo(bit_array, start_position + 16);
            }
		}
		 // FromBitArray 
		public static new PARAM_ThingMagicLicensedFeatures FromBitArray(ref System.Collections.BitArray bit_array , ref int cursor , int length)
		{
			int parameter_length = 0;
			// Save Cursor position
			int start_position = cursor;
			// Returns null without consuming anything when the cursor has reached the end of the
			// input.
			if (cursor >= length)
			{
				return null;
			}

			PARAM_ThingMagicLicensedFeatures _thingmagiclicensedfeatures = new PARAM_ThingMagicLicensedFeatures();
			// Decode Param Header.
			int typeid = 0;
			// TV Coding
			_thingmagiclicensedfeatures.tvCoding = bit_array[cursor];
			if (_thingmagiclicensedfeatures.tvCoding == true)
			{
				// Not Valid as TV Encoded Param
				return null;
			}
			cursor += 6; // Reserved 6 bits. 
			typeid = (int)(Util.CalculateVal(ref bit_array , ref cursor , 10));
			// A wrong type, vendor or subtype restores the cursor to start_position, so the caller
			// can hand the same bits to another decoder.
			if (typeid != _thingmagiclicensedfeatures.TypeID)
			{
				// Not Valid as not a correct parameter type
				cursor = start_position;
				return null;
			}
			// endPosition = start_position + length*8; a length of 22 ends 176 bits after the
			// start and bounds the nested decoding below.
			_thingmagiclicensedfeatures.length = (ushort)(Util.DetermineFieldLength(ref bit_array , ref cursor));
			// Calculate the End Position of Param
			int endPosition = start_position + (_thingmagiclicensedfeatures.length * 8);
			uint vendor = (uint)(Util.CalculateVal(ref bit_array , ref cursor , 32));
			uint subtype = (uint)(Util.CalculateVal(ref bit_array , ref cursor , 32));
			if (!(_thingmagiclicensedfeatures.VendorIdentifier == vendor) || !(_thingmagiclicensedfeatures.ParameterSubtype == subtype))
			{
				cursor = start_position;
				return null;
			}
			// Check if the cursor position is within the range of the array
			if (cursor > length || cursor > endPosition)
			{
				// Fires when the input, or the declared length, cannot hold the 96 header bits
				// already read.
				throw new System.Exception("Input data is not a complete LLRP message");
			}
			// Decode Fields
				// LicensedFeatures
			parameter_length = Util.DetermineFieldLength(ref bit_array , ref cursor);
			object LicensedFeatures;
			Util.ConvertBitArrayToObj(ref bit_array , ref cursor , out LicensedFeatures,typeof(ByteArray) , parameter_length);
			_thingmagiclicensedfeatures.LicensedFeatures = (ByteArray)LicensedFeatures;
			// Decodes nested parameters until one is null, ends beyond endPosition, or is refused.
			// That last attempt is rewound, so its bits remain for the caller.
			while (true)
			{
				int remember_cursor = cursor;
				// to_break set to true marks the parameter as accepted and keeps the loop going;
				// left false, it rewinds and exits.
				bool to_break = false;
                ICustom_Parameter custom_Param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (custom_Param != null)
                {
                    if (cursor <= endPosition)
                    {
                        bool value = _thingmagiclicensedfeatures.AddCustomParameter(custom_Param);
                        if (value == true)
                        {
                            to_break = true;
                        }
                    }
                }
                if (to_break == false)
                {
                    cursor = remember_cursor;
                    break;
                }
			}
			return _thingmagiclicensedfeatures;
		}
		public override String ToString() 
		{
			String str;
			str  = "<thingmagic:ThingMagicLicensedFeatures";
			str += "\r\n";
            str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd");
			str += "\r\n>";
			str += "\r\n";
			if (LicensedFeatures != null)
			{
				// Written as hex under the u8v format; the element is omitted entirely when the
				// field is null.
				str += "  <thingmagic:LicensedFeatures>" + Util.ConvertArrayTypeToString(LicensedFeatures, "u8v" , "Hex") + "</thingmagic:LicensedFeatures>";
				str += "\r\n";
			}
			if (Custom != null)
			{
				int count = Custom.Length;
				for (int i=0;i<count;i++)
				{
					str += Util.Indent(Custom[i].ToString());
				}
			}
			str += "</thingmagic:ThingMagicLicensedFeatures>";
			str += "\r\n";
			return str;
		}
		public static new PARAM_ThingMagicLicensedFeatures FromXmlNode(XmlNode node)
        {
            ArrayList have_been_attempted_to_decode = new ArrayList();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			PARAM_ThingMagicLicensedFeatures _thingmagiclicensedfeatures = new PARAM_ThingMagicLicensedFeatures();
			string innerText = XmlUtil.GetNodeValue(node , "LicensedFeatures");
			// Parsed back from hex with the same u8v format name that ToString uses.
			_thingmagiclicensedfeatures.LicensedFeatures = (ByteArray)Util.ParseArrayTypeFromString(innerText , "u8v" , "Hex");
			// Decode Custom Parameters
			string[] expections = {
			};
			System.Collections.ArrayList custom_param_list = XmlUtil.GetXmlNodeCustomChildren(node, expections, nsmgr);
			if (custom_param_list != null)
			{
				for (int i=0;i<custom_param_list.Count;i++)
				{
					// Nodes already accepted are not decoded again, and nodes that fail to decode
					// or are refused are skipped without error.
					if (!have_been_attempted_to_decode.Contains(custom_param_list[i]))
					{
						ICustom_Parameter _param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)custom_param_list[i]);
						if (_param != null)
						{
							bool to_mark = _thingmagiclicensedfeatures.AddCustomParameter(_param);
							if (to_mark == true)
							{
								have_been_attempted_to_decode.Add(custom_param_list[i]);
							}
						}
					}
				}
			}
			return _thingmagiclicensedfeatures;
		}
	}
}
