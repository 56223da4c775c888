// Stand-in for the mobile native pop-up plug-in's rate-us dialog (MNRateUsPopup): no dialog on screen.
// Show records the pop-up; it is answered by Answer(...) or, at once on Show, by MNRateUsPopup.autoAnswer
// (from the player: the setting RATEUS_ANSWER = Rate, Remind, Decline or Dismiss).
// The answer fires the matching listener; Rate also opens the store URL (Application.OpenURL).
using System;
using UnityEngine;

public class MNRateUsPopup
{
	public enum Choice { None, Rate, Remind, Decline, Dismiss }

	/// <summary>Test hooks: the answer given as soon as a pop-up shows (None waits for Answer),
	/// how many pop-ups were shown, and the latest one.</summary>
	public static Choice autoAnswer = Enum.TryParse(Environment.GetEnvironmentVariable("RATEUS_ANSWER"), true, out Choice c) ? c : Choice.None;
	public static int shownCount;
	public static MNRateUsPopup last;

	public readonly string title, message, rate, decline, remind;
	public string appleId { get; private set; }
	public string androidAppUrl { get; private set; }
	public bool shown { get; private set; }
	public Choice answer { get; private set; }
	Action onRate, onDecline, onRemind, onDismiss;

	public MNRateUsPopup(string title, string message, string rate, string decline, string remind)
	{
		this.title = title; this.message = message; this.rate = rate; this.decline = decline; this.remind = remind;
	}

	public void SetAppleId(string id) { appleId = id; }
	public void SetAndroidAppUrl(string url) { androidAppUrl = url; }
	public void AddRateUsListener(Action callback) { onRate += callback; }
	public void AddDeclineListener(Action callback) { onDecline += callback; }
	public void AddRemindListener(Action callback) { onRemind += callback; }
	public void AddDismissListener(Action callback) { onDismiss += callback; }

	public void Show()
	{
		shown = true;
		shownCount++;
		last = this;
		Debug.Log("[rate us] " + title + ": " + message);
		if (autoAnswer != Choice.None) Answer(autoAnswer);
	}

	/// <summary>Answers the shown pop-up once, as the player pressing a button (or dismissing it).</summary>
	public void Answer(Choice choice)
	{
		if (!shown || answer != Choice.None || choice == Choice.None) return;
		answer = choice;
		Debug.Log("[rate us] answered " + choice);
		switch (choice)
		{
			case Choice.Rate:
				if (!string.IsNullOrEmpty(androidAppUrl)) Application.OpenURL(androidAppUrl);
				onRate?.Invoke();
				break;
			case Choice.Remind: onRemind?.Invoke(); break;
			case Choice.Decline: onDecline?.Invoke(); break;
			case Choice.Dismiss: onDismiss?.Invoke(); break;
		}
	}
}
