// DO NOT EDIT -- GENERATED CODE 

using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
	/// <summary>
	/// THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS
	/// </summary>
	public class MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS : MSG_CUSTOM_MESSAGE
	{
		public uint VENDOR_ID { get { return (uint)VendorIdentifier; } }
		public byte SUB_TYPE { get { return (byte)MessageSubtype; } }
		public ushort AntennaID = 0;
		short AntennaID_len = 0;
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		public MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS()
		{
			VendorIdentifier = 26554;
			MessageSubtype = 7;
		}
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if (param is ITHINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS_Custom_Param) {
				Custom.Add(param);
				return true;
			}
			if (param.GetType() == typeof(PARAM_Custom)) {
				Custom.Add(param);
				return true;
			}
			return false;
		}
		public override bool[] ToBitArray()
		{
			int num_items = 0;
			int pos = 0;
			bool[] dataBools = new bool[33554432];
			BitArray tmpBitArray;
			
			tmpBitArray = Util.ConvertIntToBitArray((uint)version, 3);
			pos = pos + 3;
			tmpBitArray.CopyTo(dataBools, pos);
			pos = pos + 3;	// Reserved field in message header
			
			tmpBitArray = Util.ConvertIntToBitArray((uint)msgType, 10);
			tmpBitArray.CopyTo(dataBools, pos);
			pos = pos + 10;
			
			tmpBitArray = Util.ConvertIntToBitArray(msgLen, 32);
			tmpBitArray.CopyTo(dataBools, pos);
			pos = pos + 32;
			tmpBitArray = Util.ConvertIntToBitArray(msgID, 32);
			tmpBitArray.CopyTo(dataBools, pos);
			pos = pos + 32;
			
			tmpBitArray = Util.ConvertIntToBitArray((uint)VendorIdentifier, 32);
			tmpBitArray.CopyTo(dataBools, pos);
			pos = pos + 32;
			
			tmpBitArray = Util.ConvertIntToBitArray((uint)MessageSubtype, 8);
			tmpBitArray.CopyTo(dataBools, pos);
			pos = pos + 8;
			try {
				tmpBitArray = Util.ConvertObjToBitArray(AntennaID, AntennaID_len);
				tmpBitArray.CopyTo(dataBools, pos);
				pos = pos + tmpBitArray.Length;
			} catch {
			}
			if (Custom != null) {
				num_items = Custom.Length;
				for (int nIndex = 0; nIndex < num_items; nIndex++) {
					Custom[nIndex].ToBitArray(ref dataBools, ref pos);
				}
			}
			uint total_len = (uint)pos / 8;
			tmpBitArray = Util.ConvertIntToBitArray(total_len, 32);
			tmpBitArray.CopyTo(dataBools, 16);
			bool[] retBools = new bool[pos];
			Array.Copy(dataBools, 0, retBools, 0, pos);
			return retBools;
		}
		public static MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS FromBitArray(
			ref BitArray bit_array,
			ref int cursor, int length)
		{
			if (cursor > length) return null;
			int num_bits = 0;
			MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS ret_msg = new MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS();
			int tmpVal = 0;
			
			cursor = cursor + 6; // <-- to skip the message version and reserved
			tmpVal = (int)Util.CalculateVal(ref bit_array, ref cursor, 10);
			if (tmpVal != ret_msg.msgType) {
				cursor = cursor - 16; // <-- rtn back 16 bits so that the bit pointer is like nothing happened
				return null;
			}
			ret_msg.msgLen = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
			ret_msg.msgID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
			
			ret_msg.VendorID = (uint)Util.CalculateVal( ref bit_array, ref cursor, 32);
			ret_msg.SubType = (byte)Util.CalculateVal( ref bit_array, ref cursor, 8);
			
			
			if (cursor > length) throw new Exception("Input data is not a complete LLRP message");
			num_bits = 16;
			Object AntennaID_val;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out AntennaID_val, typeof(ushort), num_bits);
			ret_msg.AntennaID = (ushort)AntennaID_val;
			
			while (true) {
				int temp_cursor = cursor;
				bool found_custom = false;
				ICustom_Parameter cp = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
				if (cp != null) {
					if (ret_msg.AddCustomParameter(cp)) {
						found_custom = true;
					}
				}
				if (!found_custom) {
					cursor = temp_cursor;
					break;
				} else continue;
			}
			return ret_msg;
		}
		public override string ToString()
		{
			int n, num_items;
			string s = "<thingmagic:THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS";
			s = s + String.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			s = s + " xmlns:thingmagic=\"http://www.thingmagic.com/ltk/schema/extension/xml/1.0/\"\n";
			s = s + " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			s = s + String.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n",
				"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0",
				"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd",
				"http://www.thingmagic.com/ltk/schema/extension/xml/1.0/",
				"http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd");
			
			s = s + " Version=\"" + version.ToString() + "\"" + " MessageID=\"" + MSG_ID.ToString() + "\">\r\n";
			try {
				s = s + "  <thingmagic:AntennaID>" + Util.ConvertValueTypeToString(AntennaID, "u16", "") + "</thingmagic:AntennaID>";
				s = s + "\r\n";
			} catch {
			}
			if (Custom != null) {
				num_items = Custom.Length;
				for (n = 0; n < num_items; n++) {
					s = s + Util.Indent(Custom[n].ToString());
				}
			}
			s = s + "</thingmagic:THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS>";
			return s;
		}
		public static MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS FromString(string str)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(str);
			XmlNode xml_root = doc.DocumentElement;
			XmlNamespaceManager xmgr = new XmlNamespaceManager(xml_root.OwnerDocument.NameTable);
			xmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			xmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			xmgr.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");
			MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS ret_msg = new MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS();
			try {
				ret_msg.MSG_ID = Convert.ToUInt32(XmlUtil.GetNodeAttrValue(xml_root, "MessageID"));
			} catch {
			}
			
			String tmpStr;
			tmpStr = XmlUtil.GetNodeValue(xml_root, "AntennaID");
			ret_msg.AntennaID = (ushort)Util.ParseValueTypeFromString(tmpStr, "u16", "");
			string[] idStrings = {};
			ArrayList cplist = XmlUtil.GetXmlNodeCustomChildren(xml_root, idStrings, xmgr);
			if (cplist != null) {
				for (int i = 0; i < cplist.Count; i++) {
					ICustom_Parameter cp = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)cplist[i]);
					if (cp != null) {
						ret_msg.AddCustomParameter(cp);
					}
				}
			}
			return ret_msg;
		}
		[Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
		public MSG_CUSTOM_MESSAGE ToCustomMessage()
		{
			return this;
		}
		[Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
		public static MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
		{
			return msg as MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS;
		}
	} // END: Class
} // END: Namespace
