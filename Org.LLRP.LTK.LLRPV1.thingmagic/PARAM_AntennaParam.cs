/*
 * Holds a vendor-specific LLRP custom parameter that carries one 16-bit antenna number, and
 * converts it to and from the binary bit stream and XML text. The constructor fixes the vendor
 * identifier and subtype that FromBitArray compares against before it accepts any data.
 * AddCustomParameter decides which nested custom parameters the encoders and decoders keep in
 * Custom. ToBitArray writes the header, the antenna field and then each nested parameter, and only
 * at the end patches in the byte length. FromBitArray reads in the same order and stops at the
 * first nested parameter it cannot keep.
 */
using System;
using System.Collections;
using System.Xml;

using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
	public class PARAM_AntennaParam : PARAM_Custom  , ICustomStatsValue_Custom_Param , ICustom_Parameter, IParameter
	{
		public uint VENDOR_ID { get { return VendorIdentifier; } } 
		public uint SUB_TYPE { get { return ParameterSubtype; } } 
		/// <summary>
		/// Written between the subtype and the nested parameters; the decoder reads exactly 16 bits
		/// for it.
		/// </summary>
		public ushort Antenna = 0;
		/// <summary>
		/// Width hint passed to ConvertObjToBitArray; nothing here changes it from 0.
		/// </summary>
		private Int16 Antenna_len = 0;

		

// Custom Declaration list
	public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();


		// Parameter
	public PARAM_AntennaParam()
	{
		// Both values are encoded after the header and must match on decode, otherwise
		// FromBitArray rewinds the cursor and returns null.
		VendorIdentifier = 26554;
		ParameterSubtype = 212;

	}


		/// <summary>
		/// Accepts a nested parameter if it implements the antenna-specific custom interface or its
		/// type is exactly PARAM_Custom; a subclass of PARAM_Custom without that interface is
		/// refused because the check compares exact types. On false, FromBitArray ends its nested
		/// loop and FromXmlNode skips that node.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if (param as IAntennaParam_Custom_Param != null)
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
		/// Writes from cursor onward and leaves cursor just past this parameter, nested parameters
		/// included; bit_array must already be large enough for all of it.
		/// </summary>
		public override void ToBitArray(ref bool[] bit_array, ref int cursor)
		{
			// Start bit, kept so the total length can be computed and written back into the header
			// at the end.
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
				// In TLV form the reserved bits are not written, so they keep whatever bit_array
				// already holds.
				cursor += 6;	// reserved bits
				
				
				BitArray ibit_array = Util.ConvertIntToBitArray(typeID, 10);
				ibit_array.CopyTo(bit_array, cursor);	// 10
				cursor += 10;
				// Skips the 16-bit length slot, which is filled in once the full size is known.
				cursor += 16;
				
			}
// item VendorIdentifier 32
			BitArray vendor_id_bit_array = Util.ConvertIntToBitArray(VendorIdentifier, 32);
			vendor_id_bit_array.CopyTo(bit_array, cursor);	// 32
			cursor += 32;
			
			BitArray iSubType_bit_array = Util.ConvertIntToBitArray(ParameterSubtype, 32);
			iSubType_bit_array.CopyTo(bit_array, cursor);	// 32
			cursor += 32;
			
 

			try
			{
				// If conversion or copying throws, the empty catch discards the exception and
				// cursor does not advance for this field.
				BitArray Antenna_bit_array  = Util.ConvertObjToBitArray(Antenna, Antenna_len);
					if (Antenna_bit_array != null)
					{
						Antenna_bit_array.CopyTo(bit_array, cursor);
						cursor += Antenna_bit_array.Length;	// 16
						
					}				
			}
			catch 
		 	{ 
		 	}
// Custom
		if (Custom != null) 
		{
			int iCustom_len = Custom.Length;
			for (int i=0; i<iCustom_len; i++)
			{
				// Each nested parameter appends its own encoding and moves the shared cursor, so
				// they follow the antenna field in list order.
				Custom[i].ToBitArray(ref bit_array, ref cursor);
			}
	
			
		}
			
			
			if (!tvCoding)
			{
				// Byte count of everything written since t; with no nested parameters it is 32
				// header + 32 vendor + 32 subtype + 16 antenna = 112 bits, giving 14. It goes at
				// t+16, after the reserved bits and the type.
				uint icount = (uint)(cursor - t)/8;
				BitArray icount_bit_array = Util.ConvertIntToBitArray(icount, 16);
				icount_bit_array.CopyTo(bit_array, t+16);
				
			}

		}

		/// <summary>
		/// Decodes one instance at cursor, with length the number of valid bits. It returns null
		/// when the data is not this parameter, and throws when the header runs past the available
		/// or declared end.
		/// </summary>
		public static PARAM_AntennaParam FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			if (cursor >= length)
				return null;

			int res = 0;
			int t = cursor;
			
			Object value_o = null;

			PARAM_AntennaParam obj = new PARAM_AntennaParam();
				int iTypeID = 0;
				
				// 1 bit 
				obj.tvCoding = bit_array[cursor];
				
				// The first bit is only peeked, not consumed; in TLV form it is the first of the 6
				// reserved bits skipped next, so when it is set the decoder returns null with
				// cursor unmoved.
				if (obj.tvCoding) // should be tlv
				{
					return null;
				}
			

				// 6 bits reserved 
				cursor += 6;

				// 10-bit Type
				iTypeID = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
				// Rewinding to t on a type mismatch leaves the input unconsumed.
				if (iTypeID != obj.TypeID) 
				{
					cursor = t;
					return null;
				}
				// 16-bit len
				obj.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
				
				// Bit position where this parameter ends, e.g. a length of 14 read at t = 0 ends
				// at bit 112.
				int iEndingPos = t + obj.length*8;
					
				uint uiVendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
				uint uiSubType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
				if ((obj.VendorIdentifier != uiVendorID) || (obj.ParameterSubtype!= uiSubType)) 
				{
					cursor = t;
					return null;
				}
				
				
				// By now 96 header bits have been read; if they already pass the input end or the
				// declared end, the data is truncated.
				if ((cursor > length) || (cursor > iEndingPos))
				{
					throw new System.Exception("Input data is not a complete LLRP message");
				}


// start decoding of parameter fields .........

// Data fields decoding:  simple item 

					// get  Antenna
					res = 16;
					
					// res is the field width in bits; the cast expects the helper to produce a
					// ushort.
					Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out value_o, typeof(ushort), res);
					obj.Antenna = (ushort)value_o;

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
					// A nested parameter is kept only if it ends within this parameter's declared
					// length and AddCustomParameter accepts it; the first that fails ends the
					// loop, with cursor restored to where it began.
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
	/// Builds the XML element with its namespace declarations, the antenna value as a child
	/// element, and then the XML of each nested parameter indented one level. The namespace lines
	/// end in LF and the other lines in CRLF.
	/// </summary>
	public override string ToString()
	{
		int c;
		string str = "<thingmagic:AntennaParam";
		
		str += "\r\n";
		str += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		
		str +=  string.Format("    xmlns:{0}=\"{1}\"\n",  "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
		
		str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
		
		str +=  string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd")
				+ "\r\n>";		

		str += "\r\n";
		
		str = str + "  <thingmagic:Antenna>" + Util.ConvertValueTypeToString(Antenna, "u16", "") + "</thingmagic:Antenna>" ;
		str = str + "\r\n"; 
// Custom XML Stream Output
		if (Custom != null) 
		{
			c = Custom.Length;
			for (int i=0; i<c; i++)
			{
				str += Util.Indent(Custom[i].ToString());
				
			}
			
		}
			
		str += "</thingmagic:AntennaParam>";
		str += "\r\n";
		
		return str;
	}

	// new from xml node
	public static PARAM_AntennaParam FromXmlNode(XmlNode node)
	{
		// children string arraylist
		ArrayList child_nodes_list = new ArrayList();
		
		// namespace
		XmlNamespaceManager xmlnm = new System.Xml.XmlNamespaceManager(node.OwnerDocument.NameTable);
		
		// Maps the empty and llrp prefixes to the core schema and the vendor prefix to the
		// extension schema, for use when selecting custom child elements.
		xmlnm.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		xmlnm.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		xmlnm.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
		
		// output object
		PARAM_AntennaParam cls_obj = new PARAM_AntennaParam();	


		String s;
		
		
		// simple item
		s = XmlUtil.GetNodeValue (node, "Antenna");
		
		
		
		 
		
		// Parses the Antenna child's text in the same u16 format that ToString writes.
		cls_obj.Antenna = (ushort)Util.ParseValueTypeFromString(s,  "u16",  "");

		
		// Custom
			string[] child_node_strings = new string[]{   };
		// Collects child elements to try as nested custom parameters; an empty array is passed as
		// the list of known child names.
		ArrayList list = XmlUtil.GetXmlNodeCustomChildren(node, child_node_strings, xmlnm);
		if (list != null)
		{
			for (int i=0; i<list.Count; i++)
			{
				// child_nodes_list records the nodes already added, so a node listed twice is
				// stored once.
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
