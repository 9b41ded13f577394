/*
 * Drives a staged first-game tutorial using one shared message label and its shadow. The stages
 * are a match prompt, a menu prompt, a close prompt and a last prompt, plus separate undo and hint
 * messages. At each stage change, label and shadow fade to transparent over 0.5 s, and the
 * completion callback on the shadow's tween swaps in the next text and fades both back in. The
 * public Tutorial* flags record which stage is showing, and MatchesLeft counts matches toward the
 * next stage. IsActive stays true from StartTutorialMatchMessage until CloseTutorial or the final
 * fade-out, and the SceneMain menu and puzzle-menu buttons are hidden while the match prompt is
 * up.
 */
using System;
using UnityEngine;
#pragma warning disable 168 // variable declared but not used.
#pragma warning disable 219 // variable assigned but not used.
#pragma warning disable 414 // private field assigned but not used.

public class Tutorial : MonoBehaviour
{
	public bool IsActive = false;
	public static Vector3 HINT_HIDDEN = new Vector3(0,120,0);
	
	public bool TutorialTouchMessage = false;
	public bool TutorialMatchMessage = false;
	public bool TutorialMenuMessage = false;
	public bool TutorialCloseMessage = false;
	public bool TutorialUndoMessage = false;
	public bool TutorialLastMessage = false;
	public bool TutorialHintMessage = false;
		
	public tk2dBaseSprite SpriteTutorialBackground;
	public tk2dBaseSprite SpriteTutorialUndoBackground;
			
	public GameObject GoTutorialMessage;
	public tk2dTextMesh LabelTutorialMessage;
	public tk2dTextMesh LabelTutorialMessageShadow;
			
	public GameObject GoTutorialUndoMessage;
	public tk2dTextMesh LabelTutorialUndoMessage;
	public tk2dTextMesh LabelTutorialUndoMessageShadow;
		
	public GameObject GoTutorialHintMessage;
	public tk2dTextMesh LabelTutorialHintMessage;
	public tk2dTextMesh LabelTutorialHintMessageShadow;
	
	public GoTween TweenHint;
	public GoTween TweenButtonMenuBounce;
	
	/// <summary>
	/// Matches still needed before the next stage; StartTutorialMatchMessage resets it to 2, and
	/// both Match and LastMatch decrement it.
	/// </summary>
	private int MatchesLeft = 2;	
	
	/// <summary>
	/// Does nothing unless the tutorial is active, so a second call has no effect; otherwise it
	/// clears every stage flag, hides the shared and hint messages at once without a fade, and
	/// stops the menu bounce.
	/// </summary>
	public void CloseTutorial() {
		if (IsActive) {
			IsActive = false;
			TutorialTouchMessage = false;
			TutorialMatchMessage = false;
			TutorialMenuMessage = false;
			TutorialCloseMessage = false;
			TutorialUndoMessage = false;
			TutorialLastMessage = false;
			TutorialHintMessage = false;
			GoTutorialMessage.SetActive(false);
			GoTutorialHintMessage.SetActive(false);
			CleanupTweenMenuBounce();
		}
	}
	
	/// <summary>
	/// Destroying the bounce tween can leave the menu button part-way through a scale, so its scale
	/// is set back to one; nothing happens when no bounce tween exists.
	/// </summary>
	public void CleanupTweenMenuBounce() {
		if (TweenButtonMenuBounce != null) {
			TweenButtonMenuBounce.destroy();
			TweenButtonMenuBounce = null;
			SceneMain.Instance.GoButtonMenu.transform.localScale = Vector3.one;
		}
	}
	
	/// <summary>
	/// Starts the tutorial: the text is set while label and shadow are at alpha 0, then both fade
	/// to full alpha over 0.5 s while the background fades to black at half alpha.
	/// </summary>
	public void StartTutorialMatchMessage() {
		IsActive = true;
		MatchesLeft = 2;
		GoTutorialMessage.SetActive(true);
		LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial match", "");	
		// maxChars is set to the text length so the mesh has room for every character of the
		// localized string.
		LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;	
		LabelTutorialMessageShadow.text = LabelTutorialMessage.text;	
		LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;		
				
		LabelTutorialMessage.colorCommit = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f);
		LabelTutorialMessageShadow.colorCommit = new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f);
		Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f)));
		Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 255.0f/255.0f)));
		Go.to(SpriteTutorialBackground, 0.5f, new GoTweenConfig().colorProp("color", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.5f)));
		SceneMain.Instance.GoButtonMenu.SetActive(false);
		SceneMain.Instance.GoButtonPuzzleMenu.SetActive(false);
	}

	/// <summary>
	/// With MatchesLeft at 2, the first call leaves 1 and the second reaches 0 and starts the menu
	/// prompt; any later call goes negative and, because the test is &lt;= 0, starts it again.
	/// </summary>
	public void Match() {	
		MatchesLeft--;
		if (MatchesLeft <= 0) {
			StartTutorialMenuMessage();
		}
	}
	
	/// <summary>
	/// After two Match calls MatchesLeft is already 0, so the first LastMatch takes it to -1 and
	/// fades out label, shadow and background; TweenCompleteLastFadeOut then hides the objects and
	/// clears IsActive.
	/// </summary>
	public void LastMatch() {
		MatchesLeft--;
		if (MatchesLeft <= 0) {
			TutorialLastMessage = false;
			Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f)));
			// Only the shadow tween carries the completion callback; both tweens last 0.5 s and
			// start from the same call, so one callback covers the pair.
			Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f)).onComplete(TweenCompleteLastFadeOut));
			Go.to(SpriteTutorialBackground, 0.5f, new GoTweenConfig().colorProp("color", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f)));
		}
	}
	
	/// <summary>
	/// Ends the menu prompt: stops the bounce and fades out, and TweenCompleteMenuFadeOut brings in
	/// the close prompt; the flags switch now, before the fade finishes.
	/// </summary>
	public void ShowingMenu() {
		CleanupTweenMenuBounce();
		Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f)));
		Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f)).onComplete(TweenCompleteMenuFadeOut));
		TutorialMenuMessage = false;
		TutorialCloseMessage = true;
	}
	
	/// <summary>
	/// Ends the close prompt: fades out, and TweenCompleteCloseFadeOut brings in the last prompt.
	/// </summary>
	public void ClosingMenu() {
		Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f)));
		Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f)).onComplete(TweenCompleteCloseFadeOut));
		TutorialCloseMessage = false;
		TutorialLastMessage = true;
	}
	
	public void ShowUndoMessage() {
		// The undo tip is only shown when the board has at least one undo entry.
		if (SceneMain.Instance.TheBoard.UndoList.Count <= 0) return;
		TutorialUndoMessage = true;
		LabelTutorialUndoMessage.text = Globals.TextManager.GetText("tutorial undo", "");
		LabelTutorialUndoMessage.maxChars = LabelTutorialUndoMessage.text.Length;
		LabelTutorialUndoMessage.Commit();
		LabelTutorialUndoMessageShadow.text = LabelTutorialUndoMessage.text;
		LabelTutorialUndoMessageShadow.maxChars = LabelTutorialUndoMessageShadow.text.Length;	
		LabelTutorialUndoMessageShadow.Commit();
		GoTutorialUndoMessage.SetActive(true);		
	}

	public void ShowHintMessage() {
		// The hint only appears while the board is in the PLAYING state.
		if (SceneMain.Instance.TheBoard.BoardState != Board.BOARD_STATE.PLAYING) return;
		// Any earlier slide tween is destroyed first so two tweens never move the same transform
		// at once.
		if ( TweenHint != null ) { TweenHint.destroy(); }
		// Slides the hint panel from wherever it is to its local origin over 0.5 s with sine-out
		// easing.
		TweenHint = Go.to(GoTutorialHintMessage.transform, 0.5f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.SineOut));
		TutorialHintMessage = true;
		LabelTutorialHintMessage.text = Globals.TextManager.GetText("tutorial hint", "");
		LabelTutorialHintMessage.maxChars = LabelTutorialHintMessage.text.Length;
		LabelTutorialHintMessage.Commit();
		LabelTutorialHintMessageShadow.text = LabelTutorialHintMessage.text;
		LabelTutorialHintMessageShadow.maxChars = LabelTutorialHintMessageShadow.text.Length;	
		LabelTutorialHintMessageShadow.Commit();
		GoTutorialHintMessage.SetActive(true);		
	}
	
	public void HideUndoMessage() {
		GoTutorialUndoMessage.SetActive(false);
	}

	/// <summary>
	/// Records in the options that the undo tip has been shown, then fades label, shadow and undo
	/// background to transparent; TweenCompleteUndoFadeOut disables the object when the shadow fade
	/// ends.
	/// </summary>
	public void Undoed() {
		Globals.TheOptions.TutorialUndoShown = true;
		TutorialUndoMessage = false;	
		Go.to(LabelTutorialUndoMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f)));
		Go.to(LabelTutorialUndoMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f)).onComplete(TweenCompleteUndoFadeOut));
		Go.to(SpriteTutorialUndoBackground, 0.5f, new GoTweenConfig().colorProp("color", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f)));
	}

	/// <summary>
	/// Fades the shared message out; the same completion used by StartTutorialMenuMessage then
	/// swaps in the last prompt.
	/// </summary>
	public void StartTutorialLastMessage() {
		Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f)));
		Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f)).onComplete(TweenCompleteMatchFadeOut));
	}
	
	/// <summary>
	/// Fades out the match prompt and brings the menu buttons back straight away; the text swap to
	/// the last prompt waits for the shadow fade to finish.
	/// </summary>
	public void StartTutorialMenuMessage() {
		Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f)));
		Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f)).onComplete(TweenCompleteMatchFadeOut));
		SceneMain.Instance.GoButtonMenu.SetActive(true);
		SceneMain.Instance.GoButtonPuzzleMenu.SetActive(true);
	}

	public void TweenCompleteUndoFadeOut(AbstractGoTween at) {
		GoTutorialUndoMessage.SetActive(false);
	}

	public void TweenCompleteLastFadeOut(AbstractGoTween at) {
		GoTutorialMessage.SetActive(false);
		GoTutorialHintMessage.SetActive(false);
		IsActive = false;
	}
	
	/// <summary>
	/// Runs after the menu prompt has faded; alpha is forced to 0 before the fade-in so the new
	/// text starts from transparent.
	/// </summary>
	public void TweenCompleteMenuFadeOut(AbstractGoTween at) {
		LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial close", "");	
		LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;	
		LabelTutorialMessageShadow.text = LabelTutorialMessage.text;	
		LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;		
		LabelTutorialMessage.colorCommit = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f);
		LabelTutorialMessageShadow.colorCommit = new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f);
		Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f)));
		Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 255.0f/255.0f)));
	}
	
	public void TweenCompleteCloseFadeOut(AbstractGoTween at) {
		LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial last", "");	
		LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;	
		LabelTutorialMessageShadow.text = LabelTutorialMessage.text;	
		LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;		
		LabelTutorialMessage.colorCommit = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f);
		LabelTutorialMessageShadow.colorCommit = new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f);
		Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f)));
		Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 255.0f/255.0f)));
	}
	
	/// <summary>
	/// Shared end of the match-prompt fade: clears TutorialMatchMessage, sets TutorialLastMessage,
	/// and fades in the last prompt.
	/// </summary>
	public void TweenCompleteMatchFadeOut(AbstractGoTween at) {
		TutorialMatchMessage = false;
		TutorialLastMessage = true;
		LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial last", "");	
		LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;	
		LabelTutorialMessageShadow.text = LabelTutorialMessage.text;	
		LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;		
		LabelTutorialMessage.colorCommit = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f);
		LabelTutorialMessageShadow.colorCommit = new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f);
		Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f)));
		Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 255.0f/255.0f)));
	}
}
