/*
 * Runs two long-lived worker threads that keep slow work off the UI thread by way of two queues.
 * One thread takes driver messages and writes them to the log viewer. The other runs UI requests
 * against driver objects and hands the results back to the form that asked. The message thread
 * creates both queues when it starts, so both queue properties return null until it has run. Each
 * worker is a state machine that polls its queue's event every 100 ms, resets it, drains the queue
 * and then goes back to waiting. Stop creates one event per thread; each loop notices the non-null
 * field after its next state step, exits and sets the event, and Stop waits up to 6 s per thread,
 * request thread first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using LanbeVio.Properties;
using Telerik.WinControls.UI;


namespace LanbeVio
{
	#region class CBackgroundThreads
	/// <summary>
	/// Construction starts both threads at once. They are created with default settings, so they
	/// are foreground threads, and only Stop makes their loops end.
	/// </summary>
	public class CBackgroundThreads
	{
		#region Definitions for the OLE Server Message Thread

		/// <summary>
		/// Indicates a new status for an object. Sent by the OLE-Server and processed by a special background thread.
		/// </summary>
		private Thread icsDrvThread_MessageServer;
		
		/// <summary>
		/// Processes the statistics and state requests.
		/// </summary>
		private Thread icsDrvThread_RequestClient;

		/// <summary>
		/// Requests from the UI will be send via this message queue to the Request Thread
		/// </summary>
		private CICSDrvThreadMsgQueueRequests icsDrvThreadMsgQueueRequests;

		/// <summary>
		/// Messages from the driver will be stored in this queue. The background thread will process them.
		/// </summary>
		private CICSDrvThreadMsgQueueMessages icsDrvThreadMsgQueueMessages;

		/// <summary>
		/// Event object needed to terminate the thread.
		/// </summary>
		private ManualResetEvent stoppedEvent_MessageServer = null;

		/// <summary>
		/// Event object needed to terminate the thread.
		/// </summary>
		private ManualResetEvent stoppedEvent_RequestClient = null;

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public CBackgroundThreads()
		{
			// The message thread creates both queues in its own body. Until it has run, both
			// properties return null, and the request thread's null check keeps that thread idle.
			this.icsDrvThread_MessageServer = new Thread(new ThreadStart(ICSDrvThread_MessageServer_Fnc));
			this.icsDrvThread_MessageServer.Start();
			
			this.icsDrvThread_RequestClient = new Thread(new ThreadStart(ICSDrvThread_RequestClient_Fnc));
			this.icsDrvThread_RequestClient.Start();
		}

		/// <summary>
		/// Provides the send queue for inter thread communication (UI-Client-Thread).
		/// </summary>
		public CICSDrvThreadMsgQueueRequests ICSDrvThreadMsgQueueRequests
		{
			get
			{
				// This can be null right after construction, before the message thread has created
				// the queue.
				return this.icsDrvThreadMsgQueueRequests;
			}
		}

		/// <summary>
		/// Provides the receive queue for inter thread communication (Server-UI-Thread).
		/// </summary>
		public CICSDrvThreadMsgQueueMessages ICSDrvThreadMsgQueueMessages
		{
			get
			{
				return this.icsDrvThreadMsgQueueMessages;
			}
		}

		/// <summary>
		/// Shuts down the background thread
		/// </summary>
		public void Stop()
		{
			// Creating the event is itself the stop signal: the request loop ends once it sees
			// this field non-null after its current state step, and then sets the event.
			stoppedEvent_RequestClient = new ManualResetEvent(false);
			CErrorLogger.LogDebug1("Stop(): Request Client Event created");
			// Waits at most 6000 ms. If the thread is still busy, for example inside a driver
			// call, Stop goes on and closes the event anyway. The second argument exits the
			// synchronization context before waiting.
			stoppedEvent_RequestClient.WaitOne(6000, true);
			stoppedEvent_RequestClient.Close();
			CErrorLogger.LogDebug1("Stop(): Request Client Event closed");
			stoppedEvent_RequestClient = null;
			
			// The message thread is stopped second, using the same pattern, so driver messages go
			// on being logged while the request thread winds down.
			stoppedEvent_MessageServer = new ManualResetEvent(false);
			CErrorLogger.LogDebug1("Stop(): Message Server Event created");
			stoppedEvent_MessageServer.WaitOne(6000, true);
			stoppedEvent_MessageServer.Close();
			CErrorLogger.LogDebug1("Stop(): Message Server Event closed");
			stoppedEvent_MessageServer = null;
			
		}

		/// <summary>
		/// Process the necessary actions in a background to NOT block any user interaction in the UI thread.
		/// Examples are read all element values in a form or make a configuration.
		/// </summary>
		private void ICSDrvThread_RequestClient_Fnc()
		{
			// Every state sets the next one, and only OS_Ende ends the loop.
			EOnlineThreadStates onlineThreadState = EOnlineThreadStates.OS_WarteAufNaechstenRequest;
			string errorText = string.Empty;

			// These hold the current request's data across passes, because the action and
			// form-update states run in later iterations of the loop.
			CICSDrvThreadMsgQueueRequests.COnlineRequest request = null;
			CICSDrvObjectBase backgroundObject = null;
			List<CICSDrvObjectBase> backgroundObjects = null;
			RadForm objectForm = null;
			string requestParameter = "";

			try
			{
				while (onlineThreadState != EOnlineThreadStates.OS_Ende)
				{
					try
					{
						switch (onlineThreadState)
						{
							case EOnlineThreadStates.OS_WarteAufNaechstenRequest:
								// The queue may still be null just after construction. In that
								// case the pass does nothing, but the stop check below still runs.
								if (icsDrvThreadMsgQueueRequests != null)
								{
									// The 100 ms timeout limits how long an idle loop waits before
									// it reaches the stop check.
									if( icsDrvThreadMsgQueueRequests.EventHandle.WaitOne(100) == true )
									{
										// The event is reset before draining. A request queued
										// during the drain signals again, so it is picked up
										// either by this drain or after the next wait.
										icsDrvThreadMsgQueueRequests.EventHandle.Reset();
										onlineThreadState = EOnlineThreadStates.OS_HoleRequestAusQueue;
									}
								}
								break;

							case EOnlineThreadStates.OS_HoleRequestAusQueue:
								// A request takes one pass here to pick its action state and one
								// pass for the action. Requests that end with a form update take a
								// third pass. The queue is handled one request at a time until
								// Count reaches zero.
								if (icsDrvThreadMsgQueueRequests.Count > 0)
								{
									request = icsDrvThreadMsgQueueRequests.Remove();
									switch (request.Type)
									{
										case CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.OpenConfigurationFile:
											backgroundObject = request.BackgroundObject;
											objectForm = request.ObjectForm;
											requestParameter = request.Parameter;
											onlineThreadState = EOnlineThreadStates.OS_OpenConfiguration;
											break;

										case CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadOnlineStateProperties:
											backgroundObject = request.BackgroundObject;
											backgroundObjects = request.BackgroundObjects;
											objectForm = request.ObjectForm;
											onlineThreadState = EOnlineThreadStates.OS_HoleOnlineStateWerte;
											break;

										case CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics:
											backgroundObject = request.BackgroundObject;
											objectForm = request.ObjectForm;
											onlineThreadState = EOnlineThreadStates.OS_HoleStatisticsWerte;
											break;

										case CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadAccessBitmap:
											backgroundObject = request.BackgroundObject;
											objectForm = request.ObjectForm;
											onlineThreadState = EOnlineThreadStates.OS_HoleAccessBitmap;
											break;

										case CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadQueueLoad:
											backgroundObject = request.BackgroundObject;
											objectForm = request.ObjectForm;
											onlineThreadState = EOnlineThreadStates.OS_HoleCurrentQueueLoad;
											break;

										case CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ResetStatistics:
											backgroundObject = request.BackgroundObject;
											onlineThreadState = EOnlineThreadStates.OS_LöscheStatisticsWerte;
											break;

										// An unknown request type is dropped, and any later queued
										// requests wait until the queue's event is set again.
										default:
											onlineThreadState = EOnlineThreadStates.OS_WarteAufNaechstenRequest;
											break;
									}
								}
								else
								{
									onlineThreadState = EOnlineThreadStates.OS_WarteAufNaechstenRequest;
								}
								break;


							case EOnlineThreadStates.OS_OpenConfiguration:
								try
								{
									if ((backgroundObject != null) && (backgroundObject is CICSDrv))
									{
										((CICSDrv)backgroundObject).OpenConfigurationFile(requestParameter);
										// The form update that follows uses the Type and Option of
										// the request kept in the shared variable.
										onlineThreadState = EOnlineThreadStates.OS_SendeWerteAnForm;
									}
									else
									{
										onlineThreadState = EOnlineThreadStates.OS_Fehler;
									}
								}
								catch (Exception ex)
								{
									// log the error
									CErrorLogger.LogException(ex, string.Empty);
									CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, string.Format("Online Thread: Exception! See Log File for detailed information"), null, false, false);
									onlineThreadState = EOnlineThreadStates.OS_Fehler;
								}
								break;

							case EOnlineThreadStates.OS_HoleOnlineStateWerte:
								try
								{
									if ((backgroundObject != null) && (backgroundObject is CICSDrv))
									{
										// Only objects still found by ID in the main form are
										// queried. For example, a list of three with one null
										// entry and one unregistered object passes one object on.
										// A null list throws in the foreach, and the catch turns
										// that into OS_Fehler.
										List<CICSDrvObjectBase> existingObjects = new List<CICSDrvObjectBase>();
										foreach (CICSDrvObjectBase listedObject in backgroundObjects)
										{
											if (listedObject != null)
											{
												//Thread-save check
												if( CICSFormMain.GetObjectByIDStatic(listedObject.DrvObjectID) != null )
												{
													existingObjects.Add(listedObject);

												}
											}
											else
											{
												// log the error
												CErrorLogger.LogError(string.Format("Online Thread: driver object 'null' is invalid!"));
											}
										}

										if (existingObjects.Count > 0)
										{
											((CICSDrv)backgroundObject).GetPropertyValues(existingObjects, "OnlineState");
											// Online states skip the form update and go straight
											// back to the queue for the next request.
											onlineThreadState = EOnlineThreadStates.OS_HoleRequestAusQueue;
										}
										else
										{
											// If no listed object survives the filter, the request
											// counts as failed.
											onlineThreadState = EOnlineThreadStates.OS_Fehler;
										}
									}
									else
									{
										onlineThreadState = EOnlineThreadStates.OS_Fehler;
									}
								}
								catch (Exception ex)
								{
									// log the error
									CErrorLogger.LogException(ex, string.Empty);
									CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, string.Format("Online Thread: Exception! See Log File for detailed information"), null, false, false);
									onlineThreadState = EOnlineThreadStates.OS_Fehler;
								}
								break;

							case EOnlineThreadStates.OS_HoleStatisticsWerte:
								try
								{
									if (backgroundObject != null)
									{
										// The call runs on the request's object, and the form
										// update in the next pass receives that same object.
										backgroundObject.GetPropertyValues("Statistics");
										onlineThreadState = EOnlineThreadStates.OS_SendeWerteAnForm;
									}
									else
									{
										onlineThreadState = EOnlineThreadStates.OS_Fehler;
									}
								}
								catch (Exception ex)
								{
									// log the error
									CErrorLogger.LogException(ex, string.Empty);
									CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, string.Format("Online Thread: Exception! See Log File for detailed information"), null, false, false);
									onlineThreadState = EOnlineThreadStates.OS_Fehler;
								}
								break;

							case EOnlineThreadStates.OS_HoleAccessBitmap:
								try
								{
									if (backgroundObject != null)
									{
										backgroundObject.GetPropertyValues("AccessTimers");
										onlineThreadState = EOnlineThreadStates.OS_SendeWerteAnForm;
									}
									else
									{
										onlineThreadState = EOnlineThreadStates.OS_Fehler;
									}
								}
								catch (Exception ex)
								{
									// log the error
									CErrorLogger.LogException(ex, string.Empty);
									CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, string.Format("Online Thread: Exception! See Log File for detailed information"), null, false, false);
									onlineThreadState = EOnlineThreadStates.OS_Fehler;
								}
								break;

							case EOnlineThreadStates.OS_HoleCurrentQueueLoad:
								try
								{
									if (backgroundObject != null)
									{
										backgroundObject.GetPropertyValues("QueueLoad");
										onlineThreadState = EOnlineThreadStates.OS_SendeWerteAnForm;
									}
									else
									{
										onlineThreadState = EOnlineThreadStates.OS_Fehler;
									}
								}
								catch (Exception ex)
								{
									// log the error
									CErrorLogger.LogException(ex, string.Empty);
									CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, string.Format("Online Thread: Exception! See Log File for detailed information"), null, false, false);
									onlineThreadState = EOnlineThreadStates.OS_Fehler;
								}
								break;

							// Casts the stored form to IFormUpdate. A null form, or one that does
							// not implement the interface, throws, and the outer catch logs it and
							// returns to waiting.
							case EOnlineThreadStates.OS_SendeWerteAnForm:
								((IFormUpdate)objectForm).UpdateFormWithData(backgroundObject, request.Type, request.Option);
								onlineThreadState = EOnlineThreadStates.OS_HoleRequestAusQueue;
								break;

							case EOnlineThreadStates.OS_LöscheStatisticsWerte:
								try
								{
									if (backgroundObject != null)
									{
										// A reset has no form update, so the next queued request
										// is taken directly.
										backgroundObject.ResetPropertyValues("Statistics");
										onlineThreadState = EOnlineThreadStates.OS_HoleRequestAusQueue;
									}
									else
									{
										onlineThreadState = EOnlineThreadStates.OS_Fehler;
									}
								}
								catch (Exception ex)
								{
									// log the error
									CErrorLogger.LogException(ex, string.Empty);
									CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, string.Format("Online Thread: Exception! See Log File for detailed information"), null, false, false);
									onlineThreadState = EOnlineThreadStates.OS_Fehler;
								}
								break;

							case EOnlineThreadStates.OS_Fehler:
								// Every failure lands here with this one fixed text, whatever the
								// request type. The state goes to waiting rather than back to the
								// queue, so any remaining requests wait for the next signal.
								errorText = string.Format("Online Thread: Statistics request failed! See Log File for detailed information");
								CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, errorText, null, false, false);
                                onlineThreadState = EOnlineThreadStates.OS_WarteAufNaechstenRequest;
								break;
						}

						// This check runs after every state step, so the loop ends at most one
						// step after Stop creates the event, even in the middle of a drain.
						// Requests still queued are left unprocessed.
						if (stoppedEvent_RequestClient != null)
						{
							CErrorLogger.LogDebug1("ICSDrvThread_RequestClient_Fnc() Event detected");
							onlineThreadState = EOnlineThreadStates.OS_Ende;
						}
					}
					catch (Exception ex)
					{
						// log the error
						CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
						// An exception skips that pass's stop check, but the next pass checks
						// again.
						onlineThreadState = EOnlineThreadStates.OS_WarteAufNaechstenRequest;
					}
				}

                CErrorLogger.LogDebug1("ICSDrvThread_RequestClient_Fnc() State Loop ended");
				// Releases the wait in Stop. If anything before this line throws, Stop waits out
				// its full 6000 ms for this thread.
				stoppedEvent_RequestClient.Set();
				CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Info, Strings.OnlineThreadTerminated, null, false, false);
			}
			catch (Exception ex)
			{
				CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
			}

			CErrorLogger.LogDebug1("ICSDrvThread_RequestClient_Fnc() Thread ended");
		}

		/// <summary>
		/// The background thread. Processes and displays the messages received from the OPC server.
		/// It must be a background thread because it writes in the message viewer and accesses a treeview - both would block the UI till the messages are processed.
		/// </summary>
		private void ICSDrvThread_MessageServer_Fnc()
		{
			CICSDrvThreadMsgQueueMessages.COLEServerMessageIndication ind;
			string sErr;
			int cnt = 0;
			// Both queues are created here, on this thread, rather than in the constructor. The
			// public properties return null until these lines have run.
			this.icsDrvThreadMsgQueueRequests = new CICSDrvThreadMsgQueueRequests();
			this.icsDrvThreadMsgQueueMessages = new CICSDrvThreadMsgQueueMessages();

			EOLEServerMessageThreadStates osmts = EOLEServerMessageThreadStates.OSMTS_Wait;

			try
			{
				while (osmts != EOLEServerMessageThreadStates.OSMTS_End)
				{
					try
					{
						switch (osmts)
						{
							case EOLEServerMessageThreadStates.OSMTS_Wait:
								if (icsDrvThreadMsgQueueMessages != null)
								{
									// The same 100 ms timeout as in the request thread makes an
									// idle loop reach its stop check regularly.
									if( icsDrvThreadMsgQueueMessages.EventHandle.WaitOne(100) == true )
									{
										// der Event des Senders ist auf Single Event Reset gesetzt - dies ist hier manuell nachzuvollziehen
										icsDrvThreadMsgQueueMessages.EventHandle.Reset();
										osmts = EOLEServerMessageThreadStates.OSMTS_HoleMessageAusQueue;
									}
								}
								break;

							case EOLEServerMessageThreadStates.OSMTS_HoleMessageAusQueue:
								if (icsDrvThreadMsgQueueMessages.Count > 0)
								{
									// One message is taken per pass, so the stop check runs
									// between messages even during a burst.
									ind = icsDrvThreadMsgQueueMessages.Remove();

									if (ind != null)
									{
										if (string.IsNullOrEmpty(ind.RawMessage) == false)
										{
											// A raw message can hold several entries separated by
											// '|', each read as code;text;text. For example,
											// "1;A;B|0;C;D" writes a Warning "A;B" and an Info
											// "C;D".
											string[] sMsg = ind.RawMessage.Split(new char[] { '|' });
											if (sMsg.GetLength(0) > 0)
											{
												foreach (string sMsg1 in sMsg)
												{
													LOG_ENTRY_TYPES let = LOG_ENTRY_TYPES.Info;
													string sDesc = "";
													string[] sMt = sMsg1.Split(new char[] { ';' });
													// An entry without exactly three fields is still
													// written, as Info with an empty text. For example,
													// "1;A;B;C" keeps none of its content.
													if (sMt.GetLength(0) == 3)
													{
														// Codes 2, 4 and 5 map to Error, 0 and 6 to Info,
														// and 3 to Debug1. An unknown code keeps Info, but
														// its text is still written.
														switch (sMt[0])
														{
															case "0":
																let = LOG_ENTRY_TYPES.Info;
																break;
															case "1":
																let = LOG_ENTRY_TYPES.Warning;
																break;
															case "2":
																let = LOG_ENTRY_TYPES.Error;
																break;
															case "3":
																let = LOG_ENTRY_TYPES.Debug1;
																break;
															case "4":
																let = LOG_ENTRY_TYPES.Error;
																break;
															case "5":
																let = LOG_ENTRY_TYPES.Error;
																break;
															case "6":
																let = LOG_ENTRY_TYPES.Info;
																break;
															default:
																break;
														}
														sDesc = sMt[1] + ";" + sMt[2];
													}
													CICSFormMain.Write2LogViewer(let, sDesc, null, true, true);
												}
											}
										}
									}

									// Counts every dequeued item, null or empty ones included, and
									// is never reset. After every 20th item the thread sleeps 20
									// ms, so a long backlog is logged with short pauses.
									cnt++;
									if (cnt % 20 == 0)
									{
										Thread.Sleep(20);
									}
								}
								else
								{
									// Once the queue is empty, the thread waits for the next
									// signal.
									osmts = EOLEServerMessageThreadStates.OSMTS_Wait;
								}
								break;

							case EOLEServerMessageThreadStates.OSMTS_Error:
								sErr = string.Format("OLE Server Message Thread: Failed! See Log File for detailed information");
								CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, sErr, null, false, false);
								osmts = EOLEServerMessageThreadStates.OSMTS_Wait;
								break;
						}

						// Same stop rule as the request thread: messages still queued when the
						// event appears are not logged.
						if (stoppedEvent_MessageServer != null)
						{
							osmts = EOLEServerMessageThreadStates.OSMTS_End;
						}
					}
					catch (Exception ex)
					{
						CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
						osmts = EOLEServerMessageThreadStates.OSMTS_Wait;
					}
				}

				// Releases Stop's wait for this thread.
				stoppedEvent_MessageServer.Set();
				CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Info, "OLE Server Message Thread terminated", null, false, false);
			}
			catch (Exception ex)
			{
				CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
			}
		}

		#region Enums

		/// <summary>
		/// Represents the state of the background thread that shows messages from the ICS Driver in the ListView. 
		/// </summary>
		private enum EOLEServerMessageThreadStates
		{
			OSMTS_Wait,
			OSMTS_HoleMessageAusQueue,
			OSMTS_Error,
			OSMTS_End
		};

		/// <summary>
		/// Represents the state of the background thread that gets request from the UI.
		/// </summary>
		private enum EOnlineThreadStates
		{
			OS_WarteAufNaechstenRequest,
			OS_HoleRequestAusQueue,
			OS_OpenConfiguration,
			OS_HoleOnlineStateWerte,
			OS_HoleStatisticsWerte,
			OS_HoleAccessBitmap,
			OS_HoleCurrentQueueLoad,
			OS_LöscheStatisticsWerte,
			OS_SendeWerteAnForm,
			OS_Fehler,
			OS_Ende
		};

		#endregion

	}
	#endregion

}
