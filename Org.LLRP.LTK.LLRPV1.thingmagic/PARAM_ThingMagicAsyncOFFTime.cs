/*
 * Holds a vendor custom LLRP parameter that carries one unsigned 32-bit AsyncOFFTime value plus
 * nested custom parameters, and converts it between an object, the LLRP binary bit stream and LLRP
 * XML. ToBitArray writes the header, vendor identifier, subtype, value and nested parameters in
 * that order, then fills in the byte length. FromBitArray reads the same layout back and checks it
 * against the identifiers set in the constructor. ToString and FromXmlNode are the XML pair, and
 * both decoders pass nested parameters through AddCustomParameter, which decides which ones are
 * kept.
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
    /// PARAM_ThingMagicAsyncOFFTime.
    /// </summary>
    /// 
    [XmlRoot(ElementName="ThingMagicAsyncOFFTime",Namespace="http://www.thingmagic.com/ltk/schema/extension/xml/1.0/")]
	public class PARAM_ThingMagicAsyncOFFTime : PARAM_Custom , IGET_READER_CONFIG_RESPONSE_Custom_Param , ISET_READER_CONFIG_Custom_Param ,ICustom_Parameter
	{
		/// <summary>
		/// Read-only views of the base-class vendor and subtype fields; XmlIgnore stops the XML
		/// serializer from emitting them as elements of their own.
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
		public uint AsyncOFFTime = 0;
		private short AsyncOFFTime_len = 0;
		
		// Parameters
		[XmlArrayItem("Custom",typeof(ICustom_Parameter))]
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		
		/// <summary>
		/// FromBitArray compares the decoded header against this identifier pair, so a parameter
		/// carrying any other vendor or subtype is rejected.
		/// </summary>
		public PARAM_ThingMagicAsyncOFFTime()
		{
			VendorIdentifier = 26554;
			ParameterSubtype = 145;
		}
		
		/// <summary>
		/// Keeps a parameter that implements IThingMagicAsyncOFFTime_Custom_Param, or one whose
		/// runtime type is exactly PARAM_Custom; a PARAM_Custom subclass without the interface is
		/// refused. The returned flag tells the decoders whether to continue or to mark the node. A
		/// null argument reaches param.GetType() and throws NullReferenceException.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if (param as IThingMagicAsyncOFFTime_Custom_Param != null)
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
			// TV coding writes only a set flag bit and a 7-bit type, with no length field.
			// FromBitArray returns null for that form, so only the other branch can be read back.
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
			
				// The 16 length bits stay blank here and are filled in once the whole parameter,
				// nested ones included, has been written.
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
			 // AsyncOFFTime 
			try
			{
				//Convert Object AsyncOFFTime to BitArray
				System.Collections.BitArray uint_AsyncOFFTime = Util.ConvertObjToBitArray(this.AsyncOFFTime , AsyncOFFTime_len);
				uint_AsyncOFFTime.CopyTo(bit_array , cursor);
				cursor += uint_AsyncOFFTime.Length;
			}
			catch (Exception ex)
			{
                ex.ToString();
            }
            // Each nested parameter writes itself at the shared cursor right after the value, so
            // its bits count toward this parameter's length.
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
		public static new PARAM_ThingMagicAsyncOFFTime FromBitArray(ref System.Collections.BitArray bit_array , ref int cursor , int length)
		{
			int field_length = 0;
			// Save Cursor position
			int start_position = cursor;
			if (cursor >= length)
			{
				return null;
			}

			PARAM_ThingMagicAsyncOFFTime _thingmagicasyncofftime = new PARAM_ThingMagicAsyncOFFTime();
			// Decode Param Header.
			int typeid = 0;
			// TV Coding
			_thingmagicasyncofftime.tvCoding = bit_array[cursor];
			if (_thingmagicasyncofftime.tvCoding == true)
			{
				// Not Valid as TV Encoded Param
				return null;
			}
			cursor += 6; // Reserved 6 bits. 
			typeid = (int)(Util.CalculateVal(ref bit_array , ref cursor , 10));
			// A type mismatch rewinds the cursor, and so does a vendor or subtype mismatch below,
			// so the caller can try another decoder on the same bits.
			if (typeid != _thingmagicasyncofftime.TypeID)
			{
				// Not Valid as not a correct parameter type
				cursor = start_position;
				return null;
			}
			// The length counts bytes from start_position, so endPosition = start_position +
			// length*8. A length of 16 puts the end 128 bits after the start.
			_thingmagicasyncofftime.length = (ushort)(Util.DetermineFieldLength(ref bit_array , ref cursor));
			// Calculate the End Position of Param
			int endPosition = start_position + (_thingmagicasyncofftime.length * 8);
			uint vendor = (uint)(Util.CalculateVal(ref bit_array , ref cursor , 32));
			uint subtype = (uint)(Util.CalculateVal(ref bit_array , ref cursor , 32));
			if (!(_thingmagicasyncofftime.VendorIdentifier == vendor) || !(_thingmagicasyncofftime.ParameterSubtype == subtype))
			{
				cursor = start_position;
				return null;
			}
			// Check if the cursor position is within the range of the array
			if (cursor > length || cursor > endPosition)
			{
				// Reached when the input is shorter than the 96 header bits just read, or when the
				// declared length is smaller than that. For example, a declared length of 8 ends
				// at bit 64 while the cursor already stands at 96.
				throw new System.Exception("Input data is not a complete LLRP message");
			}
			// Decode Fields
				// uint AsyncOFFTime
			
			field_length = 32;
			object uint_AsyncOFFTime;
			 // The value is always read as 32 bits, whatever width ToBitArray used to write it.
			 Util.ConvertBitArrayToObj(ref bit_array , ref cursor , out uint_AsyncOFFTime , typeof(uint) , field_length);
			_thingmagicasyncofftime.AsyncOFFTime = (uint)uint_AsyncOFFTime;
			// Decodes nested parameters one after another until the factory returns null, a
			// parameter runs past endPosition, or AddCustomParameter refuses it. The cursor is
			// then rewound to before that attempt, so those bits are left for the caller.
			while (true)
			{
				int remember_cursor = cursor;
				bool accepted = false;
                // The factory is bounded only by the overall input length, which is why the nested
                // parameter's end is checked against endPosition afterwards.
                ICustom_Parameter custom_Param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (custom_Param != null)
                {
                    if (cursor <= endPosition)
                    {
                        bool value = _thingmagicasyncofftime.AddCustomParameter(custom_Param);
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
			return _thingmagicasyncofftime;
		}
		/// <summary>
		/// The XML declares the core LLRP namespace as the default and the vendor namespace under
		/// the thingmagic prefix, and each nested parameter is indented under the element.
		/// </summary>
		public override String ToString() 
		{
			String str;
			str  = "<thingmagic:ThingMagicAsyncOFFTime";
			str += "\r\n";
            str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd");
			str += "\r\n>";
			str += "\r\n";
			str += "  <thingmagic:AsyncOFFTime>" + Util.ConvertValueTypeToString(AsyncOFFTime, "u32","") + "</thingmagic:AsyncOFFTime>";
			str += "\r\n";
			if (Custom != null)
			{
				int count = Custom.Length;
				for (int i=0;i<count;i++)
				{
					// Each nested parameter's own XML is indented one level and placed before the
					// closing tag.
					str += Util.Indent(Custom[i].ToString());
				}
			}
			str += "</thingmagic:ThingMagicAsyncOFFTime>";
			str += "\r\n";
			return str;
		}
		public static new PARAM_ThingMagicAsyncOFFTime FromXmlNode(XmlNode node)
        {
            // Records nodes that have already been accepted, so a node that appears more than once
            // in the child list is added only once.
            ArrayList have_been_attempted_to_decode = new ArrayList();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			PARAM_ThingMagicAsyncOFFTime _thingmagicasyncofftime = new PARAM_ThingMagicAsyncOFFTime();
			string innerText = XmlUtil.GetNodeValue(node , "AsyncOFFTime");
			// The text is parsed with the same u32 format name that ToString uses to write it.
			_thingmagicasyncofftime.AsyncOFFTime = (uint)Util.ParseValueTypeFromString(innerText , "u32", "");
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
						// Nodes the factory cannot decode, or that AddCustomParameter refuses, are
						// skipped without error.
						ICustom_Parameter _param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)custom_param_list[i]);
						if (_param != null)
						{
							bool to_mark = _thingmagicasyncofftime.AddCustomParameter(_param);
							if (to_mark == true)
							{
								have_been_attempted_to_decode.Add(custom_param_list[i]);
							}
						}
					}
				}
			}
			return _thingmagicasyncofftime;
		}
	}
}
