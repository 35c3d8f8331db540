using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
	/// <summary>
	/// PARAM_ThingMagicAntennaDetection
	/// </summary>
	public class PARAM_ThingMagicAntennaDetection : PARAM_Custom,IGET_READER_CONFIG_RESPONSE_Custom_Param,ISET_READER_CONFIG_Custom_Param
	{
		/// <summary>
		/// This is the same vendor identifier as the other parameters, exposed for matching; the
		/// subtype sets this parameter apart.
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

		public Boolean AntennaDetection = false;
		Int16 AntennaDetection_len = (Int16) 0; 

		private const UInt16 param_reserved_len3 = 7;


		// Parameters
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

		/// <summary>
		/// Vendor 26554 with subtype 15. These two values are what FromBitArray checks before it
		/// decodes the AntennaDetection bit.
		/// </summary>
		public PARAM_ThingMagicAntennaDetection()
		{
            VendorIdentifier = 26554;
            ParameterSubtype = 15;
		}

		/// <summary>
		/// A child is accepted if it is marked for this parameter or is exactly PARAM_Custom.
		/// Subclasses of PARAM_Custom that lack the marker are refused.
		/// </summary>
		public Boolean AddCustomParameter(ICustom_Parameter param)
		{
			if (param is IThingMagicAntennaDetection_Custom_Param)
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
			// The TLV branch leaves 16 bits for the length, which is written back at
			// startOfField+16 after the children are encoded.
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

			// If the field encode throws, nothing is written for the flag, but the reserved bits
			// still advance the cursor by 7.
			try
			{
				// Encode field AntennaDetection
				align_bit_array = 
					Util.ConvertObjToBitArray(AntennaDetection, AntennaDetection_len);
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
				// The byte length covers the whole parameter, from the header through the
				// children. With no children it is 136 bits / 8 = 17 bytes.
				length = Convert.ToUInt32((cursor - startOfField)/8);
				
				align_bit_array = Util.ConvertIntToBitArray(length, 16);
				align_bit_array.CopyTo(bit_array, startOfField+16);
			}

		}


		/// <summary>
		/// Convert the next section of the bit_array into a PARAM_ThingMagicAntennaDetection
		/// object.
		/// </summary>
		/// <param name="bit_array">BitArray from where to extract bits</param>
		/// <param name="cursor">point at which to start extracting bits.
		///         It will be incremented to after newly created object</param>
		/// <param name="length">min length required - in total bits - in bit_array</param>
		/// <returns>A new PARAM_ThingMagicAntennaDetection object with fields filled with
		///     "cursor" is a 
		///     value to indicate how far through the stream has been processed</returns>
		///
		public static PARAM_ThingMagicAntennaDetection FromBitArray(ref BitArray bit_array, ref Int32 cursor, Int32 length)
		{

			UInt16 param_length = 1;
			Int32 strt; 
			Int32 expectedType = 0;
			Object output;
			PARAM_ThingMagicAntennaDetection newParamObj = new PARAM_ThingMagicAntennaDetection();


		
			// Is there even enough bits to try and process
			if(cursor >= length)
				// signal we didn't get an object
				return null;

			strt = cursor;

			// peek ahead and determine is this TV or TLV encoding?
			newParamObj.tvCoding = bit_array[cursor];
			// Only TLV is accepted. A set first bit means another encoding, and the cursor is not
			// moved.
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


			// Once the vendor and subtype match, a header that runs past the buffer or past its
			// own declared length is treated as a broken message, not as a miss.
			if(cursor > length || cursor > stop) 
				throw new  Exception ("Input data is not a complete LLRP message");

			// So far so good, now let's try to fill the fields
			param_length = 1;			
			// decode Field AntennaDetection
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, 					
				out output, typeof(Boolean), param_length);
			newParamObj.AntennaDetection = (Boolean) output;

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

			strOutput = "<thingmagic:ThingMagicAntennaDetection";



			strOutput +="\r\n";

			// The core LLRP namespace is the default, for unprefixed custom children, and the
			// extension namespace is under the thingmagic prefix; element names here use the prefix.
			strOutput += string.Format("    xmlns=\"{0}\"\n","http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			strOutput += string.Format("    xmlns:{0}=\"{1}\"\n","thingmagic","http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			strOutput += string.Format("    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n");
			strOutput += string.Format("    xsi:schemaLocation=\"{0} {1}\"","http://www.thingmagic.com/ltk/schema/extension/xml/1.0/","http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd")
				+"\r\n>";
			strOutput +="\r\n";
			strOutput += "  " + "<thingmagic:AntennaDetection>" + Util.ConvertValueTypeToString(AntennaDetection, "u1", "") + "</thingmagic:AntennaDetection>";
			strOutput +="\r\n";
			if (null != Custom)
			{
				paramCount = Custom.Length;

				for (Int32 index = 0; index < paramCount; index++)
				{
					strOutput += Util.Indent(Custom[index].ToString());
				}

			}

			strOutput += "</thingmagic:ThingMagicAntennaDetection>";
			strOutput +="\r\n";

			return strOutput;
		}

		public static PARAM_ThingMagicAntennaDetection FromXmlNode(XmlNode node)
		{
			ArrayList xmlProcessedArray = new ArrayList();

			// Core LLRP and thingmagic prefixes are registered so custom child lookups can resolve
			// either namespace.
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

			PARAM_ThingMagicAntennaDetection newParamObj = new PARAM_ThingMagicAntennaDetection();

			String temp_string;
			

            //================ AntennaDetection ==============//
			temp_string = XmlUtil.GetNodeValue(node, "AntennaDetection");
			// Parsed as "u1" to match the 1-bit wire field. The result is cast straight to
			// Boolean.
			newParamObj.AntennaDetection = (Boolean) Util.ParseValueTypeFromString(temp_string, "u1", "");

			//================ Custom Parameter ==============//
			string[] prefix = {};
			ArrayList allCustomParams = XmlUtil.GetXmlNodeCustomChildren(node, prefix, nsmgr);
			if(null!=allCustomParams)
			{
				for (int j = 0; j < allCustomParams.Count; ++j)
				{
					// Accepted nodes are recorded, so each XML child is added at most once.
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


	} // PARAM_ThingMagicAntennaDetection 
} // ENCODER_NAMESPACE 
