// Stand-in for the engine (Unity): the social platform API. The default platform has no player
// signed in; a sign-in service's stand-in can make itself the active one.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	internal sealed class LocalPlatform : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return false; } }
		public string id { get { return string.Empty; } }
		public string userName { get { return string.Empty; } }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}

namespace UnityEngine.Analytics
{
	using System.Collections.Generic;
	using System.Linq;

	public enum AnalyticsResult { Ok, TooManyItems }

	/// <summary>No analytics service here: an event is logged with its parameters.</summary>
	public static class Analytics
	{
		/// <summary>As the service, refuses an event with more than ten parameters.</summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (eventData != null && eventData.Count > 10) return AnalyticsResult.TooManyItems;
			Debug.Log("Analytics event " + customEventName + ": " + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));
			return AnalyticsResult.Ok;
		}
	}
}
