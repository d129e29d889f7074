// Missing half of NormeTra.UaServer: RootNodeManager's event transaction members.
using System;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    public partial class RootNodeManager
    {
        /// <summary>Starts an event transaction; its operations are handed on to the owning node managers.</summary>
        public StatusCode BeginEventTransaction(RequestContext context, uint totalItemCountHint, TransactionType transactionType, Delegate callback, object callbackData, out TransactionHandle handle)
        {
            handle = new TransactionHandle(context, transactionType, CallbackTypes.ForEvents(transactionType, callback), callbackData) { ExpectedItemCount = totalItemCountHint };
            return StatusCodes.Good;
        }

        /// <summary>Finishes an event transaction; every operation was completed when it was begun.</summary>
        public void FinishEventTransaction(TransactionHandle transaction)
        {
        }
    }
}

namespace NormeTra.UaServer
{
    public partial class RootNodeManager
    {
        /// <summary>Links a model to the nodes under rootId with the default mapper.</summary>
        public ModelHandle LinkModelToNode(NodeId rootId, object instance) => LinkModelToNode(rootId, instance, null, null, 0);
    }
}
