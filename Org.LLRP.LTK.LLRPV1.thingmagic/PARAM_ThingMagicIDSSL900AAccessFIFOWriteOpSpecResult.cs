/*
 * Encodes and decodes a custom LLRP parameter that reports an access operation's outcome as an
 * 8-bit result code and a 16-bit OpSpecID, followed by any extension custom parameters. ToBitArray
 * writes the header, vendor identifier and subtype, result, OpSpecID and children, then fills in
 * the byte length. FromBitArray reads them in the same order, checks the bounds before each fixed
 * field and collects children until one is refused. ToString and FromXmlNode write and read the
 * XML element, and AddCustomParameter decides which children either decoder keeps.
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
/// <para>PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult CustomParameter.</para>
/// </summary>
[Serializable]
public  class PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult : PARAM_Custom, IAccessCommandOpSpecResult_Custom_Param
{
			
	/// <summary>
	/// Encoded with Result_len bits and decoded as an 8-bit unsigned value cast to the enum.
	/// </summary>
	public ENUM_ThingMagicCustomTagOpSpecResultType Result;
	/// <summary>
	/// Encode-side width of Result in bits; FromBitArray uses its own constant of 8.
	/// </summary>
	short @Result_len= 8; 
	public ushort OpSpecID;
	/// <summary>
	/// Width argument given to ConvertObjToBitArray for OpSpecID; FromBitArray reads this field as
	/// 16 bits.
	/// </summary>
	short OpSpecID_len = 0; 
	public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
	public uint VENDOR_ID{
			get {return this.VendorIdentifier;}
    }
	public uint SUB_TYPE {
			get {return this.ParameterSubtype;}
    }
	public PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult()
	{
		this.VendorIdentifier = 26554;
		// ToBitArray writes these values, and FromBitArray rejects input carrying any other vendor
		// identifier or subtype.
		this.ParameterSubtype = 114;

		this.OpSpecID = 0; 

	}

	/// <summary>
	/// A child is kept if it implements this result's custom-parameter interface or is exactly
	/// PARAM_Custom; anything else returns false and ends the decoder's child loop.
	/// </summary>
	public bool AddCustomParameter (ICustom_Parameter param) 
	{
		IThingMagicIDSSL900AAccessFIFOWriteOpSpecResult_Custom_Param p = param as IThingMagicIDSSL900AAccessFIFOWriteOpSpecResult_Custom_Param; 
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
		// Saved so the length slot at old_cursor + 16 can be filled after the body is written.
		int old_cursor = cursor;
		int len;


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

// Result must come before OpSpecID because FromBitArray reads them in that order.
try{
			BitArray ResultArray = Util.ConvertObjToBitArray(this.Result, this.Result_len); 
			ResultArray.CopyTo(bit_array, cursor);
			cursor += ResultArray.Length;
}
catch(Exception e) { e.ToString(); }

try{
			BitArray OpSpecIDArray = Util.ConvertObjToBitArray(this.OpSpecID, this.OpSpecID_len); 
			OpSpecIDArray.CopyTo(bit_array, cursor);
			cursor += OpSpecIDArray.Length;
}
catch(Exception e) { e.ToString(); }
		if(Custom !=null){
		   int i=0, parameter_number =this.Custom.Length;
		   for (i=0; i<parameter_number; i++)
		   {
		      this.Custom[i].ToBitArray(ref (bit_array), ref (cursor));
		   }
		
		}

		if(!tvCoding)
		{
		   // With no children, header 32 bits, vendor and subtype 64, Result 8 and a 16-bit
		   // OpSpecID give 120 bits, so 15 is written into the length slot.
		   len = (cursor-old_cursor) / 8;
		   BitArray len_array = Util.ConvertIntToBitArray((uint)(len), 16);
		   len_array.CopyTo(bit_array, old_cursor + 16);
		}
	} // end ToBitArray


/// <summary>
/// <para>Instantiates a new PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult from an LLRP bit array.</para>
/// </summary>
public static new PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult FromBitArray (ref BitArray bit_array, ref int cursor, int length)
{
		// An exhausted buffer returns null and leaves the cursor where it was.
		if(cursor >= length) return null;

		int	fieldLen; 
		object ValObj;
		int old_cursor = cursor;
		PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult res = new PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult(); 
		int param_type = 0; 

		// Only TLV is decoded; a set first bit returns null.
		res.tvCoding = bit_array[cursor];
		if(res.tvCoding)
		{
			// Custom Param without tv implemented
			return null;
		}
		cursor += 6;
		param_type = (int)Util.CalculateVal(ref bit_array, ref cursor, 10); 
		if(param_type != res.TypeID) 
		{ 
			// Rewinding lets the caller try a different parameter decoder from the same bit
			// position.
			cursor = old_cursor; 
			return null; 
		}

		res.length  = (ushort)Util.DetermineFieldLength(ref bit_array, ref (cursor)); 
		// Bit position where this parameter ends, taken from its declared byte length; fixed
		// fields and children must stay within it.
		int end_position = old_cursor+res.length*8;
		uint tmp_vendorId = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
		uint tmp_subType = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
		if((res.VendorIdentifier!=tmp_vendorId) || (res.ParameterSubtype != tmp_subType)){ 
			cursor = old_cursor; 
			return null; 
		} 

		// This check and the one after Result treat the input as incomplete when the cursor has
		// passed the buffer end or end_position.
		if (cursor > length || cursor > end_position)
		{
		   throw new System.Exception("Input data is not a complete LLRP message");
		}
		// get (Result_len)
		fieldLen =  8;
	 
		Util.ConvertBitArrayToObj(ref (bit_array), ref (cursor), out (ValObj), typeof(UInt32), fieldLen);
		// The 8-bit value is boxed as UInt32, so it is unboxed as UInt32 before the cast to the
		// enum.
		res.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)(UInt32)ValObj;
		if (cursor > length || cursor > end_position)
		{
		   throw new System.Exception("Input data is not a complete LLRP message");
		}
		// get (OpSpecID_len)
		fieldLen =  16;
	 
		Util.ConvertBitArrayToObj(ref (bit_array), ref (cursor), out (ValObj), typeof(UInt16), fieldLen);
		res.OpSpecID = (ushort)ValObj;
		// Loop stops at the first child that fails to decode, ends past end_position or is
		// refused, and rewinds to that child's start.
		while(true)
		{
		      Boolean isSuccessfullyDecoded = false;
		      int param_old_cursor = cursor;
		      ICustom_Parameter custom_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
		      if(custom_param!=null)
				{
					if (cursor <= end_position)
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
		string str = "<thingmagic:ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult";
			str+="\r\n";
			str+= String.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			str+= String.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			str+= "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str+= String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n";
			str+= ">";
			str+= "\r\n";


		int i;
		// Result is written by its enum name, which is the form FromXmlNode parses back with
		// Enum.Parse.
		str+= "  <thingmagic:Result>"+ this.Result.ToString()+"</thingmagic:Result>";
		str+= "\r\n";
		str+= "  <thingmagic:OpSpecID>"+ Util.ConvertValueTypeToString(this.OpSpecID, "u16", "")+"</thingmagic:OpSpecID>";
		str+= "\r\n";
		if(this.Custom!=null){
		   int parameter_N =this.Custom.Length;
		   for (i=0; i<parameter_N; i++)
		   {
		      str+= Util.Indent(this.Custom[i].ToString());
		   }
		}
		str+= "</thingmagic:ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult>";
		str += "\r\n";
		   
		return str;
}

   /// <summary>
   /// Reads Result and OpSpecID from their child elements, then passes the children to the
   /// custom-parameter factory and keeps those AddCustomParameter accepts.
   /// </summary>
   public static PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult FromXmlNode(XmlNode node)
   {
   	ArrayList arrayList = new ArrayList();
   	string strVal;
   XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
       ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
       ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
       ns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
       PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult res = new PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult();
       
       strVal = XmlUtil.GetNodeValue(node, "Result");
       // Enum.Parse takes a member name or a numeric string and throws ArgumentException for any
       // other text.
       res.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)Enum.Parse(typeof(ENUM_ThingMagicCustomTagOpSpecResultType), strVal);
       strVal = XmlUtil.GetNodeValue(node, "OpSpecID");
       res.OpSpecID = (UInt16)Util.ParseValueTypeFromString(strVal, "u16", "");
		// No child names are excluded, because this element has no nested standard parameter.
		string[] tmp_exclude_str = {}; 
		ArrayList custom_param_list = XmlUtil.GetXmlNodeCustomChildren(node, tmp_exclude_str, ns); 
 		// checks for vendor tag
		if(custom_param_list != null)
		{
			for(int tmp_index = 0; tmp_index < custom_param_list.Count; tmp_index ++)
			{ 
				// Nodes already accepted are recorded in arrayList so a repeated entry is not
				// added twice.
				if(!arrayList.Contains(custom_param_list[tmp_index]))
				{
					ICustom_Parameter tmp_custom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)custom_param_list[tmp_index]); 
					if(tmp_custom!=null)
					{
						if(res.AddCustomParameter(tmp_custom))
						{
							arrayList.Add(custom_param_list[tmp_index]); 
						}
					}
				}
			}
		}

   	return res;
   }
}

} // end namespace
