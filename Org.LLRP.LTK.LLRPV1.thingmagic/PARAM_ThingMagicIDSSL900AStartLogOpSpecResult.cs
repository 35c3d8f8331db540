/*
 * Converts a custom LLRP access-command result parameter between object form, the LLRP binary bit
 * layout and an XML element; the parameter is identified by the vendor identifier and subtype set
 * in its constructor. Its payload is a Result enum value and an OpSpecID, followed by extension
 * parameters. Both binary directions use that order, and the decoder reads 8 bits for Result and
 * 16 for OpSpecID. Extensions from either decoder go through AddCustomParameter. The encoder
 * back-fills the 16-bit byte length, and the decoder rewinds on a header mismatch but throws when
 * a field would start beyond the available or declared bits.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    public class PARAM_ThingMagicIDSSL900AStartLogOpSpecResult : PARAM_Custom , IAccessCommandOpSpecResult_Custom_Param, ICustom_Parameter , Org.LLRP.LTK.LLRPV1.DataType.IParameter
    {
        /// <summary>
        /// Operation outcome: 8 bits in binary, and in XML the text produced by the enum's
        /// ToString.
        /// </summary>
        public ENUM_ThingMagicCustomTagOpSpecResultType Result;
    
        /// <summary>
        /// Numeric identifier carried with the result, read as 16 bits from binary and parsed with
        /// the u16 format from XML.
        /// </summary>
        public UInt16 OpSpecID = 0;
    
        /// <summary>
        /// Holds the extensions accepted by AddCustomParameter, in the order added; they are
        /// written after OpSpecID.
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
        /// Width argument passed to ConvertObjToBitArray for Result; FromBitArray reads that field
        /// as 8 bits.
        /// </summary>
        short Result_len = 8;
    
        /// <summary>
        /// Width argument passed to ConvertObjToBitArray for OpSpecID.
        /// </summary>
        short OpSpecID_len = 0;
    
        public PARAM_ThingMagicIDSSL900AStartLogOpSpecResult()
        {
             this.VendorIdentifier = 26554 ;
             // Both identifiers are written into each binary encoding and must match exactly for
             // FromBitArray to accept the input.
             this.ParameterSubtype = 87 ;
        }
        
        /// <summary>
        /// Accepts an extension that implements this result's extension interface, or whose runtime
        /// type is exactly PARAM_Custom. Anything else returns false and is not stored.
        /// </summary>
        public  bool AddCustomParameter (ICustom_Parameter param)
        {
            if (param as IThingMagicIDSSL900AStartLogOpSpecResult_Custom_Param != null)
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
          // Start position is kept so the byte length can be written into the header once the size
          // is known.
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
            // Skips the length slot, which is filled at startpos + 16 at the end.
            cursor += 16 ;
          }
   
          BitArray custom_bit_array = Util.ConvertIntToBitArray (this.VendorIdentifier, 32);
          custom_bit_array.CopyTo (bit_array, cursor);
          cursor += 32;
    
          custom_bit_array = Util.ConvertIntToBitArray (this.ParameterSubtype, 32);
          custom_bit_array.CopyTo (bit_array, cursor);
          cursor += 32;

         try 
         {
          // Result comes before OpSpecID, the order FromBitArray expects.
          BitArray tv_bit_array = Util.ConvertObjToBitArray(this.Result, this.Result_len);
          tv_bit_array.CopyTo (bit_array, cursor); cursor += tv_bit_array.Length;
         } 
         catch {}
         try 
         {
          // The cursor advances by the number of bits the conversion produced, so the extensions
          // follow immediately.
          BitArray tv_bit_array = Util.ConvertObjToBitArray(this.OpSpecID, this.OpSpecID_len);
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
            // Bits become bytes, header included. A 96-bit header plus 8 + 16 field bits is 120
            // bits, so 15 is written.
            UInt32 length  = (UInt32)(cursor - startpos)/8;
            BitArray tv_bit_array = Util.ConvertIntToBitArray (length, 16);
            tv_bit_array.CopyTo (bit_array, startpos + 16);
          }
        }
    
        public new static PARAM_ThingMagicIDSSL900AStartLogOpSpecResult FromBitArray(ref System.Collections.BitArray bit_array, ref System.Int32 cursor, Int32 length)
        {
            // Returns null with the cursor unchanged when the input is already used up.
            if (cursor >= length) return null;
            
            int head = cursor;
            
            PARAM_ThingMagicIDSSL900AStartLogOpSpecResult param = new PARAM_ThingMagicIDSSL900AStartLogOpSpecResult ();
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
                // Rewinding to the start lets the caller try another decoder on the same bits.
                cursor = head ;
                 return null;
            }
            param.length = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
            // Converts the declared byte length to the bit just past this parameter. A length of
            // 15 from bit 0 gives 120.
            int endPos = head + param.length * 8;
    
            UInt32 tempVendorId = (UInt32)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 tempSubType = (UInt32)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            if( !(param.VendorIdentifier == tempVendorId && param.ParameterSubtype == tempSubType))
            {
                cursor = head;
                return null;
            }
    
            // Result occupies 8 bits on the wire.
            int fieldLen = 8;
            // The position is checked before each field is read. A cursor past the input end or
            // the declared end throws instead of returning null.
            if (cursor > length || cursor > endPos)
            {
             throw new System.Exception ("Input data is not a complete LLRP message");
            }
      
     	     object objV ; 
    	     Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertBitArrayToObj (ref bit_array, ref cursor, out objV, typeof(UInt32), fieldLen);
    	     // The 8 bits are read as a UInt32, so the unboxing cast must name UInt32 before the
    	     // enum conversion. A value with no matching member is kept as its plain number.
    	     param.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)(UInt32)objV;
            // OpSpecID takes the next 16 bits and is bounds-checked the same way first.
            fieldLen = 16;
            if (cursor > length || cursor > endPos)
            {
             throw new System.Exception ("Input data is not a complete LLRP message");
            }
      
     	     
    	     Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertBitArrayToObj (ref bit_array, ref cursor, out objV, typeof(UInt16), fieldLen);
    	     // The value arrives boxed as UInt16, so the unboxing cast must use exactly that type.
    	     param.OpSpecID = (UInt16)objV;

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
            // Namespace declarations are written on the element itself; the fields become
            // vendor-namespace child elements and the extensions are indented.
            string ret = "<thingmagic:ThingMagicIDSSL900AStartLogOpSpecResult";
            ret += "\r\n";
            ret += "    xmlns=\"" + "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0" + "\"\n";
   	        ret += "    xmlns:" + "thingmagic" + "=\"" + "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/" + "\"\n";
            ret += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
   	        ret += "    xsi:schemaLocation=\"" + "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/" + " " + @"http://www.thingmagic.com/ltk/schema/extension/xml/1.0/thingmagic.xsd" +"\"" + "\r\n";  
            ret +=">";
            ret += "\r\n";
      // Enum ToString gives the member name, or the number when no member matches. Enum.Parse in
      // FromXmlNode accepts either form.
      ret += "  <thingmagic:Result>" + (Result).ToString() + "</thingmagic:Result>";
      ret += "\r\n";
      // OpSpecID is written with the u16 format that FromXmlNode parses.
      ret += "  <thingmagic:OpSpecID>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString (this.OpSpecID, "u16", "") + "</thingmagic:OpSpecID>";
      ret += "\r\n";
            if (this.Custom != null)
            {
              int len = this.Custom.Length;
              for (int i = 0; i < len; i++)
                {
                    ret += Util.Indent((this.Custom[i] as IParameter).ToString());
               }
            }
            ret += "</thingmagic:ThingMagicIDSSL900AStartLogOpSpecResult>";
            ret += "\r\n";
            return ret;
        }
    
        public static PARAM_ThingMagicIDSSL900AStartLogOpSpecResult FromXmlNode (System.Xml.XmlNode node)
        {
            // Records nodes already attached, so a node listed twice is decoded only once.
            ArrayList paramSeen = new ArrayList();
            string nodeText;
            // The empty and "llrp" prefixes map to the core namespace and the vendor prefix to the
            // extension namespace.
            XmlNamespaceManager xmlns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            xmlns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xmlns.AddNamespace("thingmagic", "http://www.thingmagic.com/ltk/schema/extension/xml/1.0/");

            PARAM_ThingMagicIDSSL900AStartLogOpSpecResult param = new PARAM_ThingMagicIDSSL900AStartLogOpSpecResult();

      nodeText = XmlUtil.GetNodeValue(node, "Result");
      // Enum.Parse accepts a member name or a numeric string. It throws when the text is null or
      // matches no member name and is not a number.
      param.Result = (ENUM_ThingMagicCustomTagOpSpecResultType)Enum.Parse(typeof(ENUM_ThingMagicCustomTagOpSpecResultType), nodeText);
      nodeText = XmlUtil.GetNodeValue(node, "OpSpecID");
      // Parses the OpSpecID text with the u16 format.
      param.OpSpecID = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(nodeText, "u16", "");

            // Empty because this method decodes no child parameter by name.
            String[] RequiredARCustomParameters = new String[]{};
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
                            // A refused node is skipped, and the rest of the list is still tried.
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
