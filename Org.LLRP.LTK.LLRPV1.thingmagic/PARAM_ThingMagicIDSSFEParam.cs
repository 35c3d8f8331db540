using System;
using System.Collections;
using System.Collections.Generic;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1.thingmagic;


namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    /// <summary>
    /// PARAM_ThingMagicIDSSFEParam
    /// </summary>
	[Serializable]
	public class PARAM_ThingMagicIDSSFEParam : PARAM_Custom, IAccessCommandOpSpec_Custom_Param, ICustom_Parameter
	{

		/// <summary>
		/// Read-only view of the vendor identifier set in the constructor, which FromBitArray
		/// compares against the incoming value.
		/// </summary>
		public uint VENDOR_ID {
			get
			{
				return VendorIdentifier;
			}
		}

		/// <summary>
		/// Read-only view of the subtype set in the constructor; together with VENDOR_ID it tells
		/// this parameter apart from other custom parameters.
		/// </summary>
		public uint SUB_TYPE {
			get
			{
				return ParameterSubtype;
			}
		}


  private const ushort param_reserved_len8 = 7;


  ///<summary>
  /// This parameter setting determines the SFE
  /// behavior.
  ///
  ///Class: M_RO
  ///Data type: unsigned short
  ///Valid values: %b000000000 - %b111111111 - Read Point
  ///              %b000000000 - %b001111110 - Finish Point
  ///Default: %b000000000 - Read Point
  ///</summary>
  public ushort raw = 0;
  private Int16 raw_len = 0;


  ///<summary>
  /// Datum value 0 provides the ability to call the RFC for minimum control over the scanner. If this value is 0, the seti, ext1, and ext2 settings will not be applied. If this value is non-zero, the specified value for range, seti, ext1, and ext2 will be applied. This allows specific controls over the scanner hardware.
  ///
  ///Class: M_RO
  ///Data type: unsigned byte
  ///Valid values: 8 - SR_LONG - Datum value is preset to 8 for backward compatibility
  ///              0 - Short Range
  ///              1 - Mid Range
  ///              2 - Long Range
  ///Default: 0
  ///</summary>
  public byte range = 0;
  private Int16 range_len = 0;


  ///<summary>
  /// This parameter setting is mainly for fixed readers. The seti setting (ring selectors) allows you to control the reading direction. This is useful for applications that require the reader to read objects traveling in a specific direction and ignore anything traveling in the opposite direction. 1 = Inner Ring Only 2 = Outer Ring Only 3 = Middle Ring Only 4 = Inner and Middle Ring 5 = Middle and Outer Ring 6 = Inner and Outer Ring 7 = All Rings
  ///
  ///Class: M_RO
  ///Data type: unsigned byte
  ///Valid values: 0 - ALL Ring - Use all rings
  ///              1 - Inner Antenna - Use the inner antenna to communicate with tags
  ///              2 - Outer Antenna - Use the outer antenna to communicate with tags
  ///              3 - Middle Antenna - Use the middle antenna to communicate with tags
  ///              4 - Inner and Middle Antenna - Use the inner and middle antenna to communicate with tags
  ///              5 - Middle and Outer Antenna - Use the outer and middle antenna to communicate with tags
  ///              6 - Inner and Outer Antenna - Use the inner and outer antenna to communicate with tags
  ///              7 - All Antenna - Use all antenna to communicate with tags
  ///Default: 0
  ///</summary>
  public byte seti = 0;
  private Int16 seti_len = 0;


  ///<summary>
  /// This parameter setting allows you to set additional
  /// options for each SFE operations.
  ///
  /// Start/Finish Point
  ///
  /// Start Read Point:
  ///bit 0: AUTO_RDPT_EN - Enable Autonomous Point Of Sale,
  ///setting this bit to 1 tells the scanner to turn on the
  ///IR_OBS when ready to read.
  ///bit 1: MULTI_EN - Enable Multi-read. Operation will
  ///essentially be INVENTORY
  ///bit 2: FIRST_EN - Enable First Read
  ///bit 3: ID_TID_EN - enable read EPC C0-C1 (stored CRC, PC-bits) and the entire TID bank. Reader dependent support.
  ///
  /// Start Finish Point:
  ///bit 0: AUTO_RDPT_EN - Enable Autonomous Point Of Sale,
  ///setting this bit to 1 tells the scanner to turn on the
  ///IR_OBS when ready to read.
  /// bit 1: MULTI_EN - Enable Multi-read. Operation will
  ///essentially be INVENTORY
  ///bit 2: FIRST_EN - Enable First Read
  ///bit 3: ID_TID_EN - enable read EPC C0-C1 (stored CRC, PC-bits) and the entire TID bank. Reader dependent support.
  ///bit 4: AUTO_RPT_EN - Enable autonomous Start/Finish
  ///point toggling.
  ///bit 5: ZD_EN - Enable autonomous zero delay mode to
  ///facilitate faster read rates.
  ///
  ///Start/Finish/Reread Point:
  ///bit 0: AUTO_RDPT_EN - Enable Autonomous Point Of Sale,
  ///setting this bit to 1 tells the scanner to turn on the
  ///IR_OBS when ready to read.
  ///bit 1: MULTI_EN - Enable Multi-read. Operation will
  ///essentially be INVENTORY
  ///bit 2: FIRST_EN - Enable First Read
  ///bit 3: ID_TID_EN - enable read EPC C0-C1 (stored CRC, PC-bits) and the entire TID bank. Reader dependent support.
  ///
  ///Stage Read Point:
  ///bit 0: WRITE_READ - This bit should be set for write (and verify) operations. This bit shall be clear for block
  ///read operations.
  ///bit 1: BLOCK_EN - Enable Block read mode. Only valid
  ///for the Block Read operation.
  ///
  ///Class: M_RO
  ///Data type: unsigned byte
  ///Valid values: 1 - AUTO_RDPT_EN - Enable Autonomous Point Of Sale
  ///              2 - MULTI_EN - Enable Multi-read
  ///              4 - FIRTST_ENT - Enable Fisrt Read
  ///              8 - ID_TID_EN - Enable TID learning
  ///Default: 0
  ///</summary>
  public byte Ext1 = 0;
  private Int16 Ext1_len = 0;


  ///<summary>
  /// This parameter setting allows you to set additional options for each SFE operations.
  ///Class: M_RO
  ///Data type: unsigned byte
  ///Valid values: 1 - AUTO_RPT_EN - Enable autonomous Start/Finish point toggling
  ///              2 - ZD_EN - Enable autonomous zero delay mode to facilitate faster read rate
  ///Default: 0
  ///</summary>
  public byte Ext2 = 0;
  private Int16 Ext2_len = 0;


  ///<summary>
  /// This parameter setting allows you to control the behavior of automatic range switching.  If this value is ENABLED the automatic range switching is set to DISABLE.  If this value is DISABLED the automatic range switching is set to ENABLED.  This parameter is only useful when using robotics or other automated device control.
  ///
  ///Class: M_RO
  ///Data type: unsigned byte
  ///Valid values: 0 - ENABLED - Enable automatic range switching
  ///              1 - DISABLED - Disable automatic range switching
  ///Default: 0
  ///</summary>
  public bool AutoRangeDisable = false;
  private Int16 AutoRangeDisable_len = 0;


  ///<summary>
  /// This parameter setting allows you to verify that the SFE is installed.
  ///
  ///Class: M_RO
  ///Data type: unsigned byte
  ///Valid values: 0x65 - Verify SFE is installed
  ///Default: 0
  ///</summary>
  public byte VerifySensorID = 0;
  private Int16 VerifySensorID_len = 0;


  private Int16 SFEType_len = 8;

  
  /// <summary>
  /// This parameter setting determines the SFE behavior.
  /// </summary>
  public ENUM_ThingMagicCustomIDSSFEType SFEType;

  
  ///<summary>
  /// Zero or more Custom Parameters may be added.
  ///</summary>
  public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

  /// <summary>
  /// Constructor
  /// </summary>
  public PARAM_ThingMagicIDSSFEParam() : base ()
  {
    // These two values are written into every encoding and must match exactly on decode, or
    // FromBitArray returns null and leaves the cursor where it started.
    VendorIdentifier = 26554;
    ParameterSubtype = 109;
  }

  /// <summary>
  /// add a custom parameter to this message
  /// </summary>
  /// <param name="param">an Custom Parameter</param>
  /// <returns>true if param successfully added</returns>
  public bool AddCustomParameter(ICustom_Parameter param)
  {
     // Custom parameters declared as children of this parameter are accepted by interface; any
     // other type is accepted only if it is exactly PARAM_Custom, because GetType() equality
     // excludes subclasses.
     if (param as IThingMagicIDSSFEParam_Custom_Param != null)
     {
        Custom.Add(param);
        return true;
     }
     else if (param.GetType() == typeof(PARAM_Custom))
     {
        Custom.Add(param);
        return true;
     }
     else return false;
  }
   ///<summary>
   ///  Encode LLRP parameter into a BitArray.
   ///</summary>
	public override void ToBitArray(ref bool[] bit_array, ref int cursor)
	{
      // startCursor marks the start of the header so the byte length can be patched in after the body
      // and any custom children are written.
      int startCursor = cursor;
      // TV form is a single marker bit plus a 7-bit type; the TLV form below is 6 reserved bits, a
      // 10-bit type and a 16-bit length.
      if (tvCoding == true)
      {
        bit_array[cursor] = true;
        cursor++;
        BitArray typeId = Util.ConvertIntToBitArray((uint)typeID, 7);
        typeId.CopyTo(bit_array, cursor);
        cursor += 7;
      }
      else
      {
        cursor += 6;
        BitArray typeId = Util.ConvertIntToBitArray((uint)typeID, 10);
        typeId.CopyTo(bit_array, cursor);
        cursor += 10;
        // Leaves room for the 16-bit length, which is filled in at the end once the total size is
        // known.
        cursor += 16;
      }
      // The vendor identifier and subtype each take 32 bits, so a TLV body starts 96 bits (12
      // bytes) after startCursor.
      BitArray venId = Util.ConvertIntToBitArray(VendorIdentifier, 32);
      venId.CopyTo(bit_array, cursor);
      cursor += 32;
      BitArray Id = Util.ConvertIntToBitArray(ParameterSubtype, 32);
      Id.CopyTo(bit_array, cursor);
      cursor += 32;
      
      
      // Fields are written in the same order FromBitArray reads them: raw, range, seti, Ext1,
      // Ext2, AutoRangeDisable, 7 pad bits, VerifySensorID, SFEType. Reordering any of them breaks
      // round-tripping.
      try
      {
        BitArray raw_bit_array = Util.ConvertObjToBitArray(raw, raw_len);
        raw_bit_array.CopyTo(bit_array, cursor);
        cursor += raw_bit_array.Length;
      }
      catch (Exception){}
      
      
      try
      {
        BitArray range_bit_array = Util.ConvertObjToBitArray(range, range_len);
        range_bit_array.CopyTo(bit_array, cursor);
        cursor += range_bit_array.Length;
      }
      catch (Exception){}
      
      
      try
      {
        BitArray seti_bit_array = Util.ConvertObjToBitArray(seti, seti_len);
        seti_bit_array.CopyTo(bit_array, cursor);
        cursor += seti_bit_array.Length;
      }
      catch (Exception){}
      
      
      try
      {
        BitArray Ext1_bit_array = Util.ConvertObjToBitArray(Ext1, Ext1_len);
        Ext1_bit_array.CopyTo(bit_array, cursor);
        cursor += Ext1_bit_array.Length;
      }
      catch (Exception){}
      
      
      try
      {
        BitArray Ext2_bit_array = Util.ConvertObjToBitArray(Ext2, Ext2_len);
        Ext2_bit_array.CopyTo(bit_array, cursor);
        cursor += Ext2_bit_array.Length;
      }
      catch (Exception){}
      
      
      try
      {
        BitArray AutoRangeDisable_bit_array = Util.ConvertObjToBitArray(AutoRangeDisable, AutoRangeDisable_len);
        AutoRangeDisable_bit_array.CopyTo(bit_array, cursor);
        cursor += AutoRangeDisable_bit_array.Length;
      }
      catch (Exception){}
      
      // AutoRangeDisable occupies one bit; these 7 bits pad it to a full byte so VerifySensorID
      // starts on a byte boundary. FromBitArray skips the same 7 bits.
      cursor += param_reserved_len8;
      
      try
      {
        BitArray VerifySensorID_bit_array = Util.ConvertObjToBitArray(VerifySensorID, VerifySensorID_len);
        VerifySensorID_bit_array.CopyTo(bit_array, cursor);
        cursor += VerifySensorID_bit_array.Length;
      }
      catch (Exception){}
      
      
      try
      {
        BitArray SFEType_bit_array = Util.ConvertObjToBitArray(SFEType, SFEType_len);
        SFEType_bit_array.CopyTo(bit_array, cursor);
        cursor += SFEType_bit_array.Length;
      }
      catch (Exception){}
      
      // Custom children are nested inside this parameter, so they must be written before the
      // length is computed and their bits count toward it.
      if (Custom != null)
      {
        int count = Custom.Length;
        for (int i = 0; i < count; i++)
        {
          ((IParameter)Custom[i]).ToBitArray(ref bit_array, ref cursor);
        }
      }
      // The length covers the header, the fixed fields and all custom children, in bytes. For
      // example, 12 header bytes plus 8 field bytes give 20, which is written into bits 16..31
      // after startCursor.
      if (tvCoding == false)
      {
        uint Length = (uint)(cursor - startCursor) / 8;
        BitArray len = Util.ConvertIntToBitArray(Length, 16);
        len.CopyTo(bit_array, startCursor + 16);
      }

	}
   ///<summary>
   ///  Decode LLRP parameter from a BitArray.
   ///</summary>
  public static PARAM_ThingMagicIDSSFEParam FromBitArray(ref BitArray bit_array, ref int cursor, int length)
  {
    // A null return means "not this parameter here", so the caller can try another decoder at the
    // same position.
    if (cursor >= length)
    {
        return null;
    }
    ushort bitCount = 1;
    int startCursor = cursor;
    PARAM_ThingMagicIDSSFEParam localParam = new PARAM_ThingMagicIDSSFEParam();
    int intTypeID = 0;
    // Only the TLV form is decoded; a TV-coded parameter returns null.
    localParam.tvCoding = bit_array[cursor];
    if (localParam.tvCoding != false)
    {
      return null;
    }
    cursor += 6;
    intTypeID = (int)(UInt16)Util.CalculateVal(ref bit_array, ref cursor, 10);
    // On a type mismatch the cursor is rewound so that nothing is consumed.
    if (intTypeID != localParam.TypeID)
    {
      cursor = startCursor;
      return null;
    }
    localParam.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
    // The end of this parameter in bits. For example, a length of 20 bytes gives startCursor + 160,
    // which bounds the fields and the custom children.
    int cursor_limit = startCursor + (localParam.length * 8);

      UInt32 extractedVendorID = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
      UInt32 extractedSubType = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);

      // A PARAM_Custom with a different vendor or subtype belongs to another decoder, so the
      // cursor is rewound and null is returned instead of throwing.
      if ((localParam.VendorIdentifier != extractedVendorID)
         || (localParam.ParameterSubtype != extractedSubType))
      {
         cursor = startCursor;
         return null;
      }
      // From here on the parameter has been identified, so data that runs past the input or past
      // cursor_limit is treated as a truncated message and throws instead of returning null.
      if (cursor > length || cursor > cursor_limit)
      {
          throw new System.Exception("Input data is not a complete LLRP message");
      }
      object objVal;
      // The bit widths below mirror the wire layout written by ToBitArray: 16 bits for raw and 8
      // bits for each byte field.
      bitCount = 16;
      Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objVal, typeof(UInt16), bitCount);
      localParam.raw = (ushort)objVal;
      if (cursor > length || cursor > cursor_limit)
      {
          throw new System.Exception("Input data is not a complete LLRP message");
      }
      bitCount = 8;
      Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objVal, typeof(Byte), bitCount);
      localParam.range = (byte)objVal;
      if (cursor > length || cursor > cursor_limit)
      {
          throw new System.Exception("Input data is not a complete LLRP message");
      }
      bitCount = 8;
      Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objVal, typeof(Byte), bitCount);
      localParam.seti = (byte)objVal;
      if (cursor > length || cursor > cursor_limit)
      {
          throw new System.Exception("Input data is not a complete LLRP message");
      }
      bitCount = 8;
      Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objVal, typeof(Byte), bitCount);
      localParam.Ext1 = (byte)objVal;
      if (cursor > length || cursor > cursor_limit)
      {
          throw new System.Exception("Input data is not a complete LLRP message");
      }
      bitCount = 8;
      Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objVal, typeof(Byte), bitCount);
      localParam.Ext2 = (byte)objVal;
      if (cursor > length || cursor > cursor_limit)
      {
          throw new System.Exception("Input data is not a complete LLRP message");
      }
      // The single flag bit is followed by the 7 pad bits that ToBitArray inserts. The pad is
      // skipped without being read.
      bitCount = 1;
      Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objVal, typeof(bool), bitCount);
      localParam.AutoRangeDisable = (bool)objVal;
      cursor = cursor + param_reserved_len8;
      if (cursor > length || cursor > cursor_limit)
      {
          throw new System.Exception("Input data is not a complete LLRP message");
      }
      bitCount = 8;
      Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objVal, typeof(Byte), bitCount);
      localParam.VerifySensorID = (byte)objVal;
      if (cursor > length || cursor > cursor_limit)
      {
          throw new System.Exception("Input data is not a complete LLRP message");
      }
      // SFEType is read as 8 bits into a UInt32 and then cast to the enum.
      bitCount = 8;
      Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out objVal, typeof(UInt32), bitCount);
      localParam.SFEType = (ENUM_ThingMagicCustomIDSSFEType)(UInt32)objVal;



      // Reads custom children until one fails to decode, ends beyond cursor_limit, or is rejected
      // by AddCustomParameter. The cursor is then rewound to before that attempt, so the caller
      // sees it unconsumed.
      while(true)
      {
          int tmp_cursor = cursor;
          bool BreakOutOfLoop = true;
          ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
          if (customParam != null )
          {
              if (cursor <= cursor_limit && localParam.AddCustomParameter(customParam) == true)
              {
                  BreakOutOfLoop = false;
              }
          }
          if (BreakOutOfLoop == true)
          {
              cursor = tmp_cursor;
              break;
          }
      }

     return localParam;

  }


    /// <summary>
    /// Produces the XML form read by FromXmlNode. Element names and order match the fields, and
    /// SFEType is written by its enum name.
    /// </summary>
    public override string ToString()
   {
      string strResult = "<thingmagic:ThingMagicIDSSFEParam";
      strResult += "\r\n";
      // The default namespace is the core LLRP one, for unprefixed custom children, and the
      // thingmagic prefix points to the vendor extension namespace.
      strResult += string.Format("    xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
      strResult += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
      strResult += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
      strResult += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/" + "thingmagic.xsd");
      strResult += "\r\n>";
      strResult += "\r\n";
             strResult += "  <thingmagic:raw>" + Util.ConvertValueTypeToString(raw, "u16", "") + "</thingmagic:raw>";
             strResult += "\r\n";
             strResult += "  <thingmagic:range>" + Util.ConvertValueTypeToString(range, "u8", "") + "</thingmagic:range>";
             strResult += "\r\n";
             strResult += "  <thingmagic:seti>" + Util.ConvertValueTypeToString(seti, "u8", "") + "</thingmagic:seti>";
             strResult += "\r\n";
             strResult += "  <thingmagic:Ext1>" + Util.ConvertValueTypeToString(Ext1, "u8", "") + "</thingmagic:Ext1>";
             strResult += "\r\n";
             strResult += "  <thingmagic:Ext2>" + Util.ConvertValueTypeToString(Ext2, "u8", "") + "</thingmagic:Ext2>";
             strResult += "\r\n";
             strResult += "  <thingmagic:AutoRangeDisable>" + Util.ConvertValueTypeToString(AutoRangeDisable, "u1", "") + "</thingmagic:AutoRangeDisable>";
             strResult += "\r\n";
             strResult += "  <thingmagic:VerifySensorID>" + Util.ConvertValueTypeToString(VerifySensorID, "u8", "") + "</thingmagic:VerifySensorID>";
             strResult += "\r\n";
             strResult += "  <thingmagic:SFEType>" + SFEType.ToString() + "</thingmagic:SFEType>";
             strResult += "\r\n";
      if (Custom != null)
      {
        int count = Custom.Length;
        for (int i = 0; i < count; i++)
        {
                 // Each custom child writes its own XML, which is then indented one level under
                 // this element.
                 strResult += Util.Indent(((ICustom_Parameter)Custom[i]).ToString());
        }
      }
      strResult += "</thingmagic:ThingMagicIDSSFEParam>";
      strResult += "\r\n";
   return strResult;
   }

   ///<summary>
   ///  Decode LLRP parameter from an XML.
   ///</summary>
  public static PARAM_ThingMagicIDSSFEParam FromXmlNode(System.Xml.XmlNode node)
  {
    ArrayList usedNodes = new ArrayList();
    // The prefixes registered here are passed to the custom-children lookup below. The empty
    // prefix and llrp both map to the core namespace.
    System.Xml.XmlNamespaceManager xmlns = new System.Xml.XmlNamespaceManager(node.OwnerDocument.NameTable);
    xmlns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
    xmlns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
    xmlns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
    PARAM_ThingMagicIDSSFEParam localParam = new PARAM_ThingMagicIDSSFEParam();
          string strType = null;
          // Each field is read from the child element of the same name, and the strings are parsed
          // with the same type codes ToString writes: u16, u8 and u1.
          strType = XmlUtil.GetNodeValue(node, "raw");
          localParam.raw = (ushort)Util.ParseValueTypeFromString(strType, "u16", "");
          strType = XmlUtil.GetNodeValue(node, "range");
          localParam.range = (byte)Util.ParseValueTypeFromString(strType, "u8", "");
          strType = XmlUtil.GetNodeValue(node, "seti");
          localParam.seti = (byte)Util.ParseValueTypeFromString(strType, "u8", "");
          strType = XmlUtil.GetNodeValue(node, "Ext1");
          localParam.Ext1 = (byte)Util.ParseValueTypeFromString(strType, "u8", "");
          strType = XmlUtil.GetNodeValue(node, "Ext2");
          localParam.Ext2 = (byte)Util.ParseValueTypeFromString(strType, "u8", "");
          strType = XmlUtil.GetNodeValue(node, "AutoRangeDisable");
          localParam.AutoRangeDisable = (bool)Util.ParseValueTypeFromString(strType, "u1", "");
          strType = XmlUtil.GetNodeValue(node, "VerifySensorID");
          localParam.VerifySensorID = (byte)Util.ParseValueTypeFromString(strType, "u8", "");
          strType = XmlUtil.GetNodeValue(node, "SFEType");
          // SFEType must be a member name of ENUM_ThingMagicCustomIDSSFEType; Enum.Parse throws
          // ArgumentException otherwise.
          localParam.SFEType = (ENUM_ThingMagicCustomIDSSFEType)Enum.Parse(typeof(ENUM_ThingMagicCustomIDSSFEType), strType);
          // No element names are excluded, so every child that GetXmlNodeCustomChildren returns is
          // offered to the custom decoder.
          string[] nodesToIgnore = {};
          ArrayList nodes = XmlUtil.GetXmlNodeCustomChildren(node, nodesToIgnore, xmlns);
          if (nodes != null)
          {
        for (int i = 0; i < nodes.Count; i++)
        {
          // usedNodes keeps a node from being added twice if it shows up more than once in the
          // list.
          if (usedNodes.Contains(nodes[i]))
          {
            continue;
          }
          ICustom_Parameter lParam =(ICustom_Parameter) CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((System.Xml.XmlNode)nodes[i]);
          if (lParam != null)
          {
            // A node that decodes but is not an accepted type is skipped without error, and it is
            // not marked as used.
            if (localParam.AddCustomParameter(lParam))
            {
              usedNodes.Add(nodes[i]);
            }
          }
        }
      }
    return localParam;
  }


}
}
