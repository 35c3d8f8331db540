/*
 * Converts a custom LLRP access-command parameter between object form, the LLRP binary bit layout
 * and an XML element; the parameter is identified by the vendor identifier and subtype set in its
 * constructor. The payload is an optional nested command request followed by extension parameters.
 * Both decoders send each extension through AddCustomParameter, which decides whether it may be
 * attached. Encoding reserves the 16-bit length field and fills it in after all children are
 * written. Binary decoding rewinds the cursor to its start when the header does not match, so the
 * caller can try another parameter type at the same position.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    public class PARAM_ThingMagicIDSSL900AEndLog : PARAM_Custom , IAccessCommandOpSpec_Custom_Param, ICustom_Parameter , Org.LLRP.LTK.LLRPV1.DataType.IParameter
    {
        /// <summary>
        /// Optional nested request. When null, neither encoder emits it. The binary decoder stores
        /// whatever the nested decoder returns, null included.
        /// </summary>
        public PARAM_ThingMagicIDSSL900ACommandRequest ThingMagicIDSSL900ACommandRequest;
    
        /// <summary>
        /// Holds the extensions accepted by AddCustomParameter, in the order added; both encoders
        /// write them after the nested request.
        /// </summary>
        public readonly Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList Custom = new Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList();
    
        /// <summary>
        /// Vendor Id
        /// </summary>
        public UInt32 VENDOR_ID 
        { 
            get 
            {
                return this.VendorIdentifier;
            } 
        }
        
        /// <summary>
        /// subtype Id
        /// </summary>
        public UInt32 SUB_TYPE 
        { get 
            {
                return this.ParameterSubtype;
            } 
        }

        public PARAM_ThingMagicIDSSL900AEndLog()
        {
             // Both identifiers are written into each binary encoding, and FromBitArray rejects
             // input unless both match exactly.
             this.VendorIdentifier = 26554 ;
             this.ParameterSubtype = 88 ;
        }
        
        /// <summary>
        /// Accepts an extension that implements this parameter's extension interface, or whose
        /// runtime type is exactly PARAM_Custom; a subclass without the interface fails the GetType
        /// comparison. Otherwise it stores nothing and returns false, which ends the binary
        /// decoder's extension loop.
        /// </summary>
        public  bool AddCustomParameter (ICustom_Parameter param)
        {
            if (param as IThingMagicIDSSL900AEndLog_Custom_Param != null)
            {
                this.Custom.Add (param);
                return true;
            }
            else if (param.GetType () == typeof(PARAM_Custom))
            {
                this.Custom.Add (param);
                return true;
            }
            
            return false;
        }
    
        public override void ToBitArray(ref Boolean[] bit_array, ref Int32 cursor)
        {
          // Start position is kept so the byte length can be computed and written back into the
          // header at the end.
          System.Int32 startpos = cursor;

          // TV form is a one-bit flag plus a 7-bit type; the TLV form below is 6 reserved bits, a
          // 10-bit type and a 16-bit length.
          if (this.tvCoding)
          {
            bit_array[cursor++] = true;
            BitArray tv_bit_array = Util.ConvertIntToBitArray ((UInt32) this.typeID,7);
            tv_bit_array.CopyTo (bit_array, cursor);
            cursor += 7;
          } else {
            cursor += 6;
           BitArray tv_bit_array = Util.ConvertIntToBitArray ((UInt32) this.typeID, 10);
            tv_bit_array.CopyTo (bit_array, cursor);
            cursor += 10;
            // Skips the length slot; it is filled at startpos + 16 once the total size is known.
            cursor += 16 ;
          }
   
          BitArray custom_bit_array = Util.ConvertIntToBitArray (this.VendorIdentifier, 32);
          custom_bit_array.CopyTo (bit_array, cursor);
          cursor += 32;
    
          custom_bit_array = Util.ConvertIntToBitArray (this.ParameterSubtype, 32);
          custom_bit_array.CopyTo (bit_array, cursor);
          cursor += 32;

          if (this.ThingMagicIDSSL900ACommandRequest != null)
          {
              this.ThingMagicIDSSL900ACommandRequest.ToBitArray(ref bit_array, ref cursor);
          }

          // Extensions are written in list order after the nested request, the order FromBitArray
          // reads them back.
          if (this.Custom != null)
          {
              Int32 len = this.Custom.Length;
              for (Int32 i = 0; i < len; i++)
                {
                  (this.Custom[i] as IParameter).ToBitArray(ref bit_array, ref cursor);
                }
           }
        
          if (!this.tvCoding)
          {
            // Length is in bytes and includes the header. With no nested request and no extensions
            // the cursor moves 32 + 32 + 32 = 96 bits, so 12 is written.
            UInt32 length  = (UInt32)(cursor - startpos)/8;
            BitArray tv_bit_array = Util.ConvertIntToBitArray (length, 16);
            tv_bit_array.CopyTo (bit_array, startpos + 16);
          }
        }
    
        public new static PARAM_ThingMagicIDSSL900AEndLog FromBitArray(ref System.Collections.BitArray bit_array, ref System.Int32 cursor, Int32 length)
        {
            // Returns null with the cursor unchanged when no input bits remain.
            if (cursor >= length) return null;
            
            int head = cursor;
            
            PARAM_ThingMagicIDSSL900AEndLog param = new PARAM_ThingMagicIDSSL900AEndLog ();
            int paramType = 0;
    
            param.tvCoding = bit_array[cursor];
            // Only the TLV form is decoded. A set TV flag yields null before the cursor has moved.
            if (param.tvCoding)
            {
                return null;
            }

            cursor += 6;
            paramType = (int)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 10);
           if (paramType != param.TypeID)
            {
                // Rewinding to the start lets the caller try a different decoder on the same bits.
                cursor = head ;
                 return null;
            }
            param.length = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
            // The length field counts bytes, so a 12-byte parameter starting at bit 400 ends at
            // bit 400 + 96 = 496. This bound limits which extensions may be attached below.
            int endPos = head + param.length * 8;
    
            UInt32 tempVendorId = (UInt32)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 tempSubType = (UInt32)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            if( !(param.VendorIdentifier == tempVendorId && param.ParameterSubtype == tempSubType))
            {
                cursor = head;
                return null;
            }
    
            // The nested request is read directly after the subtype, and whatever the nested
            // decoder returns is stored.
            param.ThingMagicIDSSL900ACommandRequest = PARAM_ThingMagicIDSSL900ACommandRequest.FromBitArray(ref bit_array, ref cursor,length);

            // Reads extensions one at a time. It stops when decoding yields null, when one ends
            // past endPos, or when AddCustomParameter refuses one. The cursor then goes back to
            // just before that attempt, leaving those bits for the caller.
            while (true)
            {
                int temppos = cursor;
                bool matched = false;
                ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter (ref bit_array, ref cursor, length);
                if (customParam != null)
                {
                    if (cursor <= endPos)
                    {
                        if (param.AddCustomParameter(customParam))
                        {
                            matched = true;
                        } 
                    }
                }
                
                if (matched == false)
                {
                    cursor = temppos ;
                    break;
                }
            }
            
            return param; 
    
        }
    
        public override System.String ToString()
        {
            // Namespace declarations are repeated on the element so the fragment can be read on
            // its own. Children are added one indentation level deeper.
            string ret = "<thingmagic:ThingMagicIDSSL900AEndLog";
            ret += "\r\n";
            ret += "    xmlns=\"" + "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0" + "\"\n";
   	        ret += "    xmlns:" + "thingmagic" + "=\"" + "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/" + "\"\n";
            ret += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
   	        ret += "    xsi:schemaLocation=\"" + "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/" + " " + @"http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd" +"\"" + "\r\n";  
            ret +=">";
            ret += "\r\n";
            if (this.ThingMagicIDSSL900ACommandRequest != null)
            {
              ret += Util.Indent((this.ThingMagicIDSSL900ACommandRequest).ToString());
            }
            if (this.Custom != null)
            {
              int len = this.Custom.Length;
              for (int i = 0; i < len; i++)
                {
                    ret += Util.Indent((this.Custom[i] as IParameter).ToString());
               }
            }
            ret += "</thingmagic:ThingMagicIDSSL900AEndLog>";
            ret += "\r\n";
            return ret;
        }
    
        public static PARAM_ThingMagicIDSSL900AEndLog FromXmlNode (System.Xml.XmlNode node)
        {
            // Records nodes already attached, so a node that appears twice in the custom-children
            // list is decoded only once.
            ArrayList paramSeen = new ArrayList();
            string nodeText;
            // The empty and "llrp" prefixes both map to the core namespace, and the vendor prefix
            // maps to the extension namespace, for the child lookups below.
            XmlNamespaceManager xmlns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            xmlns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

            PARAM_ThingMagicIDSSL900AEndLog param = new PARAM_ThingMagicIDSSL900AEndLog();
            XmlNodeList paramnodes;

            // Only the first matching child is decoded into the nested request.
            paramnodes = XmlUtil.GetXmlNodes (node, "ThingMagicIDSSL900ACommandRequest", xmlns);
            if ( paramnodes.Count != 0 )
            {
              param.ThingMagicIDSSL900ACommandRequest = PARAM_ThingMagicIDSSL900ACommandRequest.FromXmlNode (paramnodes [0]);
            }

            // Lists the child name this method already decoded above; the helper receives it
            // together with the node.
            String[] RequiredARCustomParameters = new String[]{"ThingMagicIDSSL900ACommandRequest"};
            ArrayList customParameterList = XmlUtil.GetXmlNodeCustomChildren(node, RequiredARCustomParameters, xmlns);
            if (customParameterList != null)
            {
                for (int i = 0; i < customParameterList.Count; i++)
                {
                    if (!paramSeen.Contains(customParameterList[i]))
                    {
                        ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customParameterList[i]);
                        if (customParam != null)
                        {
                            // A node refused by AddCustomParameter is not recorded, and the loop
                            // moves on to the next node instead of stopping.
                            if (param.AddCustomParameter(customParam))
                            {
                                paramSeen.Add(customParameterList[i]);
                            } 
                        }
                    }
                }
            }
          return param;
        }
    }
}
