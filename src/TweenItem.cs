/*
 * One step of a TweenSequence: a duration and Go tween config, or, by tweenItemType, an instant
 * move to positionTarget or a plain wait.
 */
using UnityEngine;

public class TweenItem
{
	public enum TWEENITEM_TYPE { NORMAL = 1, POSITION = 2, LOCALPOSITION = 3, WAIT = 4 };
	
	public float duration = 0.0f;
	public GoTweenConfig tweenConfig = null;
	public TWEENITEM_TYPE tweenItemType = TWEENITEM_TYPE.NORMAL;
	public Vector3 positionTarget = new Vector3(0,0,0);
	
	public TweenItem(float theDuration, GoTweenConfig theTweenConfig)
	{
		duration = theDuration;
		tweenConfig = theTweenConfig;
	}
}
