/*
 * Drives the options dialog and the credits through one run and checks the screen stack at each
 * show and the saved preferences. A second run in the same folder then checks that the saved
 * values come back into the switches and the slider.
 */
using Xunit;
using static MenuTests;

/// <summary>
/// The options dialog and the credits, run from the player's start.
/// </summary>
public class OptionTests
{
	[Fact]
	public void SettingsAreSavedAndShownAgainAfterARestartAndTheCreditsOpenAndClose()
	{
		var play = new Play();
		// The blue button opens the credits over the options, option2_close goes back to the
		// options, and option_close returns to the menu.
		string output = Run(play, "tap main_setting", "wait 1", "show",
			"tap option_music/option_on", "tap option_notification/option_off", "drag option_sensitivity/progress 23 0", "wait 1",
			"tap option_bluebutton", "wait 1", "show", "tap option2_close", "wait 1", "show", "tap option_close", "wait 1", "show");

		Assert.Contains("screen: ak_OptionState < ak_MenuState\n", After(output, "show", 1));
		Assert.Contains("screen: ak_CreditState < ak_MenuState\n", After(output, "show", 2));
		Assert.Contains("screen: ak_OptionState < ak_MenuState\n", After(output, "show", 3));
		Assert.Contains("screen: ak_MenuState\n", After(output, "show", 4));
		string prefs = play.Prefs();
		Assert.Contains("\"setting_music\":[\"i\",\"0\"]", prefs);
		// Sound is never tapped, yet it must be saved as on (1).
		Assert.Contains("\"setting_sound\":[\"i\",\"1\"]", prefs);
		Assert.Contains("\"setting_notify\":[\"i\",\"0\"]", prefs);
		// A drag of 23 px on the 100 px slider from 0.5.
		Assert.Contains("\"setting_sensitivity\":[\"i\",\"73\"]", prefs);

		// A new run reads the saved preferences back: music and notification are off, sound is on,
		// and the stored 73 appears as slider 0.73.
		output = Run(play, "tap main_setting", "wait 1", "show option_music", "show option_sound", "show option_notification", "show progress");
		Assert.Contains("OptionPanel/option_music: active, switch off\n", output);
		Assert.Contains("OptionPanel/option_sound: active, switch on\n", output);
		Assert.Contains("OptionPanel/option_notification: active, switch off\n", output);
		Assert.Contains("OptionPanel/option_sensitivity/progress: active, slider 0.73\n", output);
	}
}
