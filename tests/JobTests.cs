/*
 * Runs every listed LLRP extension class through RoundTrip.Check. Check builds an instance with a
 * non-default value in each public field, encodes it to bits and decodes it, then writes it as XML
 * and parses it back. It compares every field after each trip. The theories share no state, and
 * each InlineData case passes or fails by itself.
 */
using Xunit;

/// <summary>One test a job: every class of the job round-trips through LLRP bits and XML.</summary>
public class JobTests
{
    /// <summary>
    /// Each name gets the prefix Org.LLRP.LTK.LLRPV1.thingmagic. and is looked up with throwOnError
    /// set, so a misspelt name makes its case throw instead of quietly passing.
    /// </summary>
    [Theory]
    [InlineData("PARAM_ThingMagicNXPUntraceableAuthentication")]
    [InlineData("PARAM_ThingMagicNXPTAM1AuthenticationData")]
    [InlineData("PARAM_ThingMagicNXPTAM2AuthenticationData")]
    [InlineData("PARAM_ThingMagicNXPCommandRequest")]
    public void NxpAuthentication(string name) => RoundTrip.Check(name);

    /// <summary>
    /// The classes' own encoders and decoders are called through reflection. A class with no public
    /// static FromBitArray or FromXmlNode fails when its method is invoked.
    /// </summary>
    [Theory]
    [InlineData("PARAM_ThingMagicNXPG2XChangeEAS")]
    [InlineData("PARAM_ThingMagicNXPG2XChangeEASOpSpecResult")]
    [InlineData("PARAM_ThingMagicNXPG2XEASAlarm")]
    [InlineData("PARAM_ThingMagicNXPG2XEASAlarmOpSpecResult")]
    [InlineData("PARAM_ThingMagicNXPG2ICalibrate")]
    [InlineData("PARAM_ThingMagicNXPG2ICalibrateOpSpecResult")]
    public void NxpEasAndCalibrate(string name) => RoundTrip.Check(name);

    /// <summary>
    /// Filled gives each array-typed field two filled elements and fills sub-parameter fields that
    /// derive from PARAM_Custom recursively. Nested classes here are therefore tested both alone
    /// and inside their parents. A field type that Value does not handle throws
    /// NotSupportedException.
    /// </summary>
    [Theory]
    [InlineData("PARAM_ThingMagicIDSSL900AStartLog")]
    [InlineData("PARAM_ThingMagicIDSSL900AStartLogOpSpecResult")]
    [InlineData("PARAM_ThingMagicIDSSL900AEndLog")]
    [InlineData("PARAM_ThingMagicIDSSL900AAccessFIFORead")]
    [InlineData("PARAM_ThingMagicIDSSL900AAccessFIFOReadOpSpecResult")]
    [InlineData("PARAM_ThingMagicIDSSL900AAccessFIFOWrite")]
    [InlineData("PARAM_ThingMagicIDSSL900AAccessFIFOWriteOpSpecResult")]
    [InlineData("PARAM_ThingMagicIDSSL900ALogStateOpSpecResult")]
    [InlineData("PARAM_ThingMagicIDSLogState")]
    [InlineData("PARAM_ThingMagicIDSLogStateLimitCounter")]
    [InlineData("PARAM_ThingMagicIDSLogStateSystemStatus")]
    [InlineData("PARAM_ThingMagicIDSLogStateStatusFlag")]
    [InlineData("PARAM_ThingMagicIDSSLBlock0")]
    [InlineData("PARAM_ThingMagicIDSSLBlock1")]
    [InlineData("PARAM_ThingMagicIDSSFEParam")]
    [InlineData("PARAM_ThingMagicIDSLogMode")]
    [InlineData("PARAM_ThingMagicIDSLogLimits")]
    [InlineData("PARAM_ThingMagicIDSSL900ACommandRequest")]
    public void IdsSensorLogging(string name) => RoundTrip.Check(name);

    /// <summary>
    /// Names without the ThingMagic prefix must still be types in the thingmagic namespace, or the
    /// lookup throws.
    /// </summary>
    [Theory]
    [InlineData("PARAM_ThingMagicRegionConfiguration")]
    [InlineData("PARAM_ThingMagicProtocolConfiguration")]
    [InlineData("PARAM_Gen2CustomParameters")]
    [InlineData("PARAM_ISO18K6BCustomParameters")]
    [InlineData("PARAM_ThingMagicDeDuplication")]
    [InlineData("PARAM_ThingMagicCurrentTime")]
    [InlineData("PARAM_ThingMagicAsyncONTime")]
    [InlineData("PARAM_ThingMagicAsyncOFFTime")]
    [InlineData("PARAM_ThingMagicFastSearchMode")]
    [InlineData("PARAM_ThingMagicTagReportContentSelector")]
    [InlineData("PARAM_ThingMagicRFPhase")]
    [InlineData("PARAM_ThingMagicLicensedFeatures")]
    [InlineData("PARAM_ThingMagicReaderModuleTemperature")]
    [InlineData("PARAM_ThingMagicAntennaDetection")]
    [InlineData("PARAM_ThingMagicAntennaReturnloss")]
    [InlineData("PARAM_ReturnlossValue")]
    [InlineData("PARAM_ThingMagicCustomInventorySpecID")]
    [InlineData("PARAM_WriteTransmitPower")]
    [InlineData("PARAM_sendSelect")]
    [InlineData("PARAM_ReaderProductGroup")]
    [InlineData("PARAM_ReaderProductGroupID")]
    [InlineData("PARAM_ReaderProductID")]
    [InlineData("PARAM_DeviceProtocolCapabilities")]
    [InlineData("PARAM_SupportedProtocols")]
    public void ReaderConfiguration(string name) => RoundTrip.Check(name);

    /// <summary>
    /// The last name is a message. For messages, ThroughBits reads a 32-bit length at bit 16, and
    /// ThroughXml parses the text with FromString instead of FromXmlNode.
    /// </summary>
    [Theory]
    [InlineData("PARAM_AntennaParam")]
    [InlineData("PARAM_FrequencyParam")]
    [InlineData("PARAM_ConnectedAntennaList")]
    [InlineData("MSG_THINGMAGIC_CONTROL_REQUEST_GET_ANTENNA_STATS")]
    public void AntennaStatistics(string name) => RoundTrip.Check(name);

    /// <summary>
    /// For messages, Filled sets msgID to 70000, so the ID must survive both trips along with the
    /// other fields.
    /// </summary>
    [Theory]
    [InlineData("MSG_THINGMAGIC_CONTROL_REQUEST_RESET_STATISTICS")]
    [InlineData("MSG_THINGMAGIC_CONTROL_RESPONSE_RESET_STATISTICS")]
    [InlineData("MSG_THINGMAGIC_CONTROL_RESPONSE_POWER_CYCLE_READER")]
    public void ControlMessages(string name) => RoundTrip.Check(name);
}
