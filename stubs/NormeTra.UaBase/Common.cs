// Stand-in for the OPC UA stack base library: namespace table, model attributes, collections and common enums.
using System;
using System.Collections.Generic;

namespace NormeTra.UaBase
{
    /// <summary>The list of namespace URIs; the index of a URI is its namespace index.</summary>
    [Serializable]
    public class NamespaceTable : List<string>
    {
        public NamespaceTable() { Add(Namespaces.OpcUa); }
        public NamespaceTable(IEnumerable<string> uris) : base(uris) { }
        public int GetIndex(string uri) => uri == null ? -1 : IndexOf(uri);
        public ushort GetIndexOrAppend(string uri) { int index = IndexOf(uri); if (index < 0) { Add(uri); index = Count - 1; } return (ushort)index; }
        public string GetString(uint index) => index < Count ? this[(int)index] : null;
        public string[] ToArray() => base.ToArray();
    }

    public static class UaNamespaces
    {
        public const string OPCUA = Namespaces.OpcUa;
    }

    /// <summary>Marks a model class with the type definition it represents.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class UaTypeDefinitionAttribute : Attribute
    {
        public uint NodeId { get; set; }
        public string NodeIdString { get; set; }
        public string NamespaceUri { get; set; }
    }

    /// <summary>Marks a model property as an instance declaration (a child node with the property's name).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class UaInstanceDeclarationAttribute : Attribute
    {
        public string NamespaceUri { get; set; }
        public string BrowseName { get; set; }
        public bool IsValue { get; set; }
    }
}
