// Stand-in for the OPC UA stack base library: namespace placeholders.
namespace NormeTra.UaBase { }
namespace NormeTra.UaSchema { }
namespace NormeTra.UaClient { }
namespace NormeTra.UaGds { }
namespace NormeTra.Info { }
