#pragma warning disable 1591
namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    using System;
    using System.Collections;
    using System.Xml;
    using Org.LLRP.LTK.LLRPV1;
    using Org.LLRP.LTK.LLRPV1.DataType;

	/// <summary>
	/// Vendor reply to a power-cycle request: the custom message header, an optional LLRPStatus,
	/// then any accepted custom parameters, in that order on the wire and in XML.
	/// </summary>
	public class MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER : MSG_CUSTOM_MESSAGE
	{
		public new uint VENDOR_ID { get { return VendorIdentifier; } }
		public new byte SUB_TYPE { get { return MessageSubtype; } }

		public PARAM_LLRPStatus LLRPStatus ;

		/// <summary>
        /// Collection of custom parameters
        /// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

		public MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER() 
		{
			// Vendor identifier and subtype select this message among custom messages; the decoder
			// reads them back into VendorID and SubType without checking them.
			VendorIdentifier = 26554; 
			MessageSubtype = 2;
 		}
		
		/// Add a custom parameter
		/// <param name="param">Custom Param</param>
		/// <returns >If Param is acceptable </returns>
		public bool AddCustomParameter(ICustom_Parameter param) 
		{
            // Parameters declared for this message are accepted, as is a plain PARAM_Custom
            // matched by exact type; any other parameter is refused and the caller decides what to
            // do with it.
            if (param as ITHINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER_Custom_Param != null) 
            {
				Custom.Add(param);
				return true;
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
				Custom.Add(param);
				return true;
            }

            return false;
        }

		/// <summary>
        /// converts the message into a bit array
        /// </summary>
		/// <returns ></returns>
		public override bool[] ToBitArray()
		{		
			int count = 0; // for loop variable 
			int cursor = 0 ; // ptr to next available 
			// The scratch buffer is 33554432 bits (4 MiB of encoded bytes); an encoding longer
			// than this overflows it. Only the first cursor bits are returned.
			bool[] outArray = new bool[33554432]; // holds the encoded message
			BitArray TempArray; // temp holding var for each param build

			//Transcribe output var VER 
			TempArray = Util.ConvertIntToBitArray((uint)version, 3);
			// The first 3 bits are left false as reserved; the version goes in bits 3 to 5, so
			// this skip must stay before the copy.
			cursor += 3;
			TempArray.CopyTo(outArray,cursor);
			cursor += 3 ;

			//Transcribe output var MSG TYPE
			TempArray = Util.ConvertIntToBitArray((uint)msgType, 10);
			TempArray.CopyTo(outArray,cursor);
			cursor += 10 ;

			//Transcribe output var MESSAGE LEN
			TempArray = Util.ConvertIntToBitArray(msgLen, 32);
			TempArray.CopyTo(outArray,cursor);
			cursor += 32 ;

			//Transcribe output var MSG ID
			TempArray = Util.ConvertIntToBitArray(msgID, 32);
			TempArray.CopyTo(outArray,cursor);
			cursor += 32 ;

			//Transcribe output var VendorIdentifier
			TempArray = Util.ConvertIntToBitArray((uint)VendorIdentifier, 32); 
			TempArray.CopyTo(outArray, cursor);
			cursor += 32; 

			//Transcribe output var MessageSubtype
			TempArray = Util.ConvertIntToBitArray((uint)MessageSubtype, 8); 
			TempArray.CopyTo(outArray, cursor);
			cursor += 8; 
              
			// A null status is left out of the encoding; the decoder always tries to read one, so
			// a message encoded without it may not read back the same.
			if(LLRPStatus != null)
				LLRPStatus.ToBitArray(ref outArray, ref cursor);

			if(Custom != null)
			{
				count = Custom.Length;
				for( int i = 0 ; i < count ; i++ ) 
                {
                    Custom[i].ToBitArray(ref outArray, ref cursor);
                }
			}

			/* Correct the length in the message and return it  */			  				
			uint len = (uint)cursor / 8;
			TempArray = Util.ConvertIntToBitArray(len, 32) ;
			// The length field sits at bit 16, after the 3 reserved bits, 3 version bits and 10
			// type bits; it is rewritten here because msgLen was written before the body size was
			// known. The value is the total bit count divided by 8, so a 160-bit message with no
			// parameters records 20 bytes.
			TempArray.CopyTo(outArray,16) ;

			// The result is trimmed to exactly cursor bits so callers see the true encoded size,
			// not the scratch buffer.
			bool[] outBits = new Boolean [cursor];
			Array.Copy ( outArray , 0, outBits, 0, cursor ) ; 
			return outBits;
		}

		/// <summary>
        /// Parses Bit Array and builds MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER
        /// </summary>
        /// <param name="bit_array"></param>
		/// <param name="cursor"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public new static MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			// Returns null without moving the cursor when the start position is already past the
			// supplied length.
			if( cursor > length ) return null; 

			MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER newMessage = new MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER();		
			
			int msgType = 0 ;
			
			/* ---------- */
			/*  Set cursor */
			/* ---------- */
			
			cursor = cursor + 6 ;

			/* ------------- */
			/*  Start Decode */
			/* ------------- */

			// Get message - use function arg and compare against cast
			msgType = (int)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 10); 

			// If messages do not match then get out
			if (msgType != newMessage.msgType ) 
			{
				// Backup cursor
				cursor = cursor - 16 ; // backup through msgType
				// On a type mismatch the cursor is moved back 16 bits to where the 6 skipped bits
				// began, so another decoder can try the same position.
				return null;
			}

			//Get Message Length
			newMessage.msgLen = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32); 

			//Get Message ID
			newMessage.msgID = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32); 

            //read VendorID value
			newMessage.VendorID = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32) ;
            //read Subtype value
			newMessage.SubType = (byte)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 8) ;
              
			// Read REQ parameters
			{
				// The status is read unconditionally at this position; if it is absent, the result
				// depends on what FromBitArray returns for the bits that follow.
				newMessage.LLRPStatus = PARAM_LLRPStatus.FromBitArray(ref bit_array, ref cursor, length);
			}
          

			// Custom parameters are read until one fails to decode or is refused by
			// AddCustomParameter; the cursor is then restored so the unconsumed bits are left for
			// the caller.
			while ( true ) 
			{
				int preChildCursor =cursor ;
				bool childParamFound = false;
                ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array ,ref cursor, length);
                if (customParam != null)
                {
                    if (newMessage.AddCustomParameter(customParam))
                    {
                        childParamFound = true;
                    }
                }

				if ( childParamFound == false ) 
				{					
					// A rejected parameter may already have advanced the cursor, so it is rewound
					// to the start of that parameter.
					cursor = preChildCursor ;
					break;
				}
			} 
			return newMessage;
		}

		
		/// <summary>
        /// Converts a message to a string
        /// </summary>
		/// <returns ></returns>
		public override string ToString()
		{
            int count;

            // The element is written with its namespace declarations and schema locations so
            // FromString and schema validators can resolve the prefixes.
            string tmp = "<thingmagic:THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER"; 
			tmp += string.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            tmp += " xmlns:thingmagic=\"http://www.thingmagic.com/ltk/schema/extension/xml/1.0/\"\n";
            tmp += " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n"; 
			tmp += string.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd");
            tmp += " Version=\"" + version + "\"";
            // The MessageID attribute closes the opening tag, and children follow, each indented.
            tmp += " MessageID=\"" + MSG_ID + "\">\r\n";
			if(LLRPStatus != null)
			{
				tmp += Util.Indent(LLRPStatus.ToString());
			}
			
			if(Custom != null)
			{
				count = Custom.Length;
				for( int i = 0 ; i < count ; i++ )
				{
					tmp += Util.Indent(Custom[i].ToString());
				}
			}

			tmp += "</thingmagic:THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER>";
			return tmp;
		}
           
        /// <summary>
        /// Parses XML and builds  THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER
        /// </summary>
        /// <param name="str">XML string</param>
        /// <returns>THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER</returns>
		public new static MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER FromString(string str)
		{
            System.Xml.XmlDocument m_xmldoc = new System.Xml.XmlDocument();	            
            m_xmldoc.LoadXml(str);
            System.Xml.XmlNode xmlnode = m_xmldoc.DocumentElement;

            System.Xml.XmlNamespaceManager xmlnsm =
                        new System.Xml.XmlNamespaceManager(xmlnode.OwnerDocument.NameTable);
            // The default and llrp prefixes both map to the core namespace so lookups match status
            // elements written either way.
            xmlnsm.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlnsm.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlnsm.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

			MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER newMessage = new MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER();
			
			// A missing or unparsable MessageID, or one beyond the uint range, leaves the
			// message ID at its default instead of failing the whole parse.
			try
			{
				// Get MSG ID
				newMessage.MSG_ID = Convert.ToUInt32(XmlUtil.GetNodeAttrValue(xmlnode, "MessageID"));
			}
			catch
			{
				// do nothing, this will ignore the set message id
			}

			XmlNodeList xmlnodeList;			
			xmlnodeList = XmlUtil.GetXmlNodes(xmlnode, "LLRPStatus", xmlnsm);
			// Only the first LLRPStatus element is used; any further ones are ignored.
			if(xmlnodeList.Count != 0) 
				newMessage.LLRPStatus = PARAM_LLRPStatus.FromXmlNode(xmlnodeList[0]);


            ICustom_Parameter customParam;
            // LLRPStatus is excluded here so it is not fed a second time to the custom parameter
            // decoder.
            string[] ignore_xmlnode = new string[] { "LLRPStatus" };
            ArrayList XmlCustomParams = XmlUtil.GetXmlNodeCustomChildren(xmlnode, ignore_xmlnode, xmlnsm);
            if (null != XmlCustomParams)
            {
                for (int i = 0; i < XmlCustomParams.Count; i++)
                {
                    customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)XmlCustomParams[i]);
                    if (null != customParam)
                    {
                        // A child the message refuses is dropped silently, unlike the binary
                        // decoder, which stops at it.
                        newMessage.AddCustomParameter(customParam);
                    }
                }
            }
             

        return newMessage;
		}




        #region Backwards Compatibility methods
        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]         
        public MSG_CUSTOM_MESSAGE ToCustomMessage()
        {
            return this;
        }
        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]         
        public static MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
        {
            // Returns null when the message is not of this type.
            return (msg as MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER);
        }
        #endregion

	}

	/// <summary>
	/// Vendor request to reset reader statistics; it carries only custom parameters after the
	/// header.
	/// </summary>
	public class MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS : MSG_CUSTOM_MESSAGE
	{
		public new uint VENDOR_ID { get { return VendorIdentifier; } }
		public new byte SUB_TYPE { get { return MessageSubtype; } }

		/// <summary>
        /// Collection of custom parameters
        /// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

		public MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS() 
		{
			// Subtype 3 distinguishes this request from the replies, which use 2 and 4 with the
			// same vendor identifier.
			VendorIdentifier = 26554; 
			MessageSubtype = 3;
 		}
		
		/// Add a custom parameter
		/// <param name="param">Custom Param</param>
		/// <returns >If Param is acceptable </returns>
		public bool AddCustomParameter(ICustom_Parameter param) 
		{
            // Same acceptance rule as the other messages: its own declared parameters or an
            // exactly typed PARAM_Custom.
            if (param as ITHINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS_Custom_Param != null) 
            {
				Custom.Add(param);
				return true;
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
				Custom.Add(param);
				return true;
            }

            return false;
        }

		/// <summary>
        /// converts the message into a bit array
        /// </summary>
		/// <returns ></returns>
		public override bool[] ToBitArray()
		{		
			int count = 0; // for loop variable 
			int cursor = 0 ; // ptr to next available 
			bool[] outArray = new bool[33554432]; // holds the encoded message
			BitArray TempArray; // temp holding var for each param build

			//Transcribe output var VER 
			TempArray = Util.ConvertIntToBitArray((uint)version, 3);
			// Reserved bits come first, so the version must start at bit 3.
			cursor += 3;
			TempArray.CopyTo(outArray,cursor);
			cursor += 3 ;

			//Transcribe output var MSG TYPE
			TempArray = Util.ConvertIntToBitArray((uint)msgType, 10);
			TempArray.CopyTo(outArray,cursor);
			cursor += 10 ;

			//Transcribe output var MESSAGE LEN
			TempArray = Util.ConvertIntToBitArray(msgLen, 32);
			TempArray.CopyTo(outArray,cursor);
			cursor += 32 ;

			//Transcribe output var MSG ID
			TempArray = Util.ConvertIntToBitArray(msgID, 32);
			TempArray.CopyTo(outArray,cursor);
			cursor += 32 ;

			//Transcribe output var VendorIdentifier
			TempArray = Util.ConvertIntToBitArray((uint)VendorIdentifier, 32); 
			TempArray.CopyTo(outArray, cursor);
			cursor += 32; 

			//Transcribe output var MessageSubtype
			TempArray = Util.ConvertIntToBitArray((uint)MessageSubtype, 8); 
			TempArray.CopyTo(outArray, cursor);
			cursor += 8; 
              
			if(Custom != null)
			{
				count = Custom.Length;
				for( int i = 0 ; i < count ; i++ ) 
                {
                    Custom[i].ToBitArray(ref outArray, ref cursor);
                }
			}

			/* Correct the length in the message and return it  */			  				
			uint len = (uint)cursor / 8;
			TempArray = Util.ConvertIntToBitArray(len, 32) ;
			// Header length is rewritten as total bits divided by 8 once all custom parameters are
			// encoded; a request with none records 20 bytes.
			TempArray.CopyTo(outArray,16) ;

			bool[] outBits = new Boolean [cursor];
			Array.Copy ( outArray , 0, outBits, 0, cursor ) ; 
			return outBits;
		}

		/// <summary>
        /// Parses Bit Array and builds MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS
        /// </summary>
        /// <param name="bit_array"></param>
		/// <param name="cursor"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public new static MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			if( cursor > length ) return null; 

			MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS newMessage = new MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS();		
			
			int msgType = 0 ;
			
			/* ---------- */
			/*  Set cursor */
			/* ---------- */
			
			cursor = cursor + 6 ;

			/* ------------- */
			/*  Start Decode */
			/* ------------- */

			// Get message - use function arg and compare against cast
			msgType = (int)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 10); 

			// If messages do not match then get out
			if (msgType != newMessage.msgType ) 
			{
				// Backup cursor
				cursor = cursor - 16 ; // backup through msgType
				// The cursor is moved back 16 bits so the caller can try another message type at
				// the same spot.
				return null;
			}

			//Get Message Length
			newMessage.msgLen = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32); 

			//Get Message ID
			newMessage.msgID = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32); 

            //read VendorID value
			newMessage.VendorID = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32) ;
            //read Subtype value
			newMessage.SubType = (byte)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 8) ;
              

			// Decoding ends at the first parameter that is missing or refused, with the cursor
			// restored to its start.
			while ( true ) 
			{
				int preChildCursor =cursor ;
				bool childParamFound = false;
                ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array ,ref cursor, length);
                if (customParam != null)
                {
                    if (newMessage.AddCustomParameter(customParam))
                    {
                        childParamFound = true;
                    }
                }

				if ( childParamFound == false ) 
				{					
					cursor = preChildCursor ;
					break;
				}
			} 
			return newMessage;
		}

		
		/// <summary>
        /// Converts a message to a string
        /// </summary>
		/// <returns ></returns>
		public override string ToString()
		{
            int count;

            string tmp = "<thingmagic:THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS"; 
			tmp += string.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            tmp += " xmlns:thingmagic=\"http://www.thingmagic.com/ltk/schema/extension/xml/1.0/\"\n";
            tmp += " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n"; 
			tmp += string.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd");
            tmp += " Version=\"" + version + "\"";
            tmp += " MessageID=\"" + MSG_ID + "\">\r\n";
			
			if(Custom != null)
			{
				count = Custom.Length;
				for( int i = 0 ; i < count ; i++ )
				{
					tmp += Util.Indent(Custom[i].ToString());
				}
			}

			tmp += "</thingmagic:THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS>";
			return tmp;
		}
           
        /// <summary>
        /// Parses XML and builds  THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS
        /// </summary>
        /// <param name="str">XML string</param>
        /// <returns>THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS</returns>
		public new static MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS FromString(string str)
		{
            System.Xml.XmlDocument m_xmldoc = new System.Xml.XmlDocument();	            
            m_xmldoc.LoadXml(str);
            System.Xml.XmlNode xmlnode = m_xmldoc.DocumentElement;

            System.Xml.XmlNamespaceManager xmlnsm =
                        new System.Xml.XmlNamespaceManager(xmlnode.OwnerDocument.NameTable);
            xmlnsm.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlnsm.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlnsm.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

			MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS newMessage = new MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS();
			
			try
			{
				// Get MSG ID
				newMessage.MSG_ID = Convert.ToUInt32(XmlUtil.GetNodeAttrValue(xmlnode, "MessageID"));
			}
			catch
			{
				// do nothing, this will ignore the set message id
			}

            ICustom_Parameter customParam;
            // No children are excluded, since this message has no fixed parameters; every child is
            // offered to the custom parameter decoder.
            string[] ignore_xmlnode = new string[] {  };
            ArrayList XmlCustomParams = XmlUtil.GetXmlNodeCustomChildren(xmlnode, ignore_xmlnode, xmlnsm);
            if (null != XmlCustomParams)
            {
                for (int i = 0; i < XmlCustomParams.Count; i++)
                {
                    customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)XmlCustomParams[i]);
                    if (null != customParam)
                    {
                        // A refused child is dropped without error.
                        newMessage.AddCustomParameter(customParam);
                    }
                }
            }
             

        return newMessage;
		}




        #region Backwards Compatibility methods
        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]         
        public MSG_CUSTOM_MESSAGE ToCustomMessage()
        {
            return this;
        }
        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]         
        public static MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
        {
            return (msg as MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS);
        }
        #endregion

	}

	/// <summary>
	/// Vendor reply to a reset-statistics request, with the same layout as the power-cycle reply
	/// and subtype 4.
	/// </summary>
	public class MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS : MSG_CUSTOM_MESSAGE
	{
		public new uint VENDOR_ID { get { return VendorIdentifier; } }
		public new byte SUB_TYPE { get { return MessageSubtype; } }

		public PARAM_LLRPStatus LLRPStatus ;

		/// <summary>
        /// Collection of custom parameters
        /// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

		public MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS() 
		{
			VendorIdentifier = 26554; 
			MessageSubtype = 4;
 		}
		
		/// Add a custom parameter
		/// <param name="param">Custom Param</param>
		/// <returns >If Param is acceptable </returns>
		public bool AddCustomParameter(ICustom_Parameter param) 
		{
            if (param as ITHINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS_Custom_Param != null) 
            {
				Custom.Add(param);
				return true;
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
				Custom.Add(param);
				return true;
            }

            return false;
        }

		/// <summary>
        /// converts the message into a bit array
        /// </summary>
		/// <returns ></returns>
		public override bool[] ToBitArray()
		{		
			int count = 0; // for loop variable 
			int cursor = 0 ; // ptr to next available 
			bool[] outArray = new bool[33554432]; // holds the encoded message
			BitArray TempArray; // temp holding var for each param build

			//Transcribe output var VER 
			TempArray = Util.ConvertIntToBitArray((uint)version, 3);
			cursor += 3;
			TempArray.CopyTo(outArray,cursor);
			cursor += 3 ;

			//Transcribe output var MSG TYPE
			TempArray = Util.ConvertIntToBitArray((uint)msgType, 10);
			TempArray.CopyTo(outArray,cursor);
			cursor += 10 ;

			//Transcribe output var MESSAGE LEN
			TempArray = Util.ConvertIntToBitArray(msgLen, 32);
			TempArray.CopyTo(outArray,cursor);
			cursor += 32 ;

			//Transcribe output var MSG ID
			TempArray = Util.ConvertIntToBitArray(msgID, 32);
			TempArray.CopyTo(outArray,cursor);
			cursor += 32 ;

			//Transcribe output var VendorIdentifier
			TempArray = Util.ConvertIntToBitArray((uint)VendorIdentifier, 32); 
			TempArray.CopyTo(outArray, cursor);
			cursor += 32; 

			//Transcribe output var MessageSubtype
			TempArray = Util.ConvertIntToBitArray((uint)MessageSubtype, 8); 
			TempArray.CopyTo(outArray, cursor);
			cursor += 8; 
              
			// As in the other reply, a null status is omitted on write though the decoder always
			// expects one.
			if(LLRPStatus != null)
				LLRPStatus.ToBitArray(ref outArray, ref cursor);

			if(Custom != null)
			{
				count = Custom.Length;
				for( int i = 0 ; i < count ; i++ ) 
                {
                    Custom[i].ToBitArray(ref outArray, ref cursor);
                }
			}

			/* Correct the length in the message and return it  */			  				
			uint len = (uint)cursor / 8;
			TempArray = Util.ConvertIntToBitArray(len, 32) ;
			// Bits 16 to 47 receive the final byte length once the status and custom parameters
			// are encoded.
			TempArray.CopyTo(outArray,16) ;

			bool[] outBits = new Boolean [cursor];
			Array.Copy ( outArray , 0, outBits, 0, cursor ) ; 
			return outBits;
		}

		/// <summary>
        /// Parses Bit Array and builds MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS
        /// </summary>
        /// <param name="bit_array"></param>
		/// <param name="cursor"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public new static MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			if( cursor > length ) return null; 

			MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS newMessage = new MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS();		
			
			int msgType = 0 ;
			
			/* ---------- */
			/*  Set cursor */
			/* ---------- */
			
			cursor = cursor + 6 ;

			/* ------------- */
			/*  Start Decode */
			/* ------------- */

			// Get message - use function arg and compare against cast
			msgType = (int)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 10); 

			// If messages do not match then get out
			if (msgType != newMessage.msgType ) 
			{
				// Backup cursor
				cursor = cursor - 16 ; // backup through msgType
				// Rewinding 16 bits returns the cursor to where this decoder began reading.
				return null;
			}

			//Get Message Length
			newMessage.msgLen = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32); 

			//Get Message ID
			newMessage.msgID = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32); 

            //read VendorID value
			newMessage.VendorID = (uint)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 32) ;
            //read Subtype value
			newMessage.SubType = (byte)(ulong) Util.CalculateVal(ref bit_array, ref cursor, 8) ;
              
			// Read REQ parameters
			{
				// The status is read before the custom parameters because that is their order on
				// the wire.
				newMessage.LLRPStatus = PARAM_LLRPStatus.FromBitArray(ref bit_array, ref cursor, length);
			}
          

			// Custom parameters are read until one is missing or refused; the cursor is left at
			// the start of that parameter.
			while ( true ) 
			{
				int preChildCursor =cursor ;
				bool childParamFound = false;
                ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array ,ref cursor, length);
                if (customParam != null)
                {
                    if (newMessage.AddCustomParameter(customParam))
                    {
                        childParamFound = true;
                    }
                }

				if ( childParamFound == false ) 
				{					
					cursor = preChildCursor ;
					break;
				}
			} 
			return newMessage;
		}

		
		/// <summary>
        /// Converts a message to a string
        /// </summary>
		/// <returns ></returns>
		public override string ToString()
		{
            int count;

            string tmp = "<thingmagic:THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS"; 
			tmp += string.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            tmp += " xmlns:thingmagic=\"http://www.thingmagic.com/ltk/schema/extension/xml/1.0/\"\n";
            tmp += " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n"; 
			tmp += string.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd");
            tmp += " Version=\"" + version + "\"";
            tmp += " MessageID=\"" + MSG_ID + "\">\r\n";
			if(LLRPStatus != null)
			{
				tmp += Util.Indent(LLRPStatus.ToString());
			}
			
			if(Custom != null)
			{
				count = Custom.Length;
				for( int i = 0 ; i < count ; i++ )
				{
					tmp += Util.Indent(Custom[i].ToString());
				}
			}

			tmp += "</thingmagic:THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS>";
			return tmp;
		}
           
        /// <summary>
        /// Parses XML and builds  THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS
        /// </summary>
        /// <param name="str">XML string</param>
        /// <returns>THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS</returns>
		public new static MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS FromString(string str)
		{
            System.Xml.XmlDocument m_xmldoc = new System.Xml.XmlDocument();	            
            m_xmldoc.LoadXml(str);
            System.Xml.XmlNode xmlnode = m_xmldoc.DocumentElement;

            System.Xml.XmlNamespaceManager xmlnsm =
                        new System.Xml.XmlNamespaceManager(xmlnode.OwnerDocument.NameTable);
            xmlnsm.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlnsm.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlnsm.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

			MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS newMessage = new MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS();
			
			try
			{
				// Get MSG ID
				newMessage.MSG_ID = Convert.ToUInt32(XmlUtil.GetNodeAttrValue(xmlnode, "MessageID"));
			}
			catch
			{
				// do nothing, this will ignore the set message id
			}

			XmlNodeList xmlnodeList;			
			xmlnodeList = XmlUtil.GetXmlNodes(xmlnode, "LLRPStatus", xmlnsm);
			// Only the first LLRPStatus child is taken.
			if(xmlnodeList.Count != 0) 
				newMessage.LLRPStatus = PARAM_LLRPStatus.FromXmlNode(xmlnodeList[0]);


            ICustom_Parameter customParam;
            // LLRPStatus is excluded so the custom decoder sees only the remaining children.
            string[] ignore_xmlnode = new string[] { "LLRPStatus" };
            ArrayList XmlCustomParams = XmlUtil.GetXmlNodeCustomChildren(xmlnode, ignore_xmlnode, xmlnsm);
            if (null != XmlCustomParams)
            {
                for (int i = 0; i < XmlCustomParams.Count; i++)
                {
                    customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)XmlCustomParams[i]);
                    if (null != customParam)
                    {
                        newMessage.AddCustomParameter(customParam);
                    }
                }
            }
             

        return newMessage;
		}




        #region Backwards Compatibility methods
        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]         
        public MSG_CUSTOM_MESSAGE ToCustomMessage()
        {
            return this;
        }
        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]         
        public static MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
        {
            return (msg as MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS);
        }
        #endregion

	}


}
#pragma warning restore 1591
