/*
 * Keeps a static event that FrequencyValidationRule raises for a NaN frequency. Handlers are added
 * and removed without a lock.
 */
using System;
using System.Threading;

namespace DALSAFEN.Eval.Sine.Data
{
	/// <summary>
	/// Holds FrequencyValidationRule's static RequestValue event outside the WPF ValidationRule, so
	/// the profile view model subscribes to it without loading WPF.
	/// </summary>
	public static class FrequencyRequest
	{
		public static event EventHandler<EventArgs> RequestValue
		{
			add
			{
				EventHandler<EventArgs> eventHandler = FrequencyRequest.m_requestValue;
				EventHandler<EventArgs> eventHandler2;
				// A new delegate list is built from the current one. It is stored only if no other
				// thread changed the field in the meantime; otherwise the loop retries with the
				// newer list.
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref FrequencyRequest.m_requestValue, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<EventArgs> eventHandler = FrequencyRequest.m_requestValue;
				EventHandler<EventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref FrequencyRequest.m_requestValue, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// The field is internal so FrequencyValidationRule can call the handlers directly, because
		/// the event itself can be raised only inside this class.
		/// </summary>
		internal static EventHandler<EventArgs> m_requestValue;
	}
}
