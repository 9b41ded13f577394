/*
 * Fills in the level-finished panel and then animates the newly earned stars one at a time. Show
 * reveals the stars already completed for the current board and writes the last time and the star
 * target time as mm:ss. It then queues the new stars in ListStars and schedules ProcessStar after
 * one second. Each star's scale tween calls TweenComplete when it finishes, which starts the next
 * star and plays the star sound, so the stars run in sequence. Depending on the ad timing option,
 * ShowAdIfAny runs either one second after Show or once the queue is empty.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FinishedBehaviour : MonoBehaviour
{
	public tk2dBaseSprite	StarCompleted1;
	public tk2dBaseSprite	StarCompleted2;
	public tk2dBaseSprite	StarCompleted3;
	public tk2dTextMesh		LabelTime;
	public tk2dTextMesh		LabelLastStar;
	public tk2dTextMesh		TextTime;
	public tk2dTextMesh		TextTimeShadow;
	
	/// <summary>
	/// Queue of newly earned star sprites; ProcessStar takes from the front until it is empty.
	/// </summary>
	private List<tk2dBaseSprite> ListStars = new List<tk2dBaseSprite>();
	
	/// <summary>
	/// newStars needs at least three entries, where index 0 to 2 map to StarCompleted1 to
	/// StarCompleted3.
	/// </summary>
	public void Show(bool[] newStars)
	{
		if ( SceneMain.Instance.TheBoardList.CurrentBoardData != null )
		{
			StarCompleted1.gameObject.SetActive( SceneMain.Instance.TheBoardList.CurrentBoardData.CompletedStars[0] );
			StarCompleted2.gameObject.SetActive( SceneMain.Instance.TheBoardList.CurrentBoardData.CompletedStars[1] );
			StarCompleted3.gameObject.SetActive( SceneMain.Instance.TheBoardList.CurrentBoardData.CompletedStars[2] );
		}
		
		// For an integer time of 125 seconds, 125/60 = 2 and 125%60 = 5, which gives "02:05".
		TextTime.text 		= String.Format("{0:00}:{1:00}",
											SceneMain.Instance.TheBoard.LastSetTime/60,
											SceneMain.Instance.TheBoard.LastSetTime%60);
		TextTime.Commit();
		TextTimeShadow.text = TextTime.text;
		TextTimeShadow.Commit();
		
		int iStarTime 		= SceneMain.Instance.TheBoard.StarTime;
		LabelTime.text		= Globals.TextManager.GetText("no hint", "") + "\n" +
							  String.Format("{0:00}:{1:00}",
											iStarTime/60,
											iStarTime%60);
		// maxChars is set to the full string length, newline included, so the mesh can hold the
		// whole two-line label.
		LabelTime.maxChars	= LabelTime.text.Length;
		LabelTime.Commit();
		
		LabelLastStar.text		= Globals.TextManager.GetText("no hint", "") + "\n" +
								  Globals.TextManager.GetText("shuffle", "");
		LabelLastStar.maxChars	= LabelLastStar.text.Length;
		LabelLastStar.Commit();
		
		// Cleared first so that stars queued by an earlier Show are not animated again.
		ListStars.Clear();
		if ( newStars[0] == true )		ListStars.Add(StarCompleted1);
		if ( newStars[1] == true )		ListStars.Add(StarCompleted2);
		if ( newStars[2] == true )		ListStars.Add(StarCompleted3);
		
		// Invoke looks the method up by name, so renaming ProcessStar would break this call
		// silently.
		Invoke("ProcessStar", 1.0f);
		
		if ( OnlineOptions.typead4 == OnlineOptions.TYPE_ADVERTS_AD4.IMMEDIATELY )
			Invoke("ShowAdIfAny", 1.0f);			
	}
	
	public void ProcessStar()
	{
		if ( ListStars.Count > 0 )
		{
			// Init the variable first
			ListStars[0].color 					= new Color(1,1,1,0);
			ListStars[0].transform.localScale	= new Vector3(2,2,2);
			ListStars[0].gameObject.SetActive(true);

			// Only the scale tween has an onComplete callback, and that callback is what moves the
			// chain on to the next star.
			Go.to(ListStars[0].transform, 0.5f, new GoTweenConfig().scale(Vector3.one, false).setEaseType(GoEaseType.BackInOut).onComplete(TweenComplete));
			Go.to(ListStars[0], 0.5f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.Linear));
			
			// The star is removed now rather than when its tween ends, so the next call picks up
			// the following star.
			ListStars.RemoveAt(0);
		}
		else if ( OnlineOptions.typead4 == OnlineOptions.TYPE_ADVERTS_AD4.AFTER_COMPLETION )
		{
			// With AFTER_COMPLETION, the ad shows after the last star, or one second after Show if
			// no new star was earned.
			this.ShowAdIfAny();
		}
	}
	
	public void TweenComplete(AbstractGoTween at)
	{
		this.ProcessStar();
		
		SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundGotStar, false);
	}

	public void ShowAdIfAny()
	{
		if ( Globals.TheAdSystem.showFinishedLevelAd == true )
		{
			// The flag is cleared before showing, so later calls do nothing until something sets
			// it again.
			Globals.TheAdSystem.showFinishedLevelAd = false;
			Globals.TheAdSystem.ShowFullscreenAd(NorvitiaAdSystem.AD_INTERSTITIAL_FINISHEDPUZZLE, false);
		}
	}
}
