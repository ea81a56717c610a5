/*
 * Plays a rewarded video ad on request and reports the outcome through one of two callbacks.
 * ShowAd starts a coroutine that checks ad support, initializes ads if needed, shows the blocker
 * object, mutes music, and polls until an ad is ready or a time limit passes. The ad's result
 * callback chooses the reward path or the fail path and queues it through MainThreadQueue. Both
 * paths hide the blocker and restore the music mute state saved before the wait.
 */
using UnityEngine;
using System;
using System.Collections;
using PrireLio;

public class AdManager : Singleton<AdManager>
{
    public AudioSource Music;
    public int LivesToGrant;
    public GameObject AdBlockerImage;

    public float AdMaxTime;
    public float AdWaitInterval;

    /// <summary>
    /// Music mute setting captured before the ad. Either outcome writes it back to both Settings
    /// and Music.
    /// </summary>
    bool _wasMuted;

    private string _appId = "YOUR_UNITY_ADS_GAME_ID";

    /// <summary>
    /// Wrapped callbacks for the ad in progress. OnAdRewarded and OnAdClosed each run one of them
    /// and then clear both.
    /// </summary>
    Action _runOnReward;
    Action _runOnRewardFail;

    public void ShowAd(Action onRewarded, Action onRewardFailed)
    {
        StartCoroutine(DisplayAd(onRewarded, onRewardFailed));
    }

    public override void Begin() { }
    public override void OnCreate() { }
    public override void End() { }

    IEnumerator DisplayAd(Action onRewarded, Action onRewardFailed)
    {
        if (!UnityEngine.Advertisements.Advertisement.isSupported)
        {
            // Returns before the blocker or mute is touched, so the raw onRewardFailed goes to the
            // error screen and there is nothing to restore.
            ErrorScreen.Instance.Show(false, "Error:\nAds unsupported, cannot add an extra life." +
                                             "\nIf on Iphone 6, please disable Limit ad tracking to get reward ads", onRewardFailed);
            yield break;
        }

        if (!UnityEngine.Advertisements.Advertisement.isInitialized)
        {
            UnityEngine.Advertisements.Advertisement.Initialize(_appId);
        }

        float timeElapsed = 0;
        AdBlockerImage.SetActive(true);
        
        _runOnReward = () =>
        {
            onRewarded.Execute();
            AdBlockerImage.SetActive(false);
            RestoreAudioState();
        };

        _runOnRewardFail = () =>
        {
            onRewardFailed.Execute();
            AdBlockerImage.SetActive(false);
            RestoreAudioState();
        };

        MuteAndStoreAudioState();
        // Time is counted before each wait, so the limit can trip before any wait at all. With
        // AdWaitInterval 2 and AdMaxTime 10, the fifth pass reaches 10 and times out after four
        // 2-second waits. The do-while also waits once even if an ad is already ready.
        do
        {
            timeElapsed += AdWaitInterval;
            if(timeElapsed >= AdMaxTime)
            {
                ErrorScreen.Instance.Show(false, "Error:\nAd load timed out. Cannot add extra life." +
                                                 "\nPlease check your connection and play again.", _runOnRewardFail);
                yield break;
            }

            yield return new WaitForSecondsRealtime(AdWaitInterval);

        } while (!UnityEngine.Advertisements.Advertisement.IsReady());

        UnityEngine.Advertisements.Advertisement.Show(new UnityEngine.Advertisements.ShowOptions()
        {
            resultCallback = OnAdFinished
        });
    }

    /// <summary>
    /// Only a Finished result grants the reward. Any other result takes the fail path.
    /// </summary>
    private void OnAdFinished(UnityEngine.Advertisements.ShowResult result)
    {
        if (result == UnityEngine.Advertisements.ShowResult.Finished)
        {
            Debug.Log("User watched. Rewarding");
            OnAdRewarded();
        }
        else
        {
            Debug.Log("user cancelled");
            OnAdClosed();
        }
    }

    private void OnAdRewarded()
    {
        MainThreadQueue.Instance.QueueAction(() =>
        {
            Debug.Log("Ad reward resolved with ad unit id");

            _runOnReward.Execute();
            _runOnReward = null;
            _runOnRewardFail = null;
        });
    }

    private void OnAdClosed()
    {
        MainThreadQueue.Instance.QueueAction(() =>
        {
            _runOnRewardFail.Execute();
            _runOnRewardFail = null;
            _runOnReward = null;
        });
    }

    private void MuteAndStoreAudioState()
    {
        _wasMuted = Settings.Instance.MusicMuted;
        Music.mute = true;
    }

    private void RestoreAudioState()
    {
        Settings.Instance.MusicMuted = _wasMuted;
        Music.mute = _wasMuted;
    }
}
