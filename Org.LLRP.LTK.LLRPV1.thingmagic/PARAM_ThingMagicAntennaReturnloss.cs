using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
/// <summary>
/// PARAM_ThingMagicAntennaReturnloss
/// </summary>
	public class PARAM_ThingMagicAntennaReturnloss : PARAM_Custom
		, IGET_READER_CONFIG_RESPONSE_Custom_Param
	{
		public PARAM_ReturnlossValue[] ReturnlossValue = null;

		// Constructor
		public PARAM_ThingMagicAntennaReturnloss() : base()
		{
			VendorIdentifier = 26554;
			ParameterSubtype = 181;
		}
		public uint VENDOR_ID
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
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		/// <summary>
		/// Accepts only parameters marked as allowed inside this one, or a plain PARAM_Custom (the
		/// exact type, not a subclass). The return value tells the decoders whether the parameter
		/// was taken.
		/// </summary>
		public  bool AddCustomParameter(
		  ICustom_Parameter param  )
		{
			//  check every list to add the custom param
            if (param as IThingMagicAntennaReturnloss_Custom_Param != null)
            {
                Custom.Add(param);
                return true;
            }
            else
            {
                if (param.GetType().Equals(typeof(PARAM_Custom)))
                {
                    Custom.Add(param);
                    return true;
                }
            }
			return false;
		}


		// Writes the I object as a binary stream to the supplied bit_array
		public override void ToBitArray(ref Boolean[] bit_array, ref int cursor)
		{
			int arrayCount;
			int begin = cursor;  //update message length

			//1. Add marker bit for TV encoding
			if(tvCoding)
			{
				bit_array[cursor] = true;   // Sets the bit
				cursor += 1;

				//2. Type
				BitArray typeArray = Util.ConvertIntToBitArray((uint)typeID, 7);  
				typeArray.CopyTo(bit_array, cursor);
				cursor += 7;
			}
			else
			{
				// The TLV header is 6 reserved bits, a 10-bit type and a 16-bit length. The length
				// bits are skipped here and filled in at the end of this method.
				cursor += 6;	//Skip unused bits
				//2. Type
				BitArray typeArray = Util.ConvertIntToBitArray((uint)typeID, 10);

				typeArray.CopyTo(bit_array, cursor);
				cursor += 10;

				//3. placeholder bits for the length
				cursor += 16; 
			}

			BitArray uIntVendorIdentifierArray = Util.ConvertIntToBitArray(VendorIdentifier, 32);
			uIntVendorIdentifierArray.CopyTo(bit_array, cursor);
			cursor += 32;

			BitArray uIntParameterSubtypeArray = Util.ConvertIntToBitArray(ParameterSubtype, 32);
			uIntParameterSubtypeArray.CopyTo(bit_array, cursor);
			cursor += 32;


			if(ReturnlossValue != null)
			{
				arrayCount = ReturnlossValue.Length;
				for(int i = 0; i < arrayCount; i++)
				{
					ReturnlossValue[i].ToBitArray(ref bit_array, ref cursor);
				}
			}
			
			if(Custom != null)
			{
				arrayCount = Custom.Length;
				for(int i = 0; i < arrayCount; i++)
				{
					Custom[i].ToBitArray(ref bit_array, ref cursor);
				}
			}

			// The 16-bit length is written last, once the children have been encoded, into the
			// placeholder at begin + 16. It counts whole bytes from the start of this parameter's
			// header. For example, with no children, the 16 header bits and 64 vendor/subtype bits
			// give 80 bits, so the length is 10.
			if(!tvCoding)
			{
			//************ Length ****************
				uint fieldLength = (uint)(cursor - begin) / 8;
				BitArray lengthArray = Util.ConvertIntToBitArray(fieldLength, 16);  // Prepare the bit array
				lengthArray.CopyTo(bit_array, begin + 16); // Write it in
			}
		} // end of function





		public static PARAM_ThingMagicAntennaReturnloss FromBitArray(
				ref System.Collections.BitArray bit_array,
				ref int cursor,
				int length)
		{
			// A null return means either the input is incomplete or the bits are not this
			// parameter. Callers use it to try the next candidate decoder.
			if(cursor >= length) return null; // We define null as incomplete

			int returnCursor = cursor;

			ArrayList ReturnlossValueList = new ArrayList();
			PARAM_ThingMagicAntennaReturnloss result = new PARAM_ThingMagicAntennaReturnloss();
			int paramEndPosition;
			uint curVendorIdentifier;
			uint curParameterSubtype;
			int curParameterType;
			result.tvCoding = bit_array[cursor];

			if(result.tvCoding)
			{
				//attempting to decode a tv parameter as tlv
				return null;
			}

			cursor += 6;	//Add 6 for reserved bits	
			curParameterType = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);

			if (curParameterType != result.TypeID)
			{
				//if the given type is not this type - return null
				cursor = returnCursor;
				return null;
			}
			//get the length of the parameters
			result.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
			//calculate end position of parameter for custom parameters
			paramEndPosition = (returnCursor + (8*result.length));
			curVendorIdentifier = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
			curParameterSubtype = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);

			//if the parameter is not this parameter - return Null
				if(result.VendorIdentifier != curVendorIdentifier || result.ParameterSubtype != curParameterSubtype)
				{
				    cursor = returnCursor;
					return null;
				}


			ReturnlossValueList = new ArrayList();
			PARAM_ReturnlossValue returnlossValue;
			// Entries are read greedily until the next bits no longer decode as a ReturnlossValue.
			// That entry's decoder rewinds the cursor when the type or subtype does not match.
			while(null != (returnlossValue = PARAM_ReturnlossValue.FromBitArray(
				ref bit_array,
				ref cursor, 
				length)))
			{
				ReturnlossValueList.Add(returnlossValue);
			}

			// ReturnlossValue stays null when there are no entries, not an empty array. ToBitArray
			// and ToString both accept either.
			if(ReturnlossValueList.Count > 0)
			{
				result.ReturnlossValue = (PARAM_ReturnlossValue[])ReturnlossValueList.ToArray(typeof(PARAM_ReturnlossValue));
			}
			while(true)
			{
				int returnLoopCursor = cursor;
				Boolean found_custom = false;
				// Any trailing custom parameter is accepted only if it ends within this
				// parameter's declared length and AddCustomParameter takes it. Otherwise the
				// cursor is rewound so the caller can try the bits itself.
				ICustom_Parameter param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
				if( null != param)
				{
					// make sure we don't struggle past the end of the 
					// encoded custom parameter.
					if (cursor <= paramEndPosition)
					{
						if(result.AddCustomParameter(param))
						{
							found_custom = true;
						}
					}
				}
				if(!found_custom)
				{
					//the parameter was not a valid custom parameter - break
					cursor = returnLoopCursor;
					break;
				}
			}
	return result; // So it can be used to insert from the calling function
		} // end of fromBitArray


		#region XmlFunctions

		public override string ToString()
		{
			int arrayLength;
			String result = ("<" + "thingmagic:ThingMagicAntennaReturnloss");    		// Open tag
			result += "\r\n";
			result += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			result += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			result += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			result += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
			result += "\r\n";



			if(ReturnlossValue != null)
			{
				arrayLength = ReturnlossValue.Length;
				for(int i = 0; i < arrayLength; i++)
				{
					result += Util.Indent(ReturnlossValue[i].ToString());
				}
			}
			if(Custom != null)
			{
				arrayLength = Custom.Length;
				for(int i = 0; i < arrayLength; i++)
				{
					result += Util.Indent(Custom[i].ToString());
				}
			}
			result += "</" + "thingmagic:ThingMagicAntennaReturnloss" + ">";    		// Close tag
			result += "\r\n";

			return result;
		} // end of ToString


		public static PARAM_ThingMagicAntennaReturnloss FromXmlNode( XmlNode node )
		{
			ArrayList seenNodes = new ArrayList();

			XmlNamespaceManager nsMgr =
					new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nsMgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");			nsMgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");




			//*** PARAM_ThingMagicAntennaReturnloss:
			PARAM_ThingMagicAntennaReturnloss result = new PARAM_ThingMagicAntennaReturnloss();


			// *** PARAM_ReturnlossValue ***
			XmlNodeList ReturnlossValueList = XmlUtil.GetXmlNodes(node, "ReturnlossValue", nsMgr);
			if(ReturnlossValueList.Count > 0)
			{
				result.ReturnlossValue = new PARAM_ReturnlossValue[ReturnlossValueList.Count];
				for(int i = 0; i < ReturnlossValueList.Count; i++)
				{
					result.ReturnlossValue[i] = PARAM_ReturnlossValue.FromXmlNode(ReturnlossValueList[i]);
				}
			}



			string[] SkipNameArray = new string[1];
			SkipNameArray[0] = "ReturnlossValue";
			// ReturnlossValue elements are skipped because they were decoded above. Every other
			// child element is offered to the custom-parameter factory.
			ArrayList CustomList = XmlUtil.GetXmlNodeCustomChildren(node,
				SkipNameArray, nsMgr);
				if(CustomList != null)
				{
					for(int i = 0; i < CustomList.Count; i++)
				{
					//skip seen nodes - the node could already have been handled in a different parameter
					if(seenNodes.Contains(CustomList[i]))
						continue;
					ICustom_Parameter param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)CustomList[i]);
					if( null != param)
					{
						if(result.AddCustomParameter(param))
						{
						seenNodes.Add(CustomList[i]);
					}
				}
				}
			}			return result;
		} // end of fromXmlnode function
		#endregion
	} // end of class
} // end of namespace
