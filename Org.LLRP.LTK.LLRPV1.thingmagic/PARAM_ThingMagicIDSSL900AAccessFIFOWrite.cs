/*
 * Encodes and decodes a custom LLRP access-command parameter in both the binary bit-array form and
 * the XML form. The parameter holds an optional nested command-request parameter, a byte payload
 * to write and any further custom parameters. ToBitArray writes the header, vendor identifier and
 * subtype, then the nested request, the payload and the custom children, and last fills the byte
 * length into the header. FromBitArray reads the same fields in the same order and returns null
 * when the type, vendor identifier or subtype differs from the constructor's values. ToString and
 * FromXmlNode write and read the XML element, and both decoders use AddCustomParameter to decide
 * which extension children to keep.
 */
using System;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1.Diagnostic;
namespace Org.LLRP.LTK.LLRPV1.thingmagic
{

/// <summary>
/// <para>PARAM_ThingMagicIDSSL900AAccessFIFOWrite CustomParameter.</para>
/// </summary>
[Serializable]
public  class PARAM_ThingMagicIDSSL900AAccessFIFOWrite : PARAM_Custom, IAccessCommandOpSpec_Custom_Param
{
			
	/// <summary>
	/// Optional nested parameter; when null it is left out of both the binary encoding and the XML
	/// output.
	/// </summary>
	public PARAM_ThingMagicIDSSL900ACommandRequest ThingMagicIDSSL900ACommandRequest;
	public uint VENDOR_ID{
			get {return this.VendorIdentifier;}
    }
	public uint SUB_TYPE {
			get {return this.ParameterSubtype;}
    }
	/// <summary>
	/// Starts as an empty array rather than null, so the encoder's null check passes and a 16-bit
	/// count is still written for an empty payload.
	/// </summary>
	public ByteArray writePayLoad = new ByteArray(); 
	/// <summary>
	/// Passed as the field width when the payload bytes are converted in ToBitArray; nothing shown
	/// here changes it.
	/// </summary>
	short writePayLoad_len = 0; 
	public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

	public PARAM_ThingMagicIDSSL900AAccessFIFOWrite()
	{
		// ToBitArray writes these fixed values, and FromBitArray requires the same two values in
		// its input: any other pair rewinds the cursor and yields null.
		this.VendorIdentifier = 26554;
		this.ParameterSubtype = 113;

	}

	/// <summary>
	/// A child is accepted only if it implements this parameter's custom-parameter interface or is
	/// exactly PARAM_Custom, since the type test is an exact match and not an inheritance check;
	/// false tells the decoders to stop or skip it.
	/// </summary>
	public bool AddCustomParameter (ICustom_Parameter param) 
	{
		IThingMagicIDSSL900AAccessFIFOWrite_Custom_Param p = param as IThingMagicIDSSL900AAccessFIFOWrite_Custom_Param; 
		if (p != null)
		{
			this.Custom.Add(param); 
			return true;
		}

		if (param.GetType() == typeof(PARAM_Custom))
		{
			this.Custom.Add(param); 
			return true;
		} 
		return false; 
	}

	/// <summary>
	/// <para>Encodes this instance into an LLRP bitArray.</para>	
	/// </summary>
	public override void ToBitArray (ref bool[] bit_array, ref int cursor) 
	{
		// Kept so the 16-bit length slot at old_cursor + 16 can be filled once the whole body is
		// written.
		int old_cursor = cursor;
		int len;


		// TV form is a one-bit marker plus a 7-bit type; TLV form is 6 reserved bits, a 10-bit
		// type and a 16-bit length slot that is filled at the end.
		if(tvCoding){
		   bit_array[cursor] = true;
		   cursor++;
		
		   BitArray cTypeID = Util.ConvertIntToBitArray((uint)(this.typeID), 7);
		   cTypeID.CopyTo(bit_array, cursor);
		   cursor +=7;
		}else{
		
		   //prefix
		   cursor += 6;
		   
		   // type
		   BitArray cTypeID = Util.ConvertIntToBitArray((uint)(this.typeID), 10);
		   cTypeID.CopyTo(bit_array, cursor);
		   cursor +=10;
		   
		   //length place holder
		   cursor +=16;
		}
		//VendorIdentifier
		BitArray cVendorIdentifier = Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
		cVendorIdentifier.CopyTo(bit_array, cursor);
		cursor += 32;

		//ParameterSubtype
		BitArray cParameterSubtype = Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
		cParameterSubtype.CopyTo(bit_array, cursor);
		cursor += 32;

		if(ThingMagicIDSSL900ACommandRequest!=null)
		{
		   ((Parameter)this.ThingMagicIDSSL900ACommandRequest).ToBitArray(ref bit_array, ref cursor);
		}
		if(writePayLoad !=null)
			{
			try{
		// The byte count goes before the bytes, and FromBitArray reads it back with
		// DetermineFieldLength before decoding the array.
		BitArray writePayLoad_array = Util.ConvertIntToBitArray((uint)this.writePayLoad.Count, 16);
		writePayLoad_array.CopyTo(bit_array, cursor);
		cursor += 16;
		writePayLoad_array = Util.ConvertObjToBitArray(this.writePayLoad, this.writePayLoad_len); 
		writePayLoad_array.CopyTo(bit_array, cursor);
		cursor += writePayLoad_array.Length;
				}
			catch(Exception){} 
			}
		if(Custom !=null){
		   int i=0, parameter_number =this.Custom.Length;
		   for (i=0; i<parameter_number; i++)
		   {
		      this.Custom[i].ToBitArray(ref (bit_array), ref (cursor));
		   }
		
		}

		if(!tvCoding)
		{
		   // Length runs from the start of the header to the cursor, in bytes; e.g. header 32
		   // bits, vendor and subtype 64 and an empty payload's 16-bit count, with no request and
		   // no children, give 112 bits, so 14 is written.
		   len = (cursor-old_cursor) / 8;
		   BitArray len_array = Util.ConvertIntToBitArray((uint)(len), 16);
		   len_array.CopyTo(bit_array, old_cursor + 16);
		}
	} // end ToBitArray


/// <summary>
/// <para>Instantiates a new PARAM_ThingMagicIDSSL900AAccessFIFOWrite from an LLRP bit array.</para>
/// </summary>
public static new PARAM_ThingMagicIDSSL900AAccessFIFOWrite FromBitArray (ref BitArray bit_array, ref int cursor, int length)
{
		// Returns null without moving the cursor when it is already at or past the end of the
		// data.
		if(cursor >= length) return null;

		int	fieldLen; 
		object ValObj;
		int old_cursor = cursor;
		PARAM_ThingMagicIDSSL900AAccessFIFOWrite res = new PARAM_ThingMagicIDSSL900AAccessFIFOWrite(); 
		int paramType = 0; 

		// Only the TLV form is decoded, so a set first bit ends decoding with null.
		res.tvCoding = bit_array[cursor];
		if(res.tvCoding)
		{
			// Custom Param without tv implemented
			return null;
		}
		cursor += 6;
		paramType = (int)Util.CalculateVal(ref bit_array, ref cursor, 10); 
		if(paramType != res.TypeID) 
		{ 
			// Rewinding on a type mismatch lets the caller try another decoder at the same
			// position.
			cursor = old_cursor; 
			return null; 
		}

		res.length  = (ushort)Util.DetermineFieldLength(ref bit_array, ref (cursor)); 
		// Bit position where this parameter ends by its declared byte length; the nested request
		// and custom children must not run past it.
		int reservedBitsUntil = old_cursor+res.length*8;
		uint tmp_vendorId = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
		uint tmp_subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
		if((res.VendorIdentifier!=tmp_vendorId) || (res.ParameterSubtype != tmp_subType)){ 
			cursor = old_cursor; 
			return null; 
		} 

		res.ThingMagicIDSSL900ACommandRequest = PARAM_ThingMagicIDSSL900ACommandRequest.FromBitArray(ref (bit_array), ref (cursor), length);
		// Once the nested request is read, the cursor must lie within both the buffer and this
		// parameter's own length, or the input is treated as incomplete.
		if (cursor > length || cursor > reservedBitsUntil)
		{
		   throw new System.Exception("Input data is not a complete LLRP message");
		}
		// get the payload length
		fieldLen = Util.DetermineFieldLength(ref (bit_array), ref (cursor));

         Util.ConvertBitArrayToObj(ref (bit_array), ref (cursor), out (ValObj), typeof(ByteArray), fieldLen);
		res.writePayLoad = (ByteArray)ValObj;
		// Custom children are read until one fails to decode, ends past reservedBitsUntil or is
		// refused by AddCustomParameter; the cursor then goes back to that child's start so the
		// caller sees it unread.
		while(true)
		{
		      Boolean isSuccessfullyDecoded = false;
		      int param_old_cursor = cursor;
		      ICustom_Parameter custom_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
		      if(custom_param!=null)
				{
					if (cursor <= reservedBitsUntil)
					{
						if(res.AddCustomParameter(custom_param))
						{
							isSuccessfullyDecoded = true;
						}
					}
				}
		      if (isSuccessfullyDecoded == false)
		      {
		         cursor = param_old_cursor;
		         break;
		      }
		}
		return res;
}

		/// <summary>
		/// <para>Represents this instance as a String.</para>	
		/// </summary>
		public override String ToString(){
		string str = "<thingmagic:ThingMagicIDSSL900AAccessFIFOWrite";
			str+="\r\n";
			// The default maps to the core LLRP namespace and the thingmagic prefix to the vendor
			// extension namespace so the element can be read back on its own.
			str+= String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			str+= String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			str+= "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str+= String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n";
			str+= ">";
			str+= "\r\n";


		int i;
		if(this.ThingMagicIDSSL900ACommandRequest!=null)
		{
		   // The nested request and each custom child are indented inside this element; the
		   // payload is written as an unsigned 8-bit vector.
		   str+= Util.Indent(((Parameter)this.ThingMagicIDSSL900ACommandRequest).ToString());
		}
		if(this.writePayLoad!=null){
		   str+= "  <thingmagic:writePayLoad>"+ Util.ConvertArrayTypeToString(this.writePayLoad, "u8v", "")+"</thingmagic:writePayLoad>";
		   str+= "\r\n";
		}
		if(this.Custom!=null){
		   int parameter_N =this.Custom.Length;
		   for (i=0; i<parameter_N; i++)
		   {
		      str+= Util.Indent(this.Custom[i].ToString());
		   }
		}
		str+= "</thingmagic:ThingMagicIDSSL900AAccessFIFOWrite>";
		str += "\r\n";
		   
		return str;
}

   /// <summary>
   /// Takes only the first nested request element found, parses writePayLoad as a u8 vector and
   /// passes the remaining children to the custom-parameter factory.
   /// </summary>
   public static PARAM_ThingMagicIDSSL900AAccessFIFOWrite FromXmlNode(XmlNode node)
   {
   	ArrayList arrayList = new ArrayList();
   	string strVal;
   XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
       ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
       ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
       ns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
       PARAM_ThingMagicIDSSL900AAccessFIFOWrite res = new PARAM_ThingMagicIDSSL900AAccessFIFOWrite();
       
       XmlNodeList subnodes;

       subnodes = XmlUtil.GetXmlNodes(node, "ThingMagicIDSSL900ACommandRequest", ns);
       

      if (subnodes.Count > 0)
      {
         res.ThingMagicIDSSL900ACommandRequest = PARAM_ThingMagicIDSSL900ACommandRequest.FromXmlNode(subnodes[0]);
      }

       strVal = XmlUtil.GetNodeValue(node, "writePayLoad");
       res.writePayLoad = (ByteArray)Util.ParseArrayTypeFromString(strVal, "u8v", "");
		// Excluded so the nested request element is not decoded a second time as a custom
		// parameter.
		string[] tmp_exclude_str = {"ThingMagicIDSSL900ACommandRequest"}; 
		ArrayList custom_nodes = XmlUtil.GetXmlNodeCustomChildren(node, tmp_exclude_str, ns); 
 		// checks for vendor tag
		if(custom_nodes != null)
		{
			for(int tmp_index = 0; tmp_index < custom_nodes.Count; tmp_index ++)
			{ 
				// arrayList holds the nodes already accepted, so a node that appears twice in the
				// list is added only once.
				if(!arrayList.Contains(custom_nodes[tmp_index]))
				{
					ICustom_Parameter tmp_custom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)custom_nodes[tmp_index]); 
					if(tmp_custom!=null)
					{
						if(res.AddCustomParameter(tmp_custom))
						{
							arrayList.Add(custom_nodes[tmp_index]); 
						}
					}
				}
			}
		}

   	return res;
   }
}

} // end namespace
