// Stand-in for the engine's analytics service: an event is printed with its data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Console.WriteLine("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(e => e.Key + " = " + e.Value)));
		}
	}
}
