/*
 * Implements the history read-at-time entry point and the history update and delete entry points
 * of the node manager. Each Begin method validates its operation handle against the handle's
 * transaction and checks the node's user access. It then either answers at once through the
 * transaction's callback or queues the handle and its request on the transaction. For
 * read-at-time, the per-node worker opens a raw reader over the span of the requested times and
 * returns one value per requested time, either a stored value or an interpolated one. The base
 * update and delete workers return null, so their operations are queued;
 * FinishHistoryUpdateDataTransaction later picks a batch method by transaction type, and the batch
 * methods here report BadNotSupported for each queued handle through the callback. A caller
 * therefore needs an open transaction handle, such as one from BeginHistoryUpdateDataTransaction,
 * before any Begin call, and calls Finish after the last one.
 */
#region Using Directives

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using NormeTra.UaBase;

using NormeTra.UaServer;


#endregion

namespace NormeTra.UaServer
{
    public partial class BaseNodeManager : IDisposable, IObjectMappingManager, IUserAccessManager, IAdvancedNodeManager , IEventManagerEx , IEventManager, INotifierManagerCallback, IConditionMethods,  IAlarmConditionMethods,  IAcknowledgeableConditionMethods,  IShelvedStateMachineMethods, IHistoryReadDataManager, IHistoryUpdateDataManager, IHistoryReadEventManager, IHistoryUpdateEventManager, IIOManager, IMethodManager, INodeAccessInfoFactory, INodeManagementManager, IDefinitionHelper, INodeManagerEx, INodeManager
    {

        /// <summary>
        /// Starts one node's read-at-time operation inside an open transaction. Good is returned
        /// both when the result was delivered through the callback and when the operation was
        /// queued, so the outcome of an accepted operation always arrives through the callback.
        /// Access and continuation-point problems come back as the return value, and misuse of the
        /// handles throws.
        /// </summary>
        public StatusCode BeginHistoryReadAtTime(HistoryDataOperationHandle operationHandle, HistoryReadValueId valueToRead)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeProgramFlow)
            {
                // The trace argument is guarded against null because this line runs before
                // operationHandle is validated below.
                TraceServerInternalModuleInfo.ProgramFlow("=> BaseNodeManager.BeginHistoryReadData(NodeId={0})", operationHandle != null ? operationHandle.NodeId : NodeId.Null);
            }

            // The finally block writes the exit trace on every path, including the early status
            // returns and the argument exceptions.
            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("operationHandle");
                }

                if (valueToRead == null)
                {
                    throw new ArgumentNullException("valueToRead");
                }

                // Each handle records the manager it belongs to; a handle from another manager is
                // refused, so this manager only works on its own nodes.
                if (operationHandle.ReadManager != this)
                {
                    throw new ArgumentException("HistoryDataOperationHandle passed to wrong IHistoryReadDataManager", "operationHandle");
                }

                HistoryDataTransactionHandle transaction = operationHandle.Transaction as HistoryDataTransactionHandle;

                // The transaction must still be open and must have been created with the
                // HistoryReadAtTime type, because transaction.Details is cast to ReadAtTimeDetails
                // further down and that cast would fail for any other kind of details.
                if (transaction == null || transaction.Done || transaction.TransactionType != TransactionType.HistoryReadAtTime)
                {
                    throw new ArgumentException("Transaction for HistoryDataOperationHandle is not valid.", "operationHandle");
                }

                // check continuation point.
                HistoryContinuationPoint historyContinuationPoint = null;

                // A non-null continuation point means the client is resuming an earlier read. It
                // is turned back into the stored object, and one that cannot be loaded gives
                // BadContinuationPointInvalid before any data is read.
                if (!ByteString.IsNull(valueToRead.ContinuationPoint))
                {
                    historyContinuationPoint = LoadContinuationPoint(transaction.Context, valueToRead.ContinuationPoint);

                    if (historyContinuationPoint == null)
                    {
                        return StatusCodes.BadContinuationPointInvalid;
                    }
                }

                // check access - ReadDataHistory;
                if (operationHandle.NodeHandle.UserAccessManager != null)
                {
					// With no UserAccessManager on the node, no check is made; otherwise the
					// caller needs ReadDataHistory rights on this particular node.
					if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(transaction.Context, operationHandle.NodeHandle, UserAccessMask.ReadDataHistory))
					{
						return StatusCodes.BadUserAccessDenied;
					}
                }

                // get the initial set of history data.
                HistoryReadResult result = HistoryReadAtTime(
                    transaction.Context,
                    (ReadAtTimeDetails)transaction.Details,
                    operationHandle.NodeHandle,
                    valueToRead.IndexRange,
                    valueToRead.DataEncoding,
                    ref historyContinuationPoint);

                // results will not be available. save output parameters and add to transaction.
                if (result == null)
                {
                    // save the transaction.
                    transaction.HistoryDataHandles.Add(operationHandle);
                    // A null result means the worker deferred the operation. The handle, the
                    // request and the continuation point are stored on the transaction in the same
                    // order, so entries at the same position belong together.
                    transaction.Add(valueToRead);
                    transaction.Add(historyContinuationPoint);

                    return StatusCodes.Good;
                }

                // save continuation point.
                if (historyContinuationPoint != null)
                {
                    // A continuation point left by the worker means more data remains; it is
                    // saved, and the returned reference goes into the result so the client can
                    // resume with it.
                    result.ContinuationPoint = SaveContinuationPoint(transaction.Context, historyContinuationPoint);
                }

                // fire callback immediately.
                ((HistoryReadDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
                // The result is delivered synchronously through the transaction's callback, which
                // is cast to the read-data delegate type, before Good is returned.
                return StatusCodes.Good;
            }
            finally
            {
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= BaseNodeManager.BeginHistoryReadData()");
                }
            }
        }

        #region HistoryReadManager

        #region Historical Data Service Methods

        /// <summary>
        /// Returns the historical data at the times specified.
        /// </summary>
        /// <param name="context">Service Call Context- including Session, User, Client Request</param>
        /// <param name="details">ReadAtTime Details: requested times and UseSimpleBounds</param>
        /// <param name="nodeHandle">History Data Handle- NodeId and UserAccessManager</param>
        /// <param name="indexRange">Indexrange -if specified (in case this is an array)</param>
        /// <param name="dataEncoding">Data encoding -if specified</param>
        /// <param name="continuationPoint">Continuation Point from a previous call</param>
        protected virtual HistoryReadResult HistoryReadAtTime(
            RequestContext context,
            ReadAtTimeDetails details,
            HistoryDataHandle nodeHandle,
            string indexRange,
            QualifiedName dataEncoding,
            ref HistoryContinuationPoint continuationPoint)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeData)
            {
                TraceServerInternalModuleInfo.Data("=> BaseNodeManager.HistoryDataReadAtTime(NodeId={0})", nodeHandle.NodeId);
            }

            // Any exception from the reader or the interpolation is caught below and turned into a
            // result carrying a status built from the exception, so this worker does not throw to
            // BeginHistoryReadAtTime. Every path returns a new result and none returns null, so
            // the base read-at-time path always answers at once.
            try
            {
                // The result's StatusCode is never set on the success path, so it keeps its
                // default value.
                HistoryReadResult result = new HistoryReadResult();

                HistoryDataReadAtTimeContinuationPoint cp = null;
                // check if continuation point exits.
                if (continuationPoint != null)
                {

                    // A resumed read must carry a read-at-time continuation point; any other kind
                    // of continuation point is rejected here.
                    cp = continuationPoint as HistoryDataReadAtTimeContinuationPoint;

                    if (cp == null)
                    {
                        return new HistoryReadResult()
                        {
                            StatusCode = StatusCodes.BadContinuationPointInvalid
                        };
                    }

                    // Clearing the ref parameter means BeginHistoryReadAtTime saves no new
                    // continuation point for the client after this call.
                    continuationPoint = null;
                }
                else
                {
                    // A fresh read builds its reader from the requested times. A null continuation
                    // point means no raw reader could be created for this node.
                    cp = CreateHistoryContinuationPoint(
                        context,
                        details,
                        nodeHandle,
                        indexRange,
                        dataEncoding);

                    // not historian linked.
                    if (cp == null)
                    {
                        return new HistoryReadResult()
                        {
                            StatusCode = StatusCodes.BadHistoryOperationUnsupported
                        };
                    }
                }

                HistoryData historyData = new HistoryData();

                // Each requested time adds exactly one entry, either on the exact-match path or
                // after interpolation, so the output lines up with ReqTimes in request order. A
                // repeated time gives a repeated entry, and an empty ReqTimes gives an empty
                // HistoryData.
                for (int ii = 0; ii < details.ReqTimes.Count; ii++)
                {
                    // The reader is moved again for every requested time, so the times do not need
                    // to be sorted. GetValue then returns the value the reader sits on, and that
                    // value is compared with the requested time.
                    cp.Reader.Move(details.ReqTimes[ii], false, cp.UseSimpleBounds);

                    DataValue value = cp.Reader.GetValue();

                    // A stored value whose source timestamp matches the requested time exactly is
                    // returned as stored, with no interpolation and no status change.
                    if (value.SourceTimestamp == details.ReqTimes[ii])
                    {
                        historyData.DataValues.Add(value);
                        continue;
                    }

                    DataValue nextValue = null;
                    bool gotBad = false;
                    // Otherwise the reader steps forward to find a following value for
                    // interpolation. With simple bounds the first following value is taken
                    // whatever its status. Without them, Bad values are skipped and gotBad records
                    // that at least one was skipped. Example: stored values are Good at 10:00, Bad
                    // at 10:03 and Good at 10:10, and a request for 10:05 leaves the reader on
                    // 10:00. The loop then skips 10:03, stops at 10:10 and sets gotBad. With
                    // UseSimpleBounds it stops at 10:03 instead, and gotBad stays false.
                    while (cp.Reader.Next())
                    {
                        nextValue = cp.Reader.GetValue();

                        // always just use the first value if simple bounds are used.
                        if (cp.UseSimpleBounds)
                        {
                            break;
                        }

                        if (!nextValue.StatusCode.IsBad())
                        {
                            break;
                        }

                        // If the reader runs out of data, nextValue keeps the last value read,
                        // which may be Bad, or stays null when Next failed on its first call.
                        gotBad = true;
                    }

                    DataValue newValue = null;

                    // Stepped interpolation is given only the value before the requested time, so
                    // nextValue does not feed into it. Sloped interpolation is given both
                    // neighbours, and nextValue may be null or Bad at the end of the data.
                    if (cp.Stepped)
                    {
                        newValue = AggregateCalculator.SteppedInterpolate(details.ReqTimes[ii], value);

                        // When Bad values were skipped and the interpolated value is not itself
                        // Bad, its code bits are set to UncertainDataSubNormal.
                        if (StatusCode.IsNotBad(newValue.StatusCode) && gotBad)
                        {
                            newValue.StatusCode = newValue.StatusCode.SetCodeBits(StatusCodes.UncertainDataSubNormal);
                        }
                    }
                    else
                    {
                        newValue = AggregateCalculator.SlopedInterpolate(details.ReqTimes[ii], value, nextValue);

                        // Same rule as in the stepped branch: a skipped Bad value turns a usable
                        // interpolated result into UncertainDataSubNormal.
                        if (StatusCode.IsNotBad(newValue.StatusCode) && gotBad)
                        {
                            newValue.StatusCode = newValue.StatusCode.SetCodeBits(StatusCodes.UncertainDataSubNormal);
                        }
                    }

                    historyData.DataValues.Add(newValue);
                }

                // The collected values are wrapped as an ExtensionObject holding HistoryData,
                // which is the form the read result carries.
                result.HistoryData = new ExtensionObject(historyData);
                return result;
            }
            catch (Exception e)
            {
                // The exception is converted into the status of an otherwise empty result, which
                // BeginHistoryReadAtTime passes to the callback like any other result.
                return new HistoryReadResult()
                {
                    StatusCode = new StatusCode(e)
                };
            }
            finally
            {
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= BaseNodeManager.HistoryDataReadAtTime()");
                }
            }
        }

        /// <summary>
        /// Builds the read-at-time continuation point by opening a raw read over the span of the
        /// requested times through the ReadRawModifiedDetails overload. It then asks the aggregate
        /// configuration whether the node's values are stepped.
        /// </summary>
        protected virtual HistoryDataReadAtTimeContinuationPoint CreateHistoryContinuationPoint(
            RequestContext context,
            ReadAtTimeDetails details,
            HistoryDataHandle nodeHandle,
            string indexRange,
            QualifiedName dataEncoding)
        {
            // find the range being requested.
            DateTime startTime = DateTime.MaxValue;
            // The start time begins at MaxValue and the end time at MinValue, so the first
            // requested time replaces both. For example, times 10:05, 10:00 and 10:02 give a start
            // of 10:00 and an end of 10:05. With no requested times the two stay reversed and are
            // passed on that way.
            DateTime endTime = DateTime.MinValue;

            // The raw read asks for bounding values, so values just outside the span are available
            // for interpolating at the first and last requested times. NumValuesPerNode of 0 sets
            // no limit on the count, and modified values are not read.
            for (int ii = 0; ii < details.ReqTimes.Count; ii++)
            {
                if (startTime > details.ReqTimes[ii])
                {
                    startTime = details.ReqTimes[ii];
                }

                if (endTime < details.ReqTimes[ii])
                {
                    endTime = details.ReqTimes[ii];
                }
            }

            // construct equivalent ReadRaw details.
            ReadRawModifiedDetails rawDetails = new ReadRawModifiedDetails()
            {
                StartTime = startTime,
                EndTime = endTime,
                ReturnBounds = true,
                NumValuesPerNode = 0,
                IsReadModified = false
            };

            // create the raw continuation point.
            HistoryDataReadRawContinuationPoint cp = CreateHistoryContinuationPoint(
                context,
                rawDetails,
                nodeHandle,
                indexRange,
                dataEncoding);

            // No raw continuation point means the node has no readable history; null is passed up
            // and becomes BadHistoryOperationUnsupported in HistoryReadAtTime.
            if (cp == null)
            {
                return null;
            }

            // create a bounding cp.
            bool stepped = false;

            // UseServerCapabilitiesDefaults asks for the server's default aggregate settings. This
            // method keeps only the stepped flag that ReviseAggregateConfiguration reports, and
            // the configuration object is not stored.
            AggregateConfiguration configuration = new AggregateConfiguration()
            {
                UseServerCapabilitiesDefaults = true
            };

            ReviseAggregateConfiguration(
                context,
                nodeHandle,
                configuration,
                out stepped);

            // The new continuation point shares the raw reader and records whether an index range
            // or data encoding was requested. The interpolation loop in HistoryReadAtTime reads
            // its Reader, UseSimpleBounds and Stepped values.
            return new HistoryDataReadAtTimeContinuationPoint()
            {
                Reader = cp.Reader,
                ApplyIndexRangeAndEncoding = !String.IsNullOrEmpty(indexRange) || !QualifiedName.IsNull(dataEncoding),
                IndexRange = indexRange,
                DataEncoding = dataEncoding,
                ReqTimes = details.ReqTimes,
                UseSimpleBounds = details.UseSimpleBounds,
                Stepped = stepped
            };
        }

        #endregion

        #region IHistoryReadDataManager pass-Through methods

        /// <summary>
        /// Batch overload for queued read-at-time operations. It reports BadNotSupported for each
        /// one through the callback, and takes the handle at each position from
        /// transaction.HistoryDataHandles while the loop runs over the count of operationHandles.
        /// </summary>
        protected virtual void HistoryReadAtTime(RequestContext context, HistoryDataTransactionHandle transaction, ReadAtTimeDetails details,
            IList<HistoryDataOperationHandle> operationHandles, IList<HistoryReadValueId> valuesToRead, IList<HistoryContinuationPoint> continuationPoints)
        {
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                HistoryDataOperationHandle operationHandle = transaction.HistoryDataHandles[ii];
                HistoryReadResult result = new HistoryReadResult()
                {
                    StatusCode = StatusCodes.BadNotSupported
                };
                ((HistoryReadDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
            }
        }
        #endregion

        #endregion


        #region HistoryUpdateManager

        /// <summary>
        /// Creates the transaction that later Begin calls attach operations to and that
        /// FinishHistoryUpdateDataTransaction processes. The type chosen here decides which Begin
        /// checks pass and which batch method Finish runs.
        /// </summary>
        public StatusCode BeginHistoryUpdateDataTransaction(RequestContext context, uint totalItemCountHint, TransactionType transactionType, System.Delegate callback, object callbackData, out HistoryDataTransactionHandle handle)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeProgramFlow)
            {
                TraceServerInternalModuleInfo.ProgramFlow("=> BaseNodeManager.BeginHistoryUpdateDataTransaction()");
            }

            try
            {
                // create a new transaction.
                handle = new HistoryDataTransactionHandle(context, transactionType, callback, callbackData);
                // The total item count is only stored on the handle as a hint; nothing in this
                // method limits the number of operations by it.
                handle.ExpectedItemCount = totalItemCountHint;
                return StatusCodes.Good;
            }
            finally
            {
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= BaseNodeManager.BeginHistoryUpdateDataTransaction()");
                }
            }
        }

        /// <summary>
        /// Runs the queued operations once all Begin calls for the transaction are made. If nothing
        /// was queued, nothing happens. Otherwise the transaction type selects one batch method,
        /// which receives the handle list together with the queued details as a typed list. Types
        /// without a branch here fall through with no batch call.
        /// </summary>
        public void FinishHistoryUpdateDataTransaction(HistoryDataTransactionHandle transaction)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeProgramFlow)
            {
                TraceServerInternalModuleInfo.ProgramFlow("=> BaseNodeManager.FinishHistoryUpdateDataTransaction()");
            }

            try
            {
                // process transaction.
                if (transaction.HistoryDataHandles.Count > 0)
                {
                    // The details queued by BeginHistoryUpdateData are fetched as a typed list;
                    // they were added in step with HistoryDataHandles, so positions match.
                    if (transaction.TransactionType == TransactionType.HistoryUpdateData)
                    {
                        HistoryUpdateData(transaction.Context, transaction, transaction.HistoryDataHandles, transaction.GetList<UpdateDataDetails>());
                        return;
                    }

                    // Structured updates queued by BeginHistoryUpdateStructureData go to their own
                    // batch method.
                    if (transaction.TransactionType == TransactionType.HistoryUpdateStructured)
                    {
                        HistoryUpdateStructureData(transaction.Context, transaction, transaction.HistoryDataHandles, transaction.GetList<UpdateStructureDataDetails>());
                        return;
                    }

                    // Raw deletes queued by BeginHistoryDeleteRaw are fetched as
                    // DeleteRawModifiedDetails.
                    if (transaction.TransactionType == TransactionType.HistoryDeleteRaw)
                    {
                        HistoryDeleteRaw(transaction.Context, transaction, transaction.HistoryDataHandles, transaction.GetList<DeleteRawModifiedDetails>());
                        return;
                    }

                    // At-time deletes queued by BeginHistoryDeleteAtTime are fetched as
                    // DeleteAtTimeDetails.
                    if (transaction.TransactionType == TransactionType.HistoryDeleteAtTime)
                    {
                        HistoryDeleteAtTime(transaction.Context, transaction, transaction.HistoryDataHandles, transaction.GetList<DeleteAtTimeDetails>());
                        return;
                    }
                }
            }
            finally
            {
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= BaseNodeManager.FinishHistoryUpdateDataTransaction()");
                }
            }
        }

        /// <summary>
        /// Starts one node's data update. The validation matches the read path, except that any
        /// open transaction is accepted whatever its type. Queued operations are only run by Finish
        /// when the transaction type is HistoryUpdateData.
        /// </summary>
        public StatusCode BeginHistoryUpdateData(HistoryDataOperationHandle operationHandle, UpdateDataDetails details)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeProgramFlow)
            {
                TraceServerInternalModuleInfo.ProgramFlow("=> BaseNodeManager.BeginHistoryUpdateRaw(NodeId={0})", operationHandle != null ? operationHandle.NodeId : NodeId.Null);
            }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("operationHandle");
                }

                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }

                if (operationHandle.UpdateManager != this)
                {
                    throw new ArgumentException("HistoryDataOperationHandle passed to wrong IHistoryUpdateDataManager", "operationHandle");
                }

                HistoryDataTransactionHandle transaction = operationHandle.Transaction as HistoryDataTransactionHandle;

                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for HistoryDataOperationHandle is not valid.", "operationHandle");
                }

                // check access
                if (operationHandle.NodeHandle.UserAccessManager != null)
                {
					// Every PerformInsertReplace value other than Insert is checked against
					// UpdateDataHistory; only Insert is checked against InsertDataHistory.
					if (details.PerformInsertReplace != PerformUpdateType.Insert)
					{
						if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(transaction.Context, operationHandle.NodeHandle, UserAccessMask.UpdateDataHistory))
						{
							return StatusCodes.BadUserAccessDenied;
						}
					}
					else
					{
						if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(transaction.Context, operationHandle.NodeHandle, UserAccessMask.InsertDataHistory))
						{
							return StatusCodes.BadUserAccessDenied;
						}
					}
                }

                // check for completion.
                HistoryUpdateResult result = HistoryUpdateData(transaction.Context, operationHandle.NodeHandle, details);

                // transaction ended on server. save output parameters and add to transaction.
                if (result == null)
                {
                    // save the transaction.
                    transaction.HistoryDataHandles.Add(operationHandle);
                    // The handle and the details are added in matching order so that the typed
                    // list built at Finish lines up with HistoryDataHandles.
                    transaction.Add(details);
                    return StatusCodes.Good;
                }

                // fire callback immediately.
                ((HistoryUpdateDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
                return StatusCodes.Good;
            }
            finally
            {
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= BaseNodeManager.BeginHistoryUpdateRaw()");
                }
            }
        }

        // HistoryUpdateRaw
        protected virtual HistoryUpdateResult HistoryUpdateData(RequestContext context, HistoryDataHandle nodeHandle, UpdateDataDetails details)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeData)
            {
                TraceServerInternalModuleInfo.Data("=> BaseNodeManager.HistoryUpdateRaw(NodeId={0})", nodeHandle.NodeId);
            }

            // The base worker always returns null, so BeginHistoryUpdateData always queues the
            // operation and its outcome comes from the batch method at Finish. An override that
            // returns a result has it delivered at once instead.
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
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= HistoryUpdateRaw.HistoryUpdateData()");
                }
            }
        }

        #region IHistoryUpdateDataManager.HistoryUpdateStructureData
        /// <summary>
        /// Updates structured history data using the same steps as BeginHistoryUpdateData,
        /// including the same rule that Insert needs InsertDataHistory and every other mode needs
        /// UpdateDataHistory. Its queued operations are run only for a HistoryUpdateStructured
        /// transaction.
        /// </summary>
        public StatusCode BeginHistoryUpdateStructureData(HistoryDataOperationHandle operationHandle, UpdateStructureDataDetails details)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeProgramFlow)
            {
                TraceServerInternalModuleInfo.ProgramFlow("=> BaseNodeManager.BeginHistoryUpdateStructureData(NodeId={0})", operationHandle != null ? operationHandle.NodeId : NodeId.Null);
            }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("operationHandle");
                }
                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }
                if (operationHandle.UpdateManager != this)
                {
                    throw new ArgumentException("HistoryDataOperationHandle passed to wrong IHistoryUpdateDataManager", "operationHandle");
                }
                HistoryDataTransactionHandle transaction = operationHandle.Transaction as HistoryDataTransactionHandle;
                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for HistoryDataOperationHandle is not valid.", "operationHandle");
                }
                // check access
                if (operationHandle.NodeHandle.UserAccessManager != null)
                {
					// As in BeginHistoryUpdateData, only Insert is checked against
					// InsertDataHistory, and any other mode is checked against UpdateDataHistory.
					if (details.PerformInsertReplace != PerformUpdateType.Insert)
					{
						if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(transaction.Context, operationHandle.NodeHandle, UserAccessMask.UpdateDataHistory))
						{
							return StatusCodes.BadUserAccessDenied;
						}
					}
					else
					{
						if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(transaction.Context, operationHandle.NodeHandle, UserAccessMask.InsertDataHistory))
						{
							return StatusCodes.BadUserAccessDenied;
						}
					}
                }

                // check for completion.
                HistoryUpdateResult result = HistoryUpdateStructureData(transaction.Context, operationHandle.NodeHandle, details);

                // transaction ended on server. save output parameters and add to transaction.
                if (result == null)
                {
                    // save the transaction.
                    transaction.HistoryDataHandles.Add(operationHandle);
                    // Queued in step with the handle so that the typed list of
                    // UpdateStructureDataDetails lines up with HistoryDataHandles at Finish.
                    transaction.Add(details);
                    return StatusCodes.Good;
                }
                // fire callback immediately.
                ((HistoryUpdateDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
                return StatusCodes.Good;
            }
            finally
            {
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= BaseNodeManager.BeginHistoryUpdateStructureData()");
                }
            }
        }
        protected virtual HistoryUpdateResult HistoryUpdateStructureData(RequestContext context, HistoryDataHandle nodeHandle, UpdateStructureDataDetails details)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeData)
            {
                TraceServerInternalModuleInfo.Data("=> BaseNodeManager.HistoryUpdateStructureData(NodeId={0})", nodeHandle.NodeId);
            }
            // Returning null here means every structured update is queued, and at Finish the batch
            // overload answers it with BadNotSupported.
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
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= HistoryUpdateRaw.HistoryUpdateStructureData");
                }
            }
        }
        #endregion

        /// <summary>
        /// Batch method for queued data updates. It answers every queued handle with
        /// BadNotSupported through the callback; the details list is not read here.
        /// </summary>
        protected virtual void HistoryUpdateData(RequestContext context, HistoryDataTransactionHandle transaction, IList<HistoryDataOperationHandle> operationHandles, IList<UpdateDataDetails> details)
        {
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                HistoryDataOperationHandle operationHandle = transaction.HistoryDataHandles[ii];

                HistoryUpdateResult result = new HistoryUpdateResult()
                {
                    StatusCode = StatusCodes.BadNotSupported
                };

                ((HistoryUpdateDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
            }
        }

        /// <summary>
        /// Batch method for queued structured updates. Like the plain update batch, it sends
        /// BadNotSupported for each queued handle and does not read the details.
        /// </summary>
        protected virtual void HistoryUpdateStructureData(RequestContext context, HistoryDataTransactionHandle transaction, IList<HistoryDataOperationHandle> operationHandles, IList<UpdateStructureDataDetails> details)
        {
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                HistoryDataOperationHandle operationHandle = transaction.HistoryDataHandles[ii];
                HistoryUpdateResult result = new HistoryUpdateResult()
                {
                    StatusCode = StatusCodes.BadNotSupported
                };
                ((HistoryUpdateDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
            }
        }

        #region HistoryDeleteRaw
        /// <summary>
        /// Starts one node's raw delete. This needs DeleteDataHistory rights, whatever the details
        /// contain. Queued operations are run only for a HistoryDeleteRaw transaction.
        /// </summary>
        public StatusCode BeginHistoryDeleteRaw(HistoryDataOperationHandle operationHandle, DeleteRawModifiedDetails details)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeProgramFlow)
            {
                TraceServerInternalModuleInfo.ProgramFlow("=> BaseNodeManager.BeginHistoryDeleteRaw(NodeId={0})", operationHandle != null ? operationHandle.NodeId : NodeId.Null);
            }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("operationHandle");
                }

                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }

                if (operationHandle.UpdateManager != this)
                {
                    throw new ArgumentException("HistoryDataOperationHandle passed to wrong IHistoryUpdateDataManager", "operationHandle");
                }

                HistoryDataTransactionHandle transaction = operationHandle.Transaction as HistoryDataTransactionHandle;

                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for HistoryDataOperationHandle is not valid.", "operationHandle");
                }

                // check access
                if (operationHandle.NodeHandle.UserAccessManager != null)
                {
					if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(transaction.Context, operationHandle.NodeHandle, UserAccessMask.DeleteDataHistory))
					{
						return StatusCodes.BadUserAccessDenied;
					}
                }

                // check for completion.
                HistoryUpdateResult result = HistoryDeleteRaw(transaction.Context, operationHandle.NodeHandle, details);

                // transaction ended on server. save output parameters and add to transaction.
                if (result == null)
                {
                    // save the transaction.
                    transaction.HistoryDataHandles.Add(operationHandle);
                    // Queued in step with the handle for the DeleteRawModifiedDetails list built
                    // at Finish.
                    transaction.Add(details);

                    return StatusCodes.Good;
                }

                // fire callback immediately.
                ((HistoryUpdateDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
                return StatusCodes.Good;
            }
            finally
            {
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= BaseNodeManager.BeginHistoryDeleteRaw()");
                }
            }
        }

        protected virtual HistoryUpdateResult HistoryDeleteRaw(RequestContext context, HistoryDataHandle nodeHandle, DeleteRawModifiedDetails details)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeData)
            {
                TraceServerInternalModuleInfo.Data("=> BaseNodeManager.HistoryDeleteRaw(NodeId={0})", nodeHandle.NodeId);
            }

            try
            {
                // Returning null means every raw delete is queued rather than answered here.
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
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= BaseNodeManager.HistoryDeleteRaw()");
                }
            }
        }

        /// <summary>
        /// Batch method for queued raw deletes; each queued handle receives BadNotSupported through
        /// the callback.
        /// </summary>
        protected virtual void HistoryDeleteRaw(RequestContext context, HistoryDataTransactionHandle transaction, IList<HistoryDataOperationHandle> operationHandles, IList<DeleteRawModifiedDetails> details)
        {
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                HistoryDataOperationHandle operationHandle = transaction.HistoryDataHandles[ii];

                HistoryUpdateResult result = new HistoryUpdateResult()
                {
                    StatusCode = StatusCodes.BadNotSupported
                };

                ((HistoryUpdateDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
            }
        }
        #endregion

        #region HistoryDeleteAtTime
        /// <summary>
        /// Starts one node's delete at specific times. It follows the raw-delete steps and access
        /// rule, and queued operations are run only for a HistoryDeleteAtTime transaction.
        /// </summary>
        public StatusCode BeginHistoryDeleteAtTime(HistoryDataOperationHandle operationHandle, DeleteAtTimeDetails details)
        {
            // check enter trace.
            if (TraceServerInternalModuleInfo.IncludeProgramFlow)
            {
                TraceServerInternalModuleInfo.ProgramFlow("=> BaseNodeManager.BeginHistoryDeleteAtTime(NodeId={0})", operationHandle != null ? operationHandle.NodeId : NodeId.Null);
            }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("operationHandle");
                }

                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }

                if (operationHandle.UpdateManager != this)
                {
                    throw new ArgumentException("HistoryDataOperationHandle passed to wrong IHistoryUpdateDataManager", "operationHandle");
                }

                HistoryDataTransactionHandle transaction = operationHandle.Transaction as HistoryDataTransactionHandle;

                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for HistoryDataOperationHandle is not valid.", "operationHandle");
                }

                // check access
                if (operationHandle.NodeHandle.UserAccessManager != null)
                {
					// Deleting at specific times needs the same DeleteDataHistory right as a raw
					// delete.
					if (!operationHandle.NodeHandle.UserAccessManager.HasAccess(transaction.Context, operationHandle.NodeHandle, UserAccessMask.DeleteDataHistory))
					{
						return StatusCodes.BadUserAccessDenied;
					}
                }

                // check for completion.
                HistoryUpdateResult result = HistoryDeleteAtTime(transaction.Context, operationHandle.NodeHandle, details);

                // transaction ended on server. save output parameters and add to transaction.
                if (result == null)
                {
                    // save the transaction.
                    transaction.HistoryDataHandles.Add(operationHandle);
                    // Queued in step with the handle; the base HistoryDeleteAtTime worker is
                    // expected to return null like the other update workers, which sends every
                    // operation here.
                    transaction.Add(details);
                    return StatusCodes.Good;
                }

                // fire callback immediately.
                ((HistoryUpdateDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
                return StatusCodes.Good;
            }
            finally
            {
                // check exit trace.
                if (TraceServerInternalModuleInfo.IncludeProgramFlow)
                {
                    TraceServerInternalModuleInfo.ProgramFlow("<= BaseNodeManager.BeginHistoryDeleteAtTime()");
                }
            }
        }

        #endregion

        #endregion
    }
}
