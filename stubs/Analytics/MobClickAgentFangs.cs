// Stand-in for the game's wrapper of the Umeng analytics agent (MobClickAgentFangs): keeps every event
// it is given, in order; nothing is sent.
using System.Collections.Generic;

public static class MobClickAgentFangs
{
	public class Event
	{
		public string eventId;
		public Dictionary<string, string> attributes;
		public string label;
		public int value;
	}

	public static readonly List<Event> events = new List<Event>();

	public static void onEvent(string eventId)
	{
		events.Add(new Event { eventId = eventId });
	}

	public static void onEvent(string eventId, Dictionary<string, string> attributes)
	{
		events.Add(new Event { eventId = eventId, attributes = attributes });
	}

	public static void onEvent(string eventId, string label, int value)
	{
		events.Add(new Event { eventId = eventId, label = label, value = value });
	}
}
