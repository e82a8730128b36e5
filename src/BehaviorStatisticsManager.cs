using UnityEngine;

/// <summary>
/// The game's analytics wrapper (TalkingData): app start, account, events and missions begun and
/// completed. No analytics service is reachable from here, so each record it would send goes to
/// the log, with the app and account it belongs to.
/// </summary>
public class BehaviorStatisticsManager
{
	static BehaviorStatisticsManager instance;

	string appId = string.Empty;
	string channel = string.Empty;
	string account = string.Empty;

	public static BehaviorStatisticsManager GetInstance()
	{
		if (instance == null)
		{
			instance = new BehaviorStatisticsManager();
		}
		return instance;
	}

	public void TalkingDataStart(string appId, string channel)
	{
		this.appId = appId;
		this.channel = channel;
		Send("start");
	}

	public void TDSetAccount(string account)
	{
		this.account = account;
		Send("account");
	}

	public void AddEvent(string eventId, string label)
	{
		Send("event " + eventId + " (" + label + ")");
	}

	public void TDOnEvent(string eventId)
	{
		Send("event " + eventId);
	}

	public void TDOnBegin(string mission)
	{
		Send("mission begin " + mission);
	}

	public void TDOnCompleted(string mission)
	{
		Send("mission completed " + mission);
	}

	void Send(string record)
	{
		Debug.Log("Analytics [" + appId + "/" + channel + ", account " + account + "]: " + record);
	}
}
