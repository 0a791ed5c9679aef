/*
 * Keeps an in-memory, time-ordered record of every logged event, stamped with real seconds since
 * startup, and forwards only the types listed as significant to Unity Analytics as custom events
 * named after the enum value. The payload overload also sends the float under the key "payload".
 * Nothing removes entries from the local record. DumpEventLog writes the whole record to the
 * console as one multi-line message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Analytics;
using Debug = UnityEngine.Debug;

public static class AntidoteAnalyticLogger
{

    public static bool TimeStamping;

	//Verbose Debugging
	public static bool Verbose = false;
	
	/// <summary>
	/// Only these types reach Unity Analytics; every other type stays in the local log alone.
	/// Contains is a linear scan of this array on each Log call.
	/// </summary>
	private static readonly AntidoteEventType[] SignificantEvents = new[]
	{
		AntidoteEventType.GameLost,
		AntidoteEventType.GameWon,
		AntidoteEventType.IAPProductBought,
		AntidoteEventType.IAPProductBuyFailed,
		AntidoteEventType.LevelFirstTimeCompleted,
		AntidoteEventType.LevelRecompleted,
		AntidoteEventType.Weird_UnsavedLevelCompleted,
		AntidoteEventType.IAPStoreOpen,
		AntidoteEventType.IAPInitializationFailed,
		AntidoteEventType.IAPProductBuyCancelled,
		AntidoteEventType.WouldPay199,
		AntidoteEventType.WouldPay299,
		AntidoteEventType.WouldPay399,
		AntidoteEventType.UnlockedAllUsingCheat
	};


    //records the event enums the timestamp they were logged in order.
    private static readonly List<TimestampedLogs> AnalyticLog = new List<TimestampedLogs>(); // /keep a track of the events that we send

    /// <summary>
    /// The entry is added before the significance check, so the local log holds every event,
    /// including those never sent.
    /// </summary>
    public static void Log(AntidoteEventType eventType)
    {
        var log = new TimestampedLogs {EventType = eventType, TimeStamp = Time.realtimeSinceStartup};
        AnalyticLog.Add(log);

		if (!SignificantEvents.Contains(eventType)) 
			return;

		#pragma warning disable 168
		// ReSharper disable UnusedVariable
		var result = Analytics.CustomEvent(eventType.ToString());
		// ReSharper restore UnusedVariable
		#pragma warning restore 168
    }


    //Overload to add Payload
    public static void Log(AntidoteEventType eventType, float payload )
    {
        var log = new TimestampedLogs { EventType = eventType, Payload = payload, TimeStamp = Time.realtimeSinceStartup };
        AnalyticLog.Add(log); 

		if (!SignificantEvents.Contains(eventType)) 
			return;
		#pragma warning disable 168
		// ReSharper disable UnusedVariable
		var result = Analytics.CustomEvent(eventType.ToString(), new Dictionary<string, object>
		{
			{ "payload", payload }
		});
		#pragma warning restore 168
		// ReSharper restore UnusedVariable

	}

	
    /// <summary>
    /// Builds one string with each stored entry and its timestamp on its own line and logs it in a
    /// single call; the record is left as it is.
    /// </summary>
    public static void DumpEventLog()
    {
        var sb = new StringBuilder();
        foreach(var timestampedLog in AnalyticLog)
        {
            sb.Append(timestampedLog.Stringify(true));
            sb.Append("\n");
        }
        Debug.Log(sb.ToString());
    }
}

/// <summary>
/// A struct, so each entry is copied into the list; hasPayload stays false unless Payload is
/// assigned.
/// </summary>
internal struct TimestampedLogs
{
    public AntidoteEventType EventType;
    private float payload;
    private bool hasPayload;
    public float TimeStamp;

    /// <summary>
    /// Assigning Payload, even 0, marks the entry as carrying a value; the one-argument Log never
    /// assigns it, so Stringify leaves the value out.
    /// </summary>
    public float Payload    //simple wraper to set the boolean internally
    {
        get { return payload; }
        set
        {
            payload = value;
            hasPayload = true;
        }
    }

    public string Stringify(bool timestampOn)
    {
        if (timestampOn)
        {
            return hasPayload
                       ? string.Format("Analytic logged @{1}s: {0} ({2})", EventType, TimeStamp.ToString("0.00"), Payload)
                       : string.Format("Analytic logged @{1}s: {0}", EventType, TimeStamp.ToString("0.00"));
        }
        return hasPayload
                   ? string.Format("Analytic logged '{0}' ({1})", EventType, Payload)
                   : string.Format("Analytic logged '{0}'", EventType);
    }
}
