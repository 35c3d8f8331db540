/*
 * Encodes and decodes a vendor-specific custom parameter (vendor 26554, subtype 80) in both the
 * LLRP binary form and the XML text form. The parameter groups up to five optional log-state
 * sub-parameters plus any extra custom parameters. ToBitArray writes a header, then each non-null
 * sub-parameter in a fixed order, then the extra custom parameters, and finally back-fills the
 * byte length. FromBitArray reads them back in that same order, so the two methods must change
 * together. FromXmlNode and ToString do the same for XML: the five known child elements are
 * decoded by name, and other children go through the custom-parameter factory.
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
 ///This Custom Parameter type is used in ThingMagicIDSSL900ALogStateOpSpecResult.
 /// </para>
 /// </summary>
 //*****************************
 [Serializable]
 public class PARAM_ThingMagicIDSLogState : PARAM_Custom, IAccessCommandOpSpecResult_Custom_Param
 {
  /// <summary>
  /// VENDOR_ID and SUB_TYPE are read-only views of the base-class fields that the constructor sets
  /// and FromBitArray compares against incoming data.
  /// </summary>
  public uint VENDOR_ID
  {
   get { return VendorIdentifier; }
  }
  public uint SUB_TYPE
  {
   get { return ParameterSubtype; }
  }

  /// <summary>
  /// Each of the five sub-parameters is optional; null ones are skipped on encode and in ToString,
  /// and their declaration order is the wire order used by both ToBitArray and FromBitArray.
  /// </summary>
  public PARAM_ThingMagicIDSLogStateLimitCounter ThingMagicIDSLogStateLimitCounter;

  public PARAM_ThingMagicIDSLogStateSystemStatus ThingMagicIDSLogStateSystemStatus;

  public PARAM_ThingMagicIDSLogStateStatusFlag ThingMagicIDSLogStateStatusFlag;

  public PARAM_ThingMagicIDSSLBlock0 ThingMagicIDSSLBlock0;

  public PARAM_ThingMagicIDSSLBlock1 ThingMagicIDSSLBlock1;
  /// <summary>
  /// Extra custom parameters, filled only through AddCustomParameter and encoded after the five
  /// named sub-parameters.
  /// </summary>
  public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

  /// <summary>
  /// Constructor 
  /// </summary>
  public PARAM_ThingMagicIDSLogState()
  {		
   // These two values identify this parameter on the wire; FromBitArray rejects any custom
   // parameter whose vendor or subtype differs from them.
   VendorIdentifier = 26554;
         ParameterSubtype = 80;
  }
  /// <summary>
  /// Add a custom paramter to this parameter.
  /// </summary>
  /// <param name="param">Custom parameter to add</param>
  /// <returns>true if successful, false otherwise</returns>
  public bool AddCustomParameter(ICustom_Parameter param)
  {
   //Only certain custom can be added
   if ((param as IThingMagicIDSLogState_Custom_Param) == null && param.GetType() != typeof(PARAM_Custom))
    return false;

   // Reached only for a parameter that implements IThingMagicIDSLogState_Custom_Param or whose
   // runtime type is exactly PARAM_Custom, so subclasses of PARAM_Custom are refused; a null
   // argument throws NullReferenceException in the check above.
   Custom.Add(param);
   return true;
  }
  /// <summary>
  /// Writes into a caller-sized bool array starting at cursor and leaves cursor just past this
  /// parameter; the array must already be large enough for everything written.
  /// </summary>
  public override void ToBitArray(ref bool[] bit_array, ref int cursor){
   #region tv
   int start_position = cursor;
   // TV form: one set flag bit followed by a 7-bit type, with no length field.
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
    // TLV form: the first 6 bits are skipped and left as they are in the array, then comes the
    // 10-bit type, then 16 bits kept free for the length that is filled in at the end.
    cursor = cursor + 6;
    BitArray bit_array_temp = Util.ConvertIntToBitArray((uint)typeID,10);
    bit_array_temp.CopyTo(bit_array,cursor);
    cursor = cursor + 10;
    cursor = cursor + 16;	// we'll fill length later	
   }
   // In both forms, vendor and subtype follow the header as two 32-bit fields.
   BitArray bit_array_type_vendor = Util.ConvertIntToBitArray(VendorIdentifier, 32);
   bit_array_type_vendor.CopyTo(bit_array, cursor);
   cursor = cursor + 32;

   BitArray bit_array_subtype = Util.ConvertIntToBitArray(ParameterSubtype, 32);
   bit_array_subtype.CopyTo(bit_array, cursor);
   cursor = cursor + 32;
   #endregion tv

   #region encode fields
   if (ThingMagicIDSLogStateLimitCounter != null)
   {
    ThingMagicIDSLogStateLimitCounter.ToBitArray(ref bit_array,ref cursor);
   }
   if (ThingMagicIDSLogStateSystemStatus != null)
   {
    ThingMagicIDSLogStateSystemStatus.ToBitArray(ref bit_array,ref cursor);
   }
   if (ThingMagicIDSLogStateStatusFlag != null)
   {
    ThingMagicIDSLogStateStatusFlag.ToBitArray(ref bit_array,ref cursor);
   }
   if (ThingMagicIDSSLBlock0 != null)
   {
    ThingMagicIDSSLBlock0.ToBitArray(ref bit_array,ref cursor);
   }
   if (ThingMagicIDSSLBlock1 != null)
   {
    ThingMagicIDSSLBlock1.ToBitArray(ref bit_array,ref cursor);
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
   // Length is the whole parameter in bytes, header included, written back into the 16 bits after
   // the type; for example, a parameter with no sub-parameters and no custom ones spans
   // 16+16+32+32 = 96 bits, giving 12.
   if (!tvCoding)
   {
    uint param_byte_count = (uint)(cursor - start_position) / 8;
    BitArray bit_array_length = Util.ConvertIntToBitArray(param_byte_count, 16);
    bit_array_length.CopyTo(bit_array, start_position + 16);
   }
   #endregion fill tlv length
  }
  /// <summary>
  /// Returns null with cursor unchanged when the data at cursor is not this parameter, so callers
  /// can try it as an optional field; on success, cursor ends after the last sub-parameter or
  /// custom parameter it accepted.
  /// </summary>
  public static PARAM_ThingMagicIDSLogState FromBitArray(ref BitArray bit_array, ref int cursor, int length){
   int start_position;
   int uVal = 0;
   PARAM_ThingMagicIDSLogState param = new PARAM_ThingMagicIDSLogState();
   if (cursor >= length)
    return null;
   start_position = cursor;
   param.tvCoding = bit_array[cursor];
   // Only the TLV form is accepted here.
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
   // Bit position where this parameter ends, e.g. a start of 800 with a length of 20 bytes gives
   // 960; custom parameters must finish at or before it.
   int end_of_param_position = start_position +  param.length * 8;
   uint vendor_id = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32);
   uint custom_subtype = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32);

   if (param.VendorIdentifier != vendor_id || param.ParameterSubtype != custom_subtype)
   {
       cursor = start_position;
       return null;
   }
   #region decode fields
   // Named sub-parameters are read in the same order ToBitArray writes them, and each result is
   // stored as returned.
   param.ThingMagicIDSLogStateLimitCounter = PARAM_ThingMagicIDSLogStateLimitCounter.FromBitArray(ref bit_array,ref cursor,length);
   param.ThingMagicIDSLogStateSystemStatus = PARAM_ThingMagicIDSLogStateSystemStatus.FromBitArray(ref bit_array,ref cursor,length);
   param.ThingMagicIDSLogStateStatusFlag = PARAM_ThingMagicIDSLogStateStatusFlag.FromBitArray(ref bit_array,ref cursor,length);
   param.ThingMagicIDSSLBlock0 = PARAM_ThingMagicIDSSLBlock0.FromBitArray(ref bit_array,ref cursor,length);
   param.ThingMagicIDSSLBlock1 = PARAM_ThingMagicIDSSLBlock1.FromBitArray(ref bit_array,ref cursor,length);
   #region decode custom parameters
   // Keeps reading custom parameters until one fails to decode, runs past end_of_param_position or
   // is refused by AddCustomParameter; that last attempt is undone by restoring cursor_backup.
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
  /// Renders the parameter as an XML element with the LLRP and extension namespace declarations,
  /// with each present child indented one level.
  /// </summary>
  public override string ToString()
  {
   string str = "<thingmagic:ThingMagicIDSLogState";
   str += "\r\n";
   str += string.Format("    xmlns=\"{0}\"\n",    "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
   str += string.Format("    xmlns:{0}=\"{1}\"\n", "thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
   str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
   str += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd") + "\r\n>";
   str += "\r\n";
   #region fields
   if (ThingMagicIDSLogStateLimitCounter != null) { 
   str += Util.Indent(ThingMagicIDSLogStateLimitCounter.ToString());
   }
   if (ThingMagicIDSLogStateSystemStatus != null) { 
   str += Util.Indent(ThingMagicIDSLogStateSystemStatus.ToString());
   }
   if (ThingMagicIDSLogStateStatusFlag != null) { 
   str += Util.Indent(ThingMagicIDSLogStateStatusFlag.ToString());
   }
   if (ThingMagicIDSSLBlock0 != null) { 
   str += Util.Indent(ThingMagicIDSSLBlock0.ToString());
   }
   if (ThingMagicIDSSLBlock1 != null) { 
   str += Util.Indent(ThingMagicIDSSLBlock1.ToString());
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
   str += "</thingmagic:ThingMagicIDSLogState>";	
   str += "\r\n";
   return str;
  }
  /// <summary>
  /// Builds the parameter from an XML element; each named child is taken from the first matching
  /// element, and a missing one stays null.
  /// </summary>
  public static PARAM_ThingMagicIDSLogState FromXmlNode(XmlNode node)
  {
   ArrayList nodeList = new ArrayList();
   XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
   ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
   ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
   ns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
   PARAM_ThingMagicIDSLogState xmlParam = new PARAM_ThingMagicIDSLogState();
   #region decode fields
   XmlNodeList choiceNodes;
   choiceNodes = XmlUtil.GetXmlNodes(node, "ThingMagicIDSLogStateLimitCounter", ns);
   if (choiceNodes.Count != 0)
   {
    xmlParam.ThingMagicIDSLogStateLimitCounter = PARAM_ThingMagicIDSLogStateLimitCounter.FromXmlNode(choiceNodes[0]);
   }

   choiceNodes = XmlUtil.GetXmlNodes(node, "ThingMagicIDSLogStateSystemStatus", ns);
   if (choiceNodes.Count != 0)
   {
    xmlParam.ThingMagicIDSLogStateSystemStatus = PARAM_ThingMagicIDSLogStateSystemStatus.FromXmlNode(choiceNodes[0]);
   }

   choiceNodes = XmlUtil.GetXmlNodes(node, "ThingMagicIDSLogStateStatusFlag", ns);
   if (choiceNodes.Count != 0)
   {
    xmlParam.ThingMagicIDSLogStateStatusFlag = PARAM_ThingMagicIDSLogStateStatusFlag.FromXmlNode(choiceNodes[0]);
   }

   choiceNodes = XmlUtil.GetXmlNodes(node, "ThingMagicIDSSLBlock0", ns);
   if (choiceNodes.Count != 0)
   {
    xmlParam.ThingMagicIDSSLBlock0 = PARAM_ThingMagicIDSSLBlock0.FromXmlNode(choiceNodes[0]);
   }

   choiceNodes = XmlUtil.GetXmlNodes(node, "ThingMagicIDSSLBlock1", ns);
   if (choiceNodes.Count != 0)
   {
    xmlParam.ThingMagicIDSSLBlock1 = PARAM_ThingMagicIDSSLBlock1.FromXmlNode(choiceNodes[0]);
   }

   #region decode custom parameters
   // These five names are handed to GetXmlNodeCustomChildren as the element types already handled
   // above when the remaining children are gathered for the custom-parameter factory.
   string[] knownCustomTypeName = new string[] {
    "ThingMagicIDSLogStateLimitCounter",
    "ThingMagicIDSLogStateSystemStatus",
    "ThingMagicIDSLogStateStatusFlag",
    "ThingMagicIDSSLBlock0",
    "ThingMagicIDSSLBlock1"
   };

   ArrayList nodes = XmlUtil.GetXmlNodeCustomChildren(node, knownCustomTypeName, ns);
   if (nodes != null)
   {
    for (int i = 0; i<nodes.Count; ++i)
    {
     // nodeList records nodes already added, so the same node is never added twice.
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
