/*
 * Builds colon-separated analytics event names from fixed keywords and caller ids, then queues
 * each one as an EventData and sends the queue one event at a time. Each public Report method
 * formats a name, with or without a numeric value, and hands it to SendReporting. SendReporting
 * appends it to the static m_EventPool and calls SendPoolEvent. SendPoolEvent starts the front
 * event only when no event is in flight. An event raises OnEventDataSent once both of its
 * destinations are marked done, and OnEventSent then frees the slot and starts the next, so events
 * go out in the order they were reported.
 */
namespace com.garrarel.prehistorik
{
	using UnityEngine;
	using BelmeZa;
	using System.Collections.Generic;
	using com.garrarel.dinotrux.decor;
	using com.garrarel.dinotrux.character;
	using com.garrarel.dinotrux.ai;
	

	public class AnalyticsUtils
	{
		/// <summary>
		/// Joins the name parts; for example R_INVENTORY, R_ORE and R_ADD give "INVENTORY:ORE:ADD".
		/// </summary>
		private const string SEPARATOR = ":";
// REQUIREMENTS TRACKABLE EVENTS & DATA REQUIRED
//     1.	Engagement events
//	   o	Some of the gaming actions you would like to be tracked:
		private const string R_LOADING				= "LOADING";
		private const string R_TEMPLATE				= "TEMPLATE";
		private const string R_VERSION				= "VERSION";
		private const string R_QUANTITY				= "QUANTITY";
		private const string R_TIME					= "TIME";
		private const string R_TUTORIAL				= "TUTORIAL";
		private const string R_START				= "START";
		private const string R_COMPLETE				= "COMPLETE";
		private const string R_SCREEN				= "SCREEN";
		private const string R_TIME_SPENT_IN_SECONDS= "TIME_SPENT_IN_SECONDS";
		private const string R_CHARACTER			= "CHARACTER";
		private const string R_SELECT				= "SELECT";
		private const string R_DEFAULT_SKIN			= "DEFAULT_SKIN";
		private const string R_INVENTORY			= "INVENTORY";
		private const string R_ORE					= "ORE";
		private const string R_ADD					= "ADD";
		private const string R_REMOVE				= "REMOVE";
		private const string R_COUNT				= "COUNT";
		private const string R_DECOR				= "DECOR";
		private const string R_DSP_LOGIN_UNLOCK		= "DSP_LOGIN_UNLOCK";
		private const string R_ACCOUNT_CREATION_UNLOCK	= "ACCOUNT_CREATION_UNLOCK";
		private const string R_PROGRESSION			= "PROGRESSION";
		private const string R_GENERAL_LEVEL		= "GENERAL_LEVEL";
		private const string R_CONTENT				= "CONTENT";
		private const string R_PLAY_VIDEO			= "PLAY_VIDEO";
		private const string R_PLAY_VIDEO_MAIN_MENU	= "PLAY_VIDEO_MAIN_MENU";
		private const string R_SHOW_IMAGE			= "SHOW_IMAGE";
		private const string R_DSP					= "DSP";
		private const string R_MITADEX_ERROR_CODE	= "MITADEX_ERROR_CODE";
		private const string R_SYSTEM				= "SYSTEM";
		private const string R_PLATFORM				= "PLATFORM";
		private const string R_DEVICE				= "DEVICE";
		private const string R_LANG_OS				= "LANG_OS";
		private const string R_LANG_GAME			= "LANG_GAME";
		/// <summary>
		/// These setting names are already joined with colons, so the mute reports send them
		/// unchanged.
		/// </summary>
		private const string REPORT_SETTING_SFX_MUTE				= "SETTING:SFX:MUTE";
		private const string REPORT_SETTING_SFX_UNMUTE				= "SETTING:SFX:UNMUTE";
		private const string REPORT_SETTING_VOICE_OVER_MUTE			= "SETTING:VOICE_OVER:MUTE";
		private const string REPORT_SETTING_VOICE_OVER_UNMUTE		= "SETTING:VOICE_OVER:UNMUTE";
		private const string REPORT_SETTING_MUSIC_MUTE				= "SETTING:MUSIC:MUTE";
		private const string REPORT_SETTING_MUSIC_UNMUTE			= "SETTING:MUSIC:UNMUTE";

		/// <summary>
		/// One queued report: its name, an optional value and one flag per destination. It counts
		/// as done only when both flags are set, either by a real send or because that destination
		/// was skipped while disabled.
		/// </summary>
		class EventData
		{
			/// <summary>
			/// Static switches that SendAllAnalytics reads for every event; with the DSP switch
			/// false, each event's DSP half is marked done at once and DSPManager is not called.
			/// </summary>
			private static bool IS_GAMEANALYTICS_ENABLED = true;
			private static bool IS_DSP_ANALYTICS_ENABLED = false;

			/// <summary>
			/// Passed along with the event name on every DSPSendEventPoi call.
			/// </summary>
			private static string DSP_LOCATION_PROVIDER = "Design";
			private static string DSP_COMPANY = "Garrarel";

			/// <summary>
			/// Completion flags that are never reset; SendPoolEvent removes an instance from the
			/// pool before sending it, so each instance is sent once.
			/// </summary>
			private bool m_GASent;
			private bool m_DSPSent;

			/// <summary>
			/// m_HasValue picks which NewEvent overload SendGameAnalytics calls; m_Value is ignored
			/// when it is false.
			/// </summary>
			public bool m_HasValue;
			public string m_Message;
			public float m_Value;


			/// <summary>
			/// Raised by TrySentEventCompleted once both flags are set; AnalyticsUtils subscribes
			/// OnEventSent before sending.
			/// </summary>
			public event CallbackDelegate OnEventDataSent;

			public delegate void CallbackDelegate();

			/// <summary>
			/// aValue stays 0 for the no-value SendReporting overload; int values arrive here
			/// widened to float.
			/// </summary>
			public EventData(bool aHasValue, string aMessage, float aValue = 0f)
			{
				m_HasValue = aHasValue;
				m_Message = aMessage;
				m_Value = aValue;
			}

			/// <summary>
			/// Both halves always end up marked as sent, because a disabled destination is marked
			/// done directly. With DSP disabled, the DSPSent call completes the event, so
			/// OnEventDataSent fires before this method returns.
			/// </summary>
			public void SendAllAnalytics()
			{
				if (IS_GAMEANALYTICS_ENABLED)
				{
					SendGameAnalytics();
				}
				else
				{
					GameAnaltyicsSent();
				}
				if (IS_DSP_ANALYTICS_ENABLED)
				{
					SendDSP();
				}
				else
				{
					DSPSent();
				}
			}

			/// <summary>
			/// The GA half is marked sent as soon as the NewEvent call returns.
			/// </summary>
			public void SendGameAnalytics()
			{
				if (m_HasValue)
				{
					GA.API.Design.NewEvent(m_Message, m_Value);
				}
				else
				{
					GA.API.Design.NewEvent(m_Message);
				}
				GameAnaltyicsSent();
			}

			private void GameAnaltyicsSent()
			{
				m_GASent = true;
				TrySentEventCompleted();
			}

			/// <summary>
			/// With an open session the event goes out directly; otherwise a session is started
			/// first and OnDSPSessionStarterd carries on. The trailing TrySentEventCompleted can
			/// fire only if DSPSent has already run, since m_DSPSent is set nowhere else.
			/// </summary>
			private void SendDSP()
			{
				if (MonoSingleton<DSPManager>.Instance.IsSessionOpen)
				{
					SendDSPEventWhenSessionOpened();
				}
				else
				{
					MonoSingleton<DSPManager>.Instance.DSPGetGeolocationAndStartAnonymousSession( OnDSPSessionStarterd);
				}
				TrySentEventCompleted();
			}

			/// <summary>
			/// A failed session start still marks the DSP half as sent, so the queue is not left
			/// waiting on this event; in that case the event is never sent to DSP.
			/// </summary>
			private void OnDSPSessionStarterd(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
			{
				if (aSuccess)
				{
					SendDSPEventWhenSessionOpened();
				}
				else
				{
					DSPSent();
				}
			}

			private void SendDSPEventWhenSessionOpened()
			{
				MonoSingleton<DSPManager>.Instance.DSPSendEventPoi( DSPEventType.PoiEngagement, m_Message, DSP_LOCATION_PROVIDER, DSP_COMPANY, OnDSPEventSentCallback );
			}

			/// <summary>
			/// Any result counts as sent, because aSuccess and the result code are not inspected.
			/// </summary>
			private void OnDSPEventSentCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
			{
				DSPSent();
			}


			private void DSPSent()
			{
				m_DSPSent = true;
				TrySentEventCompleted();
			}

			/// <summary>
			/// Fires only when both halves are done and a handler is subscribed; with no subscriber
			/// nothing happens.
			/// </summary>
			private void TrySentEventCompleted()
			{
				if (m_GASent && m_DSPSent && OnEventDataSent != null)
				{
					OnEventDataSent();
				}
			}
		}

		/// <summary>
		/// Set by SetGAServerInfo and read by GAConnect.
		/// </summary>
		static GameAnalyticsConnectionInfo m_GaServerInfo;

		/// <summary>
		/// FIFO queue of reports that have not started yet; m_CurrentEvent holds the single report
		/// in flight, or null when nothing is in flight.
		/// </summary>
		static List<EventData> m_EventPool = new List<EventData>();
		static EventData m_CurrentEvent = null;

		/// <summary>
		/// Starts the front event only when none is in flight, so reports made in the meantime just
		/// wait in the queue. OnEventSent is subscribed before SendAllAnalytics because completion
		/// can fire synchronously inside that call. If a DSP callback never arrives, m_CurrentEvent
		/// stays set and later reports wait in the pool.
		/// </summary>
		static void SendPoolEvent()
		{
			if (m_EventPool != null && m_CurrentEvent == null && m_EventPool.Count > 0)
			{
				m_CurrentEvent = m_EventPool[0];
				m_EventPool.RemoveAt(0);
				m_CurrentEvent.OnEventDataSent += OnEventSent;
				m_CurrentEvent.SendAllAnalytics();
			}
		}

		/// <summary>
		/// Unsubscribes first, so a later completion check on the finished event finds no handler.
		/// It then frees the slot and starts the next report; when completion is synchronous, this
		/// can recurse through SendPoolEvent until the pool is empty.
		/// </summary>
		static void OnEventSent()
		{
			m_CurrentEvent.OnEventDataSent -= OnEventSent;
			m_CurrentEvent = null;
			SendPoolEvent();
		}

		/// <summary>
		/// Logs the report and queues it; sending starts at once if nothing else is in flight.
		/// </summary>
		static void SendReporting(string aMessage)
		{
			Logger.Analytics.Info("AnalyticsUtils::SendReporting(" + aMessage + ")");
			m_EventPool.Add(new EventData(false, aMessage));
			SendPoolEvent();
		}

		/// <summary>
		/// The int is stored as a float value with m_HasValue set to true.
		/// </summary>
		static void SendReporting(string aMessage, int aValue)
		{
			Logger.Analytics.Info("AnalyticsUtils::SendReporting(" + aMessage + ", " + aValue + ")");
			m_EventPool.Add(new EventData(true, aMessage, aValue));
			SendPoolEvent();
		}


		static void SendReporting(string aMessage, float aValue)
		{
			Logger.Analytics.Info("AnalyticsUtils::SendReporting(" + aMessage + ", " + aValue + ")");
			m_EventPool.Add(new EventData(true, aMessage, aValue));
			SendPoolEvent();
		}

		/// <summary>
		/// Reads m_GaServerInfo, so SetGAServerInfo has to be called before this.
		/// </summary>
		public static void GAConnect()
		{
			Logger.Analytics.Info("AnalyticsUtils::GAConnect()");
			GA.API.Submit.SetupKeys(m_GaServerInfo.m_GameKey, m_GaServerInfo.m_SecretKey);
		}

		public static void SetGAServerInfo(GameAnalyticsConnectionInfo a_GaServerInfo)
		{
			Logger.Analytics.Info("AnalyticsUtils::SetGAServerInfo(" + a_GaServerInfo + ")");
			m_GaServerInfo = a_GaServerInfo;
		}


		/// <summary>
		/// Sends "LOADING:TEMPLATE:VERSION:QUANTITY" with aQuantity as the event value.
		/// </summary>
		public static void ReportLoadingVersionTemplateQuantity(int aQuantity)
		{
			SendReporting(R_LOADING + SEPARATOR + R_TEMPLATE + SEPARATOR + R_VERSION + SEPARATOR + R_QUANTITY, aQuantity);
		}

		public static void ReportLoadingVersionTemplateTime(float aTime)
		{
			SendReporting(R_LOADING + SEPARATOR + R_TEMPLATE + SEPARATOR + R_VERSION + SEPARATOR + R_TIME, aTime);
		}

		/// <summary>
		/// Nothing is reported if either id is null or empty; ids "intro" and "2" give
		/// "TUTORIAL:intro:2:START".
		/// </summary>
		public static void ReportStartTutorialStep(string aTutorialId, string aTutorialStepId)
		{
			if (!string.IsNullOrEmpty(aTutorialId) && !string.IsNullOrEmpty(aTutorialStepId))
			{
				SendReporting(R_TUTORIAL + SEPARATOR + aTutorialId + SEPARATOR + aTutorialStepId + SEPARATOR + R_START);
			}
		}

		public static void ReportCompleteTutorialStep(string aTutorialId, string aTutorialStepId)
		{
			if (!string.IsNullOrEmpty(aTutorialId) && !string.IsNullOrEmpty(aTutorialStepId))
			{
				SendReporting(R_TUTORIAL + SEPARATOR + aTutorialId + SEPARATOR + aTutorialStepId + SEPARATOR + R_COMPLETE);
			}
		}

		/// <summary>
		/// The time goes in as the event value, not in the name: screen "map" with 30 gives
		/// "SCREEN:map:TIME_SPENT_IN_SECONDS" with value 30.
		/// </summary>
		public static void ReportTimeSpentInScreen(string aScreenId, int aTimeInSeconds)
		{
			if (!string.IsNullOrEmpty(aScreenId))
			{
				SendReporting(R_SCREEN + SEPARATOR + aScreenId + SEPARATOR + R_TIME_SPENT_IN_SECONDS, aTimeInSeconds);
			}
		}

		/// <summary>
		/// The literal DEFAULT_SKIN stands where ReportSelectCharacter puts a skin id.
		/// </summary>
		public static void ReportSelectCharacterDefaultSkin(string aCharacterId)
		{
			if (!string.IsNullOrEmpty(aCharacterId))
			{
				SendReporting(R_CHARACTER + SEPARATOR + R_SELECT + SEPARATOR + aCharacterId + SEPARATOR + R_DEFAULT_SKIN);
			}
		}

		public static void ReportSelectCharacter(string aCharacterId, string aSkinId)
		{
			if (!string.IsNullOrEmpty(aCharacterId) && !string.IsNullOrEmpty(aSkinId))
			{
				SendReporting(R_CHARACTER + SEPARATOR + R_SELECT + SEPARATOR + aCharacterId + SEPARATOR + aSkinId);
			}
		}

		/// <summary>
		/// The three ore reports share the INVENTORY:ORE prefix and differ only in the last part
		/// (ADD, REMOVE or COUNT); the quantity is sent as the value.
		/// </summary>
		public static void ReportAddOre(int aQuantity)
		{
			SendReporting(R_INVENTORY + SEPARATOR + R_ORE + SEPARATOR + R_ADD, aQuantity);
		}

		public static void ReportRemoveOre(int aQuantity)
		{
			SendReporting(R_INVENTORY + SEPARATOR + R_ORE + SEPARATOR + R_REMOVE, aQuantity);
		}

		public static void ReportTotalOre(int aQuantity)
		{
			SendReporting(R_INVENTORY + SEPARATOR + R_ORE + SEPARATOR + R_COUNT, aQuantity);
		}

		public static void ReportUnlockDecorDSPLogin(string aDecorId)
		{
			if (!string.IsNullOrEmpty(aDecorId))
			{
				SendReporting(R_INVENTORY + SEPARATOR + R_DECOR + SEPARATOR + aDecorId + SEPARATOR + R_DSP_LOGIN_UNLOCK);
			}
		}

		/// <summary>
		/// Both ids must be non-empty even when aDefaultSkin is true, although in that case
		/// DEFAULT_SKIN replaces aSkinId in the name.
		/// </summary>
		public static void ReportUnlockCharacterDSPLogin(string aCharacterId, string aSkinId, bool aDefaultSkin = false)
		{
			if (!string.IsNullOrEmpty(aCharacterId) && !string.IsNullOrEmpty(aSkinId))
			{
				if (aDefaultSkin)
				{
					SendReporting(R_INVENTORY + SEPARATOR + R_CHARACTER + SEPARATOR + aCharacterId + SEPARATOR + R_DEFAULT_SKIN + SEPARATOR + R_DSP_LOGIN_UNLOCK);
				}
				else
				{
					SendReporting(R_INVENTORY + SEPARATOR + R_CHARACTER + SEPARATOR + aCharacterId + SEPARATOR + aSkinId + SEPARATOR + R_DSP_LOGIN_UNLOCK);
				}
			}
		}

		public static void ReportUnlockDecorAccountCreation(string aDecorId)
		{
			if (!string.IsNullOrEmpty(aDecorId))
			{
				SendReporting(R_INVENTORY + SEPARATOR + R_DECOR + SEPARATOR + aDecorId + SEPARATOR + R_ACCOUNT_CREATION_UNLOCK);
			}
		}

		/// <summary>
		/// Unlike ReportUnlockCharacterDSPLogin, only the character id is checked; aSkinId is not
		/// used when aDefaultSkin is true.
		/// </summary>
		public static void ReportUnlockCharacterAccountCreation(string aCharacterId, string aSkinId, bool aDefaultSkin = false)
		{
			if (!string.IsNullOrEmpty(aCharacterId))
			{
				if (aDefaultSkin)
				{
					SendReporting(R_INVENTORY + SEPARATOR + R_CHARACTER + SEPARATOR + aCharacterId + SEPARATOR + R_DEFAULT_SKIN + SEPARATOR + R_ACCOUNT_CREATION_UNLOCK);
				}
				else
				{
					SendReporting(R_INVENTORY + SEPARATOR + R_CHARACTER + SEPARATOR + aCharacterId + SEPARATOR + aSkinId + SEPARATOR + R_ACCOUNT_CREATION_UNLOCK);
				}
			}
		}

		/// <summary>
		/// The level goes into the name rather than the value: "rex" with 3 gives
		/// "PROGRESSION:rex:GENERAL_LEVEL:3", sent with m_HasValue false.
		/// </summary>
		public static void ReportCharacterLevel(string aCharacterId, int aLevel)
		{
			if (!string.IsNullOrEmpty(aCharacterId))
			{
				SendReporting(R_PROGRESSION + SEPARATOR + aCharacterId + SEPARATOR + R_GENERAL_LEVEL + SEPARATOR + aLevel);
			}
		}

		/// <summary>
		/// Same layout as ReportCharacterLevel, with the body part id in place of GENERAL_LEVEL.
		/// </summary>
		public static void ReportBodyPartLevel(string aCharacterId, string aBodyPartId, int aLevel)
		{
			if (!string.IsNullOrEmpty(aCharacterId) && !string.IsNullOrEmpty(aBodyPartId))
			{
				SendReporting(R_PROGRESSION + SEPARATOR + aCharacterId + SEPARATOR + aBodyPartId + SEPARATOR + aLevel);
			}
		}

		public static void ReportPlayVideo(string aVideoId)
		{
			if (!string.IsNullOrEmpty(aVideoId))
			{
				SendReporting(R_CONTENT + SEPARATOR + R_PLAY_VIDEO + SEPARATOR + aVideoId);
			}
		}

		public static void ReportPlayVideoMainMenu(string aVideoId)
		{
			if (!string.IsNullOrEmpty(aVideoId))
			{
				SendReporting(R_CONTENT + SEPARATOR + R_PLAY_VIDEO_MAIN_MENU + SEPARATOR + aVideoId);
			}
		}

		public static void ReportShowImage(string aImageId)
		{
			if (!string.IsNullOrEmpty(aImageId))
			{
				SendReporting(R_CONTENT + SEPARATOR + R_SHOW_IMAGE + SEPARATOR + aImageId);
			}
		}

		public static void ReportDSPErrorCode(string aErrorCode)
		{
			if (!string.IsNullOrEmpty(aErrorCode))
			{
				SendReporting(R_DSP + SEPARATOR + R_MITADEX_ERROR_CODE + SEPARATOR + aErrorCode);
			}
		}

		/// <summary>
		/// Queues two reports, platform first and then device model, and the queue sends them in
		/// that order.
		/// </summary>
		public static void ReportSystemPlatform()
		{
			SendReporting(R_SYSTEM + SEPARATOR + R_PLATFORM + SEPARATOR + Application.platform.ToString());
			SendReporting(R_SYSTEM + SEPARATOR + R_DEVICE + SEPARATOR + SystemInfo.deviceModel);
		}

		public static void ReportSystemLanguage()
		{
			SendReporting(R_SYSTEM + SEPARATOR + R_LANG_OS + SEPARATOR + Application.systemLanguage.ToString());
		}
		
		/// <summary>
		/// aIsEnabled true sends the UNMUTE name and false sends the MUTE name; the voice-over and
		/// music reports below follow the same rule.
		/// </summary>
		public static void ReportSFXMuteStatusChange(bool aIsEnabled)
		{
			if (aIsEnabled)
			{
				SendReporting(REPORT_SETTING_SFX_UNMUTE);
			}
			else
			{
				SendReporting(REPORT_SETTING_SFX_MUTE);
			}
		}

		public static void ReportVoiceOverMuteStatusChange(bool aIsEnabled)
		{
			if (aIsEnabled)
			{
				SendReporting(REPORT_SETTING_VOICE_OVER_UNMUTE);
			}
			else
			{
				SendReporting(REPORT_SETTING_VOICE_OVER_MUTE);
			}
		}

		public static void ReportMusicMuteStatusChange(bool aIsEnabled)
		{
			if (aIsEnabled)
			{
				SendReporting(REPORT_SETTING_MUSIC_UNMUTE);
			}
			else
			{
				SendReporting(REPORT_SETTING_MUSIC_MUTE);
			}
		}
	}
}
