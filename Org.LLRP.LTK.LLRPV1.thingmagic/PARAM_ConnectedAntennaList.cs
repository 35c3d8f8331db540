/*
 * Holds a vendor-specific LLRP custom parameter that carries a variable-length list of connected
 * antennas, and converts it to and from the binary bit stream and XML text. The list is encoded as
 * a 16-bit entry count followed by the entries. It comes after a header that repeats the vendor
 * identifier and subtype fixed by the constructor, and before any nested custom parameters.
 * ToBitArray writes the byte length into the header last, once the size of the list and of the
 * nested parameters is known. FromBitArray reads the fields back in the same order, and
 * AddCustomParameter filters which nested parameters either decoder keeps.
 */
using System;
using System.Collections;
using System.Xml;

using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
	public class PARAM_ConnectedAntennaList : PARAM_Custom  , ICustomStatsValue_Custom_Param , ICustom_Parameter, IParameter
	{
		public uint VENDOR_ID { get { return VendorIdentifier; } } 
		public uint SUB_TYPE { get { return ParameterSubtype; } } 
		/// <summary>
		/// Encoded as a 16-bit count followed by the entries; when it is null, both ToBitArray and
		/// ToString leave it out.
		/// </summary>
		public ByteArray connectedAntennas = new ByteArray();
		/// <summary>
		/// Width hint passed to ConvertObjToBitArray; it stays 0.
		/// </summary>
		private Int16 connectedAntennas_len = 0;

		

// Custom Declaration list
	public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();


		// Parameter
	public PARAM_ConnectedAntennaList()
	{
		VendorIdentifier = 26554;
		// FromBitArray rewinds and returns null unless these exact values follow the header.
		ParameterSubtype = 198;

	}


		/// <summary>
		/// Accepts a nested parameter that implements the list-specific custom interface, or whose
		/// type is exactly PARAM_Custom; subclasses without that interface are refused. On false,
		/// FromBitArray stops reading nested parameters and FromXmlNode skips that node.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if (param as IConnectedAntennaList_Custom_Param != null)
			{
				Custom.Add(param);
				return true;
			}
			else if (param.GetType() == typeof(PARAM_Custom))
			{
				Custom.Add(param);
				return true;
			}
			else return false;
		}


		/// <summary>
		/// Writes from cursor onward and leaves cursor after the last nested parameter; bit_array
		/// must be large enough for the whole encoding.
		/// </summary>
		public override void ToBitArray(ref bool[] bit_array, ref int cursor)
		{
			// Start bit, needed to compute the length and to locate the length slot at t+16.
			int t = cursor;
				// 1
			
			if (tvCoding)
			{
				bit_array[cursor] = true;
				cursor++;
				
				
				BitArray ibit_array = Util.ConvertIntToBitArray(typeID, 7);
				ibit_array.CopyTo(bit_array, cursor);	// 7
				cursor += 7;
				
			}
			else
			{
				// In TLV form the reserved bits are skipped without being written.
				cursor += 6;	// reserved bits
				
				
				BitArray ibit_array = Util.ConvertIntToBitArray(typeID, 10);
				ibit_array.CopyTo(bit_array, cursor);	// 10
				cursor += 10;
				// Reserves the 16-bit length slot, which is patched once the total is known.
				cursor += 16;
				
			}
// item VendorIdentifier 32
			BitArray vendor_id_bit_array = Util.ConvertIntToBitArray(VendorIdentifier, 32);
			vendor_id_bit_array.CopyTo(bit_array, cursor);	// 32
			cursor += 32;
			
			BitArray iSubType_bit_array = Util.ConvertIntToBitArray(ParameterSubtype, 32);
			iSubType_bit_array.CopyTo(bit_array, cursor);	// 32
			cursor += 32;
			
 
			// item connectedAntennas array
			if (connectedAntennas != null)
			{
				
				try
				{
					// Count prefix: for 3 entries the value 3 is written in 16 bits, and the
					// decoder reads it back to know how many entries follow.
					BitArray array_bit_array = Util.ConvertIntToBitArray ((uint)connectedAntennas.Count, 16);
					if (array_bit_array != null)
					{
						array_bit_array.CopyTo(bit_array, cursor);
						cursor += 16;
					
					}
					// Writes the entries themselves; if any step in the try throws, the catch
					// discards the exception and cursor stays after whatever was already written.
					array_bit_array = Util.ConvertObjToBitArray(connectedAntennas, connectedAntennas_len);
						
					array_bit_array.CopyTo(bit_array, cursor);
					cursor += array_bit_array.Length;
					
				}
				catch 
		 		{ 
		 		}
			}
// Custom
		if (Custom != null) 
		{
			int iCustom_len = Custom.Length;
			for (int i=0; i<iCustom_len; i++)
			{
				// Nested parameters follow the list in Custom order, each advancing the shared
				// cursor.
				Custom[i].ToBitArray(ref bit_array, ref cursor);
			}
	
			
		}
			
			
			if (!tvCoding)
			{
				// Byte count since t; e.g. three entries of one byte each and no nested parameters
				// give 96 header bits + 16 count + 24 = 136 bits, written as 17.
				uint icount = (uint)(cursor - t)/8;
				BitArray icount_bit_array = Util.ConvertIntToBitArray(icount, 16);
				icount_bit_array.CopyTo(bit_array, t+16);
				
			}

		}

		/// <summary>
		/// Decodes one instance at cursor against a limit of length bits; returns null without
		/// consuming input if the data is not this parameter, and throws if the header is
		/// truncated.
		/// </summary>
		public static PARAM_ConnectedAntennaList FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			if (cursor >= length)
				return null;

			int res = 0;
			int t = cursor;
			
			Object value_o = null;

			PARAM_ConnectedAntennaList obj = new PARAM_ConnectedAntennaList();
				int iTypeID = 0;
				
				// 1 bit 
				obj.tvCoding = bit_array[cursor];
				
				// The peeked bit is the first of the 6 reserved bits in TLV form, so cursor is
				// still at t when null is returned here.
				if (obj.tvCoding) // should be tlv
				{
					return null;
				}
			

				// 6 bits reserved 
				cursor += 6;

				// 10-bit Type
				iTypeID = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
				// Rewinding to t leaves the input unconsumed on a type mismatch.
				if (iTypeID != obj.TypeID) 
				{
					cursor = t;
					return null;
				}
				// 16-bit len
				obj.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
				
				// End of this parameter in bits, e.g. a length of 17 from t = 0 ends at bit 136.
				int iEndingPos = t + obj.length*8;
					
				uint uiVendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
				uint uiSubType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
				if ((obj.VendorIdentifier != uiVendorID) || (obj.ParameterSubtype!= uiSubType)) 
				{
					cursor = t;
					return null;
				}
				
				
				// The 96 header bits read so far must fit both the input and the declared length.
				if ((cursor > length) || (cursor > iEndingPos))
				{
					throw new System.Exception("Input data is not a complete LLRP message");
				}


// start decoding of parameter fields .........

			   // connectedAntennas array field decoding

					res = Util.DetermineFieldLength(ref bit_array, ref cursor);    
					// Here res is the value of the 16-bit prefix, which the encoder writes as
					// connectedAntennas.Count; it tells the helper how many entries to read as a
					// ByteArray.
					Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out value_o, typeof(ByteArray), res); 
	 		obj.connectedAntennas = (ByteArray)value_o;

// End of data fields decoding.

	// Custom decoding

			while (true)
			{
				// Saved so that a nested parameter that cannot be kept is not consumed.
				int cursor_backup = cursor;
				bool bSuccess =false;
				ICustom_Parameter c_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
				if (c_param!=null)
				{
					// A nested parameter is kept only if it ends within the declared length and
					// AddCustomParameter accepts it; the first that fails stops the loop, with
					// cursor restored.
					if ((cursor <= iEndingPos) )
					{
						if (obj.AddCustomParameter(c_param))
						{
							bSuccess = true;
						}
					}
				}
				if (!bSuccess)
				{
					cursor = cursor_backup; // reset the cursor back
					break;
				}
			}

			return obj;

	
	}

	/// <summary>
	/// Builds the XML element with namespace declarations, the list as one child element when it is
	/// not null, then each nested parameter's XML indented one level.
	/// </summary>
	public override string ToString()
	{
		int c;
		string str = "<thingmagic:ConnectedAntennaList";
		
		str += "\r\n";
		str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		
		str +=  string.Format("    xmlns:{0}=\"{1}\"\n",  "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
		
		str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
		
		str +=  string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd")
				+ "\r\n>";		

		str += "\r\n";
		if (connectedAntennas != null) 
		{
					
			str = str + "  <thingmagic:connectedAntennas>" + Util.ConvertArrayTypeToString(connectedAntennas, "u8v", "") + "</thingmagic:connectedAntennas>";
			str = str + "\r\n"; 
		}	
			
// Custom XML Stream Output
		if (Custom != null) 
		{
			c = Custom.Length;
			for (int i=0; i<c; i++)
			{
				str += Util.Indent(Custom[i].ToString());
				
			}
			
		}
			
		str += "</thingmagic:ConnectedAntennaList>";
		str += "\r\n";
		
		return str;
	}

	// new from xml node
	public static PARAM_ConnectedAntennaList FromXmlNode(XmlNode node)
	{
		// children string arraylist
		ArrayList child_nodes_list = new ArrayList();
		
		// namespace
		XmlNamespaceManager xmlnm = new System.Xml.XmlNamespaceManager(node.OwnerDocument.NameTable);
		
		// Prefix mappings used when selecting custom child elements: the empty and llrp prefixes
		// map to the core schema, the vendor prefix to the extension schema.
		xmlnm.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		xmlnm.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		xmlnm.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
		
		// output object
		PARAM_ConnectedAntennaList cls_obj = new PARAM_ConnectedAntennaList();	


		String s;
		
		
		// array item
		s = XmlUtil.GetNodeValue (node, "connectedAntennas");
				
		
		 
		// The connectedAntennas child's text is parsed as an array in the same u8v format that
		// ToString writes.
		cls_obj.connectedAntennas = (ByteArray)Util.ParseArrayTypeFromString(s, "u8v",  "");
		
		
		// Custom
			string[] child_node_strings = new string[]{   };
		// Gathers child elements to try as nested custom parameters, passing an empty array of
		// known child names.
		ArrayList list = XmlUtil.GetXmlNodeCustomChildren(node, child_node_strings, xmlnm);
		if (list != null)
		{
			for (int i=0; i<list.Count; i++)
			{
				// Skips nodes already added, so a node listed twice is stored once.
				if (!child_nodes_list.Contains(list[i]))
				{ 
					ICustom_Parameter c_param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)list[i]);
					if (c_param!=null)
					{
						if (cls_obj.AddCustomParameter(c_param))
						{
							child_nodes_list.Add(list[i]);
						}
					}
				}
			}
		}
	 

		return cls_obj;
	}
 

		
	}
}
