using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
/// <summary>
/// PARAM_ThingMagicCustomInventorySpecID
/// </summary>
	public class PARAM_ThingMagicCustomInventorySpecID : PARAM_Custom
		, IAccessSpec_Custom_Param
	{
		public UInt32 InventorySpecId = 0;
		private short InventorySpecId_len = 0;

		// Constructor
		public PARAM_ThingMagicCustomInventorySpecID() : base()
		{
			VendorIdentifier = 26554;
			ParameterSubtype = 183;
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

		// Writes the I object as a binary stream to the supplied bit_array
		public override void ToBitArray(ref Boolean[] bit_array, ref int cursor)
		{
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
				// InventorySpecId_len is always 0 here. A failure in the conversion is ignored and
				// leaves the cursor where it was, so the length written below only covers the
				// header.
				BitArray uInt32InventorySpecIdArray = Util.ConvertObjToBitArray(InventorySpecId, InventorySpecId_len);  // Prepare the bit array
				uInt32InventorySpecIdArray.CopyTo(bit_array, cursor);  // Write it in
				cursor += uInt32InventorySpecIdArray.Length;
			}
			catch
			{
			}




			// Byte length is back-filled at begin + 16: 16 header bits, 64 vendor/subtype bits and
			// 32 ID bits make 112 bits, which is 14 bytes.
			if(!tvCoding)
			{
			//************ Length ****************
				uint fieldLength = (uint)(cursor - begin) / 8;
				BitArray lengthArray = Util.ConvertIntToBitArray(fieldLength, 16);  // Prepare the bit array
				lengthArray.CopyTo(bit_array, begin + 16); // Write it in
			}
		} // end of function





		public static PARAM_ThingMagicCustomInventorySpecID FromBitArray(
				ref System.Collections.BitArray bit_array,
				ref int cursor,
				int length)
		{
			// Returns null on incomplete input, TV coding, or a type, vendor or subtype mismatch.
			// Every mismatch rewinds the cursor. A TV-coded parameter returns without rewinding,
			// but the cursor has not moved at that point.
			if(cursor >= length) return null; // We define null as incomplete

			int binary_length = 0;
			int returnCursor = cursor;
			Object obj;

			PARAM_ThingMagicCustomInventorySpecID result = new PARAM_ThingMagicCustomInventorySpecID();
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
                binary_length = 32;
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out obj, typeof(System.UInt32), binary_length);
                result.InventorySpecId = (UInt32)obj;
			}
			else
			{
				throw new Exception("Input data is not a complete LLRP message");
			}


	// Decoding stops right after the ID. Extra bytes inside the declared length are not consumed
	// here.
	return result; // So it can be used to insert from the calling function
		} // end of fromBitArray


		#region XmlFunctions

		public override string ToString()
		{
			String result = ("<" + "thingmagic:ThingMagicCustomInventorySpecID");    		// Open tag
			result += "\r\n";
			result += String.Format("    xmlns=\"{0}\"\n", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			result += String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			result += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			result += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
			result += "\r\n";

			result += "  <" + "thingmagic:InventorySpecId" + ">"
				+ Util.ConvertValueTypeToString(InventorySpecId, "u32","")
				+ "</" + "thingmagic:InventorySpecId" + ">";
			result += "\r\n";


			result += "</" + "thingmagic:ThingMagicCustomInventorySpecID" + ">";    		// Close tag
			result += "\r\n";

			return result;
		} // end of ToString


		public static PARAM_ThingMagicCustomInventorySpecID FromXmlNode( XmlNode node )
		{
			XmlNamespaceManager nsMgr =
					new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nsMgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");			nsMgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");




			//*** PARAM_ThingMagicCustomInventorySpecID:
			PARAM_ThingMagicCustomInventorySpecID result = new PARAM_ThingMagicCustomInventorySpecID();


			// *** THINGMAGICCUSTOMINVENTORYSPECID_INVENTORYSPECID ***
			result.InventorySpecId = (UInt32)Util.ParseValueTypeFromString(XmlUtil.GetNodeValue(node, "InventorySpecId"), "u32", "");

			return result;
		} // end of fromXmlnode function
		#endregion
	} // end of class
} // end of namespace
