using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
	/// <summary>
	/// PARAM_WriteTransmitPower
	/// </summary>
	public class PARAM_WriteTransmitPower : PARAM_Custom
	{
		/// <summary>
		/// This returns the vendor identifier fixed in the constructor; it is shared with the other
		/// thingmagic parameters.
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

		/// <summary>
		/// This is a 16-bit value on the wire. Unlike the Boolean parameters, there is no reserved
		/// padding after it.
		/// </summary>
		public UInt16 WriteTransmitPower = 0;
		Int16 WriteTransmitPower_len = (Int16) 0; 


		// Parameters
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

		/// <summary>
		/// Vendor 26554, subtype 16. The decoder returns null unless both match.
		/// </summary>
		public PARAM_WriteTransmitPower()
		{
            VendorIdentifier = 26554;
            ParameterSubtype = 16;
		}

		/// <summary>
		/// A child is accepted when marked for this parameter or when it is exactly PARAM_Custom.
		/// Anything else makes the decoder stop collecting children.
		/// </summary>
		public Boolean AddCustomParameter(ICustom_Parameter param)
		{
			if (param is IWriteTransmitPower_Custom_Param)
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
			// In TLV form the 16 length bits are skipped now and written after the children, once
			// the size is known.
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

			// No padding follows this field, so a failed encode advances the cursor by nothing,
			// and the children start right after the subtype.
			try
			{
				// Encode field WriteTransmitPower
				align_bit_array = 
					Util.ConvertObjToBitArray(WriteTransmitPower, WriteTransmitPower_len);
				align_bit_array.CopyTo(bit_array, cursor);
				cursor += align_bit_array.Length;
			}	
			catch(Exception e)
			{
				// Not much of an else statement.  The variable isn't
				// encoded.  While that is unlikely for what you want
				// to do, it also is completely optional in LLRP.  So
				// we just carry on without it and go on with the
				// custom parameters.
			}
			
			// Encode all custom parameters
			if (null !=Custom)
			{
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
				// Header 64 + vendor 32 + subtype 32 + power 16 = 144 bits, so 18 bytes before any
				// children.
				length = Convert.ToUInt32((cursor - startOfField)/8);
				
				align_bit_array = Util.ConvertIntToBitArray(length, 16);
				align_bit_array.CopyTo(bit_array, startOfField+16);
			}

		}


		/// <summary>
		/// Convert the next section of the bit_array into a PARAM_WriteTransmitPower
		/// object.
		/// </summary>
		/// <param name="bit_array">BitArray from where to extract bits</param>
		/// <param name="cursor">point at which to start extracting bits.
		///         It will be incremented to after newly created object</param>
		/// <param name="length">min length required - in total bits - in bit_array</param>
		/// <returns>A new PARAM_WriteTransmitPower object with fields filled with
		///     "cursor" is a 
		///     value to indicate how far through the stream has been processed</returns>
		///
		public static PARAM_WriteTransmitPower FromBitArray(ref BitArray bit_array, ref Int32 cursor, Int32 length)
		{

			UInt16 param_length = 1;
			Int32 strt; 
			Int32 expectedType = 0;
			Object output;
			PARAM_WriteTransmitPower newParamObj = new PARAM_WriteTransmitPower();


		
			// Is there even enough bits to try and process
			if(cursor >= length)
				// signal we didn't get an object
				return null;

			strt = cursor;

			// peek ahead and determine is this TV or TLV encoding?
			newParamObj.tvCoding = bit_array[cursor];
			if(newParamObj.tvCoding)
			{
				// TV encoding is not supported for this parameter.
				return null;
			}

			cursor +=  6; // ignoring reserved bits for TLV
			expectedType = (Int32) Util.CalculateVal(ref bit_array, ref cursor, 10);
			// A type mismatch rewinds to strt and returns null, so the caller can try another
			// parameter class at the same spot.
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


			// After vendor and subtype match, a header that exceeds the buffer or the declared
			// length throws rather than returning null.
			if(cursor > length || cursor > stop) 
				throw new  Exception ("Input data is not a complete LLRP message");

			// So far so good, now let's try to fill the fields
			param_length = 16;			
			// decode Field WriteTransmitPower
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, 					
				out output, typeof(UInt16), param_length);
			newParamObj.WriteTransmitPower = (UInt16) output;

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

			strOutput = "<thingmagic:WriteTransmitPower";



			strOutput +="\r\n";

			// The default namespace is the core LLRP one and the thingmagic prefix the extension
			// one, and the xsi schemaLocation pairs the extension URI with the schema file.
			strOutput += string.Format("    xmlns=\"{0}\"\n","http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			strOutput += string.Format("    xmlns:{0}=\"{1}\"\n","thingmagic","http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			strOutput += string.Format("    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n");
			strOutput += string.Format("    xsi:schemaLocation=\"{0} {1}\"","http://www.thingmagic.com/ltk/schema/extension/xml/1.0/","http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd")
				+"\r\n>";
			strOutput +="\r\n";
			strOutput += "  " + "<thingmagic:WriteTransmitPower>" + Util.ConvertValueTypeToString(WriteTransmitPower, "u16", "") + "</thingmagic:WriteTransmitPower>";
			strOutput +="\r\n";
			if (null != Custom)
			{
				paramCount = Custom.Length;

				for (Int32 index = 0; index < paramCount; index++)
				{
					strOutput += Util.Indent(Custom[index].ToString());
				}

			}

			strOutput += "</thingmagic:WriteTransmitPower>";
			strOutput +="\r\n";

			return strOutput;
		}

		public static PARAM_WriteTransmitPower FromXmlNode(XmlNode node)
		{
			ArrayList xmlProcessedArray = new ArrayList();

			// The empty prefix and llrp map to the core namespace, and thingmagic maps to the
			// extension, for the custom-child search.
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

			PARAM_WriteTransmitPower newParamObj = new PARAM_WriteTransmitPower();

			String temp_string;
			

            //================ WriteTransmitPower ==============//
			temp_string = XmlUtil.GetNodeValue(node, "WriteTransmitPower");
			// Parsed with the "u16" format, so the text must be a number that fits in 16 bits for
			// the UInt16 cast.
			newParamObj.WriteTransmitPower = (UInt16) Util.ParseValueTypeFromString(temp_string, "u16", "");

			//================ Custom Parameter ==============//
			string[] prefix = {};
			ArrayList allCustomParams = XmlUtil.GetXmlNodeCustomChildren(node, prefix, nsmgr);
			if(null!=allCustomParams)
			{
				for (int j = 0; j < allCustomParams.Count; ++j)
				{
					// A node is added to the processed list only after AddCustomParameter accepts
					// it, so a node it refuses is dropped.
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


	} // PARAM_WriteTransmitPower 
} // ENCODER_NAMESPACE 
