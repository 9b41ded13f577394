/*
 * Left-side menu bar whose buttons open other panels and tint the pressed button red while its
 * panel is showing. CheckActiveButton keeps at most one tinted sprite in LastActiveButton and
 * resets the previous one to white before tinting the new one. Showing the bar shows the undo list
 * during play and shows the undo tutorial message if it has not been seen yet. Hiding the bar
 * clears the tint, hides the undo list and springs it back to its start position. Every button
 * handler does nothing while an interstitial ad is showing.
 */
using UnityEngine;

public class GameMenuBehaviour : NorvitiaPanel
{
    public tk2dBaseSprite		SpriteButtonBoards;
    public tk2dBaseSprite		SpriteButtonOptions;
    public tk2dBaseSprite		SpriteButtonGoals;
	public tk2dBaseSprite		SpriteButtonUpgrade;

	public tk2dBaseSprite		LastActiveButton;
	/// <summary>
	/// Tint for the button whose panel is currently showing; COLOR_NOTACTIVE resets a button to
	/// white.
	/// </summary>
	public static Color			COLOR_ACTIVE	 = new Color(0.7294118f, 0.1098039f, 0.1647059f);
	public static Color			COLOR_NOTACTIVE	 = new Color(1, 1, 1);
	
	public override Transform GetPanelTransform()
	{
		return SceneMain.Instance.TransformPanelLeftGameMenu;
	}
	
	public override PANEL_TYPE GetPanelType()
	{
		return NorvitiaPanel.PANEL_TYPE.BAR;
	}

	public override void OnHideFinished()
	{
		base.OnHideFinished();
		SceneMain.Instance.TheTutorial.HideUndoMessage();
	}
	
	public override void OnShow()
	{
		if ( SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING )
			SceneMain.Instance.ShowUndoList();
			
		if ( Globals.TheOptions.TutorialUndoShown == false )
		{
			SceneMain.Instance.TheTutorial.ShowUndoMessage();
		}
	}

	public override void OnHide()
	{
		DeactivateActiveButton();
		
		if ( SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING )
			SceneMain.Instance.HideUndoList();
		
		// The spring runs whatever the board state is, so the undo list always returns to its
		// start position when the bar hides.
		SceneMain.Instance.TheBoard.SpringUndoListTo( SceneMain.Instance.TheBoard.UndoListPositionStartY );
	}
	
	public void DeactivateActiveButton()
	{
		// Passing two nulls only resets the previous tint and leaves no button recorded.
		this.CheckActiveButton(null, null);
	}
	
	private void CheckActiveButton(tk2dBaseSprite spriteButton, NorvitiaPanel thePanel)
	{
		if ( LastActiveButton != null )
		{
			LastActiveButton.color	= COLOR_NOTACTIVE;
		}
		LastActiveButton	= null;
		
		if ( spriteButton != null && thePanel != null )
		{
			// PanelState is read after the caller's Activate call, so the tint matches the state
			// that call left. A panel not in SHOWING leaves the button white, but the button is
			// still recorded.
			spriteButton.color 	= (thePanel.PanelState == PANEL_STATE.SHOWING)? COLOR_ACTIVE:COLOR_NOTACTIVE;
			LastActiveButton	= spriteButton;
		}
	}

	public void ButtonExit()
	{
		if ( NorvitiaChartboostEvents.ShowingInterstitial == true )
			return;

		Application.Quit();
	}

	public void ButtonBoards()
	{
		if ( NorvitiaChartboostEvents.ShowingInterstitial == true )
			return;
		
		SceneMain.Instance.TheBoardGroupList.Activate(-1);
		CheckActiveButton(SpriteButtonBoards, SceneMain.Instance.TheBoardGroupList);
	}
	
	public void ButtonOptions()
	{
		if ( NorvitiaChartboostEvents.ShowingInterstitial == true )
			return;
		
		SceneMain.Instance.TheOptionsBehaviour.Activate(-1);
		CheckActiveButton(SpriteButtonOptions, SceneMain.Instance.TheOptionsBehaviour);
	}
	
	public void ButtonClose()
	{
		if ( NorvitiaChartboostEvents.ShowingInterstitial == true )
			return;
		
		// When the board list is showing, Close goes back to the board group list instead of
		// acting on this menu.
		if ( SceneMain.Instance.TheBoardList.PanelState == PANEL_STATE.SHOWING )
		{
			SceneMain.Instance.TheBoardGroupList.Activate(-1);
		}
		else
		{
			SceneMain.Instance.TheGameMenuBehaviour.Activate(-1);
			// The boards button is recorded without being tinted, so the next CheckActiveButton
			// call resets it to white.
			LastActiveButton	= SpriteButtonBoards;
		}
	}
	
	private void ButtonGoals()
	{
		if ( NorvitiaChartboostEvents.ShowingInterstitial == true )
			return;
		
		SceneMain.Instance.TheGoalList.Activate(-1);
		CheckActiveButton(SpriteButtonGoals, SceneMain.Instance.TheGoalList);
	}
	
	public void ButtonUpgrade()
	{
		if ( NorvitiaChartboostEvents.ShowingInterstitial == true )
			return;
		
		// Both flags are cleared before Activate, so opening the panel from this menu never
		// carries over exit or nag state.
		SceneMain.Instance.TheUpgradeBehaviour.isExiting	= false;
		SceneMain.Instance.TheUpgradeBehaviour.isNag		= false;
		SceneMain.Instance.TheUpgradeBehaviour.Activate(-1);
		CheckActiveButton(SpriteButtonUpgrade, SceneMain.Instance.TheUpgradeBehaviour);
	}
}
