using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
/// <summary>
/// PARAM_ReturnlossValue
/// </summary>
	public class PARAM_ReturnlossValue : PARAM_Custom
		, IThingMagicAntennaReturnloss_Custom_Param
	{
		public Byte Port = 0;
		private short Port_len = 0;
		public Int32 Value = 0;
		private short Value_len = 0;

		// Constructor
		public PARAM_ReturnlossValue() : base()
		{
			VendorIdentifier = 26554;
			ParameterSubtype = 182;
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
		public  bool AddCustomParameter(
		  ICustom_Parameter param  )
		{
			//  check every list to add the custom param
            if (param as IReturnlossValue_Custom_Param != null)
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


			try
			{
				// Port_len and Value_len stay 0 in this class. Any exception from the conversion
				// is swallowed, and in that case the cursor does not advance for that field.
				BitArray uInt8PortArray = Util.ConvertObjToBitArray(Port, Port_len);  // Prepare the bit array
				uInt8PortArray.CopyTo(bit_array, cursor);  // Write it in
				cursor += uInt8PortArray.Length;
			}
			catch
			{
			}


			try
			{
				BitArray sInt32ValueArray = Util.ConvertObjToBitArray(Value, Value_len);  // Prepare the bit array
				sInt32ValueArray.CopyTo(bit_array, cursor);  // Write it in
				cursor += sInt32ValueArray.Length;
			}
			catch
			{
			}


			if(Custom != null)
			{
				arrayCount = Custom.Length;
				for(int i = 0; i < arrayCount; i++)
				{
					Custom[i].ToBitArray(ref bit_array, ref cursor);
				}
			}

			// Back-fills the byte length into the placeholder. Header, vendor and subtype (80
			// bits) plus Port (8) and Value (32) make 120 bits, so the length is 15 when there are
			// no custom children.
			if(!tvCoding)
			{
			//************ Length ****************
				uint fieldLength = (uint)(cursor - begin) / 8;
				BitArray lengthArray = Util.ConvertIntToBitArray(fieldLength, 16);  // Prepare the bit array
				lengthArray.CopyTo(bit_array, begin + 16); // Write it in
			}
		} // end of function





		public static PARAM_ReturnlossValue FromBitArray(
				ref System.Collections.BitArray bit_array,
				ref int cursor,
				int length)
		{
			if(cursor >= length) return null; // We define null as incomplete

			int binary_length = 0;
			int returnCursor = cursor;
			Object obj;

			PARAM_ReturnlossValue result = new PARAM_ReturnlossValue();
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


			// No need to check the type_num of subsequent fields
			// because their position is fixed and they are not optional
			// otherwise, you should check the TypeNum of the following fields
			if (cursor <= length && cursor <= (paramEndPosition))
			{
                binary_length = 8;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out obj, typeof(System.Byte), binary_length);
                result.Port = (Byte)obj;
			}
			else
			{
				throw new Exception("Input data is not a complete LLRP message");
			}
			// No need to check the type_num of subsequent fields
			// because their position is fixed and they are not optional
			// otherwise, you should check the TypeNum of the following fields
			if (cursor <= length && cursor <= (paramEndPosition))
			{
                // Value is read as a signed 32-bit integer, so negative readings keep their sign.
                binary_length = 32;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out obj, typeof(System.Int32), binary_length);
                result.Value = (Int32)obj;
			}
			else
			{
				throw new Exception("Input data is not a complete LLRP message");
			}

			
			while(true)
			{
				int returnLoopCursor = cursor;
				Boolean found_custom = false;
				// Trailing custom parameters must end at or before paramEndPosition. Anything else
				// is left unread for the enclosing decoder.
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
			String result = ("<" + "thingmagic:ReturnlossValue");    		// Open tag
			result += "\r\n";
			result += String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			result += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			result += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			result += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
			result += "\r\n";

			result += "  <" + "thingmagic:Port" + ">"
				+ Util.ConvertValueTypeToString(Port, "u8","")
				+ "</" + "thingmagic:Port" + ">";
			result += "\r\n";

			result += "  <" + "thingmagic:Value" + ">"
				+ Util.ConvertValueTypeToString(Value, "s32","")
				+ "</" + "thingmagic:Value" + ">";
			result += "\r\n";



			if(Custom != null)
			{
				arrayLength = Custom.Length;
				for(int i = 0; i < arrayLength; i++)
				{
					result += Util.Indent(Custom[i].ToString());
				}
			}
			result += "</" + "thingmagic:ReturnlossValue" + ">";    		// Close tag
			result += "\r\n";

			return result;
		} // end of ToString


		public static PARAM_ReturnlossValue FromXmlNode( XmlNode node )
		{
			ArrayList seenNodes = new ArrayList();

			XmlNamespaceManager nsMgr =
					new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nsMgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");			nsMgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");




			//*** PARAM_ReturnlossValue:
			PARAM_ReturnlossValue result = new PARAM_ReturnlossValue();


			// *** RETURNLOSSVALUE_PORT ***
			result.Port = (Byte)Util.ParseValueTypeFromString(XmlUtil.GetNodeValue(node, "Port"), "u8", "");

			// *** RETURNLOSSVALUE_VALUE ***
			result.Value = (Int32)Util.ParseValueTypeFromString(XmlUtil.GetNodeValue(node, "Value"), "s32", "");

			// There are no named children to skip, so every remaining child element is tried as a
			// custom parameter.
			string[] SkipNameArray = new string[0];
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
