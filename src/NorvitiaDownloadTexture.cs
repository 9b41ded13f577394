/*
 * Downloads an image from url with WWW in a coroutine and rebuilds the required
 * tk2dSpriteFromTexture from it, keeping the texture to destroy with the component. isDone turns
 * true only after a successful download.
 */
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(tk2dSpriteFromTexture))]
public class NorvitiaDownloadTexture : MonoBehaviour
{
    private Texture2D mTex = null;
    private bool _isDone = false;
    public string url = string.Empty;
	
	public bool isDone
	{
		get { return _isDone; }
	}
	
    public void DownloadTexture()
    {
        StartCoroutine(ThreadDownloadTexture(1));
    }

    IEnumerator ThreadDownloadTexture(int retryCounter)
    {
        // Cleared at each attempt so a retry or new call reports not done until it succeeds.
        _isDone = false;
        WWW www = new WWW(url.Trim());
        yield return www;
        if (www.error == null)
        {
            mTex = www.texture;
            if (mTex != null)
            {
                tk2dSpriteFromTexture sprite = this.GetComponent<tk2dSpriteFromTexture>();
                sprite.Create(sprite.spriteCollectionSize, mTex, sprite.anchor);
            }
        }
        else
        {
            // Two attempts in all: the first runs with 1, a failure starts a new coroutine with 2
            // after 0.2 seconds, and a second failure is only logged, leaving isDone false.
            if (retryCounter < 2)
            {
                Globals.Log("Retrying image download");
                yield return new WaitForSeconds(0.2F);
                StartCoroutine(ThreadDownloadTexture(retryCounter + 1));
            }
            else
            {
                Globals.Log("Error downloading image: " + url + ". Message: " + www.error);
            }

            www.Dispose();
            yield break;
        }
        www.Dispose();
        _isDone = true;
    }

    void OnDestroy()
    {
        if (mTex != null)
        {
            // The texture came from the download and is held here, so it is destroyed with the
            // component.
            Object.Destroy(mTex);
        }
    }
}
