/*
 * Encodes and decodes the result record of a vendor-specific custom OpSpec (vendor 26554, subtype
 * 79) in LLRP binary and XML form. It holds an 8-bit result code, an OpSpec id read as 16 bits, an
 * optional nested PARAM_ThingMagicIDSLogState, a count-prefixed byte stream and any extra custom
 * parameters. ToBitArray writes the header and these fields in that order, then back-fills the
 * byte length. FromBitArray reads the same order back and checks bounds before each fixed field,
 * so both methods must change together. ToString and FromXmlNode map the same fields to and from
 * XML elements.
 */
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using System;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.thingmagic;
using System.Collections;
namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
 /// ****************************
 /// <summary>
 /// <para>
 ///This Custom Parameter type carries the result of a ThingMagicIDSSL900ALogState OpSpec.
 /// </para>
 /// </summary>
 //*****************************
 [Serializable]
 public class PARAM_ThingMagicIDSSL900ALogStateOpSpecResult : PARAM_Custom, IAccessCommandOpSpecResult_Custom_Param
 {
  /// <summary>
  /// VENDOR_ID and SUB_TYPE expose the base-class identifiers set in the constructor and checked by
  /// FromBitArray.
  /// </summary>
  public uint VENDOR_ID
  {
   get { return VendorIdentifier; }
  }
  public uint SUB_TYPE
  {
   get { return ParameterSubtype; }
  }

  /// <summary>Required paramter  </summary>
  public ENUM_ThingMagicCustomTagOpSpecResultType Result;

  /// <summary>
  /// Bit width passed when encoding Result; FromBitArray reads the same 8 bits back.
  /// </summary>
  private short Result_len = 8;

  /// <summary>
  /// Optional paramater.
  /// <para>default: 0</para>  
  /// </summary> 
  public ushort OpSpecID = 0;

  /// <summary>
  /// Optional nested log-state parameter, written between OpSpecID and the byte stream and skipped
  /// on encode when null.
  /// </summary>
  public PARAM_ThingMagicIDSLogState ThingMagicIDSLogState;

  private short OpSpecID_len = 0;

  /// <summary>
  /// Starts as an empty array; on the wire it is preceded by a 16-bit element count.
  /// </summary>
  public Org.LLRP.LTK.LLRPV1.DataType.ByteArray LogStateByteStream = new Org.LLRP.LTK.LLRPV1.DataType.ByteArray();

  private short LogStateByteStream_len = 0;
  /// <summary>
  /// Extra custom parameters, added only through AddCustomParameter and encoded last.
  /// </summary>
  public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

  /// <summary>
  /// Constructor 
  /// </summary>
  public PARAM_ThingMagicIDSSL900ALogStateOpSpecResult()
  {		
   // FromBitArray compares incoming vendor and subtype against these two values and rejects any
   // mismatch.
   VendorIdentifier = 26554;
         ParameterSubtype = 79;
  }
  /// <summary>
  /// Add a custom paramter to this parameter.
  /// </summary>
  /// <param name="param">Custom parameter to add</param>
  /// <returns>true if successful, false otherwise</returns>
  public bool AddCustomParameter(ICustom_Parameter param)
  {
   //Only certain custom can be added
   if ((param as IThingMagicIDSSL900ALogStateOpSpecResult_Custom_Param) == null && param.GetType() != typeof(PARAM_Custom))
    return false;

   // Reached only for parameters implementing
   // IThingMagicIDSSL900ALogStateOpSpecResult_Custom_Param or whose exact runtime type is
   // PARAM_Custom; a null argument throws NullReferenceException in the check above.
   Custom.Add(param);
   return true;
  }
  /// <summary>
  /// Writes at cursor into a caller-sized bool array and leaves cursor after the last bit written;
  /// the header layout is the one FromBitArray checks.
  /// </summary>
  public override void ToBitArray(ref bool[] bit_array, ref int cursor){
   #region tv
   int start_position = cursor;
   if (tvCoding)
   {
    bit_array[cursor] = true;
    cursor++;
    BitArray bit_array_temp = Util.ConvertIntToBitArray((uint)typeID, 7);
    bit_array_temp.CopyTo(bit_array, cursor);
    cursor = cursor + 7;
   }
   else
   {
    // TLV header: 6 skipped bits, a 10-bit type, and 16 bits left for the length that is filled in
    // at the end.
    cursor = cursor + 6;
    BitArray bit_array_temp = Util.ConvertIntToBitArray((uint)typeID,10);
    bit_array_temp.CopyTo(bit_array,cursor);
    cursor = cursor + 10;
    cursor = cursor + 16;	// we'll fill length later	
   }
   BitArray bit_array_type_vendor = Util.ConvertIntToBitArray(VendorIdentifier, 32);
   bit_array_type_vendor.CopyTo(bit_array, cursor);
   cursor = cursor + 32;

   BitArray bit_array_subtype = Util.ConvertIntToBitArray(ParameterSubtype, 32);
   bit_array_subtype.CopyTo(bit_array, cursor);
   cursor = cursor + 32;
   #endregion tv

   #region encode fields
   try
   {
    // Result is written first, using the 8-bit width from Result_len, which matches the 8 bits
    // FromBitArray reads.
    BitArray bit_array_Result = Util.ConvertObjToBitArray(Result,Result_len);
    bit_array_Result.CopyTo(bit_array,cursor);
    cursor = cursor + bit_array_Result.Length;
   }
   catch (Exception e){
   }
   try
   {
    BitArray bit_array_OpSpecID = Util.ConvertObjToBitArray(OpSpecID,OpSpecID_len);
    bit_array_OpSpecID.CopyTo(bit_array,cursor);
    cursor = cursor + bit_array_OpSpecID.Length;
   }
   catch (Exception e){
   }
   if (ThingMagicIDSLogState != null)
   {
    ThingMagicIDSLogState.ToBitArray(ref bit_array,ref cursor);
   }
   // The element count goes first as 16 bits, ahead of the bytes themselves; a stream of 3 bytes
   // writes the value 3 and then those 3 bytes.
   if (LogStateByteStream != null)
   {
    try
    {
     BitArray bit_array_temp = Util.ConvertIntToBitArray((uint)LogStateByteStream.Count, 16);
     bit_array_temp.CopyTo(bit_array, cursor);
     cursor = cursor + 16;
     BitArray bit_array_LogStateByteStream = Util.ConvertObjToBitArray(LogStateByteStream,LogStateByteStream_len);
     bit_array_LogStateByteStream.CopyTo(bit_array,cursor);
     cursor = cursor + bit_array_LogStateByteStream.Length;
    }catch (Exception e){
    }
   }
   #region encode custom parameters
   if(Custom != null)
   {
    int custPara_count = Custom.Length;
    for (int i = 0; i < custPara_count; ++i)
    {
     Custom[i].ToBitArray(ref bit_array, ref cursor);
    }
   }
   #endregion encode custom parameters
   #endregion encode fields
   #region fill tlv length
   // Byte length covers header and body, computed from how far cursor moved, and is written at
   // start_position + 16, just after the type bits.
   if (!tvCoding)
   {
    uint param_byte_count = (uint)(cursor - start_position) / 8;
    BitArray bit_array_length = Util.ConvertIntToBitArray(param_byte_count, 16);
    bit_array_length.CopyTo(bit_array, start_position + 16);
   }
   #endregion fill tlv length
  }
  /// <summary>
  /// Returns null with cursor back at its start when the data is not this parameter; once the
  /// header checks pass, truncated data makes it throw instead.
  /// </summary>
  public static PARAM_ThingMagicIDSSL900ALogStateOpSpecResult FromBitArray(ref BitArray bit_array, ref int cursor, int length){
   object field_value;
   int start_position;
   int bit_field_count = 0;
   int uVal = 0;
   PARAM_ThingMagicIDSSL900ALogStateOpSpecResult param = new PARAM_ThingMagicIDSSL900ALogStateOpSpecResult();
   if (cursor >= length)
    return null;
   start_position = cursor;
   param.tvCoding = bit_array[cursor];
   // Only the TLV form is accepted.
   if (param.tvCoding)
    return null;
   cursor = cursor + 6;
   uVal = (int)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 10);
   if (uVal != param.TypeID)
   {
    cursor = start_position;
    return null;
   }
   param.length = (ushort) Util.DetermineFieldLength(ref bit_array, ref cursor);
   // end_of_param_position bounds every field below and the custom parameters; with a start of 800
   // and a length of 20 bytes it is 960.
   int end_of_param_position = start_position +  param.length * 8;
   uint vendor_id = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32);
   uint custom_subtype = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32);

   if (param.VendorIdentifier != vendor_id || param.ParameterSubtype != custom_subtype)
   {
       cursor = start_position;
       return null;
   }
   #region decode fields
   // The same guard precedes each fixed field: a cursor already past the buffer or past this
   // parameter means the input is incomplete.
   if (cursor > length || cursor > end_of_param_position)
    throw new Exception("Input data is not a complete LLRP message");    
   bit_field_count = 8;
   Util.ConvertBitArrayToObj(ref bit_array, ref cursor , out field_value, typeof(uint), bit_field_count);
   param.Result = (ENUM_ThingMagicCustomTagOpSpecResultType) (uint) field_value;
   if (cursor > length || cursor > end_of_param_position)
    throw new Exception("Input data is not a complete LLRP message");    
   bit_field_count = 16;
   Util.ConvertBitArrayToObj(ref bit_array, ref cursor , out field_value, typeof(ushort), bit_field_count);
   param.OpSpecID = (ushort) field_value;
   // The nested log state is optional; its FromBitArray restores cursor and yields null when the
   // next bits are not that parameter, so the byte stream is then read from the same position.
   param.ThingMagicIDSLogState = PARAM_ThingMagicIDSLogState.FromBitArray(ref bit_array,ref cursor,length);
   if (cursor > length || cursor > end_of_param_position)
    throw new Exception("Input data is not a complete LLRP message");    
   // Reads the length prefix ahead of the byte stream, the counterpart of the 16-bit count
   // ToBitArray writes, and passes it as the size of the byte-array read.
   bit_field_count = Util.DetermineFieldLength(ref bit_array, ref cursor);
   Util.ConvertBitArrayToObj(ref bit_array, ref cursor , out field_value, typeof(Org.LLRP.LTK.LLRPV1.DataType.ByteArray), bit_field_count);
   param.LogStateByteStream = (Org.LLRP.LTK.LLRPV1.DataType.ByteArray)field_value;
   #region decode custom parameters
   // Works like the loop in the log-state parameter: it stops at the first custom parameter that
   // fails, overruns end_of_param_position or is refused, and rewinds to just before it.
   while (true)
   {
    int cursor_backup = cursor;
    bool decoded = false;
    ICustom_Parameter cusP = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
    if (cusP != null)
    {
     if (cursor <= end_of_param_position)
     {
      if (param.AddCustomParameter(cusP))
      {
       decoded = true;
      }
     }
    }
    if (!decoded)
    {
     cursor = cursor_backup;
     break;
    }
   }
   #endregion decode custom parameters
   #endregion decode fields
   return param;
  }
  /// <summary>
  /// Result prints by enum name, OpSpecID as u16 text and the byte stream in u8v text form, the
  /// same forms FromXmlNode parses back.
  /// </summary>
  public override string ToString()
  {
   string str = "<thingmagic:ThingMagicIDSSL900ALogStateOpSpecResult";
   str += "\r\n";
   str += string.Format("    xmlns=\"{0}\"\n",    "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
   str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
   str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
   str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
   str += "\r\n";
   #region fields
   str += "  <thingmagic:Result>" + Result + "</thingmagic:Result>";
   str += "\r\n";
   str += "  <thingmagic:OpSpecID>" + Util.ConvertValueTypeToString(OpSpecID,"u16","") + "</thingmagic:OpSpecID>";
   str += "\r\n";
   if (ThingMagicIDSLogState != null) { 
   str += Util.Indent(ThingMagicIDSLogState.ToString());
   }
   if (LogStateByteStream != null)
   {
    str += "  <thingmagic:LogStateByteStream>" + Util.ConvertArrayTypeToString(LogStateByteStream, "u8v", "") + "</thingmagic:LogStateByteStream>";
    str += "\r\n";
   }

   #region decode custom parameters
   if (Custom != null)
   {
    int custPara_count = Custom.Length;
    for (int i = 0; i < custPara_count; ++i)
    {
     str += Util.Indent(Custom[i].ToString());
    }
   }
   #endregion decode custom parameters
   #endregion fields
   str += "</thingmagic:ThingMagicIDSSL900ALogStateOpSpecResult>";	
   str += "\r\n";
   return str;
  }
  /// <summary>
  /// Result, OpSpecID and LogStateByteStream are read as element text; the nested log state is
  /// optional and stays null when absent.
  /// </summary>
  public static PARAM_ThingMagicIDSSL900ALogStateOpSpecResult FromXmlNode(XmlNode node)
  {
   ArrayList nodeList = new ArrayList();
   string nodeVal;
   XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
   ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
   ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
   ns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
   PARAM_ThingMagicIDSSL900ALogStateOpSpecResult xmlParam = new PARAM_ThingMagicIDSSL900ALogStateOpSpecResult();
   #region decode fields
   nodeVal = XmlUtil.GetNodeValue(node, "Result");
   // Enum.Parse accepts a member name or a numeric string and throws ArgumentException for any
   // other text.
   xmlParam.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)Enum.Parse(typeof(ENUM_ThingMagicCustomTagOpSpecResultType), nodeVal);

   nodeVal = XmlUtil.GetNodeValue(node, "OpSpecID");
   xmlParam.OpSpecID = (ushort)Util.ParseValueTypeFromString(nodeVal, "u16", "");

   XmlNodeList choiceNodes;
   choiceNodes = XmlUtil.GetXmlNodes(node, "ThingMagicIDSLogState", ns);
   if (choiceNodes.Count != 0)
   {
    xmlParam.ThingMagicIDSLogState = PARAM_ThingMagicIDSLogState.FromXmlNode(choiceNodes[0]);
   }

   nodeVal = XmlUtil.GetNodeValue(node, "LogStateByteStream");
   xmlParam.LogStateByteStream = (Org.LLRP.LTK.LLRPV1.DataType.ByteArray)Util.ParseArrayTypeFromString(nodeVal, "u8v", "");

   #region decode custom parameters
   // Only ThingMagicIDSLogState is marked as already handled when the remaining children are
   // gathered for the custom-parameter factory.
   string[] knownCustomTypeName = new string[] {
    "ThingMagicIDSLogState"
   };

   ArrayList nodes = XmlUtil.GetXmlNodeCustomChildren(node, knownCustomTypeName, ns);
   if (nodes != null)
   {
    for (int i = 0; i<nodes.Count; ++i)
    {
     // nodeList keeps the same node from being added twice.
     if (nodeList.Contains(nodes[i]) == false)
     {
      ICustom_Parameter cusP = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)nodes[i]);
      if (cusP != null)
      {
       if (xmlParam.AddCustomParameter(cusP))
       {
        nodeList.Add(nodes[i]);
       }
      }
     }
    }
   }
   #endregion decode custom parameters
   #endregion decode fields
   return xmlParam;
  }
 }
}
