/*
 * Carries out the second half of Browse and all of BrowseNext and TranslateBrowsePathsToNodeIds as
 * fan-out/fan-in requests. Each Begin method validates the request and builds a callback data
 * object whose Results list has one slot per requested item. It then starts the item operations on
 * node managers, with a completion callback and that object as user data. Every item, whether it
 * fails at once or finishes in a callback, calls OperationComplete under a lock on the callback
 * data. Whichever caller sees that call return true invokes the matching End method, which fills
 * gaps, builds diagnostics and hands the response to OnAsyncRequestComplete.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using NormeTra.UaBase;
using NormeTra.UaServer.Model;

#endregion

namespace NormeTra.UaServer
{
    /// <summary>
    /// The class implements IServerMethods, IServerConfigurationMethods interfaces and extends SessionServerBase 
    /// which the base class representing the core functionality for a OPC UA Server.
    /// </summary>
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
    {
        #region Private Methods

        /// <summary>
        /// Completes the browse operation.
        /// </summary>
        private void EndBrowse(BrowseAsyncRequestData data, bool doNotBlockThread)
        {
            // trace any interface calls.
            if (TraceServerModuleInfo.IncludeInterfaceCall)
            {
                TraceServerModuleInfo.InterfaceCall("=> ServerManager.EndBrowse");
            }

            try
            {
                // trace results.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    // These traces run before the pass below that replaces missing results, so
                    // they show the results exactly as the operations left them.
                    TraceServerModuleInfo.InterfaceCall("BrowseResults={0}", new Variant(data.Results.ConvertAll(i => i.StatusCode)));
                    TraceServerModuleInfo.InterfaceCall("References.Count={0}", new Variant(data.Results.ConvertAll(i => i.References.Count)));
                    TraceServerModuleInfo.InterfaceCall("ContinuationPoints={0}", new Variant(data.Results.ConvertAll(i => i.ContinuationPoint)));
                }

                // do not send response if the request was cancelled.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    // A client-cancelled request gets neither a response nor an
                    // OnAsyncRequestComplete call; only the exit trace in the finally block still
                    // runs.
                    return;
                }

                // create overall diagnostics if somethings failed.
                bool hasErrors = false;

                // A slot that is still null means its operation never reported a result, so it
                // becomes BadTimeout; after this pass the diagnostics loop and the response hold
                // no null entries.
                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    if (data.Results[ii] == null)
                    {
                        data.Results[ii] = new BrowseResult {StatusCode = StatusCodes.BadTimeout};
                    }

                    // check for error.
                    if (data.Results[ii].StatusCode != StatusCodes.Good)
                    {
                        // The comparison is exact, so any code other than plain Good, uncertain
                        // codes included, makes the request build diagnostics.
                        hasErrors = true;
                    }
                }

                // check for any diagnostics.
                if (hasErrors)
                {
                    // Diagnostics are built only when the client's request asked for
                    // operation-level diagnostics; otherwise DiagnosticInfos keeps whatever value
                    // the data object already holds.
                    if ((data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                    {
                        // The list runs parallel to Results: results [Good, BadNodeIdUnknown,
                        // Good] give [null, diagnostic, null], so index ii matches in both.
                        data.DiagnosticInfos = new DiagnosticInfoCollection();

                        for (int ii = 0; ii < data.Results.Count; ii++)
                        {
                            // Adding a null first creates slot ii, so the indexed assignment below
                            // never runs past the end of the list.
                            data.DiagnosticInfos.Add(null);

                            if (data.Results[ii].StatusCode != StatusCodes.Good)
                            {
                                data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii].StatusCode);
                            }
                        }
                    }
                }

                // send response.
                BrowseResponse response = new BrowseResponse();

                response.Results = data.Results;
                response.DiagnosticInfos = data.DiagnosticInfos;

                // The response is attached to the incoming request before completion is signalled,
                // and doNotBlockThread is passed through unchanged from the caller.
                data.Incoming.Response = response;
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                // Failures while building or sending the response go to OnAsyncRequestError
                // instead of propagating, which matters when the caller is a node manager's
                // completion callback.
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, e);
            }
            finally
            {
                // trace any interface calls.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    TraceServerModuleInfo.InterfaceCall("<= ServerManager.EndBrowse");
                }
            }
        }

        /// <summary>
        /// Processes the call to BrowseNext service.
        /// </summary>
        private void BeginBrowseNext(IEndpointIncomingRequest incoming)
        {
            // trace any interface calls.
            if (TraceServerModuleInfo.IncludeInterfaceCall)
            {
                TraceServerModuleInfo.InterfaceCall("=> ServerManager.BeginBrowseNext");
            }

            // This block has no catch. A StatusException such as BadNothingToDo, or a failure in
            // ValidateRequest, propagates to the caller, and the finally block only traces the
            // exit.
            try
            {
                // unpack request.
                BrowseNextRequest request = (BrowseNextRequest)incoming.Request;

                if (request.ContinuationPoints == null || request.ContinuationPoints.Count == 0)
                {
                    // A missing or empty continuation point list rejects the whole request before
                    // any session state is touched.
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // trace request.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    TraceServerModuleInfo.InterfaceCall("ContinuationPoints.Count={0}", request.ContinuationPoints.Count);
                    TraceServerModuleInfo.InterfaceCall("ContinuationPoints={0}", new Variant(request.ContinuationPoints));
                    TraceServerModuleInfo.InterfaceCall("ReleaseContinuationPoints={0}", request.ReleaseContinuationPoints);
                }

                // validate request.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.BrowseNext);

                // create the results list.
                BrowseResultCollection results = new BrowseResultCollection(request.ContinuationPoints.Count);
                // This list holds only the points that were restored, in the same order as
                // unprocessedOperations, so restored[ii] belongs to unprocessedOperations[ii] in
                // the second loop even when some items were skipped.
                List<ContinuationPoint> restored = new List<ContinuationPoint>(request.ContinuationPoints.Count);
                List<BrowseOperationHandle> unprocessedOperations = new List<BrowseOperationHandle>(request.ContinuationPoints.Count);

                // create a complete event.
                BrowseNextAsyncRequestData callbackData = new BrowseNextAsyncRequestData();

                callbackData.Context = context;
                callbackData.Incoming = incoming;
                callbackData.Request = request;
                // This list is indexed like Results, with null for items whose point could not be
                // restored; OnBrowseNextComplete reads it by handle.Index to find each item's
                // result mask settings.
                callbackData.ContinuationPoints = new List<ContinuationPoint>();
                callbackData.Results = results;
                // The count covers every requested item, and each item calls OperationComplete
                // exactly once on one of three paths: restore failure, a Bad BeginBrowse status,
                // or the completion callback.
                callbackData.OperationCount = request.ContinuationPoints.Count;

                // assume async operation.
                bool operationCompleted = false;

                // start each operation.
                for (int ii = 0; ii < request.ContinuationPoints.Count; ii++)
                {
                    // get the continuation point.
                    ContinuationPoint continuationPoint = context.Session.RestoreContinuationPoint(request.ContinuationPoints[ii]);

                    // A null from the session means the point cannot be resumed, so the item is
                    // finished at once with BadContinuationPointInvalid and never reaches a node
                    // manager.
                    if (continuationPoint == null)
                    {
                        lock (callbackData)
                        {
                            // Results, ContinuationPoints and the request's list advance together
                            // one entry per item, which keeps the three lists index-aligned.
                            results.Add(new BrowseResult { StatusCode = StatusCodes.BadContinuationPointInvalid });
                            callbackData.ContinuationPoints.Add(null);
                            // The OR keeps operationCompleted true once it has been set; if all
                            // three of three items fail to restore, the third call returns true
                            // and the request ends below.
                            operationCompleted = callbackData.OperationComplete() || operationCompleted;
                            continue;
                        }
                    }

                    // save for later cleanup.
                    restored.Add(continuationPoint);

                    // create a handle.
                    BrowseOperationHandle operationHandle = new BrowseOperationHandle(continuationPoint.NodeToBrowse, continuationPoint.ViewToBrowse);
                    // Index records the item's position in the request, so results that arrive
                    // asynchronously land in the right slot even though unprocessedOperations
                    // skips failed items.
                    operationHandle.Index = ii;
                    
                    // add an uncompleted result.
                    results.Add(null);

                    // save continuation point.
                    callbackData.ContinuationPoints.Add(continuationPoint);

                    // save operations to call later so that continuation points only restored once and validated
                    // as a group.
                    unprocessedOperations.Add(operationHandle);
                }

                // When nothing was restored, every item already counted itself complete in the
                // first loop, so operationCompleted is true and the request ends synchronously.
                if (restored.Count > 0)
                {
                    // invoke the operations.
                    for (int ii = 0; ii < unprocessedOperations.Count; ii++)
                    {
                        // get the handle.
                        BrowseOperationHandle operationHandle = unprocessedOperations[ii];

                        // restore the continuation point.
                        ContinuationPoint continuationPoint = restored[ii];

                        // The continuation point names the node manager that resumes it. The
                        // ReleaseContinuationPoints flag goes with it, and results come back
                        // through OnBrowseNextComplete with callbackData as user data.
                        StatusCode error = continuationPoint.NodeManager.BeginBrowse(
                            context,
                            operationHandle,
                            continuationPoint,
                            request.ReleaseContinuationPoints,
                            new BrowseCompletedEventHandler(OnBrowseNextComplete),
                            callbackData);

                        // save error and mark as completed.
                        if (StatusCode.IsBad(error))
                        {
                            lock (callbackData)
                            {
                                // A Bad status from BeginBrowse is taken to mean no callback
                                // follows for this item, so the error is stored and the item is
                                // counted here under the same lock the callbacks use.
                                results[operationHandle.Index] = new BrowseResult { StatusCode = error };
                                operationCompleted = callbackData.OperationComplete() || operationCompleted;
                            }
                        }
                    }
                }

                // complete call synchronously.
                if (operationCompleted)
                {
                    // Only the caller that observed the final completion ends the request. If the
                    // last item finishes in a callback, this flag stays false and
                    // OnBrowseNextComplete calls EndBrowseNext instead.
                    EndBrowseNext(callbackData, false);
                }
            }
            finally
            {
                // trace any interface calls.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    TraceServerModuleInfo.InterfaceCall("<= ServerManager.BeginBrowseNext");
                }
            }
        }

        /// <summary>
        /// Called when a browse (next) operation completes.
        /// </summary>
        private void OnBrowseNextComplete(
            BrowseOperationHandle handle,
            object userData,
            BrowseResult browseResult,
            ContinuationPoint continuationPoint,
            bool doNotBlockThread)
        {
            // trace any interface calls.
            if (TraceServerModuleInfo.IncludeProgramFlow)
            {
                TraceServerModuleInfo.ProgramFlow("=> ServerManager.OnBrowseNextComplete");
            }

            // Exceptions are logged and not rethrown, so they never reach the node manager that
            // invoked this callback.
            try
            {
                // get the request.
                BrowseNextAsyncRequestData callbackData = userData as BrowseNextAsyncRequestData;

                // assume async operation.
                bool operationCompleted = false;

                // The lock serializes this write with other callbacks for the same request and
                // with the error paths in BeginBrowseNext.
                lock (callbackData)
                {
                    // save results.
                    callbackData.Results[handle.Index] = browseResult;

                    // apply result masks.
                    for (int ii = 0; ii < browseResult.References.Count; ii++)
                    {
                        // The settings stored in this item's restored continuation point decide
                        // the result mask, and each returned reference is passed through it.
                        callbackData.ContinuationPoints[handle.Index].Settings.ApplyResultMask(browseResult.References[ii]);
                    }

                    // check if more results to save continuation point.
                    if (continuationPoint != null)
                    {
                        // make sure continuation point limit not exceeded.
                        if (callbackData.ContinuationPointCount < m_sessionLimits.MaxBrowseContinuationPoints)
                        {
                            callbackData.ContinuationPointCount++;
                            callbackData.Context.Session.SaveContinuationPoint(continuationPoint);
                        }
                        else
                        {
                            // The rejected item loses the references it already gathered: its
                            // whole result becomes BadNoContinuationPoints and its point is
                            // disposed instead of being saved in the session.
                            callbackData.Results[handle.Index] = new BrowseResult { StatusCode = StatusCodes.BadNoContinuationPoints };
                            continuationPoint.Dispose();
                        }
                    }

                    // check if last operation completed.
                    operationCompleted = callbackData.OperationComplete() || operationCompleted;
                }

                // complete call synchronously.
                if (operationCompleted)
                {
                    // The node manager's doNotBlockThread flag goes through to EndBrowseNext, so
                    // the final response honours the thread constraint of whichever callback
                    // finished last.
                    EndBrowseNext(callbackData, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                TraceServerModuleInfo.Error(e, "Unexpected error processing OnBrowseNextComplete.");
            }
            finally
            {
                // trace any interface calls.
                if (TraceServerModuleInfo.IncludeProgramFlow)
                {
                    TraceServerModuleInfo.ProgramFlow("<= ServerManager.OnBrowseNextComplete");
                }
            }
        }

        /// <summary>
        /// Completes the browse operation.
        /// </summary>
        private void EndBrowseNext(BrowseNextAsyncRequestData data, bool doNotBlockThread)
        {
            // trace any interface calls.
            if (TraceServerModuleInfo.IncludeInterfaceCall)
            {
                TraceServerModuleInfo.InterfaceCall("=> ServerManager.EndBrowseNext");
            }

            try
            {
                // trace results.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    // These traces run before null results are replaced, like the ones in
                    // EndBrowse.
                    TraceServerModuleInfo.InterfaceCall("BrowseResults={0}", new Variant(data.Results.ConvertAll(i => i.StatusCode)));
                    TraceServerModuleInfo.InterfaceCall("References.Count={0}", new Variant(data.Results.ConvertAll(i => i.References.Count)));
                    TraceServerModuleInfo.InterfaceCall("ContinuationPoints={0}", new Variant(data.Results.ConvertAll(i => i.ContinuationPoint)));
                }

                // do not send response if the request was cancelled.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    // A cancelled request returns without a response, and no further session
                    // changes are made here.
                    return;
                }

                // create overall diagnostics if somethings failed.
                bool hasErrors = false;

                // An item whose callback never arrived is reported as BadTimeout, so the response
                // always has one non-null result per continuation point.
                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    if (data.Results[ii] == null)
                    {
                        data.Results[ii] = new BrowseResult {StatusCode = StatusCodes.BadTimeout};
                    }

                    // check for error.
                    if (data.Results[ii].StatusCode != StatusCodes.Good)
                    {
                        hasErrors = true;
                    }
                }

                // check for any diagnostics.
                if (hasErrors)
                {
                    // For example, a client that sets no operation diagnostics bits receives the
                    // status codes alone, with no diagnostic entries.
                    if ((data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                    {
                        data.DiagnosticInfos = new DiagnosticInfoCollection();

                        for (int ii = 0; ii < data.Results.Count; ii++)
                        {
                            data.DiagnosticInfos.Add(null);

                            if (data.Results[ii].StatusCode != StatusCodes.Good)
                            {
                                // Only failed items get a diagnostic entry; Good items keep the
                                // null that was added just above.
                                data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii].StatusCode);
                            }
                        }
                    }
                }

                // send response.
                BrowseNextResponse response = new BrowseNextResponse();

                response.Results = data.Results;
                response.DiagnosticInfos = data.DiagnosticInfos;

                data.Incoming.Response = response;
                // The BrowseNextResponse carries the same Results and DiagnosticInfos collections
                // held by the callback data.
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                // Errors while responding are routed to OnAsyncRequestError with the same context
                // and incoming request.
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, e);
            }
            finally
            {
                // trace any interface calls.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    TraceServerModuleInfo.InterfaceCall("<= ServerManager.EndBrowseNext");
                }
            }
        }

        /// <summary>
        /// Processed a TranslateBrowsePathToNodeIds service.
        /// </summary>
        private void BeginTranslate(IEndpointIncomingRequest incoming)
        {
            // trace any interface calls.
            if (TraceServerModuleInfo.IncludeInterfaceCall)
            {
                TraceServerModuleInfo.InterfaceCall("=> ServerManager.BeginTranslate");
            }

            // Like BeginBrowseNext, this has no catch, so request-level errors propagate to the
            // caller after the exit trace.
            try
            {
                // unpack request.
                TranslateBrowsePathsToNodeIdsRequest request = (TranslateBrowsePathsToNodeIdsRequest)incoming.Request;

                // A missing or empty path list fails the whole request with BadNothingToDo.
                if (request.BrowsePaths == null || request.BrowsePaths.Count == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // The size check runs before ValidateRequest; with a limit of 10, a request with
                // 11 paths fails with BadTooManyOperations and none of its paths is processed.
                if (request.BrowsePaths.Count > m_sessionLimits.MaxNodesPerTranslateBrowsePathsToNodeIds)
                {
                    throw new StatusException(StatusCodes.BadTooManyOperations);
                }

                // trace request.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    TraceServerModuleInfo.InterfaceCall("BrowsePaths.Count={0}", request.BrowsePaths.Count);
                    // Only distinct starting nodes are traced, so many paths from one root appear
                    // once.
                    TraceServerModuleInfo.InterfaceCall("StartingNodes={0}", new Variant(request.BrowsePaths.Select(i => i.StartingNode).Distinct().ToList()));
                }

                // validate request.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.TranslateBrowsePathsToNodeIds);

                // create the results list.
                BrowsePathResultCollection results = new BrowsePathResultCollection(request.BrowsePaths.Count);

                // Only paths that pass every check go into this list; each keeps its request
                // position in Index.
                List<BrowseOperationHandle> unprocessedOperations = new List<BrowseOperationHandle>(request.BrowsePaths.Count);

                // create a complete event.
                TranslateAsyncRequestData callbackData = new TranslateAsyncRequestData();

                callbackData.Context = context;
                callbackData.Incoming = incoming;
                callbackData.Request = request;
                callbackData.Results = results;
                // As with BrowseNext, every path calls OperationComplete exactly once, either in
                // the checks below, after a Bad BeginTranslate status, or in OnTranslateComplete.
                callbackData.OperationCount = request.BrowsePaths.Count;

                // assume async operation.
                bool operationCompleted = false;

                // start each operation.
                for (int ii = 0; ii < request.BrowsePaths.Count; ii++)
                {
                    // find the root of the relative path.
                    BrowseHandle browseNode;
                    // The root node manager resolves the starting node to a browse handle; a Bad
                    // status ends only this path, and its code becomes the path's result.
                    StatusCode error = RootNodeManager.GetBrowseHandle(context, null, request.BrowsePaths[ii].StartingNode, out browseNode);

                    if (StatusCode.IsBad(error))
                    {
                        results.Add(new BrowsePathResult() { StatusCode = error });
                        operationCompleted = callbackData.OperationComplete() || operationCompleted;
                        continue;
                    }

                    // check for an empty path.
                    BrowsePath path = request.BrowsePaths[ii];

                    // An empty relative path fails just this item with BadNothingToDo, while the
                    // other paths in the request still run.
                    if (path.RelativePath == null || path.RelativePath.Elements.Count <= 0)
                    {
                        results.Add(new BrowsePathResult() { StatusCode = StatusCodes.BadNothingToDo });
                        operationCompleted = callbackData.OperationComplete() || operationCompleted;
                        continue;
                    }

                    // check for a null target name.
                    bool hasNullTargetName = false;

                    // The scan stops at the first element with a null target name, and that one
                    // element makes the whole path BadBrowseNameInvalid.
                    for (int jj = 0; jj < path.RelativePath.Elements.Count; jj++)
                    {
                        if (QualifiedName.IsNull(path.RelativePath.Elements[jj].TargetName))
                        {
                            hasNullTargetName = true;
                            break;
                        }
                    }

                    if (hasNullTargetName)
                    {
                        results.Add(new BrowsePathResult() { StatusCode = StatusCodes.BadBrowseNameInvalid });
                        operationCompleted = callbackData.OperationComplete() || operationCompleted;
                        continue;
                    }

                    // create a handle.
                    BrowseOperationHandle operationHandle = new BrowseOperationHandle(browseNode, null);

                    operationHandle.Index = ii;

                    // add an uncompleted result.
                    results.Add(null);

                    // save a unprocessed operation.
                    unprocessedOperations.Add(operationHandle);
                }

                // When every path failed its checks, all of them have already counted themselves
                // complete and the loop is skipped.
                if (unprocessedOperations.Count > 0)
                {
                    // invoke the operations.
                    for (int ii = 0; ii < unprocessedOperations.Count; ii++)
                    {
                        // get the handle.
                        BrowseOperationHandle operationHandle = unprocessedOperations[ii];

                        // The handle supplies the node manager that owns the starting node. The
                        // path's RelativePath is looked up by the handle's Index, since the handle
                        // list is compacted.
                        StatusCode error = operationHandle.NodeManager.BeginTranslate(
                            context,
                            operationHandle,
                            request.BrowsePaths[operationHandle.Index].RelativePath,
                            0,
                            new TranslateCompletedEventHandler(OnTranslateComplete),
                            callbackData);

                        // save error and mark as completed.
                        if (StatusCode.IsBad(error))
                        {
                            lock (callbackData)
                            {
                                // A Bad status is taken to mean no callback will come for this
                                // path, so the error is written and counted here under the lock.
                                results[operationHandle.Index] = new BrowsePathResult() { StatusCode = error };
                                operationCompleted = callbackData.OperationComplete() || operationCompleted;
                            }
                        }
                    }
                }

                // complete call synchronously.
                if (operationCompleted)
                {
                    // The synchronous end runs only when the last completion happened on this
                    // thread; otherwise OnTranslateComplete ends the request.
                    EndTranslate(callbackData, false);
                }
            }
            finally
            {
                // trace any interface calls.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    TraceServerModuleInfo.InterfaceCall("<= ServerManager.BeginTranslate");
                }
            }
        }

        /// <summary>
        /// Called when a translation operation completes.
        /// </summary>
        private void OnTranslateComplete(
            BrowseOperationHandle operationHandle,
            object callbackData,
            BrowsePathResult browseResult,
            bool doNotBlockThread)
        {
            // This callback has no tracing; exceptions are logged and not rethrown to the node
            // manager.
            try
            {
                // get the request.
                TranslateAsyncRequestData asyncRequest = callbackData as TranslateAsyncRequestData;

                // save the result.
                bool operationCompleted = false;

                lock (asyncRequest)
                {
                    // target ids can't be empty unless the target is an external server.
                    if (browseResult.StatusCode.IsGood() && browseResult.Targets.Count == 0)
                    {
                        // The status is changed on the result object the node manager passed in,
                        // so a Good result with zero targets reaches the client as BadNoMatch.
                        browseResult.StatusCode = StatusCodes.BadNoMatch;
                    }

                    // The result is written at the path's request position under the lock that
                    // also guards OperationComplete.
                    asyncRequest.Results[operationHandle.Index] = browseResult;

                    // check if last operation completed.
                    operationCompleted = asyncRequest.OperationComplete() || operationCompleted;
                }

                // complete call synchronously.
                if (operationCompleted)
                {
                    // The node manager's doNotBlockThread flag is passed through to EndTranslate.
                    EndTranslate(asyncRequest, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                TraceServerModuleInfo.Error(e, "Unexpected error processing OnTranslateComplete.");
            }
        }

        /// <summary>
        /// Completes the translation.
        /// </summary>
        private void EndTranslate(TranslateAsyncRequestData data, bool doNotBlockThread)
        {
            // trace any interface calls.
            if (TraceServerModuleInfo.IncludeInterfaceCall)
            {
                TraceServerModuleInfo.InterfaceCall("=> ServerManager.EndTranslate");
            }

            try
            {
                // trace results.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    // Only the status codes are traced here, before null results are replaced.
                    TraceServerModuleInfo.InterfaceCall("TranslateResults={0}", new Variant(data.Results.ConvertAll(i => i.StatusCode)));
                }

                // do not send response if the request was cancelled.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    // A client-cancelled translate request ends without a response.
                    return;
                }

                // create overall diagnostics if somethings failed.
                bool hasErrors = false;

                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    if (data.Results[ii] == null)
                    {
                        // A path whose node manager never reported back is answered with
                        // BadTimeout instead of a null result.
                        data.Results[ii] = new BrowsePathResult {StatusCode = StatusCodes.BadTimeout};
                    }

                    // check for error.
                    if (data.Results[ii].StatusCode != StatusCodes.Good)
                    {
                        hasErrors = true;
                    }
                }

                // check for any diagnostics.
                if (hasErrors)
                {
                    // Path diagnostics follow the same rule as Browse: they are built only when
                    // something failed and the client asked for operation diagnostics.
                    if ((data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                    {
                        data.DiagnosticInfos = new DiagnosticInfoCollection();

                        for (int ii = 0; ii < data.Results.Count; ii++)
                        {
                            data.DiagnosticInfos.Add(null);

                            if (data.Results[ii].StatusCode != StatusCodes.Good)
                            {
                                data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii].StatusCode);
                            }
                        }
                    }
                }

                // send response.
                TranslateBrowsePathsToNodeIdsResponse response = new TranslateBrowsePathsToNodeIdsResponse();

                // Results keep request order, so the result at index ii answers BrowsePaths[ii].
                response.Results = data.Results;
                response.DiagnosticInfos = data.DiagnosticInfos;

                data.Incoming.Response = response;
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                // Any failure while building or sending the response is passed to
                // OnAsyncRequestError and not rethrown.
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, e);
            }
            finally
            {
                // trace any interface calls.
                if (TraceServerModuleInfo.IncludeInterfaceCall)
                {
                    TraceServerModuleInfo.InterfaceCall("<= ServerManager.EndTranslate");
                }
            }
        }
        #endregion
    }
}
