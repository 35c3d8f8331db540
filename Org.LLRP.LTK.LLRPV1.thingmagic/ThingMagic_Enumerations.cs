namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    // The enumerated fields of the extension. Their values travel as numbers on the wire and as
    // Enum names in XML; a value with no declared name is written and parsed as its number.
    public enum ENUM_ProtocolID { }
    public enum ENUM_ThingMagicCustomIDSLoggingForm { }
    public enum ENUM_ThingMagicCustomIDSSFEType { }
    public enum ENUM_ThingMagicCustomIDSStorageRule { }
    public enum ENUM_ThingMagicCustomNXPUntraceableAuthType { }
    public enum ENUM_ThingMagicCustomTagOpSpecResultType { }
    public enum ENUM_ThingMagicFastSearchValue { }
    public enum ENUM_ThingMagicGen2DivideRatio { }
    public enum ENUM_ThingMagicGen2TagEncoding { }
    public enum ENUM_ThingMagicNXPProfileType { }
    public enum ENUM_ThingMagicPhaseMode { }
    public enum ENUM_ThingMagicRegionID { }
}
