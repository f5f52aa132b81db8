/*
 * Opens popups through the UIManager singleton after the territory scene is set up, then checks
 * their effects through the scene itself. The message and yes/no popups must run only the matching
 * delegate and be gone after one simulated frame. The loading popup must be a single reused
 * instance.
 */
using UnityEngine;
using Xunit;

// The window framework every job opens its screens through, in the territory the Player builds.
public class UIManagerTests
{
	[Fact]
	public void MessageAndYesNoPopupsRunTheCallersDelegateAndClose()
	{
		TestGame.ToTerritory();
		UIManager ui = LimitedSingleton<UIManager>.Instance;
		bool confirmed = false, yes = false, no = false;

		MessagePopupWindowParam message = new MessagePopupWindowParam();
		message.Text = "Hello";
		message.delAction = () => confirmed = true;
		((MessagePopupWindow)ui.OpenPopupWindow(PopupUIWindow.MESSAGE, message)).ClickConfirmBtn();
		// The checks run only after one frame at 1/30 s, so they hold whether the popup closes at
		// once or on its next frame.
		EngineHost.Frame(1f / 30f);
		Assert.True(confirmed);
		Assert.Null(TestGame.Find<MessagePopupWindow>());

		MessageYesNoPopupWindowParam question = new MessageYesNoPopupWindowParam();
		question.Text = "Sure?";
		question.FuncClickYesBtn += () => yes = true;
		question.FuncClickNoBtn += () => no = true;
		((MessageYesNoPopupWindow)ui.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, question)).ClickYesBtn();
		EngineHost.Frame(1f / 30f);
		Assert.True(yes);
		Assert.False(no);
		Assert.Null(TestGame.Find<MessageYesNoPopupWindow>());
	}

	[Fact]
	public void LoadingPopupOpensOnceAndCloses()
	{
		TestGame.ToTerritory();
		UIManager ui = LimitedSingleton<UIManager>.Instance;
		ui.OpenLoadingPopup();
		ui.OpenLoadingPopup();
		GameObject loading = GameObject.Find("LoadingPopup(Clone)");
		Assert.NotNull(loading);
		// Opening twice must still leave a single child under the manager, not a second copy.
		Assert.Equal(1, LoadingPopups(ui));

		ui.CloseLoadingPopup();
		ui.CloseLoadingPopup();
		// Closing twice only deactivates the popup. Reopening must bring back that very object
		// rather than create a new instance.
		Assert.False(loading.activeSelf);
		ui.OpenLoadingPopup();
		Assert.Same(loading, GameObject.Find("LoadingPopup(Clone)"));
		ui.CloseLoadingPopup();
	}

	static int LoadingPopups(UIManager ui)
	{
		int count = 0;
		// Counts the manager's direct children that carry the name Unity gives an instantiated
		// copy of an object named LoadingPopup.
		foreach (Transform child in ui.transform)
			if (child.name == "LoadingPopup(Clone)")
				count++;
		return count;
	}
}
