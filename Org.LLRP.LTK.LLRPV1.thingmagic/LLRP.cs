/*
 * Converts two vendor-specific LLRP custom parameters, an untraceable-authentication command and
 * the TAM1 authentication data nested inside it, between object fields, a bit-level binary form
 * and XML. Each class encodes with ToBitArray by writing a header, the vendor identifier and
 * subtype, its own fields, and then any nested and generic custom parameters. FromBitArray
 * reverses this and checks the type, vendor and subtype before reading any field. When the bits
 * belong to some other parameter it rewinds the cursor, so a caller can try another decoder on the
 * same bits. ToString emits XML text and FromXmlNode reads it back, handing extra child elements
 * to CustomParamDecodeFactory and keeping only those AddCustomParameter accepts.
 */
using System;
using System.Collections;
using System.Xml;
using DataType = Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.thingmagic{

/// <summary>
/// Holds an authentication type, a 32-bit access password, an optional nested TAM1 data parameter
/// and a list of extra custom parameters; the constructor fixes the vendor identifier and subtype
/// that decoding requires to match.
/// </summary>
public class PARAM_ThingMagicNXPUntraceableAuthentication : PARAM_Custom, 
                        IAccessCommandOpSpec_Custom_Param, 
                        IThingMagicNXPUntraceable_Custom_Param, 
                        ICustom_Parameter, DataType.IParameter 
{
   
	/// <summary>
	/// Read-only views of the vendor identifier and subtype set in the constructor; both are
	/// written by every binary encoding and compared when decoding.
	/// </summary>
	public uint VENDOR_ID
	{
	    get
	    {
	        return this.VendorIdentifier;
	    }
	}
	
	public uint SUB_TYPE
	{
	    get
	    {
	        return this.ParameterSubtype;
	    }
	}
    /// <summary>
    /// On the wire this is an 8-bit field, matching authType_len here and the decoder's sizeofInt
    /// of 8. In XML it is the enum member's name, since ToString writes the name and FromXmlNode
    /// parses it with Enum.Parse.
    /// </summary>
    public ENUM_ThingMagicCustomNXPUntraceableAuthType authType;
    private short authType_len = 8;
    /// <summary>
    /// Decoded from the binary form as a 32-bit unsigned value and from XML as a u32 string.
    /// </summary>
    public uint accessPassword = 0;
    private short accessPassword_len = 0;
    /// <summary>
    /// Readonly, so the list object itself is never replaced. During decoding, entries get in only
    /// through AddCustomParameter, and both encoders emit them after the named fields.
    /// </summary>
    public readonly DataType.CustomParameterArrayList Custom = new DataType.CustomParameterArrayList();
    /// <summary>
    /// Optional. When null, ToBitArray and ToString skip it, and FromBitArray leaves it null when
    /// the next bits are not a matching TAM1 parameter.
    /// </summary>
    public PARAM_ThingMagicNXPTAM1AuthenticationData ThingMagicNXPTAM1AuthenticationData;
    public PARAM_ThingMagicNXPUntraceableAuthentication() 
	{
		this.VendorIdentifier = 0x000067BA;
		this.ParameterSubtype = 0x9e;
    }
	/// <summary>
	/// Accepts a parameter that implements this class's custom-parameter interface, or one whose
	/// runtime type is exactly PARAM_Custom; a subclass of PARAM_Custom without the interface is
	/// refused. Duplicates are not checked, and a false return makes the decoders stop and rewind.
	/// </summary>
	public bool AddCustomParameter(ICustom_Parameter param)
	{
		if(param is IThingMagicNXPUntraceableAuthentication_Custom_Param)
		{
		   	this.Custom.Add(param); 
			return true;
		}

		// Try invalid parameters

		else if(param.GetType() == typeof(PARAM_Custom))
		{
		   	this.Custom.Add(param); 
			return true;
		}

		return false;
	}
    /// <summary>
    /// Writes into a caller-supplied bool array starting at cursor and leaves cursor just past
    /// everything written; the array must already be large enough for the whole parameter,
    /// including nested ones.
    /// </summary>
    public override void ToBitArray (ref bool[] bit_array, ref int cursor)
    {
		// Kept so the length slot can be found and the byte count worked out after the body is
		// written.
		int startCursor = cursor;

		BitArray temp;
		// TV form is one set flag bit plus a 7-bit type, 8 bits in all, with no length slot. TLV
		// form skips 6 bits, writes a 10-bit type and leaves 16 bits empty for the length.
		if(this.tvCoding)
		{
			bit_array[cursor] = true;
			cursor++;
			temp = DataType.Util.ConvertIntToBitArray(this.typeID, 7);
			temp.CopyTo(bit_array, cursor);
			cursor += 7;
		}
		else
		{
			cursor += 6;
			temp = DataType.Util.ConvertIntToBitArray(this.typeID, 10);
			temp.CopyTo(bit_array, cursor);
			cursor += 10;
			cursor += 16;
		}
		
		temp = DataType.Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
		temp.CopyTo(bit_array, cursor);
		cursor += 32;
		temp = DataType.Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
		temp.CopyTo(bit_array, cursor);
		cursor += 32;

		// An exception while converting or copying a field is swallowed before cursor advances, so
		// that field then contributes no bits and later fields shift up.
		try
		{
			temp = DataType.Util.ConvertObjToBitArray(this.authType, this.authType_len);
			temp.CopyTo(bit_array, cursor);
			cursor += temp.Length;

		}
		catch(Exception){}

		try
		{
			temp = DataType.Util.ConvertObjToBitArray(this.accessPassword, this.accessPassword_len);
			temp.CopyTo(bit_array, cursor);
			cursor += temp.Length;

		}
		catch(Exception){}

		// The nested parameter goes before the generic custom list, which is the same order
		// FromBitArray reads them in.
		if( this.ThingMagicNXPTAM1AuthenticationData != null)
		{
			this.ThingMagicNXPTAM1AuthenticationData.ToBitArray(ref bit_array, ref cursor);
		}

		if ( this.Custom != null)
		{
			int count = this.Custom.Length;
			for ( int k=0; k<count; k++) 
			this.Custom[k].ToBitArray(ref bit_array, ref cursor);
		}

		if(!this.tvCoding)
		{
			// The length is only known once every field and nested parameter has been written, so
			// it is back-filled into the 16 bits reserved at startCursor + 16, after the 6 reserved bits
			// and the 10-bit type. It counts bytes, so the written bit total must be a multiple of
			// 8. For example, a header of 32 bits plus 32 for the vendor, 32 for the subtype and 8
			// for authType gives 104 bits, which is 13 bytes.
			uint len = (uint) (cursor - startCursor)/8;
			temp = DataType.Util.ConvertIntToBitArray(len, 16);
			temp.CopyTo(bit_array, startCursor + 16);
		}
	}

	/// <summary>
	/// Decodes one parameter at cursor from bits that end at length. It returns null with cursor
	/// back at its start when the bits are not this parameter, and throws when the header matches
	/// but the data runs past an end.
	/// </summary>
	public static PARAM_ThingMagicNXPUntraceableAuthentication FromBitArray(ref BitArray bit_array, 
                                   ref int cursor, int length)
    {

		// Nothing is left to read, and cursor is untouched.
		if( cursor >= length)
			return null;

		int sizeofInt = 0;
		int startCursor = cursor;
		object var;
		PARAM_ThingMagicNXPUntraceableAuthentication decodedParam = new PARAM_ThingMagicNXPUntraceableAuthentication();
		int paramType;

		decodedParam.tvCoding = bit_array[cursor];

		// Only the TLV form is decoded; cursor has not moved yet, so returning null here leaves it
		// unchanged.
		if(decodedParam.tvCoding)
			return null;
		else
			cursor += 6;


		paramType = (int)DataType.Util.CalculateVal(ref bit_array, ref cursor, 10);
		//If not the expected type then return from here.
		if(paramType != decodedParam.TypeID)
		{
			//reset the cursor to start position
			cursor = startCursor;
			return null;
		}

		// Reads the length that ToBitArray back-filled, counted in bytes from startCursor; a
		// length of 13 puts paramEndIndex at startCursor + 104.
		decodedParam.length = (ushort)DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
		int paramEndIndex = startCursor + decodedParam.length * 8 ;

		//Check whether the Vendor id and paramter subtype
		uint VendorId = (uint)DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
		uint ParamSubType = (uint)DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
		// A matching type number is not taken as enough. The vendor and subtype must match too;
		// otherwise cursor rewinds so another decoder can try the same bits.
		if(decodedParam.VendorIdentifier != VendorId || decodedParam.ParameterSubtype != ParamSubType)
		{
			//reset the cursor to start position
			cursor = startCursor;
			return null;
		}
	  
		// cursor may not pass either the end of the input or the end declared by the length field.
		if(cursor > length || cursor > paramEndIndex)
		{
			throw new Exception("Input data is not a complete LLRP message");
		}

		sizeofInt = 8; 
		DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out var, typeof(uint), sizeofInt);
		// var holds a boxed uint, so it is unboxed as uint before the conversion to the enum.
		decodedParam.authType = (ENUM_ThingMagicCustomNXPUntraceableAuthType)(uint)var;
		if(cursor > length || cursor > paramEndIndex)
		{
			throw new Exception("Input data is not a complete LLRP message");
		}

		sizeofInt = 32; 
		DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out var, typeof(uint), sizeofInt);
		decodedParam.accessPassword = (uint)var;

		// This returns null and leaves cursor in place when the next bits are not a TAM1
		// parameter, so the loop below starts from the same spot either way.
		decodedParam.ThingMagicNXPTAM1AuthenticationData = PARAM_ThingMagicNXPTAM1AuthenticationData.FromBitArray(ref bit_array, ref cursor, length); 

		// Collects trailing custom parameters until one fails to decode, ends past paramEndIndex,
		// or is refused by AddCustomParameter. cursor is then put back before that attempt, so the
		// caller can decode those bits as a sibling.
		while(true)
		{
			int oldIndex = cursor;
			bool success = false;

            ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
            if(customParam != null)
            {
                if(cursor <= paramEndIndex)
                {

                    if(decodedParam.AddCustomParameter(customParam))
                        success = true;
                }
            }
			
		   if(!success)
		   {
			   cursor = oldIndex;
			   break;
		   }
		}

		return decodedParam;
	}
	/// <summary>
	/// Builds an XML element with namespace declarations, then one child per field, then any nested
	/// parameters indented by Util.Indent.
	/// </summary>
	public override string ToString()
	{
		string strOut;
		strOut =  "<thingmagic:ThingMagicNXPUntraceableAuthentication";
		strOut += "\r\n";
		strOut += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		strOut += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
		strOut += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
		strOut += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd")+"\r\n>";
		strOut += "\r\n";

		// The enum member name is written, which is the form Enum.Parse in FromXmlNode expects.
		strOut += "  <thingmagic:authType>" + this.authType.ToString() + "</thingmagic:authType>";
		strOut += "\r\n";
		
		strOut += "  <thingmagic:accessPassword>" + DataType.Util.ConvertValueTypeToString(this.accessPassword, "u32", "") + "</thingmagic:accessPassword>";
		strOut += "\r\n";

		if(this.ThingMagicNXPTAM1AuthenticationData != null)
		{
			strOut += DataType.Util.Indent(this.ThingMagicNXPTAM1AuthenticationData.ToString());
		}
		if ( this.Custom != null)
		{
			int count = this.Custom.Length;
			for ( int k=0; k<count; k++)
				strOut+=DataType.Util.Indent(this.Custom[k].ToString());
		}
		strOut += "</thingmagic:ThingMagicNXPUntraceableAuthentication>";
		strOut +="\r\n";
		return strOut;
	}

	/// <summary>
	/// Builds the parameter from an XML element. The namespace manager maps the default and llrp
	/// prefixes to the core schema and thingmagic to the extension schema for the child lookups.
	/// </summary>
	public static PARAM_ThingMagicNXPUntraceableAuthentication FromXmlNode(XmlNode node)
	{
        ArrayList ProcessedElements = new ArrayList();
        string strTemp;
		XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
		xmlnsManager.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		xmlnsManager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		xmlnsManager.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");


		PARAM_ThingMagicNXPUntraceableAuthentication decodedParam = new PARAM_ThingMagicNXPUntraceableAuthentication();
		strTemp = DataType.XmlUtil.GetNodeValue(node, "authType");
		// Enum.Parse throws when the text is not a member name of the enum, so a bad authType
		// fails the whole decode.
		decodedParam.authType = (ENUM_ThingMagicCustomNXPUntraceableAuthType)Enum.Parse(typeof(ENUM_ThingMagicCustomNXPUntraceableAuthType),strTemp);
		strTemp = DataType.XmlUtil.GetNodeValue(node, "accessPassword");
		decodedParam.accessPassword = (uint)DataType.Util.ParseValueTypeFromString(strTemp, "u32", "");

		XmlNodeList paramNodes;

		// Only the first matching element is decoded into the field.
		paramNodes = DataType.XmlUtil.GetXmlNodes(node, "ThingMagicNXPTAM1AuthenticationData", xmlnsManager);
		if(paramNodes.Count > 0)
		{
			decodedParam.ThingMagicNXPTAM1AuthenticationData = PARAM_ThingMagicNXPTAM1AuthenticationData.FromXmlNode(paramNodes[0]);
		}

        //decode custom parameters
        string[] ignoreParams = { "ThingMagicNXPTAM1AuthenticationData" };
        // The nested element's name is passed as ignored because it was already decoded above.
        ArrayList CustomParamsList = DataType.XmlUtil.GetXmlNodeCustomChildren(node, ignoreParams, xmlnsManager);
        
        if (CustomParamsList != null)
        {
            for (int j = 0; j < CustomParamsList.Count; j++)
            {
                // ProcessedElements starts empty and records each node once it is accepted, so a
                // node that appears twice in the list is added only once.
                if (!ProcessedElements.Contains(CustomParamsList[j]))
                {
                    ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)CustomParamsList[j]);
                    if (customParam != null)
                    {
                        if (decodedParam.AddCustomParameter(customParam))
                            ProcessedElements.Add(CustomParamsList[j]);
                    }
                }
            }
        }

		return decodedParam;
	}

}

/// <summary>
/// Holds four single-byte fields, a count-prefixed key byte array and a list of extra custom
/// parameters. It also implements the untraceable parameter's custom interface, so that class's
/// AddCustomParameter accepts it into its Custom list as well as its dedicated field.
/// </summary>
public class PARAM_ThingMagicNXPTAM1AuthenticationData : PARAM_Custom, 
                        IAccessCommandOpSpec_Custom_Param, 
                        IThingMagicNXPTAM2AuthenticationData_Custom_Param, 
                        IThingMagicNXPAuthentication_Custom_Param, 
                        IThingMagicNXPUntraceableAuthentication_Custom_Param, 
                        ICustom_Parameter, DataType.IParameter 
{
   
	public uint VENDOR_ID
	{
	    get
	    {
	        return this.VendorIdentifier;
	    }
	}
	
	public uint SUB_TYPE
	{
	    get
	    {
	        return this.ParameterSubtype;
	    }
	}
    /// <summary>
    /// Each of these is one byte on the wire, and the decoder reads 8 bits for each in declaration
    /// order.
    /// </summary>
    public byte Authentication = 0;
    private short Authentication_len = 0;
    public byte CSI = 0;
    private short CSI_len = 0;
    public byte keyID = 0;
    private short keyID_len = 0;
    public byte KeyLength = 0;
    private short KeyLength_len = 0;
    /// <summary>
    /// Encoded as a 16-bit element count taken from Key.Count, not from KeyLength, followed by the
    /// bytes.
    /// </summary>
    public DataType.ByteArray Key = new DataType.ByteArray();
    private short Key_len = 0;
    public readonly DataType.CustomParameterArrayList Custom = new DataType.CustomParameterArrayList();
    /// <summary>
    /// Same vendor identifier as the untraceable parameter but a different subtype, which is what
    /// tells the two apart when decoding.
    /// </summary>
    public PARAM_ThingMagicNXPTAM1AuthenticationData() 
	{
		this.VendorIdentifier = 0x000067BA;
		this.ParameterSubtype = 0x99;
    }
	/// <summary>
	/// Same acceptance rule as the untraceable parameter, checked against this class's own
	/// interface.
	/// </summary>
	public bool AddCustomParameter(ICustom_Parameter param)
	{
		if(param is IThingMagicNXPTAM1AuthenticationData_Custom_Param)
		{
		   	this.Custom.Add(param); 
			return true;
		}

		// Try invalid parameters

		else if(param.GetType() == typeof(PARAM_Custom))
		{
		   	this.Custom.Add(param); 
			return true;
		}

		return false;
	}
    /// <summary>
    /// Follows the same header and back-fill steps as the untraceable encoder, with the four byte
    /// fields and the key in place of authType and the password.
    /// </summary>
    public override void ToBitArray (ref bool[] bit_array, ref int cursor)
    {
		int startCursor = cursor;

		BitArray temp;
		if(this.tvCoding)
		{
			bit_array[cursor] = true;
			cursor++;
			temp = DataType.Util.ConvertIntToBitArray(this.typeID, 7);
			temp.CopyTo(bit_array, cursor);
			cursor += 7;
		}
		else
		{
			cursor += 6;
			temp = DataType.Util.ConvertIntToBitArray(this.typeID, 10);
			temp.CopyTo(bit_array, cursor);
			cursor += 10;
			cursor += 16;
		}
		
		temp = DataType.Util.ConvertIntToBitArray(this.VendorIdentifier, 32);
		temp.CopyTo(bit_array, cursor);
		cursor += 32;
		temp = DataType.Util.ConvertIntToBitArray(this.ParameterSubtype, 32);
		temp.CopyTo(bit_array, cursor);
		cursor += 32;

		try
		{
			temp = DataType.Util.ConvertObjToBitArray(this.Authentication, this.Authentication_len);
			temp.CopyTo(bit_array, cursor);
			cursor += temp.Length;

		}
		catch(Exception){}

		try
		{
			temp = DataType.Util.ConvertObjToBitArray(this.CSI, this.CSI_len);
			temp.CopyTo(bit_array, cursor);
			cursor += temp.Length;

		}
		catch(Exception){}

		try
		{
			temp = DataType.Util.ConvertObjToBitArray(this.keyID, this.keyID_len);
			temp.CopyTo(bit_array, cursor);
			cursor += temp.Length;

		}
		catch(Exception){}

		try
		{
			temp = DataType.Util.ConvertObjToBitArray(this.KeyLength, this.KeyLength_len);
			temp.CopyTo(bit_array, cursor);
			cursor += temp.Length;

		}
		catch(Exception){}

		// The count comes first so the decoder knows how many key bytes follow. Both writes share
		// one try block, so if the byte conversion fails, the 16-bit count has already been
		// written.
		if(this.Key != null)
		{
			try
			{
				temp = DataType.Util.ConvertIntToBitArray((uint)this.Key.Count, 16); // length of the array
				temp.CopyTo(bit_array, cursor);
				cursor += 16;
				temp = DataType.Util.ConvertObjToBitArray(this.Key, this.Key_len);
				temp.CopyTo(bit_array, cursor);
				cursor += temp.Length;
			}
			catch(Exception){}
		}

		if ( this.Custom != null)
		{
			int count = this.Custom.Length;
			for ( int k=0; k<count; k++) 
			this.Custom[k].ToBitArray(ref bit_array, ref cursor);
		}

		if(!this.tvCoding)
		{
			// This back-fills the byte length into the 16 bits reserved at startCursor + 16, once the body
			// size is known. The bit count is divided by 8, so 6 reserved + 10 type + 16 length +
			// 64 ID bits + four 8-bit fields + a 16-bit count + 2 key bytes gives 160 bits, which
			// is a length of 20.
			uint len = (uint) (cursor - startCursor)/8;
			temp = DataType.Util.ConvertIntToBitArray(len, 16);
			temp.CopyTo(bit_array, startCursor + 16);
		}
	}

	/// <summary>
	/// Decodes one TAM1 parameter at cursor. It returns null with cursor at its start when the bits
	/// belong to another parameter, which is what lets the untraceable decoder treat it as
	/// optional.
	/// </summary>
	public static PARAM_ThingMagicNXPTAM1AuthenticationData FromBitArray(ref BitArray bit_array, 
                                   ref int cursor, int length)
    {

		if( cursor >= length)
			return null;

		int sizeofInt = 0;
		int startCursor = cursor;
		object var;
		PARAM_ThingMagicNXPTAM1AuthenticationData decodedParam = new PARAM_ThingMagicNXPTAM1AuthenticationData();
		int paramType;

		decodedParam.tvCoding = bit_array[cursor];

		if(decodedParam.tvCoding)
			return null;
		else
			cursor += 6;


		paramType = (int)DataType.Util.CalculateVal(ref bit_array, ref cursor, 10);
		//If not the expected type then return from here.
		if(paramType != decodedParam.TypeID)
		{
			//reset the cursor to start position
			cursor = startCursor;
			return null;
		}

		decodedParam.length = (ushort)DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
		int paramEndIndex = startCursor + decodedParam.length * 8 ;

		//Check whether the Vendor id and paramter subtype
		uint VendorId = (uint)DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
		uint ParamSubType = (uint)DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
		if(decodedParam.VendorIdentifier != VendorId || decodedParam.ParameterSubtype != ParamSubType)
		{
			//reset the cursor to start position
			cursor = startCursor;
			return null;
		}
	  
		// Each byte read below is followed by the same bounds check against length and
		// paramEndIndex.
		if(cursor > length || cursor > paramEndIndex)
		{
			throw new Exception("Input data is not a complete LLRP message");
		}

		sizeofInt = 8; 
		DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out var, typeof(byte), sizeofInt);
		decodedParam.Authentication = (byte)var;
		if(cursor > length || cursor > paramEndIndex)
		{
			throw new Exception("Input data is not a complete LLRP message");
		}

		sizeofInt = 8; 
		DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out var, typeof(byte), sizeofInt);
		decodedParam.CSI = (byte)var;
		if(cursor > length || cursor > paramEndIndex)
		{
			throw new Exception("Input data is not a complete LLRP message");
		}

		sizeofInt = 8; 
		DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out var, typeof(byte), sizeofInt);
		decodedParam.keyID = (byte)var;
		if(cursor > length || cursor > paramEndIndex)
		{
			throw new Exception("Input data is not a complete LLRP message");
		}

		sizeofInt = 8; 
		DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out var, typeof(byte), sizeofInt);
		decodedParam.KeyLength = (byte)var;
		if(cursor > length || cursor > paramEndIndex)
		{
			throw new Exception("Input data is not a complete LLRP message");
		}

		// sizeofInt becomes the key count that the encoder wrote ahead of the bytes, and that many
		// bytes are then converted into Key.
		sizeofInt = DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
		DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out var, typeof(DataType.ByteArray), sizeofInt);
		decodedParam.Key = (DataType.ByteArray)var;

		// Same trailing custom-parameter loop as the untraceable decoder: stop on the first
		// failure and rewind to before it.
		while(true)
		{
			int oldIndex = cursor;
			bool success = false;

            ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
            if(customParam != null)
            {
                if(cursor <= paramEndIndex)
                {

                    if(decodedParam.AddCustomParameter(customParam))
                        success = true;
                }
            }
			
		   if(!success)
		   {
			   cursor = oldIndex;
			   break;
		   }
		}

		return decodedParam;
	}
	/// <summary>
	/// Builds the XML element, writing each byte field as a u8 string and indenting any custom
	/// parameters.
	/// </summary>
	public override string ToString()
	{
		string strOut;
		strOut =  "<thingmagic:ThingMagicNXPTAM1AuthenticationData";
		strOut += "\r\n";
		strOut += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		strOut += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
		strOut += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
		strOut += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd")+"\r\n>";
		strOut += "\r\n";

		strOut += "  <thingmagic:Authentication>" + DataType.Util.ConvertValueTypeToString(this.Authentication, "u8", "") + "</thingmagic:Authentication>";
		strOut += "\r\n";
		
		strOut += "  <thingmagic:CSI>" + DataType.Util.ConvertValueTypeToString(this.CSI, "u8", "") + "</thingmagic:CSI>";
		strOut += "\r\n";
		
		strOut += "  <thingmagic:keyID>" + DataType.Util.ConvertValueTypeToString(this.keyID, "u8", "") + "</thingmagic:keyID>";
		strOut += "\r\n";
		
		strOut += "  <thingmagic:KeyLength>" + DataType.Util.ConvertValueTypeToString(this.KeyLength, "u8", "") + "</thingmagic:KeyLength>";
		strOut += "\r\n";

		if(this.Key != null)
		{
			// Key is written in the u8v array form that FromXmlNode parses back.
			strOut += "  <thingmagic:Key>" + DataType.Util.ConvertArrayTypeToString(this.Key, "u8v", "") + "</thingmagic:Key>";
			strOut += "\r\n";
		}
		if ( this.Custom != null)
		{
			int count = this.Custom.Length;
			for ( int k=0; k<count; k++)
				strOut+=DataType.Util.Indent(this.Custom[k].ToString());
		}
		strOut += "</thingmagic:ThingMagicNXPTAM1AuthenticationData>";
		strOut +="\r\n";
		return strOut;
	}

	/// <summary>
	/// Reads the byte fields and key from child elements with the names ToString writes. No child
	/// is excluded from the custom scan, since this parameter has no named nested parameter.
	/// </summary>
	public static PARAM_ThingMagicNXPTAM1AuthenticationData FromXmlNode(XmlNode node)
	{
        ArrayList ProcessedElements = new ArrayList();
        string strTemp;
		XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
		xmlnsManager.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		xmlnsManager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		xmlnsManager.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");


		PARAM_ThingMagicNXPTAM1AuthenticationData decodedParam = new PARAM_ThingMagicNXPTAM1AuthenticationData();
		strTemp = DataType.XmlUtil.GetNodeValue(node, "Authentication");
		decodedParam.Authentication = (byte)DataType.Util.ParseValueTypeFromString(strTemp, "u8", "");
		strTemp = DataType.XmlUtil.GetNodeValue(node, "CSI");
		decodedParam.CSI = (byte)DataType.Util.ParseValueTypeFromString(strTemp, "u8", "");
		strTemp = DataType.XmlUtil.GetNodeValue(node, "keyID");
		decodedParam.keyID = (byte)DataType.Util.ParseValueTypeFromString(strTemp, "u8", "");
		strTemp = DataType.XmlUtil.GetNodeValue(node, "KeyLength");
		decodedParam.KeyLength = (byte)DataType.Util.ParseValueTypeFromString(strTemp, "u8", "");
		strTemp = DataType.XmlUtil.GetNodeValue(node, "Key");
		// The u8v text is parsed into a byte array whose count becomes the encoded key length on
		// the next ToBitArray.
		decodedParam.Key = (DataType.ByteArray)DataType.Util.ParseArrayTypeFromString(strTemp, "u8v", ""); 

        //decode custom parameters
        string[] ignoreParams = { };
        ArrayList CustomParamsList = DataType.XmlUtil.GetXmlNodeCustomChildren(node, ignoreParams, xmlnsManager);
        
        if (CustomParamsList != null)
        {
            for (int j = 0; j < CustomParamsList.Count; j++)
            {
                if (!ProcessedElements.Contains(CustomParamsList[j]))
                {
                    ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)CustomParamsList[j]);
                    if (customParam != null)
                    {
                        if (decodedParam.AddCustomParameter(customParam))
                            ProcessedElements.Add(CustomParamsList[j]);
                    }
                }
            }
        }

		return decodedParam;
	}

}
}
