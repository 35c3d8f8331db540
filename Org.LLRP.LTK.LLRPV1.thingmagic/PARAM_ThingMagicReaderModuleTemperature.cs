/*
 * Carries one byte, ReaderModuleTemperature, plus optional extensions, and converts them to and
 * from the LLRP binary form, XML text and an XmlNode. It implements the custom-parameter
 * interfaces for the reader-config response and the set-config message, the same kind of interface
 * test the AddCustomParameter methods here use to admit extensions. The binary layout is a TLV
 * header whose length is filled in once encoding ends, the vendor and subtype words, the byte, and
 * then each extension. The decoder returns null and rewinds on any header mismatch, so other
 * decoders can try the same bits.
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
	public class PARAM_ThingMagicReaderModuleTemperature :PARAM_Custom,IGET_READER_CONFIG_RESPONSE_Custom_Param, ISET_READER_CONFIG_Custom_Param
	{

		#region Constructor


    /// <summary>
    /// Construtor
    /// </summary>
		public PARAM_ThingMagicReaderModuleTemperature ()
		{
			// The constructor fixes the vendor and subtype pair, which FromBitArray compares with
			// the decoded pair before it claims the bits.
			VendorIdentifier = 26554;
			ParameterSubtype = 13;
		}



		#endregion Constructor


		#region Private Members

		private Int16 ReaderModuleTemperature_len = 0;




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
		///  Length = 0
		/// </summary>
		public byte ReaderModuleTemperature = 0;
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

			// Accepts an extension that implements
			// IThingMagicReaderModuleTemperature_Custom_Param, or one whose runtime type is
			// exactly PARAM_Custom. Any other type returns false, which ends the binary decode
			// loop or skips the XML node. A null param would throw at GetType.
			if (param as IThingMagicReaderModuleTemperature_Custom_Param != null)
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
			// Start position, used at the end to compute the byte length and to find the length
			// slot at temp + 16.
			int temp = cursor;

			//TV coding
			if (tvCoding)
			{
				//Valid bit
				bit_array[cursor] = true;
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
				// TLV form: 6 reserved bits are skipped, the 10-bit type follows, and the 16-bit
				// length slot is left to be filled once the size is known.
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
			//begin encoding ReaderModuleTemperature

			{

				try
				{
					// The field width is taken from the conversion result, because the cursor
					// moves by tmp.Length. If the conversion throws, nothing is written and the
					// cursor stays where it was.
					tmp = Util.ConvertObjToBitArray(this.ReaderModuleTemperature, ReaderModuleTemperature_len);
					tmp.CopyTo(bit_array, cursor);
					cursor = cursor + tmp.Length;
				} catch{}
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
				// Byte count of everything written since temp. Example: with no extensions and an
				// 8-bit field this is (96 + 8) / 8 = 13. The integer division drops any bits that
				// do not fill a whole byte.
				tmp = Util.ConvertIntToBitArray(length, 16);
				tmp.CopyTo(bit_array, temp + 16);
			}
		}
		#endregion Encoding_Methods


		#region Decoding_Methods

		/// <summary>
		/// static method to decode from bit array to PARAM_ThingMagicReaderModuleTemperature
		/// </summary>
		/// <param name="bit_array">input bit array</param>
		/// <param name="cursor">cursor for current position</param>
		/// <param name="length">the whole bit array length</param>
		/// <returns>PARAM_ThingMagicReaderModuleTemperature, null if decode fail</returns>
		public static PARAM_ThingMagicReaderModuleTemperature FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			// Returns null at or past the end of the input, so a caller's loop can stop.
			if (cursor >= length) return null;

			ushort len = 1;
			int temp = cursor;
			int endCursor;


			PARAM_ThingMagicReaderModuleTemperature anInstance = new PARAM_ThingMagicReaderModuleTemperature();
			int paramType = 0;
            object objReaderModuleTemperature;			

			// Stores the first bit in tvCoding and tests it. A TV-coded parameter is refused
			// before the cursor moves.
			if (anInstance.tvCoding = bit_array[cursor])
			{
				return null;
			}

			cursor = cursor + 6;
			paramType = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
			if (paramType != anInstance.TypeID)
			{
				// Rewinds on a type mismatch so the same bits can be offered to another decoder.
				cursor = temp;
				return null;
			}

			anInstance.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
			endCursor = temp + anInstance.length * 8;
			//get all field values and itemType values
			uint vendor = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
			uint subtype = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);


			// The vendor and subtype words must also match. Otherwise the cursor is rewound and
			// null is returned.
			if (anInstance.VendorIdentifier != vendor || anInstance.ParameterSubtype != subtype)
			{
				cursor = temp;
				return null;
			}				
			// Once the header has matched, input that ends early, or a stated length shorter than
			// the 96 header bits, is an exception rather than a null.
			if (cursor > length || cursor > endCursor)
			{
                throw new Exception("Input data is not a complete LLRP message");
			}

			len = 8;


            // Reads 8 bits as a byte. The unboxing cast on the next line needs the object to be a
            // boxed System.Byte, which the typeof argument asks for.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objReaderModuleTemperature, typeof(System.Byte), len);
            anInstance.ReaderModuleTemperature=(byte)objReaderModuleTemperature;

			//process custom parameters
			while (true)
			{
				// Saves the cursor. A decode failure, an extension that ends past endCursor, or a
				// refusal by AddCustomParameter restores it and ends the loop.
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

			string text = "<thingmagic:ThingMagicReaderModuleTemperature";
			text += "\r\n";
			text += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			text += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");		
			text += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			text += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
			text += "\r\n";
			                                                   
			// The "u8" tag formats the byte as element text, and FromXmlNode reads it back with
			// the same tag.
			text += "  <thingmagic:ReaderModuleTemperature>" + Util.ConvertValueTypeToString(this.ReaderModuleTemperature, "u8", "") + "</thingmagic:ReaderModuleTemperature>" ;

			text += "\r\n";														   

			if (Custom != null)
			{
				arrayLen = Custom.Length;
				for (i = 0; i < arrayLen; i++)
				{
					text += Util.Indent(Custom[i].ToString());
				}
			}
			
			text += "</thingmagic:ThingMagicReaderModuleTemperature>";
			text += "\r\n";

			return text;
		}

		#endregion to_string_xml

		#region From_XML

		/// <summary>
		/// parse XML node to local parameter
		/// </summary>
    /// <param name="node">XmlNode</param>
		/// <returns>PARAM_ThingMagicReaderModuleTemperature</returns>
		public static PARAM_ThingMagicReaderModuleTemperature FromXmlNode(XmlNode node)
		{
			ArrayList nodeList = new ArrayList();
			ArrayList arrayList;
			string[] customElements;

			XmlNamespaceManager xns =
				new XmlNamespaceManager(node.OwnerDocument.NameTable);
			xns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			xns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			xns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

			PARAM_ThingMagicReaderModuleTemperature anInstance = new PARAM_ThingMagicReaderModuleTemperature();

			//text
            string ReaderModuleTemperatureStr = XmlUtil.GetNodeValue(node, "ReaderModuleTemperature");
            // The unboxing cast succeeds only if the parser returns a boxed System.Byte. Any other
            // boxed type throws InvalidCastException.
            anInstance.ReaderModuleTemperature=(System.Byte)Util.ParseValueTypeFromString(ReaderModuleTemperatureStr, "u8","");





			//process custom parameters
			customElements = new string[0];
			// The exclusion list is empty, so every child element is offered to the factory. Only
			// those that decode and pass AddCustomParameter are kept, each at most once through
			// nodeList.
			arrayList = XmlUtil.GetXmlNodeCustomChildren(node, customElements, xns);
			if (arrayList != null)
			{
				for (int i = 0; i < arrayList.Count; i++)
				{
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
