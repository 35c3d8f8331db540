/*
 * Models a vendor custom LLRP parameter holding an unsigned 32-bit AsyncONTime value and any
 * nested custom parameters, with conversions to and from the LLRP bit stream and LLRP XML.
 * Encoding runs header, vendor identifier, subtype, value, then nested parameters, and writes the
 * byte length last. Decoding walks the same order and rejects input whose type, vendor or subtype
 * differs from what the constructor sets. Nested parameters found in either format are accepted or
 * refused by AddCustomParameter.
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
    /// PARAM_ThingMagicAsyncONTime.
    /// </summary>
    /// 
    [XmlRoot(ElementName="ThingMagicAsyncONTime",Namespace="http://www.thingmagic.com/ltk/schema/extension/xml/1.0/")]
	public class PARAM_ThingMagicAsyncONTime : PARAM_Custom , IGET_READER_CONFIG_RESPONSE_Custom_Param , ISET_READER_CONFIG_Custom_Param ,ICustom_Parameter
	{
		/// <summary>
		/// XmlIgnore keeps these read-only mirrors of the base-class identifiers out of XML
		/// serialization.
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
		public uint AsyncONTime = 0;
		private short AsyncONTime_len = 0;
		
		// Parameters
		[XmlArrayItem("Custom",typeof(ICustom_Parameter))]
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		
		/// <summary>
		/// This vendor and subtype pair is what FromBitArray requires in the decoded header before
		/// it reads any field.
		/// </summary>
		public PARAM_ThingMagicAsyncONTime()
		{
			VendorIdentifier = 26554;
			ParameterSubtype = 179;
		}
		
		/// <summary>
		/// Accepts implementers of IThingMagicAsyncONTime_Custom_Param, or objects whose exact
		/// runtime type is PARAM_Custom; derived types lacking the interface return false. Passing
		/// null throws NullReferenceException at param.GetType().
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if (param as IThingMagicAsyncONTime_Custom_Param != null)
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
			// In the TV form only a flag bit and a 7-bit type are written and no length is set,
			// and FromBitArray refuses TV-coded input.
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
			
				// The length slot is reserved now and filled in after the nested parameters, since
				// their size is not known yet.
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
			 // AsyncONTime 
			try
			{
				//Convert Object AsyncONTime to BitArray
				System.Collections.BitArray uint_AsyncONTime = Util.ConvertObjToBitArray(this.AsyncONTime , AsyncONTime_len);
				uint_AsyncONTime.CopyTo(bit_array , cursor);
				cursor += uint_AsyncONTime.Length;
			}
			catch (Exception ex)
			{
                ex.ToString();
            }
            // Nested parameters are appended at the shared cursor after AsyncONTime, so they fall
            // inside the length computed below.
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
		public static new PARAM_ThingMagicAsyncONTime FromBitArray(ref System.Collections.BitArray bit_array , ref int cursor , int length)
		{
			int field_length = 0;
			// Save Cursor position
			int start_position = cursor;
			// No bits are consumed when the cursor is already at or past the end of the input.
			if (cursor >= length)
			{
				return null;
			}

			PARAM_ThingMagicAsyncONTime _thingmagicasyncontime = new PARAM_ThingMagicAsyncONTime();
			// Decode Param Header.
			int typeid = 0;
			// TV Coding
			_thingmagicasyncontime.tvCoding = bit_array[cursor];
			if (_thingmagicasyncontime.tvCoding == true)
			{
				// Not Valid as TV Encoded Param
				return null;
			}
			cursor += 6; // Reserved 6 bits. 
			typeid = (int)(Util.CalculateVal(ref bit_array , ref cursor , 10));
			// On a wrong type, vendor or subtype the cursor returns to start_position, so another
			// decoder can try the same bits.
			if (typeid != _thingmagicasyncontime.TypeID)
			{
				// Not Valid as not a correct parameter type
				cursor = start_position;
				return null;
			}
			_thingmagicasyncontime.length = (ushort)(Util.DetermineFieldLength(ref bit_array , ref cursor));
			// Calculate the End Position of Param
			int endPosition = start_position + (_thingmagicasyncontime.length * 8);
			uint vendor = (uint)(Util.CalculateVal(ref bit_array , ref cursor , 32));
			uint subtype = (uint)(Util.CalculateVal(ref bit_array , ref cursor , 32));
			if (!(_thingmagicasyncontime.VendorIdentifier == vendor) || !(_thingmagicasyncontime.ParameterSubtype == subtype))
			{
				cursor = start_position;
				return null;
			}
			// Check if the cursor position is within the range of the array
			if (cursor > length || cursor > endPosition)
			{
				// Thrown when the fixed 96-bit header runs past the input or past the declared
				// end; a declared length under 12 bytes always triggers it.
				throw new System.Exception("Input data is not a complete LLRP message");
			}
			// Decode Fields
				// uint AsyncONTime
			
			field_length = 32;
			object uint_AsyncONTime;
			 // AsyncONTime is always read back as a 32-bit field.
			 Util.ConvertBitArrayToObj(ref bit_array , ref cursor , out uint_AsyncONTime , typeof(uint) , field_length);
			_thingmagicasyncontime.AsyncONTime = (uint)uint_AsyncONTime;
			// Each pass tries one nested parameter. A null result, one that ends beyond
			// endPosition, or a refusal rewinds the cursor to remember_cursor and stops the loop.
			while (true)
			{
				int remember_cursor = cursor;
				bool accepted = false;
                ICustom_Parameter custom_Param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (custom_Param != null)
                {
                    if (cursor <= endPosition)
                    {
                        bool value = _thingmagicasyncontime.AddCustomParameter(custom_Param);
                        if (value == true)
                        {
                            accepted = true;
                        }
                    }
                }
                if (accepted == false)
                {
                    cursor = remember_cursor;
                    break;
                }
			}
			return _thingmagicasyncontime;
		}
		public override String ToString() 
		{
			String str;
			str  = "<thingmagic:ThingMagicAsyncONTime";
			str += "\r\n";
            str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd");
			str += "\r\n>";
			str += "\r\n";
			str += "  <thingmagic:AsyncONTime>" + Util.ConvertValueTypeToString(AsyncONTime, "u32","") + "</thingmagic:AsyncONTime>";
			str += "\r\n";
			if (Custom != null)
			{
				int count = Custom.Length;
				for (int i=0;i<count;i++)
				{
					// Nested parameters contribute their own XML, indented, inside this element.
					str += Util.Indent(Custom[i].ToString());
				}
			}
			str += "</thingmagic:ThingMagicAsyncONTime>";
			str += "\r\n";
			return str;
		}
		public static new PARAM_ThingMagicAsyncONTime FromXmlNode(XmlNode node)
        {
            // Accepted nodes are recorded here, so a node that appears twice in the child list is
            // added only once.
            ArrayList have_been_attempted_to_decode = new ArrayList();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			PARAM_ThingMagicAsyncONTime _thingmagicasyncontime = new PARAM_ThingMagicAsyncONTime();
			string innerText = XmlUtil.GetNodeValue(node , "AsyncONTime");
			// The u32 format name matches the one ToString writes with, so the value round-trips
			// through XML.
			_thingmagicasyncontime.AsyncONTime = (uint)Util.ParseValueTypeFromString(innerText , "u32", "");
			// Decode Custom Parameters
			string[] exceptions = {
			};
			System.Collections.ArrayList custom_param_list = XmlUtil.GetXmlNodeCustomChildren(node, exceptions, nsmgr);
			if (custom_param_list != null)
			{
				for (int i=0;i<custom_param_list.Count;i++)
				{
					if (!have_been_attempted_to_decode.Contains(custom_param_list[i]))
					{
						// Children that cannot be decoded or that are refused are silently
						// skipped.
						ICustom_Parameter _param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)custom_param_list[i]);
						if (_param != null)
						{
							bool to_mark = _thingmagicasyncontime.AddCustomParameter(_param);
							if (to_mark == true)
							{
								have_been_attempted_to_decode.Add(custom_param_list[i]);
							}
						}
					}
				}
			}
			return _thingmagicasyncontime;
		}
	}
}
