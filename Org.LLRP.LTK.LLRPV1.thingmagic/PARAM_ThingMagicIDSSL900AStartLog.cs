/*
 * Converts a custom LLRP access-command parameter between object form, the LLRP binary bit layout
 * and an XML element; the parameter is identified by the vendor identifier and subtype set in its
 * constructor. The payload is an optional nested command request, then a StartTime value, then
 * extension parameters, and both binary directions keep that order. Both decoders send each
 * extension through AddCustomParameter, which decides whether it may be attached. The binary
 * encoder fills in the 16-bit length after writing everything. The binary decoder rewinds on a
 * header mismatch but throws when the StartTime field would start beyond the available or declared
 * bits.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    public class PARAM_ThingMagicIDSSL900AStartLog : PARAM_Custom , IAccessCommandOpSpec_Custom_Param, ICustom_Parameter , Org.LLRP.LTK.LLRPV1.DataType.IParameter
    {
        /// <summary>
        /// Optional nested request placed before StartTime. When it is null, neither encoder writes
        /// it.
        /// </summary>
        public PARAM_ThingMagicIDSSL900ACommandRequest ThingMagicIDSSL900ACommandRequest;
    
        /// <summary>
        /// Unsigned value stored between the nested request and the extensions. It occupies 32 bits
        /// when decoded from binary and comes from the StartTime child element in XML.
        /// </summary>
        public UInt32 StartTime = 0;
    
        /// <summary>
        /// Holds the extensions accepted by AddCustomParameter, in the order added; they are
        /// written last.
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

        /// <summary>
        /// Width argument passed to ConvertObjToBitArray when StartTime is encoded.
        /// </summary>
        short StartTime_len = 0;
    
        public PARAM_ThingMagicIDSSL900AStartLog()
        {
             this.VendorIdentifier = 26554 ;
             // Both identifiers go into each binary encoding and must match exactly for
             // FromBitArray to accept the input.
             this.ParameterSubtype = 86 ;
        }
        
        /// <summary>
        /// Accepts an extension that implements this parameter's extension interface, or whose
        /// runtime type is exactly PARAM_Custom. Anything else is refused with false and not
        /// stored.
        /// </summary>
        public  bool AddCustomParameter (ICustom_Parameter param)
        {
            if (param as IThingMagicIDSSL900AStartLog_Custom_Param != null)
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
          // Start position is kept so the final byte length can be written back at startpos + 16.
          System.Int32 startpos = cursor;

          // TV form is one flag bit plus a 7-bit type; TLV form is 6 reserved bits, a 10-bit type
          // and a 16-bit length slot.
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
            // Leaves the length slot empty for now; it is back-filled after the extensions are
            // written.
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

         try 
         {
          // The cursor advances by the number of bits the conversion produced, so the extensions
          // start right after StartTime.
          BitArray tv_bit_array = Util.ConvertObjToBitArray(this.StartTime, this.StartTime_len);
          tv_bit_array.CopyTo (bit_array, cursor); cursor += tv_bit_array.Length;
         } 
         catch {}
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
            // Converts the bit span into bytes, header included; for example, 160 bits gives 20.
            UInt32 length  = (UInt32)(cursor - startpos)/8;
            BitArray tv_bit_array = Util.ConvertIntToBitArray (length, 16);
            tv_bit_array.CopyTo (bit_array, startpos + 16);
          }
        }
    
        public new static PARAM_ThingMagicIDSSL900AStartLog FromBitArray(ref System.Collections.BitArray bit_array, ref System.Int32 cursor, Int32 length)
        {
            // Returns null with the cursor unchanged when the input is already used up.
            if (cursor >= length) return null;
            
            int head = cursor;
            
            PARAM_ThingMagicIDSSL900AStartLog param = new PARAM_ThingMagicIDSSL900AStartLog ();
            int paramType = 0;
    
            param.tvCoding = bit_array[cursor];
            // Only TLV encoding is decoded here. A set TV flag returns null before the cursor
            // moves.
            if (param.tvCoding)
            {
                return null;
            }

            cursor += 6;
            paramType = (int)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 10);
           if (paramType != param.TypeID)
            {
                // Rewinding to the start lets another decoder try the same position.
                cursor = head ;
                 return null;
            }
            param.length = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
            // endPos is the bit just past this parameter. A declared 20 bytes from bit 0 gives
            // 160, and extensions that run beyond it are not attached.
            int endPos = head + param.length * 8;
    
            UInt32 tempVendorId = (UInt32)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 tempSubType = (UInt32)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            if( !(param.VendorIdentifier == tempVendorId && param.ParameterSubtype == tempSubType))
            {
                cursor = head;
                return null;
            }
    
            // The nested request is expected right after the subtype, and its decoder's result is
            // stored as returned.
            param.ThingMagicIDSSL900ACommandRequest = PARAM_ThingMagicIDSSL900ACommandRequest.FromBitArray(ref bit_array, ref cursor,length);
            // A cursor past the input end or past the declared end means truncated data. Here the
            // decoder throws, unlike the header checks, which return null.
            if (cursor > length || cursor > endPos)
            {
             throw new System.Exception ("Input data is not a complete LLRP message");
            }
            // StartTime always occupies 32 bits in the binary form.
            int fieldLen = 32;
      
     	     object objV ; 
    	     Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertBitArrayToObj (ref bit_array, ref cursor, out objV, typeof(UInt32), fieldLen);
    	     // The value arrives boxed as UInt32, so this unboxing cast must name that same type
    	     // or it throws.
    	     param.StartTime = (UInt32)objV;

            // Reads extensions until decoding fails, one ends past endPos, or AddCustomParameter
            // refuses one. The cursor is then restored to just before that attempt.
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
            // Namespace declarations are written on the element itself; the nested request and the
            // extensions are indented one level.
            string ret = "<thingmagic:ThingMagicIDSSL900AStartLog";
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
      // StartTime is written as a vendor-namespace element using the u32 format, the same format
      // FromXmlNode parses.
      ret += "  <thingmagic:StartTime>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString (this.StartTime, "u32", "") + "</thingmagic:StartTime>";
      ret += "\r\n";
            if (this.Custom != null)
            {
              int len = this.Custom.Length;
              for (int i = 0; i < len; i++)
                {
                    ret += Util.Indent((this.Custom[i] as IParameter).ToString());
               }
            }
            ret += "</thingmagic:ThingMagicIDSSL900AStartLog>";
            ret += "\r\n";
            return ret;
        }
    
        public static PARAM_ThingMagicIDSSL900AStartLog FromXmlNode (System.Xml.XmlNode node)
        {
            // Records nodes already attached, so a node listed twice is decoded only once.
            ArrayList paramSeen = new ArrayList();
            string nodeText;
            // The empty and "llrp" prefixes map to the core namespace and the vendor prefix to the
            // extension namespace, for the lookups below.
            XmlNamespaceManager xmlns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            xmlns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

            PARAM_ThingMagicIDSSL900AStartLog param = new PARAM_ThingMagicIDSSL900AStartLog();
            XmlNodeList paramnodes;

            // Only the first matching child becomes the nested request.
            paramnodes = XmlUtil.GetXmlNodes (node, "ThingMagicIDSSL900ACommandRequest", xmlns);
            if ( paramnodes.Count != 0 )
            {
              param.ThingMagicIDSSL900ACommandRequest = PARAM_ThingMagicIDSSL900ACommandRequest.FromXmlNode (paramnodes [0]);
            }

      // Reads the StartTime child's text and parses it with the u32 format that ToString uses.
      nodeText = XmlUtil.GetNodeValue(node, "StartTime");
      param.StartTime = (UInt32)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(nodeText, "u32", "");

            // Lists the child already decoded by name above; the helper receives it together with
            // the node.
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
                            // A refused node is simply skipped, and the remaining nodes are still
                            // tried.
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
