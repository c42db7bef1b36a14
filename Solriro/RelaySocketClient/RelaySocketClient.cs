using System;
using System.Collections.Generic;
using System.IO.Pipes;

namespace RelaySocketClient
{
	// ----- Delegate define -----
	/// <summary>
	/// Session callback.
	/// </summary>
	/// <param name="cmdList">Command list.</param>
	delegate void DRelaySocketSessionCallback (List<CRelaySocketCommand> cmdList);

	/// <summary>
	/// Launch callback.
	/// </summary>
	/// <param name="result">If it is true, success otherwise failed.</param>
	delegate void DLaunchCallback (bool result);

	/// <summary>
	/// RelaySocket notification.
	/// </summary>
	/// <param name="notification">RelaySocketClient notification code.</param>
	/// <param name="deviceId">Device identifier.</param>
	public delegate void DRelaySocketNotification (ERelaySocketNotification notification, string deviceId);

    // ----- Enum define -----
    /// <summary>
    /// Remote Service communication session state.
    /// </summary>
    public enum ESessionState
    {
        /// <summary>
        /// States move forward in this order. SESSION_START_REQUESTING lasts until the
        /// SESSION_START or SESSION_STOP notification arrives.
        /// </summary>
        SESSION_STOPPED = 0,
        SESSION_START_REQUESTING,
        SESSION_STARTED,
    }

    /// <summary>
    /// RelaySocketClient notification.
    /// </summary>
    public enum ERelaySocketNotification
    {
        /// <summary>
        /// Bit 0x100 marks results that come from the remote service. Adding 0x200 marks a failure,
        /// for example CONDUCTION_RESULT_NG 513 = 0x201 and SESSION_START_ERROR 514 = 0x202. Local
        /// events stay below 0x100.
        /// </summary>
        UNDEFINED = 0,
        LOCAL_CONNECT = 1,
        LOCAL_DISCONNECT = 2,
        LOCAL_CONNECT_ERROR = 16,
        CONDUCTION_RESULT_OK = 257,
        CONDUCTION_RESULT_NG = 513,
        SESSION_START = 258,
        SESSION_START_ERROR = 514,
        SESSION_STOP = 260,
        SESSION_FORCE_STOP = 264,
        SESSION_FORCE_STOP_SUCCESS = 265,
        SESSION_FORCE_STOP_ERROR = 520,
        SEND = 273,
        SEND_ERROR = 529,
        RECEIVE = 276,
        REPLY_TIMEOUT = 530,
        BAD_COMMAND_ERROR = 546
    }

    /// <summary>
    /// Remote Service command types.
    /// </summary>
    enum ECommandType
    {
        /// <summary>
        /// These values go into the command header, so they must match the remote service. FORCE
        /// (0x0F) and CONNECTION (0x08) overlap in their bits, so the type is compared as a whole
        /// value, not as flags.
        /// </summary>
        UNDEFINED	= 0x0000,
        NOTIFICATION	= 0x0001,
        RESPONSE		= 0x0002,
        CONNECTION	 	= 0x0008,
        FORCE 			= 0x000F,
        USERDATA		= 0x0010,
    }

    /// <summary>
    /// Remote Service client connection command.
    /// </summary>
    enum ECommandConnection
    {
        /// <summary>
        /// These are connection command codes carried by CONNECTION-type commands.
        /// </summary>
        CONDUCTION = 0x2001,
        SESSION_START = 0x2002,
        SESSION_STOP = 0x2005
    }

    /// <summary>
    /// Remote Service device immediate action.
    /// </summary>
    enum ECommandForce
    {
        /// <summary>
        /// These are immediate actions sent with the FORCE command type.
        /// </summary>
        SESSION_FORCE_STOP = 0x7755,
        PROCESS_STOP	= 0x777F
    }

    /// <summary>
    /// Remote Service response.
    /// </summary>
    enum ECommandResponse
    {
        /// <summary>
        /// The response codes differ only in the low bits, 0x107F for ACK and 0x1070 for NAK, so
        /// they must be compared exactly.
        /// </summary>
        ACK = 0x107F,
        NAK = 0x1070
    }

    // ----- Interface define -----
    /// <summary>
    /// RelayServer client interface.
    /// </summary>
    public interface IRelaySocketClient
    {
		/// <summary>
		/// Launch RelaySocketClient asyncronously.
		/// Please wait for callback to notificationCallback.
		/// </summary>
		/// <param name="notificationCallback">Notification callback.</param>
		/// <param name="portNumber">Port number.</param>
		void InitializeASync (DRelaySocketNotification notificationCallback, int portNumber);

		/// <summary>
		/// Launch RelaySocketClient asyncronously.
		/// Please wait for callback to notificationCallback.
		/// </summary>
		/// <param name="notificationCallback">Notification callback.</param>
		/// <param name="portNumber">Port number.</param>
		/// <param name="proxyUser">If the default proxy does not exist, please set it. If it does not have proxy, please specify null.</param>
		/// <param name="proxyPasswd">If the default proxy does not exist, please set it. If it does not have proxy, please specify null.</param>
		void InitializeASync (DRelaySocketNotification notificationCallback, int portNumber, string proxyUser, string proxyPasswd);

		/// <summary>
		/// Kill RelaySocketClient asyncronously.
		/// </summary>
		void KillASync();

		/// <summary>
		/// Start RelayServer communication session asyncronously to the target device.
		/// Please wait for RelaySocketNotification.SESSION_START or RelaySocketNotification.SESSION_STOP.
		/// </summary>
		/// <param name="toDeviceId">Device identifier of the target device.</param>
		void StartSessionASync (string toDeviceId);

		/// <summary>
		/// Stop RelayServer communication session asyncronously.
		/// Please wait for RelaySocketNotification.SESSION_STOP.
		/// </summary>
		/// <param name="toDeviceId">Device identifier of the target device. If you specify null to toDeviceId, 
		/// terminate all communication sessions forcibly.</param>
		void StopSessionASync (string toDeviceId = null);

		/// <summary>
		/// Send message asyncronously to the target device.
		/// Please wait for RelaySocketNotification.SEND.
		/// </summary>
		/// <param name="toDeviceId">Device identifier of the target device.</param>
		/// <param name="data">Sent data. The Max size is 1024 bytes.</param>
		void SendMessageASync (string toDeviceId, byte[] data);

		/// <summary>
		/// Send request asyncronously to the target device.
		/// Please wait for RelaySocketNotification.RECEIVE.
		/// If the receiving reply packet get timeout, you receive RelaySocketNotification.REPLY_TIMEOUT.
		/// </summary>
		/// <param name="toDeviceId">Device identifier of the target device.</param>
		/// <param name="data">Sent data.</param>
		void SendRequestASync (string toDeviceId, byte[] data);

        /// <summary>
        /// Get a message received from remote devices.
        /// </summary>
        /// <returns>received message from remote device or modular command protocol.</returns>
        byte[] GetReceivedMessage ();

		/// <summary>
		/// Request result conduction asyncronously to the target deivce.
		/// Please wait for RelaySocketNotification.CONDUCTION_RESULT_*.
		/// </summary>
		/// <param name="toDeviceId">Device identifier of the target deivce.</param>
		void CheckConductionASync (string toDeviceId);

		/// <summary>
		/// Run forcibly termination communication session asyncronously to the target deivce.
		/// Please wait for RelaySocketNotification.SESSION_FORCE_STOP_ERROR.
		/// </summary>
		/// <param name="toDeviceId">Device identifier of the target deivce. If you specify null to toDeviceId, 
		/// terminate all communication sessions forcibly.</param>
		void ForceStopASync (string toDeviceId);

        /// <summary>
        /// Get the status of remote service communication session.
        /// </summary>
        /// <returns>Return the connection status.</returns>
        ESessionState SessionStatus { get; }

        /// <summary>
        /// Automatic session stop timeout [s]
        /// If you specify under 30.0[s], automatic session stop timeout is disabled.
        /// </summary>
        double AutoSessionStopTimeout { get; set; }
    }
}
