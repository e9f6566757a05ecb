using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a game mode's promotion text and replaces #TIME# with a countdown that refreshes every
/// half second, hiding itself once the end time has passed.
/// </summary>
public class GameModeBadge : MonoBehaviour {

  public string id;
  private PlayerAccountTitleDataGameMode mode;
  public Text labelText;
  public DateTime promotionEnd = new DateTime(0);

  public void Configure() {

    // find if this mode has a promotion
    mode = null;
    // Reset so a mode without a promotion time gets no countdown left over from an earlier
    // configure.
    promotionEnd = new DateTime(0);
    if (GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode.Count > 0) {
      foreach (KeyValuePair<string,PlayerAccountTitleDataGameMode> kv in GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode) {
        // Only a mode with non-empty promotion text counts; a matching id with empty text leaves
        // the badge hidden.
        if (kv.Key == id && !String.IsNullOrEmpty(kv.Value.promotionText)) {
          mode = kv.Value;
          break;
        }
      }
    }

    // configure this badge
    ConfigureBadge();

  }

  public void ConfigureBadge() {
    
    // cancel any update in progress
    CancelInvoke("UpdateBadge");
    
    // return if no mode
    if (mode == null) {
      gameObject.SetActive(false);
      return;
    }

    // promotion end
    if (!String.IsNullOrEmpty(mode.promotionTime)) {
      // The countdown subtracts UtcNow, so a time with a zone is taken to UTC and one without is
      // read as UTC.
      promotionEnd = DateTime.Parse(mode.promotionTime, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
    }

    // show badge
    gameObject.SetActive(true);
    InvokeRepeating("UpdateBadge", 0, 0.5f);
    // The extra direct call fills the label at once, before the first repeating call.
    UpdateBadge();

  }

  public void UpdateBadge() {

    // calculate remaining time
    int remainingTimeInSeconds = 0;
    // A zero DateTime means no end time: the text shows without a countdown and the badge never
    // expires.
    if (promotionEnd != new DateTime(0)) {
      DateTime now = System.DateTime.UtcNow;
      // Fractions are cut off, so with 0.9 seconds left this gives 0 and the badge hides.
      int leftSeconds = (int)(promotionEnd - now).TotalSeconds;
      if (leftSeconds <= 0) {
        gameObject.SetActive(false);
        return;
      } else {
        remainingTimeInSeconds = leftSeconds;
      }
    }

    // default text
    string text = mode.promotionText;

    // promotion text
    if (remainingTimeInSeconds > 0) {
      string timeText = String.Empty;
      TimeSpan t = TimeSpan.FromSeconds(remainingTimeInSeconds);
      // Example: 90061 seconds is 1 day, 01:01:01, written "1 Day, 01:01:01"; two or more days use
      // "Days".
      if (t.Days > 1) {
        timeText = String.Empty + t.Days.ToString() + " Days, " + (t.Hours.ToString("00")) + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
      } else if (t.Days == 1) {
        timeText = ("1 Day, " + (t.Hours.ToString("00")) + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00"));
      } else {
        timeText = String.Empty + (t.Hours.ToString("00")) + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
      }
      text = text.Replace("#TIME#", timeText);
    }
    labelText.text = text;

  }
}
