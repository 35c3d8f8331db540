using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
	/// <summary>
	/// PARAM_sendSelect
	/// </summary>
	public class PARAM_sendSelect : PARAM_Custom
	{
		/// <summary>
		/// The vendor identifier is fixed by the constructor, so this and SUB_TYPE only expose it
		/// for matching a decoded custom parameter.
		/// </summary>
		public UInt32 VENDOR_ID
		{
			get
			{
				return VendorIdentifier;
			}
		}
		public UInt32 SUB_TYPE
		{
			get {
				return ParameterSubtype;
			}
		}

		public Boolean selectValue = false;
		Int16 selectValue_len = (Int16) 0; 

		private const UInt16 param_reserved_len3 = 7;


		// Parameters
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

		/// <summary>
		/// The constructor fixes vendor 26554 and subtype 178; FromBitArray rejects any input whose
		/// vendor or subtype differs from these.
		/// </summary>
		public PARAM_sendSelect()
		{
            VendorIdentifier = 26554;
            ParameterSubtype = 178;
		}

		/// <summary>
		/// Only parameters marked for this parameter, or plain PARAM_Custom instances (never
		/// subclasses), are kept. A false return makes the decoders stop or skip that child.
		/// </summary>
		public Boolean AddCustomParameter(ICustom_Parameter param)
		{
			if (param is IsendSelect_Custom_Param)
			{
				Custom.Add(param);
				return true;
			}
			if (param.GetType() == typeof(PARAM_Custom))
			{
				Custom.Add(param);
				return true;
			}
			return false;
		}

		public override void ToBitArray(ref Boolean[] bit_array, ref Int32 cursor)
		{
			Int32 startOfField;
			BitArray align_bit_array;
			

			startOfField = cursor;
			// In TLV form the 16-bit length field is left blank here and filled in at the end,
			// once the size of every child is known.
			if (tvCoding)
			{
				// TV type so let's flag that in the bit_array
				bit_array[cursor]=true;
				cursor++;

				// The type is 7 bits
				align_bit_array = Util.ConvertIntToBitArray((UInt32)typeID, 7);
				align_bit_array.CopyTo(bit_array, cursor);
				cursor += 7;
			}
			else
			{
				// Not T, so bump ahead skipping 6 reserved bits
				cursor += 6;

				// TLV type is 10 bits
				align_bit_array = Util.ConvertIntToBitArray((UInt32)typeID, 10);
				align_bit_array.CopyTo(bit_array, cursor);
				cursor += 10;

				// because of the TLV format, we also need to put in 
				// a bitfield indicating the length of the field.
				// we don't know it yet, so just bump ahead 16
				cursor += 16;
			}

			align_bit_array = Util.ConvertIntToBitArray(VendorIdentifier, 32);
			align_bit_array.CopyTo(bit_array, cursor);
			cursor += 32;

			align_bit_array = Util.ConvertIntToBitArray(ParameterSubtype, 32);
			align_bit_array.CopyTo(bit_array, cursor);
			cursor += 32;

			// A failed field encode advances the cursor only by the 7 reserved bits, so the
			// field's bit position is left out of the output.
			try
			{
				// Encode field selectValue
				align_bit_array = 
					Util.ConvertObjToBitArray(selectValue, selectValue_len);
				align_bit_array.CopyTo(bit_array, cursor);
				cursor += align_bit_array.Length;
			}	
			catch(Exception e)
			{
				// Not much of an else statement.  The variable isn't
				// encoded.  While that is unlikely for what you want
				// to do, it also is completely optional in LLRP.  So
				// we just carry on without it.  We really do need to
				// catch the error so that we can increment the cursor
				// by the 7 bits of reserved padding
			}
			// record that all reserved bits were set to 0 
			cursor += param_reserved_len3;
			
			// Encode all custom parameters
			if (null !=Custom)
			{
				// Each child writes itself and advances the shared cursor, so the children come
				// out in list order.
				Int32 paramCount = Custom.Length;

				for (Int32 index = 0; index < paramCount; index++)
				{
					Custom[index].ToBitArray(ref bit_array, ref cursor);
				}

			}


			// insert length val if TLV
			if(!tvCoding)
			{
				// The current location, minus where we started, is the length of this field
				UInt32 length; 
				// Length is in bytes, counted from the start of this parameter. Header 64 + vendor
				// 32 + subtype 32 + flag 1 + reserved 7 = 136 bits, so 17 bytes with no children.
				// Integer division drops a trailing part byte.
				length = Convert.ToUInt32((cursor - startOfField)/8);
				
				align_bit_array = Util.ConvertIntToBitArray(length, 16);
				// The length goes at startOfField+16, just after the 6 reserved and 10 type bits
				// skipped in the TLV branch.
				align_bit_array.CopyTo(bit_array, startOfField+16);
			}

		}


		/// <summary>
		/// Convert the next section of the bit_array into a PARAM_sendSelect
		/// object.
		/// </summary>
		/// <param name="bit_array">BitArray from where to extract bits</param>
		/// <param name="cursor">point at which to start extracting bits.
		///         It will be incremented to after newly created object</param>
		/// <param name="length">min length required - in total bits - in bit_array</param>
		/// <returns>A new PARAM_sendSelect object with fields filled with
		///     "cursor" is a 
		///     value to indicate how far through the stream has been processed</returns>
		///
		public static PARAM_sendSelect FromBitArray(ref BitArray bit_array, ref Int32 cursor, Int32 length)
		{

			UInt16 param_length = 1;
			Int32 strt; 
			Int32 expectedType = 0;
			Object output;
			PARAM_sendSelect newParamObj = new PARAM_sendSelect();


		
			// Is there even enough bits to try and process
			if(cursor >= length)
				// signal we didn't get an object
				return null;

			strt = cursor;

			// peek ahead and determine is this TV or TLV encoding?
			newParamObj.tvCoding = bit_array[cursor];
			// TV encoding is refused, so the cursor is left at strt with only the first bit read.
			if(newParamObj.tvCoding)
			{
				// TV encoding is not supported for this parameter.
				return null;
			}

			cursor +=  6; // ignoring reserved bits for TLV
			expectedType = (Int32) Util.CalculateVal(ref bit_array, ref cursor, 10);
			if (expectedType != newParamObj.TypeID)
			{
				// still need to reset the cursor
				cursor = strt;
				return null;
			}


			// the first 16 bits of TLV encoded parameters is the length (in BYTES).
			// Note that we're testing for TLV since we returned if TV.  This way we
			// know we can read the length with confidence.
		 
			newParamObj.length = 
				(UInt16) Util.DetermineFieldLength(ref bit_array, ref cursor); 

			// now that we know it configure a "stop" variable to keep track
			Int32 stop = strt + (newParamObj.length*8); 

			// at this point, we should have enough information to determine if this is right kind of variable
			// Check the VendorID
			UInt32 vendId = 0;
			vendId =
				(UInt32) 
				Util.CalculateVal(ref bit_array, ref cursor, 32);
			if (newParamObj.VendorIdentifier != vendId)
			{
				// still need to reset the cursor
				cursor = strt;
				return null;
			}

			// Check the ParameterSubtype
			UInt32 subType = 0;
			subType = 
				(UInt32) 
				Util.CalculateVal(ref bit_array, ref cursor, 32);
			if (newParamObj.ParameterSubtype != subType)
			{
				// still need to reset the cursor
				cursor = strt;
				return null;
			}


			// This throws rather than returning null, because the header has already matched this
			// parameter and the declared length cannot hold it.
			if(cursor > length || cursor > stop) 
				throw new  Exception ("Input data is not a complete LLRP message");

			// So far so good, now let's try to fill the fields
			param_length = 1;			
			// decode Field selectValue
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, 					
				out output, typeof(Boolean), param_length);
			newParamObj.selectValue = (Boolean) output;

			// don't forget to account for reserved values
			cursor += param_reserved_len3;
			// grab any custom parameters
			while (true)
			{
				// we don't know how many Custom Parameters are specified 
				// but we've reached the end of the bitstream of this object
				// when out cursor is >= to the stream that was passed in.
				// We need to remember where we are so we can
				// decode the subparameter, reset and move to the next
				// parameter.
				Int32 tryStrt = cursor;
				bool passed = false;
				ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
				if (null != customParam)
				{
					// If this field is within the bounds of this module we process it.
					// If not (>= or < stop) then we stay at this level and may try to
					// deserialize it again as a subsequent message.
					if (cursor <= stop)
					{
						if(newParamObj.AddCustomParameter(customParam))
						{
							passed = true;
						}
					}
				}

				if(!passed)
				{
					cursor = tryStrt;
					break;
				}
			}

			return newParamObj;
		}


		public override String ToString()
		{
			Int32 paramCount; 
			String strOutput;

			strOutput = "<thingmagic:sendSelect";



			strOutput +="\r\n";

			// The default namespace is the core LLRP one, for bare custom children, and the
			// thingmagic prefix names the extension one.
			strOutput += string.Format("    xmlns=\"{0}\"\n","http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			strOutput += string.Format("    xmlns:{0}=\"{1}\"\n","thingmagic","http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			strOutput += string.Format("    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n");
			strOutput += string.Format("    xsi:schemaLocation=\"{0} {1}\"","http://www.thingmagic.com/ltk/schema/extension/xml/1.0/","http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd")
				+"\r\n>";
			strOutput +="\r\n";
			strOutput += "  " + "<thingmagic:selectValue>" + Util.ConvertValueTypeToString(selectValue, "u1", "") + "</thingmagic:selectValue>";
			strOutput +="\r\n";
			if (null != Custom)
			{
				paramCount = Custom.Length;

				for (Int32 index = 0; index < paramCount; index++)
				{
					strOutput += Util.Indent(Custom[index].ToString());
				}

			}

			strOutput += "</thingmagic:sendSelect>";
			strOutput +="\r\n";

			return strOutput;
		}

		public static PARAM_sendSelect FromXmlNode(XmlNode node)
		{
			ArrayList xmlProcessedArray = new ArrayList();

			// The empty prefix and "llrp" both map to the core LLRP namespace, so a custom child
			// can be found under either.
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

			PARAM_sendSelect newParamObj = new PARAM_sendSelect();

			String temp_string;
			

            //================ selectValue ==============//
			temp_string = XmlUtil.GetNodeValue(node, "selectValue");
			// Parsed as "u1". The text must parse as a 1-bit value, or the Boolean cast fails.
			newParamObj.selectValue = (Boolean) Util.ParseValueTypeFromString(temp_string, "u1", "");

			//================ Custom Parameter ==============//
			string[] prefix = {};
			ArrayList allCustomParams = XmlUtil.GetXmlNodeCustomChildren(node, prefix, nsmgr);
			if(null!=allCustomParams)
			{
				for (int j = 0; j < allCustomParams.Count; ++j)
				{
					// A node is marked as processed only after it is accepted, so a node that is
					// refused is skipped and not added.
					if (!xmlProcessedArray.Contains(allCustomParams[j])) 
					{
						ICustom_Parameter customParam =
							(ICustom_Parameter) CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter(
							(XmlNode) allCustomParams[j]);
						if (null != customParam)
						{
							if(newParamObj.AddCustomParameter(customParam))
							{
								xmlProcessedArray.Add(allCustomParams[j]);
							}
						}
					}
				}
			}
			return newParamObj;
		}


	} // PARAM_sendSelect 
} // ENCODER_NAMESPACE 
