// Stand-in for TinyXML and libxml: the C++/CLI renderings reach these native types only through pointers and
// byte offsets, so empty structs (plus the nested types and enum members the code names) suffice.

public struct TiXmlElement { }
public struct TiXmlText { }
public struct TiXmlUnknown { }
public struct _xmlDoc { }
public struct XmlDocumentOwner { }
public struct TiXmlNode { public enum NodeType { } }
