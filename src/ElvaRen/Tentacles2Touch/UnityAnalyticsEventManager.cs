/*
 * Sends Unity Analytics custom events. Each event's parameters are built by reflection from the
 * public instance fields and properties of two objects: a default payload set once through
 * SetDefaultPayload, then the per-event payload. Every event reuses one dictionary.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;

 namespace ElvaRen.Tentacles2Touch
{
    public class UnityAnalyticsEventManager
	{
	    private T2Telemetry.DataSentWithEachEvent _dataForEachEvent;
		private Dictionary<string, object> _dict = new Dictionary<string, object>();

		public void Event(string ev, object payloadObject)
        {
            // The shared dictionary is cleared first, so no parameters are left over from the
            // previous event.
            _dict.Clear();

		    // The default payload goes in before the event payload. Because Dictionary.Add throws
		    // on a duplicate key, an event object with a member named like a default member raises
		    // ArgumentException.
		    AddPayloadFromObject(_dataForEachEvent, ref _dict);

            AddPayloadFromObject(payloadObject, ref _dict);

            AnalyticsResult res = Analytics.CustomEvent( ev, _dict);

			// A result other than Ok is only logged, and the event is not retried.
			if (res != AnalyticsResult.Ok)
			{
				Debug.Log("Analytics failed: " + res);
			}
		}

        /// <summary>
        /// Adds each public instance field or property of the object, keyed by member name. For
        /// example, a payload with a public field Score of 5 adds "Score" -&gt; 5.
        /// </summary>
        public static void AddPayloadFromObject(object payloadObject, ref Dictionary<string,object> dict)
        {
            System.Type type = payloadObject.GetType();

            MemberInfo[] info = type.FindMembers(MemberTypes.Property | MemberTypes.Field, BindingFlags.Public | BindingFlags.Instance, null, null);
            foreach (MemberInfo memberInfo in info)
            {
                object memberValue = null;

                bool skip = false;

                if (memberInfo.MemberType == MemberTypes.Property)
                {
                    PropertyInfo propInfo = (PropertyInfo)memberInfo;
                    memberValue = propInfo.GetValue(payloadObject, null);
                }
                else if (memberInfo.MemberType == MemberTypes.Field)
                {
                    FieldInfo fieldInfo = (FieldInfo)memberInfo;
                    memberValue = fieldInfo.GetValue(payloadObject);
                }
                else
                {
                    skip = true;
                }

                if (skip == false)
                {
                    dict.Add(memberInfo.Name, memberValue);
                }
            }
        }

	    internal void SetDefaultPayload(T2Telemetry.DataSentWithEachEvent dataForEachEvent)
	    {
	        _dataForEachEvent = dataForEachEvent;

	    }
	}
}
