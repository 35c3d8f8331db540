/*
 * Each interface here derives from ICustom_Parameter and declares no members, so implementing one
 * only gives a type a tag. Parent classes check for that tag with an is test in AddCustomParameter
 * before adding a child to their Custom list. A parameter class lists in its declaration the
 * interfaces for the parents it may be nested in. A type that carries none of a parent's tags can
 * get into that parent only as a plain PARAM_Custom.
 */
using Org.LLRP.LTK.LLRPV1;

namespace Org.LLRP.LTK.LLRPV1.thingmagic
{
    // Marker interfaces: a custom parameter that implements one of these may be nested in the
    // parameter or message the name gives, whose AddCustomParameter accepts it.
    public interface IAntennaParam_Custom_Param : ICustom_Parameter { }
    /// <summary>
    /// An interface added here has no effect unless some parent's AddCustomParameter tests for it.
    /// </summary>
    public interface IConnectedAntennaList_Custom_Param : ICustom_Parameter { }
    public interface ICustomStatsValue_Custom_Param : ICustom_Parameter { }
    public interface IDeviceProtocolCapabilities_Custom_Param : ICustom_Parameter { }
    public interface IFrequencyParam_Custom_Param : ICustom_Parameter { }
    public interface IReaderProductGroupID_Custom_Param : ICustom_Parameter { }
    public interface IReaderProductGroup_Custom_Param : ICustom_Parameter { }
    public interface IReaderProductID_Custom_Param : ICustom_Parameter { }
    public interface IReturnlossValue_Custom_Param : ICustom_Parameter { }
    public interface ISupportedProtocols_Custom_Param : ICustom_Parameter { }
    public interface ITHINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS_Custom_Param : ICustom_Parameter { }
    public interface ITHINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS_Custom_Param : ICustom_Parameter { }
    public interface ITHINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER_Custom_Param : ICustom_Parameter { }
    public interface ITHINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicAntennaDetection_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicAntennaReturnloss_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicAsyncOFFTime_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicAsyncONTime_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicCurrentTime_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicDeDuplication_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicFastSearchMode_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSLogLimits_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSLogMode_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSLogStateLimitCounter_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSLogStateSystemStatus_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSLogState_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSFEParam_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSL900AAccessFIFOReadOpSpecResult_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSL900AAccessFIFORead_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSL900AAccessFIFOWriteOpSpecResult_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSL900AAccessFIFOWrite_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSL900AEndLog_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSL900ALogStateOpSpecResult_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSL900AStartLogOpSpecResult_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSL900AStartLog_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSLBlock0_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicIDSSLBlock1_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicLicensedFeatures_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPAuthentication_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPCommandRequest_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPG2ICalibrateOpSpecResult_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPG2ICalibrate_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPG2XChangeEASOpSpecResult_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPG2XChangeEAS_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPG2XEASAlarmOpSpecResult_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPG2XEASAlarm_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPTAM1AuthenticationData_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPTAM2AuthenticationData_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPUntraceableAuthentication_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicNXPUntraceable_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicProtocolConfiguration_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicRFPhase_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicReaderModuleTemperature_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicRegionConfiguration_Custom_Param : ICustom_Parameter { }
    public interface IThingMagicTagReportContentSelector_Custom_Param : ICustom_Parameter { }
    public interface IWriteTransmitPower_Custom_Param : ICustom_Parameter { }
    public interface IsendSelect_Custom_Param : ICustom_Parameter { }
    /// <summary>
    /// PARAM_ThingMagicIDSSL900ACommandRequest.AddCustomParameter accepts any parameter that
    /// implements this, as well as plain PARAM_Custom, both from the wire and from XML.
    /// </summary>
    public interface IThingMagicIDSSL900ACommandRequest_Custom_Param : ICustom_Parameter { }
    /// <summary>
    /// PARAM_ThingMagicIDSLogStateStatusFlag.AddCustomParameter accepts only this tag or an exact
    /// PARAM_Custom.
    /// </summary>
    public interface IThingMagicIDSLogStateStatusFlag_Custom_Param : ICustom_Parameter { }
    /// <summary>
    /// PARAM_Gen2CustomParameters accepts children carrying this tag. That class implements no tag
    /// itself, so the other three containers above refuse it.
    /// </summary>
    public interface IGen2CustomParameters_Custom_Param : ICustom_Parameter { }
    /// <summary>
    /// PARAM_ISO18K6BCustomParameters.AddCustomParameter accepts a parameter with this tag or a
    /// plain PARAM_Custom and refuses anything else.
    /// </summary>
    public interface IISO18K6BCustomParameters_Custom_Param : ICustom_Parameter { }
}
