using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1.thingmagic;
using Xunit;

/// <summary>
/// Builds extension parameters and messages with a non-default value in every field, runs them
/// through their own encoders and decoders, and compares every field of the result.
/// </summary>
static class RoundTrip
{
    public static readonly Assembly Library = typeof(PARAM_ThingMagicNXPCommandRequest).Assembly;

    public static Type Class(string name)
    {
        return Library.GetType("Org.LLRP.LTK.LLRPV1.thingmagic." + name, true);
    }

    /// <summary>A plain custom parameter of a vendor nobody claims.</summary>
    public static PARAM_Custom Unknown()
    {
        PARAM_Custom custom = new PARAM_Custom { VendorIdentifier = 4242, ParameterSubtype = 7 };
        custom.Data.AddRange(new byte[] { 0xDE, 0xAD });
        return custom;
    }

    /// <summary>
    /// A new instance whose fields all hold distinct non-default values; typed sub-parameters are
    /// filled the same way, and the custom list holds an unknown custom parameter.
    /// </summary>
    public static object Filled(Type type)
    {
        object obj = Activator.CreateInstance(type);
        int k = 0;
        foreach (FieldInfo field in Fields(type))
        {
            k++;
            Type t = field.FieldType;
            if (t == typeof(CustomParameterArrayList))
                ((CustomParameterArrayList)field.GetValue(obj)).Add(Unknown());
            else if (field.IsInitOnly || field.DeclaringType == typeof(PARAM_Custom) || field.DeclaringType == typeof(MSG_CUSTOM_MESSAGE) || field.DeclaringType == typeof(Parameter))
                continue;
            else if (field.DeclaringType == typeof(Message))
                ((Message)obj).msgID = 70000;
            else
                field.SetValue(obj, Value(t, k));
        }
        return obj;
    }

    static object Value(Type t, int k)
    {
        if (t == typeof(bool)) return true;
        if (t.IsEnum) return Enum.ToObject(t, 2 + k);
        if (t == typeof(byte)) return (byte)(0x40 + k);
        if (t == typeof(ushort)) return (ushort)(0x8100 + k);
        if (t == typeof(uint)) return 0x81020300u + (uint)k;
        if (t == typeof(int)) return -1000 - k;
        if (t == typeof(string)) return "tëxt " + k;
        if (t == typeof(ByteArray)) { ByteArray b = new ByteArray(); b.AddRange(new byte[] { 0x81, (byte)k, 0x7F }); return b; }
        if (t == typeof(PARAM_LLRPStatus)) return new PARAM_LLRPStatus { StatusCode = 101, ErrorDescription = "no antenna" };
        if (t.IsArray)
        {
            Array array = Array.CreateInstance(t.GetElementType(), 2);
            array.SetValue(Filled(t.GetElementType()), 0);
            array.SetValue(Filled(t.GetElementType()), 1);
            return array;
        }
        if (typeof(PARAM_Custom).IsAssignableFrom(t)) return Filled(t);
        throw new NotSupportedException(t.FullName);
    }

    static FieldInfo[] Fields(Type type)
    {
        return type.GetFields(BindingFlags.Public | BindingFlags.Instance);
    }

    /// <summary>Every public field equal, sub-parameters and custom lists included.</summary>
    public static void AssertSame(object expected, object actual, string path = "")
    {
        if (expected == null || actual == null)
        {
            Assert.True(expected == actual, path + ": one side is null");
            return;
        }
        Assert.Equal(expected.GetType(), actual.GetType());
        Type t = expected.GetType();
        if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            Assert.True(expected.Equals(actual), path + ": " + expected + " != " + actual);
        else if (expected is ByteArray)
            Assert.True(((ByteArray)expected).SequenceEqual((ByteArray)actual), path + ": bytes differ");
        else if (expected is CustomParameterArrayList)
        {
            CustomParameterArrayList e = (CustomParameterArrayList)expected, a = (CustomParameterArrayList)actual;
            Assert.True(e.Length == a.Length, path + ": " + e.Length + " custom parameters, got " + a.Length);
            for (int i = 0; i < e.Length; i++) AssertSame(e[i], a[i], path + "[" + i + "]");
        }
        else if (expected is Array)
        {
            Array e = (Array)expected, a = (Array)actual;
            Assert.True(e.Length == a.Length, path + ": array length");
            for (int i = 0; i < e.Length; i++) AssertSame(e.GetValue(i), a.GetValue(i), path + "[" + i + "]");
        }
        else
            foreach (FieldInfo field in Fields(t).Where(f => f.Name != "length" && f.Name != "msgLen"))
                AssertSame(field.GetValue(expected), field.GetValue(actual), path + "." + field.Name);
    }

    /// <summary>The parameter's bits, as a decoder receives them.</summary>
    public static BitArray Bits(IParameter param)
    {
        bool[] buffer = new bool[1 << 16];
        int cursor = 0;
        param.ToBitArray(ref buffer, ref cursor);
        return new BitArray(buffer.Take(cursor).ToArray());
    }

    public static object Decode(Type type, BitArray bits, ref int cursor, int length)
    {
        object[] args = { bits, cursor, length };
        object result = Invoke(type, "FromBitArray", args);
        cursor = (int)args[1];
        return result;
    }

    /// <summary>Encodes to bits and back, checking the length field, and returns the decoded copy.</summary>
    public static object ThroughBits(object param)
    {
        if (param is Message)
        {
            BitArray msgBits = new BitArray(((Message)param).ToBitArray());
            Assert.Equal((ulong)msgBits.Length / 8, Length(msgBits, 16, 32));
            int msgCursor = 0;
            object msg = Decode(param.GetType(), msgBits, ref msgCursor, msgBits.Length);
            Assert.Equal(msgBits.Length, msgCursor);
            return msg;
        }
        BitArray bits = Bits((IParameter)param);
        Assert.Equal((ulong)bits.Length / 8, Length(bits, 16, 16));
        int cursor = 0;
        object decoded = Decode(param.GetType(), bits, ref cursor, bits.Length);
        Assert.Equal(bits.Length, cursor);
        return decoded;
    }

    static ulong Length(BitArray bits, int at, int width)
    {
        return Util.CalculateVal(ref bits, ref at, width);
    }

    /// <summary>Writes the XML form and parses it back.</summary>
    public static object ThroughXml(object param)
    {
        if (param is Message)
            return Invoke(param.GetType(), "FromString", param.ToString());
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(param.ToString());
        // A generic custom child written without a prefix must land in the core LLRP namespace.
        if (param.GetType().GetField("Custom") != null)
            Assert.Equal("http://www.llrp.org/ltk/schema/core/encoding/xml/1.0", doc.DocumentElement.GetNamespaceOfPrefix(""));
        return Invoke(param.GetType(), "FromXmlNode", doc.DocumentElement);
    }

    /// <summary>Calls the class's own static method; by-ref arguments come back in args.</summary>
    static object Invoke(Type type, string method, params object[] args)
    {
        try
        {
            return type.GetMethod(method, BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly).Invoke(null, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    /// <summary>Both round trips of a filled instance of the class, field by field.</summary>
    public static void Check(string name)
    {
        object original = Filled(Class(name));
        AssertSame(original, ThroughBits(original), name + " bits");
        AssertSame(original, ThroughXml(original), name + " xml");
    }
}
