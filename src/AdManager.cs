/*
 * Wraps Unity Ads: it initializes the SDK with the inspector id and test flag, and re-initializes
 * every frame while no ad is ready. It shows an interstitial on every second request and a
 * rewarded video whose outcome is written to the PlayerPrefs key "video" for other code to read.
 * _Instance points at whichever AdManager last ran Requestads.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {

    [SerializeField]
    public string UnityId;

    public bool Unityadstestads;

    public bool Admobtestads;
    /// <summary>
    /// Counts ShowUnityAds calls since the last shown ad, and is reset only when an ad is actually
    /// shown.
    /// </summary>
    int counter = 0;

    private  string zoneId = "rewardedVideo";

    public static AdManager _Instance;
	// Use this for initialization
	void Start () {
        Requestads();
	}

    void Awake()
    {
        // Awake and Start both call this, so Initialize runs twice at startup.
        Requestads();
    }

    private void Requestads()
    {
        _Instance = this;

        UnityEngine.Advertisements.Advertisement.Initialize(UnityId, Unityadstestads);
    }



    // Update is called once per frame
    void Update () {
        if (!UnityEngine.Advertisements.Advertisement.IsReady())
        {
            UnityEngine.Advertisements.Advertisement.Initialize(UnityId, Unityadstestads);
        }
    }


    public void ShowUnityAds()
    {

        counter++;
        // For example, the first call sets counter to 1 and shows nothing, and the second sets it
        // to 2 and shows an ad if one is ready; if none is ready, the next call tries again.
        if (counter >= 2)
        {
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            {
                UnityEngine.Advertisements.Advertisement.Show();
                counter = 0;
            }
            else
            {

                UnityEngine.Advertisements.Advertisement.Initialize(UnityId, Unityadstestads);

                if (UnityEngine.Advertisements.Advertisement.IsReady())
                {
                    UnityEngine.Advertisements.Advertisement.Show();
                    counter = 0;
                }
            }
        }
    }

    public void ShowUnityRewardedvideo()
    {
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
            options.resultCallback = UnityShowResult;
            UnityEngine.Advertisements.Advertisement.Show(zoneId, options);
        }
        else
        {
            // An ad that isn't ready is recorded as 2, the same as a failed view.
            PlayerPrefs.SetInt("video", 2);
        }
     }


    void UnityShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                PlayerPrefs.SetInt("video", 1);
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                // A skipped video leaves "video" unchanged.
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                PlayerPrefs.SetInt("video", 2);
                break;
        }
    }
}
