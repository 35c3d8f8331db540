/*
 * Checks rules that span all extension classes, which are found by reflecting over the library.
 * The rules covered are the vendor identifier in every header, decoding of nested custom children,
 * rejection of foreign bits and of truncated lengths, and refusal of children that do not belong.
 * Each test builds its own instances.
 */
using System;
using System.Collections;
using System.Linq;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1.thingmagic;
using Xunit;

/// <summary>The rules and error paths that every parameter's encoding and decoding rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Sorted by name so that failures across runs are reported in a stable order.
    /// </summary>
    static readonly Type[] Parameters = RoundTrip.Library.GetTypes()
        .Where(t => typeof(PARAM_Custom).IsAssignableFrom(t)).OrderBy(t => t.Name).ToArray();

    [Fact]
    public void NestedCustomParametersComeBackAsTheirOwnClassOrAsPlainCustom()
    {
        var parent = (PARAM_ThingMagicNXPUntraceableAuthentication)RoundTrip.Filled(typeof(PARAM_ThingMagicNXPUntraceableAuthentication));
        // Filled already put a vendor-4242 custom parameter at Custom[0], so this accepted TAM1
        // child lands at Custom[1].
        Assert.True(parent.AddCustomParameter((ICustom_Parameter)RoundTrip.Filled(typeof(PARAM_ThingMagicNXPTAM1AuthenticationData))));

        // In XML a second TAM1 element is taken for the typed field, so this is checked in bits.
        var decoded = (PARAM_ThingMagicNXPUntraceableAuthentication)RoundTrip.ThroughBits(parent);
        // No class claims vendor 4242, so the decoder keeps that child as a plain PARAM_Custom.
        Assert.Equal(typeof(PARAM_Custom), decoded.Custom[0].GetType());
        Assert.IsType<PARAM_ThingMagicNXPTAM1AuthenticationData>(decoded.Custom[1]);
        RoundTrip.AssertSame(parent, decoded);
    }

    [Fact]
    public void EveryClassCarriesTheExtensionsVendorIdentifier()
    {
        foreach (Type type in Parameters)
        {
            BitArray bits = RoundTrip.Bits((IParameter)Activator.CreateInstance(type));
            // Bits 0 to 31 hold the type and the 16-bit length, so the 32-bit vendor field starts
            // at bit 32.
            int at = 32;
            Assert.True(26554UL == Util.CalculateVal(ref bits, ref at, 32), type.Name);
        }
        foreach (Type type in RoundTrip.Library.GetTypes().Where(t => typeof(MSG_CUSTOM_MESSAGE).IsAssignableFrom(t)))
        {
            BitArray bits = new BitArray(((Message)Activator.CreateInstance(type)).ToBitArray());
            // The message header uses 16 bits for version and type, 32 for length and 32 for ID,
            // so the vendor field starts at bit 80.
            int at = 80;
            Assert.True(26554UL == Util.CalculateVal(ref bits, ref at, 32), type.Name);
        }
    }

    [Fact]
    public void DecoderGivenAnotherParametersBitsReturnsNullAndLeavesTheCursor()
    {
        // Every class must reject these foreign bits by returning null.
        BitArray bits = RoundTrip.Bits(RoundTrip.Unknown());
        foreach (Type type in Parameters)
        {
            int cursor = 0;
            Assert.Null(RoundTrip.Decode(type, bits, ref cursor, bits.Length));
            // A cursor left at 0 lets a caller try another decoder at the same position.
            Assert.True(cursor == 0, type.Name);
        }
    }

    [Fact]
    public void ParameterWhoseLengthEndsInsideItsHeaderIsIncomplete()
    {
        // These hold only sub-parameters and check no length: they read their children while
        // the children decode.
        Type[] containers = { typeof(PARAM_DeviceProtocolCapabilities), typeof(PARAM_ThingMagicAntennaReturnloss),
            typeof(PARAM_ThingMagicIDSLogState), typeof(PARAM_ThingMagicIDSSL900AEndLog), typeof(PARAM_ThingMagicProtocolConfiguration) };
        foreach (Type type in Parameters.Except(containers))
        {
            // The loop below writes the length field most significant bit first, so bit i has
            // weight 2^(15−i). Setting only i = 12 gives 8.
            BitArray bits = RoundTrip.Bits((IParameter)RoundTrip.Filled(type));
            // A length of 8 bytes ends the parameter before its vendor and subtype are read.
            for (int i = 0; i < 16; i++) bits[16 + i] = i == 12;
            int cursor = 0;
            // Invoke unwraps TargetInvocationException, so the decoder's own exception and its
            // message are the ones checked here.
            Exception e = Record.Exception(() => RoundTrip.Decode(type, bits, ref cursor, bits.Length));
            Assert.True(e != null, type.Name + " did not throw");
            Assert.True("Input data is not a complete LLRP message" == e.Message, type.Name + ": " + e.Message);
        }
    }

    [Fact]
    public void AddCustomParameterRefusesAParameterThatIsNotItsChild()
    {
        var stranger = new PARAM_ThingMagicCurrentTime();
        // Finds every library type with a public AddCustomParameter. A PARAM_ThingMagicCurrentTime
        // is expected to be refused by each of them.
        foreach (Type type in RoundTrip.Library.GetTypes().Where(t => t.GetMethod("AddCustomParameter") != null))
        {
            // A fresh instance rather than a Filled one, so its custom list starts empty and any
            // entry after the call comes from the refused add.
            object param = Activator.CreateInstance(type);
            Assert.False((bool)type.GetMethod("AddCustomParameter").Invoke(param, new object[] { stranger }), type.Name);
            // Expects a public Custom field of type CustomParameterArrayList. If GetField returns
            // null, this line throws for that type.
            Assert.Equal(0, ((CustomParameterArrayList)type.GetField("Custom").GetValue(param)).Length);
        }
    }
}
