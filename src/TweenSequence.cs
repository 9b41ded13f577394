/*
 * Runs a list of TweenItems one after another on a single target and calls onComplete when the
 * list is used up. Play starts the item at index. Each tween's completion, or an instant position
 * step, lands in TweenComplete, which advances index and calls Play again, so the steps chain
 * through callbacks. Destroy stops the running tween and marks the sequence complete without
 * calling onComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TweenSequence
{
	public object target = null;
	public System.Action onComplete = null;
	public bool isComplete = false;
	
	public List<TweenItem> listTweenItems = new List<TweenItem>();
	public TweenItem currentTweenItem = null;
	public GoTween currentTween = null;
	public int index = 0;
	
	public TweenSequence(object theTarget, System.Action onCompleteHandler)
	{
		target = theTarget;
		onComplete = onCompleteHandler;
	}
	
	public void Add(float duration, GoTweenConfig tweenConfig)
	{
		listTweenItems.Add(new TweenItem(duration, tweenConfig));
	}
	
	public void AddCustom(TweenItem ti)
	{
		listTweenItems.Add(ti);
	}
		
	public void Destroy()
	{
		if (currentTween != null) 
		{
			currentTween.destroy();
			currentTween = null;
		}
		isComplete = true;
	}
	
	public void Complete()
	{
		Destroy();
		// index goes back to 0 so a later Play restarts from the first item.
		index = 0;
		if (onComplete != null) onComplete();
	}	
	
	public void Play()
	{
		Transform controlTransform = null;
		
		if (index < listTweenItems.Count) 
		{
			currentTweenItem = listTweenItems[index];
			switch(currentTweenItem.tweenItemType)
			{
			case TweenItem.TWEENITEM_TYPE.NORMAL:
				// onComplete is set on the item's own config, so the chain continues when this
				// tween ends.
				currentTween = Go.to(target, currentTweenItem.duration, currentTweenItem.tweenConfig.onComplete(TweenComplete));
				break;
				
			case TweenItem.TWEENITEM_TYPE.POSITION:
				controlTransform = target as Transform;
				if (controlTransform != null)
				{
					controlTransform.position = currentTweenItem.positionTarget;
				}
				// Position steps finish at once, so TweenComplete is called directly; a target
				// that is not a Transform skips the move but still advances.
				TweenComplete(null);
				break;
				
			case TweenItem.TWEENITEM_TYPE.LOCALPOSITION:
				controlTransform = target as Transform;
				if (controlTransform != null)
				{
					controlTransform.localPosition = currentTweenItem.positionTarget;
				}
				TweenComplete(null);
				break;
				
			case TweenItem.TWEENITEM_TYPE.WAIT:
				// An empty config animates nothing and only delays by the item's duration.
				currentTween = Go.to(target, currentTweenItem.duration, new GoTweenConfig().onComplete(TweenComplete));
				break;
			}
		}
		else
		{
			Complete();
		}
	}
	
	public void TweenComplete(AbstractGoTween at) 
	{
		GoTween tween = at as GoTween;
		if (tween != null)
		{
			if (tween.state != GoTweenState.Destroyed)
			{
				tween.destroy();
			}
		}
		index++;
		Play();
	}
}
