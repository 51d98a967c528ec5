// Stands in for uSequencer (WellFired): the attributes that list and name an event in the
// sequencer's editor; at run time they only tag the game's events.
using System;

namespace WellFired
{
	[AttributeUsage(AttributeTargets.Class)]
	public class USequencerEventAttribute : Attribute
	{
		public USequencerEventAttribute(string eventPath)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class USequencerFriendlyNameAttribute : Attribute
	{
		public USequencerFriendlyNameAttribute(string friendlyName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class USequencerEventHideDurationAttribute : Attribute
	{
	}
}
