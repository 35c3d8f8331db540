/*
 * Converts a capability parameter between the LLRP binary bit stream, XML text and an XmlNode. The
 * parameter holds an array of PARAM_SupportedProtocols children and a list of extension
 * parameters. ToBitArray writes a TLV header with an empty length slot, the vendor and subtype
 * words, each child and then each extension, and fills the length once the total size is known.
 * FromBitArray reverses this. On a header, vendor or subtype mismatch it returns null and rewinds
 * the cursor, so the caller can try another decoder at the same position. Both decoders pass every
 * extension through AddCustomParameter, which decides which ones this parameter keeps.
 */
using System;
using System.Collections;
using System.Xml;

using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
	/// <summary>
	/// Custom Parameter
	/// </summary>
	public class PARAM_DeviceProtocolCapabilities :PARAM_Custom, IGET_READER_CAPABILITIES_RESPONSE_Custom_Param
	{

		#region Constructor


    /// <summary>
    /// Construtor
    /// </summary>
		public PARAM_DeviceProtocolCapabilities ()
		{
			// The constructor fixes the vendor and subtype pair. FromBitArray compares the pair it
			// reads from the stream with these values before it claims the bits.
			VendorIdentifier = 26554;
			ParameterSubtype = 11;
		}



		#endregion Constructor


		#region Private Members



		#endregion Private Members


		#region Properties
		/// <summary>
		/// 
		/// </summary>
		public uint VENDOR_ID
		{
			get { return VendorIdentifier; }
		}
		/// <summary>
		/// 
		/// </summary>
		public uint SUB_TYPE
		{
			get { return ParameterSubtype; }
		}


		/// <summary>
		///  
		/// </summary>
		public PARAM_SupportedProtocols[] SupportedProtocols;
		/// <summary>
		/// Custom Parameters
		/// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

		/// <summary>
		/// add custom parameter to the class
		/// </summary>
    /// <param name="param"></param>
		public bool AddCustomParameter(ICustom_Parameter param)
		{

			// An extension is accepted if it implements IDeviceProtocolCapabilities_Custom_Param
			// or its runtime type is exactly PARAM_Custom. A subclass of PARAM_Custom without that
			// interface is refused. A false result makes the binary decoder stop its loop and the
			// XML decoder skip the node. Both callers check for null first, because a null param
			// would throw at GetType.
			if (param as IDeviceProtocolCapabilities_Custom_Param != null)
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

		#endregion Properties


		#region Encoding_Methods

		/// <summary>
		/// Encode to bit array 
		/// </summary>
		/// <param name="bit_array">bit array</param>
		/// <param name="cursor">set at where the encoded string was appended</param>
		/// <returns> void</returns>

		public override void ToBitArray(ref bool[] bit_array, ref int cursor)
		{
			int i;
			// temp marks where this parameter starts, so the length slot can be filled at temp +
			// 16 after every child has been written.
			int temp = cursor;

			//TV coding
			if (tvCoding)
			{
				//Valid bit
				bit_array[cursor] = true;
				// TV form: a set first bit followed by a 7-bit type, with no length field.
				cursor = cursor + 1;

				//Type
				BitArray b = Util.ConvertIntToBitArray(typeID, 7);
				b.CopyTo(bit_array, cursor);
				cursor = cursor + 7;
			}
			else
			{
				//2 bits ignored
				cursor = cursor + 6;

				//Type
				BitArray b = Util.ConvertIntToBitArray(typeID, 10);
				// TLV form: the 6 reserved bits are skipped without being written, then the 10-bit
				// type is written. The 16-bit length slot after it is only skipped here.
				b.CopyTo(bit_array, cursor);
				cursor = cursor + 10;

				//Length
				cursor = cursor + 16;					
			}

			//Identifier
			BitArray tmp = Util.ConvertIntToBitArray(VendorIdentifier, 32);
			tmp.CopyTo(bit_array, cursor);
			cursor = cursor + 32;

			//Subtype
			tmp = Util.ConvertIntToBitArray(ParameterSubtype, 32);
			tmp.CopyTo(bit_array, cursor);
			cursor = cursor + 32;

			// A null array encodes no children. Each child moves the shared cursor on by its own
			// encoded size, so later fields land right after it.
			if (SupportedProtocols != null)
			{
				int arrayLen = SupportedProtocols.Length;
				for (i = 0; i < arrayLen; i++)
				{
					((Parameter)SupportedProtocols[i]).ToBitArray(ref bit_array, ref cursor);
				}
			}


			//encode custom parameters
			if (Custom != null)
			{
				int cLen = Custom.Length;
				for (i = 0; i < cLen; i++)
				{
					((IParameter)Custom[i]).ToBitArray(ref bit_array, ref cursor);
				}
			}

			if (!tvCoding)
			{
				// calculate length and encode for TLV coding
				uint length = (((uint)(cursor - temp))/8);
				// The length is counted in whole bytes and includes the header. With no children
				// or extensions it is (32 header + 32 vendor + 32 subtype) / 8 = 12.
				tmp = Util.ConvertIntToBitArray(length, 16);
				tmp.CopyTo(bit_array, temp + 16);
			}
		}
		#endregion Encoding_Methods


		#region Decoding_Methods

		/// <summary>
		/// static method to decode from bit array to PARAM_DeviceProtocolCapabilities
		/// </summary>
		/// <param name="bit_array">input bit array</param>
		/// <param name="cursor">cursor for current position</param>
		/// <param name="length">the whole bit array length</param>
		/// <returns>PARAM_DeviceProtocolCapabilities, null if decode fail</returns>
		public static PARAM_DeviceProtocolCapabilities FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			// Returns null at or past the end of the input, which ends a parent's decode loop.
			if (cursor >= length) return null;

			int temp = cursor;
			ArrayList objList = new ArrayList();
			int endCursor;


			PARAM_DeviceProtocolCapabilities anInstance = new PARAM_DeviceProtocolCapabilities();
			int paramType = 0;

			// The assignment stores the first bit in tvCoding and tests it. A TV-coded parameter
			// is never this one, so null is returned; the cursor has not moved yet.
			if (anInstance.tvCoding = bit_array[cursor])
			{
				return null;
			}

			cursor = cursor + 6;
			paramType = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
			// On a type mismatch the cursor is rewound to the start, so another decoder can read
			// the same bits.
			if (paramType != anInstance.TypeID)
			{
				cursor = temp;
				return null;
			}

			anInstance.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
			// endCursor is the bit position where this parameter ends, from the byte length in
			// the header.
			endCursor = temp + anInstance.length * 8;
			//get all field values and itemType values
			uint vendor = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
			uint subtype = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);


			// A matching type is not enough on its own: the vendor and subtype words must also
			// match. On a mismatch the cursor is rewound so other decoders can try.
			if (anInstance.VendorIdentifier != vendor || anInstance.ParameterSubtype != subtype)
			{
				cursor = temp;
				return null;
			}				


			objList = new ArrayList();
			PARAM_SupportedProtocols supportedProtocol;
			// Children are read one after another. Each call either consumes one child or returns
			// null, and the first null ends the list. A child whose header matches but whose data
			// is cut short throws, and the exception passes through this loop.
			while ((supportedProtocol = PARAM_SupportedProtocols.FromBitArray(ref bit_array, ref cursor, length)) != null)
			{
				objList.Add(supportedProtocol);
			}
			// With no children, SupportedProtocols stays null rather than becoming an empty array,
			// and ToString and ToBitArray then write no children.
			if (objList.Count > 0)
			{
				anInstance.SupportedProtocols = new PARAM_SupportedProtocols[objList.Count];
				for (int i = 0; i < objList.Count; i++)
				{
					anInstance.SupportedProtocols[i] = (PARAM_SupportedProtocols)objList[i];
				}
			}



			//process custom parameters
			while (true)
			{
				// Each attempt saves the cursor. The cursor is restored and the loop ends if the
				// factory returns null, the extension ends past endCursor, or AddCustomParameter
				// refuses it; those bits are left for the caller.
				int curTmp = cursor;
				bool succeed = false;
				ICustom_Parameter param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
				if (param != null)
				{
					if (cursor <= endCursor)
					{
						if (anInstance.AddCustomParameter(param))
						{
							succeed = true;
						}
					}
				}
				if (!succeed)
				{
					cursor = curTmp;
					break;
				}
			}


			return anInstance;
		}

		#endregion Decoding_Methods

		#region to_string_xml

		/// <summary>
		/// output as  xml format
		/// </summary>
		/// <returns>XML string in UFT8 format</returns>
		public override string ToString()
		{
			int i;
			int arrayLen;

			// The element carries its own namespace declarations, so the text can be read on its
			// own. Children are appended indented, SupportedProtocols first and then Custom, the
			// same order the binary encoder uses.
			string text = "<thingmagic:DeviceProtocolCapabilities";
			text += "\r\n";
			text += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			text += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");		
			text += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			text += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
			text += "\r\n";
			                                                   

			if (this.SupportedProtocols != null)
			{
				arrayLen = this.SupportedProtocols.Length;
				for (i = 0; i < arrayLen; i++)
				{
					text += Util.Indent(this.SupportedProtocols[i].ToString());
				}
			}
			if (Custom != null)
			{
				arrayLen = Custom.Length;
				for (i = 0; i < arrayLen; i++)
				{
					text += Util.Indent(Custom[i].ToString());
				}
			}
			
			text += "</thingmagic:DeviceProtocolCapabilities>";
			text += "\r\n";

			return text;
		}

		#endregion to_string_xml

		#region From_XML

		/// <summary>
		/// parse XML node to local parameter
		/// </summary>
    /// <param name="node">XmlNode</param>
		/// <returns>PARAM_DeviceProtocolCapabilities</returns>
		public static PARAM_DeviceProtocolCapabilities FromXmlNode(XmlNode node)
		{
			ArrayList nodeList = new ArrayList();
			ArrayList arrayList;
			System.Xml.XmlNodeList nodeArray;
			string[] customElements;

			// The empty prefix and the llrp prefix both map to the core schema URI, and the third
			// prefix maps to the extension schema used by XmlUtil lookups.
			XmlNamespaceManager xns =
				new XmlNamespaceManager(node.OwnerDocument.NameTable);
			xns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			xns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			xns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

			PARAM_DeviceProtocolCapabilities anInstance = new PARAM_DeviceProtocolCapabilities();

			//supportedProtocols

			nodeArray = XmlUtil.GetXmlNodes(node, "SupportedProtocols", xns);
			// Each matching node becomes one child, in document order. If no node matches, the
			// array stays null, as in the binary decoder.
			if (nodeArray.Count != 0)
			{
				anInstance.SupportedProtocols = new PARAM_SupportedProtocols[nodeArray.Count];
				for (int i = 0; i < nodeArray.Count; i++)
				{
					anInstance.SupportedProtocols[i] = PARAM_SupportedProtocols.FromXmlNode(nodeArray[i]);
				}
			}




			//process custom parameters
			customElements = new string[1];
			// Listing SupportedProtocols here keeps those elements out of the custom-child list,
			// so they are not decoded a second time as extensions.
			customElements[0] = "SupportedProtocols";
			arrayList = XmlUtil.GetXmlNodeCustomChildren(node, customElements, xns);
			if (arrayList != null)
			{
				for (int i = 0; i < arrayList.Count; i++)
				{
					// nodeList holds nodes already accepted, so a node that appears twice in
					// arrayList is added once. Nodes the factory cannot decode, or that
					// AddCustomParameter refuses, are skipped without error.
					if (!nodeList.Contains(arrayList[i]))
					{
						ICustom_Parameter param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)arrayList[i]);
						if (param != null)
						{						
							if (anInstance.AddCustomParameter(param))
							{
								nodeList.Add(arrayList[i]);
							}
						}
					}

				}
			}



			return anInstance;
		}

		#endregion From_XML

	}
}
