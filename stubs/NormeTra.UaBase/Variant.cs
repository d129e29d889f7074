// Stand-in for the OPC UA stack base library: Variant, TypeInfo, BuiltInType and DataValue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace NormeTra.UaBase
{
    public enum BuiltInType
    {
        Null = 0, Boolean = 1, SByte = 2, Byte = 3, Int16 = 4, UInt16 = 5, Int32 = 6, UInt32 = 7, Int64 = 8, UInt64 = 9,
        Float = 10, Double = 11, String = 12, DateTime = 13, Guid = 14, ByteString = 15, XmlElement = 16, NodeId = 17,
        ExpandedNodeId = 18, StatusCode = 19, QualifiedName = 20, LocalizedText = 21, ExtensionObject = 22, DataValue = 23,
        Variant = 24, DiagnosticInfo = 25, Number = 26, Integer = 27, UInteger = 28, Enumeration = 29
    }

    public static class ValueRanks
    {
        public const int ScalarOrOneDimension = -3;
        public const int Any = -2;
        public const int Scalar = -1;
        public const int OneOrMoreDimensions = 0;
        public const int OneDimension = 1;
        public const int TwoDimensions = 2;
    }

    /// <summary>The built-in type and value rank of a value.</summary>
    [Serializable]
    public class TypeInfo
    {
        public TypeInfo(BuiltInType builtInType, int valueRank) { BuiltInType = builtInType; ValueRank = valueRank; }
        public BuiltInType BuiltInType { get; }
        public int ValueRank { get; }
        public bool IsArray => ValueRank >= 0;
        public static readonly TypeInfo Unknown = new TypeInfo(BuiltInType.Null, ValueRanks.Any);

        public static class Scalars
        {
            public static readonly TypeInfo Boolean = new TypeInfo(BuiltInType.Boolean, ValueRanks.Scalar);
            public static readonly TypeInfo SByte = new TypeInfo(BuiltInType.SByte, ValueRanks.Scalar);
            public static readonly TypeInfo Byte = new TypeInfo(BuiltInType.Byte, ValueRanks.Scalar);
            public static readonly TypeInfo Int16 = new TypeInfo(BuiltInType.Int16, ValueRanks.Scalar);
            public static readonly TypeInfo UInt16 = new TypeInfo(BuiltInType.UInt16, ValueRanks.Scalar);
            public static readonly TypeInfo Int32 = new TypeInfo(BuiltInType.Int32, ValueRanks.Scalar);
            public static readonly TypeInfo UInt32 = new TypeInfo(BuiltInType.UInt32, ValueRanks.Scalar);
            public static readonly TypeInfo Int64 = new TypeInfo(BuiltInType.Int64, ValueRanks.Scalar);
            public static readonly TypeInfo UInt64 = new TypeInfo(BuiltInType.UInt64, ValueRanks.Scalar);
            public static readonly TypeInfo Float = new TypeInfo(BuiltInType.Float, ValueRanks.Scalar);
            public static readonly TypeInfo Double = new TypeInfo(BuiltInType.Double, ValueRanks.Scalar);
            public static readonly TypeInfo String = new TypeInfo(BuiltInType.String, ValueRanks.Scalar);
            public static readonly TypeInfo DateTime = new TypeInfo(BuiltInType.DateTime, ValueRanks.Scalar);
            public static readonly TypeInfo ByteString = new TypeInfo(BuiltInType.ByteString, ValueRanks.Scalar);
            public static readonly TypeInfo NodeId = new TypeInfo(BuiltInType.NodeId, ValueRanks.Scalar);
            public static readonly TypeInfo LocalizedText = new TypeInfo(BuiltInType.LocalizedText, ValueRanks.Scalar);
        }

        public static class Arrays
        {
            public static readonly TypeInfo Boolean = new TypeInfo(BuiltInType.Boolean, ValueRanks.OneDimension);
            public static readonly TypeInfo Byte = new TypeInfo(BuiltInType.Byte, ValueRanks.OneDimension);
            public static readonly TypeInfo Int32 = new TypeInfo(BuiltInType.Int32, ValueRanks.OneDimension);
            public static readonly TypeInfo UInt32 = new TypeInfo(BuiltInType.UInt32, ValueRanks.OneDimension);
            public static readonly TypeInfo String = new TypeInfo(BuiltInType.String, ValueRanks.OneDimension);
            public static readonly TypeInfo ByteString = new TypeInfo(BuiltInType.ByteString, ValueRanks.OneDimension);
        }

        /// <summary>Works out the type of a .NET value.</summary>
        public static TypeInfo Construct(object value)
        {
            if (value == null) return Unknown;
            Type type = value.GetType();
            if (type == typeof(byte[])) return Scalars.ByteString;
            if (type.IsArray) return new TypeInfo(GetBuiltInType(type.GetElementType()), ValueRanks.OneDimension);
            if (value is IList && type.IsGenericType) return new TypeInfo(GetBuiltInType(type.GetGenericArguments()[0]), ValueRanks.OneDimension);
            return new TypeInfo(GetBuiltInType(type), ValueRanks.Scalar);
        }

        public static BuiltInType GetBuiltInType(Type type)
        {
            if (type.IsEnum) return BuiltInType.Int32;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return BuiltInType.Boolean;
                case TypeCode.SByte: return BuiltInType.SByte;
                case TypeCode.Byte: return BuiltInType.Byte;
                case TypeCode.Int16: return BuiltInType.Int16;
                case TypeCode.UInt16: return BuiltInType.UInt16;
                case TypeCode.Int32: return BuiltInType.Int32;
                case TypeCode.UInt32: return BuiltInType.UInt32;
                case TypeCode.Int64: return BuiltInType.Int64;
                case TypeCode.UInt64: return BuiltInType.UInt64;
                case TypeCode.Single: return BuiltInType.Float;
                case TypeCode.Double: return BuiltInType.Double;
                case TypeCode.String: return BuiltInType.String;
                case TypeCode.DateTime: return BuiltInType.DateTime;
            }
            if (type == typeof(Guid) || type == typeof(Uuid)) return BuiltInType.Guid;
            if (type == typeof(byte[])) return BuiltInType.ByteString;
            if (type == typeof(XmlElement)) return BuiltInType.XmlElement;
            if (type == typeof(NodeId)) return BuiltInType.NodeId;
            if (type == typeof(ExpandedNodeId)) return BuiltInType.ExpandedNodeId;
            if (type == typeof(StatusCode)) return BuiltInType.StatusCode;
            if (type == typeof(QualifiedName)) return BuiltInType.QualifiedName;
            if (type == typeof(LocalizedText)) return BuiltInType.LocalizedText;
            if (type == typeof(DataValue)) return BuiltInType.DataValue;
            if (type == typeof(Variant)) return BuiltInType.Variant;
            if (type == typeof(DiagnosticInfo)) return BuiltInType.DiagnosticInfo;
            return BuiltInType.ExtensionObject;
        }

        public override string ToString() => BuiltInType + (IsArray ? "[]" : "");
    }

    /// <summary>A value of any built-in type (scalar or one-dimensional array).</summary>
    [Serializable]
    public struct Variant : IFormattable
    {
        public static readonly Variant Null = new Variant();

        private object m_value;
        private TypeInfo m_typeInfo;

        public Variant(object value)
        {
            if (value is Variant v) { m_value = v.m_value; m_typeInfo = v.m_typeInfo; return; }
            m_value = Normalize(value);
            m_typeInfo = TypeInfo.Construct(m_value);
        }

        public Variant(object value, TypeInfo typeInfo)
        {
            m_value = value == null || typeInfo == null ? Normalize(value) : Coerce(value, typeInfo);
            m_typeInfo = typeInfo ?? TypeInfo.Construct(m_value);
        }

        private static object Normalize(object value)
        {
            if (value == null || value is string || value is byte[] || value is Array) return value;
            if (value is IList list && value.GetType().IsGenericType)
            {
                Array array = Array.CreateInstance(value.GetType().GetGenericArguments()[0], list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (value is Uuid u) return (Guid)u;
            if (value.GetType().IsEnum) return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return value;
        }

        private static object Coerce(object value, TypeInfo typeInfo)
        {
            value = Normalize(value);
            if (typeInfo.IsArray || value is Array && !(value is byte[])) return value;
            Type target = GetSystemType(typeInfo.BuiltInType);
            if (target != null && value is IConvertible && target != value.GetType() && typeof(IConvertible).IsAssignableFrom(target))
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            return value;
        }

        public static Type GetSystemType(BuiltInType type)
        {
            switch (type)
            {
                case BuiltInType.Boolean: return typeof(bool);
                case BuiltInType.SByte: return typeof(sbyte);
                case BuiltInType.Byte: return typeof(byte);
                case BuiltInType.Int16: return typeof(short);
                case BuiltInType.UInt16: return typeof(ushort);
                case BuiltInType.Int32: case BuiltInType.Enumeration: return typeof(int);
                case BuiltInType.UInt32: return typeof(uint);
                case BuiltInType.Int64: return typeof(long);
                case BuiltInType.UInt64: return typeof(ulong);
                case BuiltInType.Float: return typeof(float);
                case BuiltInType.Double: return typeof(double);
                case BuiltInType.String: return typeof(string);
                case BuiltInType.DateTime: return typeof(DateTime);
                case BuiltInType.ByteString: return typeof(byte[]);
                case BuiltInType.NodeId: return typeof(NodeId);
                case BuiltInType.QualifiedName: return typeof(QualifiedName);
                case BuiltInType.LocalizedText: return typeof(LocalizedText);
                case BuiltInType.StatusCode: return typeof(StatusCode);
            }
            return null;
        }

        public object Value => m_value;
        public TypeInfo TypeInfo => m_typeInfo ?? TypeInfo.Unknown;
        public BuiltInType DataType => TypeInfo.BuiltInType;
        public int ValueRank => TypeInfo.ValueRank;
        public bool IsNull => m_value == null;
        public bool IsArray => TypeInfo.IsArray;
        /// <summary>
        /// Reports a single length taken from Array.Length, so a multi-dimensional .NET array gives
        /// its total element count as one dimension, unlike an OPC UA variant, which carries
        /// matrices with one length per dimension.
        /// </summary>
        public int[] ArrayDimensions => m_value is Array a && IsArray ? new int[] { a.Length } : null;

        /// <summary>Makes the variant a byte string.</summary>
        public void setByteArray(byte[] value)
        {
            m_value = value;
            m_typeInfo = TypeInfo.Scalars.ByteString;
        }

        public T GetValue<T>(T defaultValue)
        {
            object value = m_value is ExtensionObject e && !(typeof(T) == typeof(ExtensionObject)) ? e.Body : m_value;
            if (value is T t) return t;
            if (value == null) return defaultValue;
            try { return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException) { return defaultValue; }
        }
        public ushort[] ToUInt16Array() => ToArrayOf<ushort>();
        public T ToType<T>() => m_value is T t ? t : (T)Convert.ChangeType(m_value, typeof(T), CultureInfo.InvariantCulture);
        public bool ToBoolean() => Convert.ToBoolean(m_value, CultureInfo.InvariantCulture);
        public sbyte ToSByte() => Convert.ToSByte(m_value, CultureInfo.InvariantCulture);
        public byte ToByte() => Convert.ToByte(m_value, CultureInfo.InvariantCulture);
        public short ToInt16() => Convert.ToInt16(m_value, CultureInfo.InvariantCulture);
        public ushort ToUInt16() => Convert.ToUInt16(m_value, CultureInfo.InvariantCulture);
        public int ToInt32() => Convert.ToInt32(m_value, CultureInfo.InvariantCulture);
        public uint ToUInt32() => m_value is StatusCode s ? s.Code : Convert.ToUInt32(m_value, CultureInfo.InvariantCulture);
        public long ToInt64() => Convert.ToInt64(m_value, CultureInfo.InvariantCulture);
        public ulong ToUInt64() => Convert.ToUInt64(m_value, CultureInfo.InvariantCulture);
        public float ToFloat() => Convert.ToSingle(m_value, CultureInfo.InvariantCulture);
        public double ToDouble() => Convert.ToDouble(m_value, CultureInfo.InvariantCulture);
        public DateTime ToDateTime() => m_value == null ? DateTime.MinValue : Convert.ToDateTime(m_value, CultureInfo.InvariantCulture);
        public Guid ToGuid() => m_value is Guid g ? g : Guid.Empty;
        public byte[] ToByteString() => m_value as byte[];
        public byte[] ToByteArray() => m_value as byte[];
        public NodeId ToNodeId() => m_value is ExpandedNodeId e ? e.InnerNodeId : m_value as NodeId ?? (m_value is string s ? NodeId.Parse(s) : null);
        public ExpandedNodeId ToExpandedNodeId() => m_value is NodeId n ? new ExpandedNodeId(n) : m_value as ExpandedNodeId;
        public QualifiedName ToQualifiedName() => m_value as QualifiedName ?? (m_value is string s ? new QualifiedName(s) : null);
        public LocalizedText ToLocalizedText() => m_value as LocalizedText ?? (m_value is string s ? new LocalizedText(s) : null);
        public StatusCode ToStatusCode() => m_value is StatusCode s ? s : new StatusCode(Convert.ToUInt32(m_value, CultureInfo.InvariantCulture));
        public ExtensionObject ToExtensionObject() => m_value as ExtensionObject ?? (m_value == null ? null : new ExtensionObject(m_value));
        public XmlElement ToXmlElement() => m_value as XmlElement;
        public Variant[] ToVariantArray() => (m_value as Array)?.Cast<object>().Select(i => new Variant(i)).ToArray();
        public string[] ToStringArray() => ToArrayOf<string>();
        public bool[] ToBooleanArray() => ToArrayOf<bool>();
        public byte[][] ToByteStringArray() => ToArrayOf<byte[]>();
        public int[] ToInt32Array() => ToArrayOf<int>();
        public uint[] ToUInt32Array() => ToArrayOf<uint>();
        public double[] ToDoubleArray() => ToArrayOf<double>();
        public NodeId[] ToNodeIdArray() => ToArrayOf<NodeId>();
        public ExtensionObject[] ToExtensionObjectArray() => (m_value as Array)?.Cast<object>().Select(i => i as ExtensionObject ?? new ExtensionObject(i)).ToArray();
        public T[] ToArrayOf<T>()
        {
            if (m_value == null) return null;
            if (m_value is T[] same) return same;
            if (m_value is IEnumerable items && !(m_value is string)) return items.Cast<object>().Select(i => i is T t ? t : (T)Convert.ChangeType(i, typeof(T), CultureInfo.InvariantCulture)).ToArray();
            return new T[] { (T)m_value };
        }

        public static implicit operator Variant(bool value) => new Variant(value);
        public static implicit operator Variant(sbyte value) => new Variant(value);
        public static implicit operator Variant(byte value) => new Variant(value);
        public static implicit operator Variant(short value) => new Variant(value);
        public static implicit operator Variant(ushort value) => new Variant(value);
        public static implicit operator Variant(int value) => new Variant(value);
        public static implicit operator Variant(uint value) => new Variant(value);
        public static implicit operator Variant(long value) => new Variant(value);
        public static implicit operator Variant(ulong value) => new Variant(value);
        public static implicit operator Variant(float value) => new Variant(value);
        public static implicit operator Variant(double value) => new Variant(value);
        public static implicit operator Variant(string value) => new Variant(value);
        public static implicit operator Variant(DateTime value) => new Variant(value);
        public static implicit operator Variant(byte[] value) => new Variant(value);
        public static implicit operator Variant(NodeId value) => new Variant(value);
        public static implicit operator Variant(ExpandedNodeId value) => new Variant(value);
        public static implicit operator Variant(QualifiedName value) => new Variant(value);
        public static implicit operator Variant(LocalizedText value) => new Variant(value);
        public static implicit operator Variant(StatusCode value) => new Variant(value);
        public static implicit operator Variant(ExtensionObject value) => new Variant(value);
        public static implicit operator Variant(LocalizedText[] value) => new Variant(value);
        public static implicit operator Variant(string[] value) => new Variant(value);

        public static bool operator ==(Variant a, Variant b) => a.Equals(b);
        public static bool operator !=(Variant a, Variant b) => !a.Equals(b);
        public override bool Equals(object obj)
        {
            object other = obj is Variant v ? v.m_value : obj;
            if (m_value == null || other == null) return m_value == other;
            if (m_value is Array a && other is Array b) return a.Length == b.Length && a.Cast<object>().SequenceEqual(b.Cast<object>());
            return m_value.Equals(other);
        }
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        public string ToString(string format, IFormatProvider provider) => ToString();
        public override string ToString()
        {
            if (m_value == null) return String.Empty;
            if (m_value is byte[] bytes) return BitConverter.ToString(bytes);
            if (m_value is Array array) return "{" + String.Join("|", array.Cast<object>().Select(i => Convert.ToString(i, CultureInfo.InvariantCulture))) + "}";
            return Convert.ToString(m_value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A value with its status and timestamps.</summary>
    [Serializable]
    public class DataValue
    {
        public DataValue() { }
        public DataValue(Variant value) { WrappedValue = value; }
        public DataValue(StatusCode statusCode) { StatusCode = statusCode; }
        public DataValue(Variant value, StatusCode statusCode) { WrappedValue = value; StatusCode = statusCode; }
        public DataValue(Variant value, StatusCode statusCode, DateTime sourceTimestamp, DateTime serverTimestamp)
        { WrappedValue = value; StatusCode = statusCode; SourceTimestamp = sourceTimestamp; ServerTimestamp = serverTimestamp; }
        public DataValue(DataValue other)
        {
            if (other == null) return;
            WrappedValue = other.WrappedValue; StatusCode = other.StatusCode; SourceTimestamp = other.SourceTimestamp; ServerTimestamp = other.ServerTimestamp;
            SourcePicoseconds = other.SourcePicoseconds; ServerPicoseconds = other.ServerPicoseconds;
        }

        public Variant WrappedValue { get; set; }
        public object Value { get => WrappedValue.Value; set => WrappedValue = new Variant(value); }
        public StatusCode StatusCode { get; set; }
        public DateTime SourceTimestamp { get; set; }
        public DateTime ServerTimestamp { get; set; }
        public ushort SourcePicoseconds { get; set; }
        public ushort ServerPicoseconds { get; set; }

        public T GetValue<T>(T defaultValue) => StatusCode.IsBad() ? defaultValue : WrappedValue.GetValue(defaultValue);

        /// <summary>Drops the timestamps the client did not ask for.</summary>
        public void ApplyTimestampFilter(TimestampsToReturn timestampsToReturn)
        {
            if (timestampsToReturn == TimestampsToReturn.Server || timestampsToReturn == TimestampsToReturn.Neither) { SourceTimestamp = DateTime.MinValue; SourcePicoseconds = 0; }
            if (timestampsToReturn == TimestampsToReturn.Source || timestampsToReturn == TimestampsToReturn.Neither) { ServerTimestamp = DateTime.MinValue; ServerPicoseconds = 0; }
        }

        public static bool IsGood(DataValue value) => value != null && value.StatusCode.IsGood();
        public static bool IsBad(DataValue value) => value == null || value.StatusCode.IsBad();
        public static bool IsNotBad(DataValue value) => value != null && value.StatusCode.IsNotBad();

        public override string ToString() => WrappedValue.ToString() + " [" + StatusCode + "]";
    }
}
