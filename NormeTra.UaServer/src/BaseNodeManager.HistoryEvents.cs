/*
 * Implements a two-phase batch pattern for history event reads, updates and deletes and for
 * attribute reads and writes. A Begin...Transaction method creates a transaction handle holding
 * the request context, the completion callback and its callback data. Each Begin... operation
 * method then validates its operation handle and calls a per-node method; the history operations
 * also check user access first. If the per-node method returns a result, the callback runs at
 * once; if it returns null, the handle and its request items are queued on the transaction. A
 * history Finish... method later passes those queued lists to a virtual batch method, and here
 * both history per-node and batch methods defer everything and answer BadNotSupported.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.Net.Sockets;
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{   
    public partial class BaseNodeManager
    {
        /// <summary>
        /// Called when a transaction to process node based history delete requests is created.
        /// </summary>
        protected virtual HistoryUpdateResult HistoryDeleteAtTime( 
            RequestContext context,
            HistoryDataHandle nodeHandle, 
            DeleteAtTimeDetails details)
        {
            // The IncludeData check keeps the format call from running when data tracing is off;
            // entry is traced at the Data level, while exit below is traced at the ProgramFlow
            // level.
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeData)
            {
                TraceBase<TraceServerInternalModuleInfo>.Data("=> BaseNodeManager.HistoryDeleteAtTime(NodeId={0})", nodeHandle.NodeId);
            }
    
            // The base body does no work and returns null, the value every per-node method in this
            // file uses to mean the operation is not finished and must be completed by the
            // matching batch method.
            try
            {
                return null;
            }
            catch (Exception e)
            {
                // An exception raised inside the try becomes a result whose StatusCode is built
                // from the exception, so the caller gets a status instead of an exception.
                return new HistoryUpdateResult()
                {
                    StatusCode = new StatusCode(e)
                };
            }
            finally
            {
                // Runs on every exit path, including the catch, so the exit trace always pairs
                // with the entry trace when flow tracing is on.
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.HistoryDeleteAtTime()");
                }
            }
        }

        /// <summary>
        /// Called when a transaction to process history delete requests is created.
        /// </summary>
        protected virtual void HistoryDeleteAtTime(
            RequestContext context, 
            HistoryDataTransactionHandle transaction,
            IList<HistoryDataOperationHandle> operationHandles,
            IList<DeleteAtTimeDetails> details)
        { 
            // Answers each queued operation with BadNotSupported through the transaction's
            // callback, which must be a HistoryUpdateDataCompleteEventHandler or the cast throws
            // InvalidCastException. The loop runs to operationHandles.Count but indexes
            // transaction.HistoryDataHandles, so both lists must have the same length and order;
            // with three queued operations the callback runs three times, for indexes 0, 1 and 2.
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                HistoryUpdateResult result = new HistoryUpdateResult();
                result.StatusCode = StatusCodes.BadNotSupported;

                ((HistoryUpdateDataCompleteEventHandler)transaction.Callback)(
                    transaction.HistoryDataHandles[ii],
                    transaction.CallbackData,
                    result,
                    false);
            } 
        } 

        #region IHistoryReadEventManager Members

        /// <summary>
        /// Loads the continuation point from the session.
        /// </summary>
        private HistoryContinuationPoint LoadContinuationPoint(RequestContext context, byte[] continuationPoint)
        {
            // Without a session there is nowhere to look the point up, so null is returned, which
            // BeginHistoryReadEvent turns into BadContinuationPointInvalid.
            if (context.Session == null)
            {
                return null;
            }

            // The byte array is the token the client received from SaveContinuationPoint; the
            // session resolves it back to the stored object or returns something null-like when it
            // is unknown.
            return context.Session.RestoreHistoryContinuationPoint(continuationPoint);
        }

        /// <summary>
        /// Saves the continuation point for later use.
        /// </summary>
        private byte[] SaveContinuationPoint(RequestContext context, HistoryContinuationPoint continuationPoint)
        {
            // With no session the point cannot be stored, so null is returned and the client
            // receives no continuation point in its result.
            if (context.Session == null)
            {
                return null;
            }

            // A fresh Guid is assigned on every save, so saving the same object twice replaces its
            // id; the 16 bytes from ToByteArray are the token returned to the client and later
            // handed back to LoadContinuationPoint.
            continuationPoint.Id = Guid.NewGuid();
            context.Session.SaveHistoryContinuationPoint(continuationPoint);
            return continuationPoint.Id.ToByteArray();
        }

        /// <summary>
        /// Begins a batch of read event history transactions.
        /// </summary>
        public StatusCode BeginHistoryReadEventTransaction(
            RequestContext context, 
            uint totalItemCountHint,
            TransactionType transactionType, 
            ReadEventDetails details,
            Delegate callback, 
            object callbackData, 
            out HistoryEventTransactionHandle handle)
        {
            // Entry trace for the read transaction; the matching exit trace is in the finally
            // block.
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.BeginHistoryReadEventTransaction()");
            }

            try
            {
                // The handle carries the context, callback and callback data used by every later
                // BeginHistoryReadEvent and by FinishHistoryReadEventTransaction. Details are
                // stored once here, so every operation in the transaction is read with the same
                // ReadEventDetails. There is no catch, so a constructor exception leaves this
                // method.
                handle = new HistoryEventTransactionHandle(context, transactionType, callback, callbackData);
                handle.ExpectedItemCount = totalItemCountHint;
                handle.Details = details;

                // Good is the only status this method returns.
                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.BeginHistoryReadEventTransaction()");
                }
            }
        }

        /// <summary>
        /// Finishes a batch of read event history transactions.
        /// </summary>
        public void FinishHistoryReadEventTransaction(HistoryEventTransactionHandle transaction)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.FinishHistoryReadEventTransaction()");
            }

            try
            {
                // The batch method runs only when at least one operation was deferred, so an
                // override never receives an empty batch. The two lists come from the
                // transaction's GetList for the types BeginHistoryReadEvent added with Add; each
                // deferred operation adds one handle, one notifier and one continuation point
                // together, so index i in all three refers to the same operation.
                if (transaction.HistoryEventHandles.Count > 0)
                {
                    HistoryReadEvent(
                        transaction.Context,
                        transaction,
                        transaction.Details,
                        transaction.HistoryEventHandles,
                        transaction.GetList<HistoryReadValueId>(),
                        transaction.GetList<HistoryContinuationPoint>());
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.FinishHistoryReadEventTransaction()");
                }
            }
        }
        
        /// <summary>
        /// Begins a read event history operation .
        /// </summary>
        public StatusCode BeginHistoryReadEvent(
            HistoryEventOperationHandle operationHandle,
            HistoryReadValueId notifierToRead)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                // Tracing happens before the null check, so NodeId.Null is logged when no handle
                // was passed rather than dereferencing null.
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.BeginHistoryReadEvent(NodeId={0})", (operationHandle != null)?operationHandle.NodeId:NodeId.Null);
            }

            try
            {
                // These argument checks throw instead of returning a status, and with only
                // try/finally here the exceptions reach the caller after the exit trace.
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("operationHandle");
                }

                if (notifierToRead == null)
                {
                    throw new ArgumentNullException("parameters");
                }

                // Reference equality rejects a handle that was routed to a different read manager,
                // so only handles created for this instance are processed.
                if (!Object.ReferenceEquals(operationHandle.ReadManager, this))
                {
                    throw new ArgumentException("HistoryEventOperationHandle passed to wrong IHistoryReadEventManager", "operationHandle");
                }

                // The as cast yields null for a transaction of another handle type, and a
                // transaction already marked Done is rejected too, so operations cannot be added
                // after the batch has finished.
                HistoryEventTransactionHandle historyReadEventTransaction = operationHandle.Transaction as HistoryEventTransactionHandle;
                
                if (historyReadEventTransaction == null || historyReadEventTransaction.Done)
                {
                    throw new ArgumentException("Transaction for HistoryEventOperationHandle is not valid.", "operationHandle");
                }

                // check basic user access.
                if (operationHandle.NodeHandle.UserAccessManager != null)
                {
                    // The access check only happens when the node has a UserAccessManager; a
                    // denial is returned as the status and the callback is not invoked for this
                    // operation.
                    if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(historyReadEventTransaction.Context, operationHandle.NodeHandle, UserAccessMask.ReadDataHistory))
                    {
                        return StatusCodes.BadUserAccessDenied;
                    }
                }
				
                // check for continuation point.
                HistoryContinuationPoint continuationPoint = null;

                // A null continuation point means a first read, so continuationPoint stays null; a
                // non-null one must resolve in the session or the request fails with
                // BadContinuationPointInvalid.
                if (!ByteString.IsNull(notifierToRead.ContinuationPoint))
                {
                    continuationPoint = LoadContinuationPoint(historyReadEventTransaction.Context, notifierToRead.ContinuationPoint);

                    if (continuationPoint == null)
                    {
                        return StatusCodes.BadContinuationPointInvalid;
                    }
                }
                
                // start operation.
                HistoryReadResult result = HistoryReadEvent(
                    historyReadEventTransaction.Context, 
                    historyReadEventTransaction.Details,
                    operationHandle.NodeHandle, 
                    ref continuationPoint);

                // operation not complete.
                if (result == null)
                {
                    // add to list operations to complete in a batch.
                    historyReadEventTransaction.HistoryEventHandles.Add(operationHandle);
                    // The notifier and the continuation point, which may be null, are added in the
                    // same order as the handle above, keeping the three lists aligned for the
                    // batch method.
                    historyReadEventTransaction.Add(notifierToRead);
                    historyReadEventTransaction.Add(continuationPoint);
                    // Good here means the operation was accepted for the batch, not that it
                    // finished; its result arrives through the callback when the transaction is
                    // finished.
                    return StatusCodes.Good;
                }
              
                // save continuation point.
                if (continuationPoint != null)
                {
                    // The per-node read gets the continuation point by ref, so it may set or clear
                    // it; if it is still non-null, it is stored in the session and its Guid bytes
                    // go back to the client in the result.
                    result.ContinuationPoint = SaveContinuationPoint(historyReadEventTransaction.Context, continuationPoint);
                }

                // operation complete.
                HistoryReadEventCompleteEventHandler callback = (HistoryReadEventCompleteEventHandler)historyReadEventTransaction.Callback;
                // The callback runs synchronously inside BeginHistoryReadEvent, before it returns
                // Good; the fourth argument is false in every callback call in this file.
                callback(operationHandle, historyReadEventTransaction.CallbackData, result, false);

                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.BeginHistoryReadEvent()");
                }
            }
        }
        
        /// <summary>
        /// Called to read the event history of a node.
        /// </summary>
        protected virtual HistoryReadResult HistoryReadEvent(
            RequestContext context,
            ReadEventDetails details,
            HistoryEventHandle nodeHandle,
            ref HistoryContinuationPoint continuationPoint)
        {
            // The base per-node read always returns null and leaves continuationPoint unchanged,
            // so every read is deferred to the batch overload unless a subclass overrides this.
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeData)
            {
                TraceBase<TraceServerInternalModuleInfo>.Data("=> BaseNodeManager.HistoryReadEvent(NodeId={0})", nodeHandle.NodeId);
            }

            try
            {
                return null;
            }
            catch (Exception e)
            {
                return new HistoryReadResult()
                {
                    StatusCode = new StatusCode(e)
                };
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.HistoryReadEvent()");
                }
            }
        }

        /// <summary>
        /// Called to finish any deferred history read event operations.
        /// </summary>
        protected virtual void HistoryReadEvent(
            RequestContext context,
            HistoryEventTransactionHandle transaction,
            ReadEventDetails details,
            IList<HistoryEventOperationHandle> operationHandles,
            IList<HistoryReadValueId> notifiersToRead, 
            IList<HistoryContinuationPoint> continuationPoints)
        {
            // Answers each deferred read with BadNotSupported through the transaction's callback,
            // cast to HistoryReadEventCompleteEventHandler; the loop bound is
            // operationHandles.Count while the handle passed is taken from
            // transaction.HistoryEventHandles, which FinishHistoryReadEventTransaction supplies as
            // the same list.
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                HistoryReadResult result = new HistoryReadResult();
                result.StatusCode = StatusCodes.BadNotSupported;

                ((HistoryReadEventCompleteEventHandler)transaction.Callback)(
                    transaction.HistoryEventHandles[ii],
                    transaction.CallbackData,
                    result,
                    false);
            }
        }
       
        #endregion

        #region IHistoryUpdateEventManager Members

        /// <summary>
        /// Begins a batch of update event history transactions.
        /// </summary>
        public StatusCode BeginHistoryUpdateEventTransaction(
            RequestContext context,
            uint totalItemCountHint,
            TransactionType transactionType, 
            Delegate callback, 
            object callbackData, 
            out HistoryEventTransactionHandle handle)
        {
            // Entry trace for the update transaction; unlike the read transaction, no details are
            // stored here because each update operation carries its own UpdateEventDetails.
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.BeginHistoryUpdateEventTransaction()");
            }

            try
            {
                // The handle keeps the context, callback and callback data for every
                // BeginHistoryUpdateEvent on this transaction; ExpectedItemCount only records the
                // caller's hint.
                handle = new HistoryEventTransactionHandle(context, transactionType, callback, callbackData);
                handle.ExpectedItemCount = totalItemCountHint;

                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.BeginHistoryUpdateEventTransaction()");
                }
            }
        }
        
        /// <summary>
        /// Finishes a batch of update event history transactions.
        /// </summary>
        public void FinishHistoryUpdateEventTransaction(HistoryEventTransactionHandle transaction)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.FinishHistoryUpdateEventTransaction()");
            }

            try
            {
                // Runs the batch update only when something was deferred; the details list from
                // GetList<UpdateEventDetails>() lines up with HistoryEventHandles because
                // BeginHistoryUpdateEvent adds one of each per deferred operation.
                if (transaction.HistoryEventHandles.Count > 0)
                {
                    HistoryUpdateEvents(
                        transaction.Context,
                        transaction,
                        transaction.HistoryEventHandles,
                        transaction.GetList<UpdateEventDetails>());
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.FinishHistoryUpdateEventTransaction()");
                }
            }
        }

        /// <summary>
        /// Begins an update event history operation .
        /// </summary>
        public StatusCode BeginHistoryUpdateEvent(
            HistoryEventOperationHandle operationHandle,
            UpdateEventDetails details)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.BeginHistoryUpdateEvent(NodeId={0})", (operationHandle != null)?operationHandle.NodeId:NodeId.Null);
            }

            try
            {
                // Null arguments throw and are not converted to a status; the exception reaches
                // the caller after the exit trace.
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("operationHandle");
                }

                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }

                // Reference equality rejects a handle that belongs to another update manager.
                if (!Object.ReferenceEquals(operationHandle.UpdateManager, this))
                {
                    throw new ArgumentException("HistoryEventOperationHandle passed to wrong IHistoryUpdateEventManager", "operationHandle");
                }

                HistoryEventTransactionHandle historyUpdateEventTransaction = operationHandle.Transaction as HistoryEventTransactionHandle;
                
                // A transaction of another type, or one already Done, is rejected so no operation
                // is queued after finishing.
                if (historyUpdateEventTransaction == null || historyUpdateEventTransaction.Done)
                {
                    throw new ArgumentException("Transaction for HistoryEventOperationHandle is not valid.", "operationHandle");
                }

                // check basic user access.
                if (operationHandle.NodeHandle.UserAccessManager != null)
                {
                    // The right needed depends on PerformInsertReplace: Insert requires
                    // InsertDataHistory, and every other value requires UpdateDataHistory; for
                    // example, a Replace request on a node whose manager grants only
                    // InsertDataHistory returns BadUserAccessDenied.
                    if (details.PerformInsertReplace != PerformUpdateType.Insert)
                    {
                        if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(historyUpdateEventTransaction.Context, operationHandle.NodeHandle, UserAccessMask.UpdateDataHistory))
                        {
                            return StatusCodes.BadUserAccessDenied;
                        }
                    }
                    else if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(historyUpdateEventTransaction.Context, operationHandle.NodeHandle, UserAccessMask.InsertDataHistory))
                    {
                        return StatusCodes.BadUserAccessDenied;
                    }
                }

                // start operation.
                HistoryUpdateResult result = HistoryUpdateEvent(
                    historyUpdateEventTransaction.Context, 
                    operationHandle.NodeHandle, 
                    details);

                // operation not complete.
                if (result == null)
                {
                    // add to list operations to complete in a batch.
                    historyUpdateEventTransaction.HistoryEventHandles.Add(operationHandle);
                    // The details are added right after the handle so both lists stay in the same
                    // order for HistoryUpdateEvents.
                    historyUpdateEventTransaction.Add(details);
                    return StatusCodes.Good;
                }

                // operation complete.
                HistoryUpdateEventCompleteEventHandler callback = (HistoryUpdateEventCompleteEventHandler)historyUpdateEventTransaction.Callback;
                // A non-null result completes the operation at once through the callback, inside
                // this call.
                callback(operationHandle, historyUpdateEventTransaction.CallbackData, result, false);

                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.BeginHistoryUpdateEvent()");
                }
            }
        }
        
        /// <summary>
        /// Called to update the event history of a node.
        /// </summary>
        protected virtual HistoryUpdateResult HistoryUpdateEvent(
            RequestContext context,
            HistoryEventHandle nodeHandle,
            UpdateEventDetails details)
        {
            // The base per-node update always returns null, so each update is queued for the batch
            // method unless a subclass overrides this.
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeData)
            {
                TraceBase<TraceServerInternalModuleInfo>.Data("=> BaseNodeManager.HistoryUpdateEvent(NodeId={0})", nodeHandle.NodeId);
            }

            try
            {
                return null;
            }
            catch (Exception e)
            {
                return new HistoryUpdateResult()
                {
                    StatusCode = new StatusCode(e)
                };
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= HistoryUpdateEvent.HistoryUpdateEvent()");
                }
            }
        }

        /// <summary>
        /// Called to process event history update requests in a transaction.
        /// </summary>
        protected virtual void HistoryUpdateEvents(
            RequestContext context, 
            HistoryEventTransactionHandle transaction,
            IList<HistoryEventOperationHandle> operationHandles,
            IList<UpdateEventDetails> details)
        { 
            // Answers each queued update with BadNotSupported; the callback must be a
            // HistoryUpdateEventCompleteEventHandler or the cast throws.
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                HistoryUpdateResult result = new HistoryUpdateResult();
                result.StatusCode = StatusCodes.BadNotSupported;

                ((HistoryUpdateEventCompleteEventHandler)transaction.Callback)(
                    transaction.HistoryEventHandles[ii],
                    transaction.CallbackData,
                    result,
                    false);
            } 
        }		
		#endregion

        #region IHistoryDeleteEventManager Members
        
        /// <summary>
        /// Begins a delete event history operation .
        /// </summary>
        public StatusCode BeginHistoryDeleteEvent(
            HistoryEventOperationHandle operationHandle,
            DeleteEventDetails details)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.BeginHistoryDeleteEvent(NodeId={0})", (operationHandle != null)?operationHandle.NodeId:NodeId.Null);
            }

            try
            {
                // Null arguments throw rather than producing a status, so they never reach the
                // callback.
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("operationHandle");
                }

                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }

                // The delete path checks the handle's UpdateManager, the same property the update
                // path checks, and rejects handles belonging to another instance.
                if (!Object.ReferenceEquals(operationHandle.UpdateManager, this))
                {
                    throw new ArgumentException("HistoryEventOperationHandle passed to wrong IHistoryUpdateEventManager", "operationHandle");
                }

                HistoryEventTransactionHandle historyUpdateEventTransaction = operationHandle.Transaction as HistoryEventTransactionHandle;

                // As in the other history paths, only a live HistoryEventTransactionHandle is
                // accepted.
                if (historyUpdateEventTransaction == null || historyUpdateEventTransaction.Done)
                {
                    throw new ArgumentException("Transaction for HistoryEventOperationHandle is not valid.", "operationHandle");
                }

                // check basic user access.
                if (operationHandle.NodeHandle.UserAccessManager != null)
                {
                    // Deleting event history requires DeleteDataHistory whenever the node has a
                    // UserAccessManager; without one no check is made.
                    if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(historyUpdateEventTransaction.Context, operationHandle.NodeHandle, UserAccessMask.DeleteDataHistory))
                    {
                        return StatusCodes.BadUserAccessDenied;
                    }
                }

                // start operation.
                HistoryUpdateResult result = HistoryDeleteEvent(
                    historyUpdateEventTransaction.Context, 
                    operationHandle.NodeHandle, 
                    details);

                // operation not complete.
                if (result == null)
                {
                    // add to list operations to complete in a batch.
                    historyUpdateEventTransaction.HistoryEventHandles.Add(operationHandle);
                    // The DeleteEventDetails are added in step with the handle, keeping index i in
                    // both lists for the same operation.
                    historyUpdateEventTransaction.Add(details);
                    return StatusCodes.Good;
                }

                // operation complete.
                HistoryUpdateEventCompleteEventHandler callback = (HistoryUpdateEventCompleteEventHandler)historyUpdateEventTransaction.Callback;
                // Delete results go through the same HistoryUpdateEventCompleteEventHandler type
                // as updates, so the transaction's callback must be of that type.
                callback(operationHandle, historyUpdateEventTransaction.CallbackData, result, false);

                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.BeginHistoryDeleteEvent()");
                }
            }
        }
        
        /// <summary>
        /// Called to delete the event history of a node.
        /// </summary>
        protected virtual HistoryUpdateResult HistoryDeleteEvent(
            RequestContext context,
            HistoryEventHandle nodeHandle,
            DeleteEventDetails details)
        {
            // The base per-node delete always returns null, so each delete is deferred unless a
            // subclass overrides this.
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeData)
            {
                TraceBase<TraceServerInternalModuleInfo>.Data("=> BaseNodeManager.HistoryDeleteEvent(NodeId={0})", nodeHandle.NodeId);
            }

            try
            {
                return null;
            }
            catch (Exception e)
            {
                return new HistoryUpdateResult()
                {
                    StatusCode = new StatusCode(e)
                };
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= HistoryDeleteEvent.HistoryUpdateEvent()");
                }
            }
        }

        /// <summary>
        /// Called to process event history delete requests in a transaction.
        /// </summary>
        protected virtual void HistoryDeleteEvents(
            RequestContext context, 
            HistoryEventTransactionHandle transaction,
            IList<HistoryEventOperationHandle> operationHandles,
            IList<DeleteEventDetails> details)
        { 
            // Answers each queued delete with BadNotSupported through the transaction's callback.
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                HistoryUpdateResult result = new HistoryUpdateResult();
                result.StatusCode = StatusCodes.BadNotSupported;

                ((HistoryUpdateEventCompleteEventHandler)transaction.Callback)(
                    transaction.HistoryEventHandles[ii],
                    transaction.CallbackData,
                    result,
                    false);
            } 
        }		

        #endregion        

        #region IIOManager Members

        /// <summary>
        /// Called when a transaction to manipulat monitored data items is created.
        /// </summary>
        public virtual StatusCode BeginDataTransaction(
            RequestContext context, 
            uint totalItemCountHint,
            double maxAge,
            TimestampsToReturn timestampsToReturn,
            TransactionType transactionType, 
            Delegate callback, 
            object callbackData, 
            out TransactionHandle handle)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.BeginDataTransaction {0}", transactionType);
            }

            try
            {
                // MaxAge and TimestampsToReturn are kept on the transaction so every read in it
                // shares them; the handle goes out typed as TransactionHandle, and BeginRead and
                // BeginWrite cast it back, rejecting handles of any other type.
                DataTransactionHandle dataTransaction = new DataTransactionHandle(context, transactionType, callback, callbackData);
                dataTransaction.MaxAge = maxAge;
                dataTransaction.TimestampsToReturn = timestampsToReturn;
                handle = dataTransaction;

                // done.
                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.BeginDataTransaction {0}", transactionType);
                }
            }
        }

        /// <summary>
        /// Called when a all calls in a transaction to manipulate monitored data items have been made.
        /// </summary>
        public virtual void FinishDataTransaction(
            TransactionHandle transaction)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.FinishDataTransaction {0}", transaction.TransactionType);
            }

            try
            {
                // Dispatches on the type recorded when the transaction began; a TransactionType
                // without a case falls out of the switch and only the exit trace runs.
                switch (transaction.TransactionType)
                {
                    case TransactionType.Read:
                        FinishReadTransaction(transaction);
                        return;
                    case TransactionType.Write:
                        FinishWriteTransaction(transaction);
                        return;
                    case TransactionType.CreateMonitoredItems:
                        FinishStartDataMonitoringTransaction(transaction);
                        return;
                    case TransactionType.ModifyMonitoredItems:
                        FinishModifyDataMonitoringTransaction(transaction);
                        return;
                    case TransactionType.DeleteMonitoredItems:
                        FinishStopDataMonitoringTransaction(transaction);
                        return;
                    case TransactionType.SetMonitoringMode:
                        FinishSetDataMonitoringModeTransaction(transaction);
                        return;
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.FinishDataTransaction {0}", transaction.TransactionType);
                }
            }
        }

        /// <summary>
        /// Called to start reading the value of a node attribute.
        /// </summary>
        public StatusCode BeginRead(
            NodeAttributeOperationHandle operationHandle,
            ReadValueId settings)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                // The trace runs before validation, so NodeId.Null and attribute 0 are logged when
                // no handle was passed.
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.BeginRead(NodeId={0},AttributeId={1})", 
					(operationHandle != null)?operationHandle.NodeId:NodeId.Null,
					(operationHandle != null)?(uint)operationHandle.AttributeId:0);
            }

            try
            {
                // Null arguments throw; these exceptions are not caught here and reach the caller.
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("nodeHandle");
                }

                if (settings == null)
                {
                    throw new ArgumentNullException("settings");
                }

                // Reference equality rejects a handle routed to another IOManager.
                if (!Object.ReferenceEquals(operationHandle.IOManager, this))
                {
                    throw new ArgumentException("NodeAttributeOperationHandle passed to wrong IOManager", "nodeHandle");
                }

                DataTransactionHandle transaction = operationHandle.Transaction as DataTransactionHandle;

                // Only a DataTransactionHandle that is not Done is accepted, so reads cannot be
                // queued after the transaction has finished.
                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for NodeAttributeOperationHandle is not valid.", "nodeHandle");
                }
                
                // An invalid attribute id is returned as the status and the callback is not
                // invoked.
                if (!Attributes.IsValid(settings.AttributeId))
                {
                    return StatusCodes.BadAttributeIdInvalid;
                }

                // An index range is only meaningful for the Value attribute; for example,
                // AttributeId DisplayName with IndexRange "0:2" returns BadIndexRangeNoData, while
                // a null or empty range passes.
                if (settings.AttributeId != Attributes.Value && !String.IsNullOrEmpty(settings.IndexRange))
                {
                    return StatusCodes.BadIndexRangeNoData;
                }

                // operationHandle.Transaction.Context is the same object as transaction.Context;
                // any bad status from the encoding check is returned before the read starts.
                StatusCode error = ValidateDataEncoding(operationHandle.Transaction.Context, operationHandle.NodeHandle, settings.DataEncoding);

                if (error.IsBad())
                {
                    return error;
                }

                // start operation.
                DataValue value = Read(
                    transaction.Context, 
                    operationHandle.NodeHandle, 
                    settings.IndexRange, 
                    settings.DataEncoding);

                // operation not complete.
                if (value == null)
                {
                    // add to list operations to complete in a batch.
                    transaction.NodeHandles.Add(operationHandle);
                    // The ReadValueId is added right after the handle so the queued settings stay
                    // aligned with NodeHandles.
                    transaction.Add(settings);
                    return StatusCodes.Good;
                }

                // operation complete.
                ReadCompleteEventHandler callback = (ReadCompleteEventHandler)transaction.Callback;
                // A non-null value completes the read at once through a ReadCompleteEventHandler
                // callback, inside this call.
                callback(operationHandle, transaction.CallbackData, value, false);

                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.BeginRead()");
                }
            }
        }

        /// <summary>
        /// Called to start writing the value of a node attribute.
        /// </summary>
        public StatusCode BeginWrite(
            NodeAttributeOperationHandle operationHandle,
            WriteValue settings)
        {
            // Unlike BeginRead, this method traces both entry and exit at the Data level.
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeData)
            {
                TraceBase<TraceServerInternalModuleInfo>.Data("=> BaseNodeManager.BeginWrite(NodeId={0},AttributeId={1})",
                    (operationHandle != null) ? operationHandle.NodeId : NodeId.Null,
                    (operationHandle != null) ? (uint)operationHandle.AttributeId : 0);
            }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("nodeHandle");
                }

                if (settings == null)
                {
                    throw new ArgumentNullException("settings");
                }

                if (!Object.ReferenceEquals(operationHandle.IOManager, this))
                {
                    throw new ArgumentException("NodeAttributeOperationHandle passed to wrong IOManager", "nodeHandle");
                }

                // The attribute check comes before the transaction check here, so an invalid
                // attribute on a finished transaction returns BadAttributeIdInvalid instead of
                // throwing.
                if (!Attributes.IsValid(settings.AttributeId))
                {
                    return StatusCodes.BadAttributeIdInvalid;
                }

                DataTransactionHandle transaction = operationHandle.Transaction as DataTransactionHandle;

                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for NodeAttributeOperationHandle is not valid.", "nodeHandle");
                }        

                // start operation.
                StatusCode? result = Write(
                    transaction.Context, 
                    operationHandle.NodeHandle, 
                    settings.IndexRange, 
                    settings.Value);

                // operation not complete.
                if (result == null)
                {
                    // add to list operations to complete in a batch.
                    transaction.NodeHandles.Add(operationHandle);
                    // A null StatusCode from Write means the write is deferred; the WriteValue is
                    // queued in step with the handle.
                    transaction.Add(settings);
                    return StatusCodes.Good;
                }

                // operation complete.
                WriteCompleteEventHandler callback = (WriteCompleteEventHandler)transaction.Callback;
                // result.Value is read only after the null case has returned, so a status is
                // always present here.
                callback(operationHandle, transaction.CallbackData, result.Value, false);

                return StatusCodes.Good;
            }
            finally
            {
                // Exit trace at the Data level, matching the entry trace of this method.
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeData)
                {
                    TraceBase<TraceServerInternalModuleInfo>.Data("<= BaseNodeManager.BeginWrite()");
                }
            }
        }

        #endregion
    }
}
