/*
 * Shows one AdMob interstitial ad on Android unless the ad-free add-in has been bought, through a
 * single instance kept in the static mSelf. Awake records the instance, loads add-ins, and then
 * either destroys the object or keeps it across scenes and subscribes to the AdMob interstitial
 * events. RequestAd asks AdMob to load an ad, and the received event sets m_AdWaiting. Show moves
 * the state to Requested with a timeout. Update then displays the ad once it is ready, or gives up
 * once the timeout has passed. Presenting, failure, dismissal and timeout all go through
 * EndFullScreenAd, which resets the state to Completed and raises OnBannerComplete.
 */
using UnityEngine;
using static SharedCode;

public class AdBannerManager : MonoBehaviour
{
    const string mAndroidAdMob_AdUnit = "ca-app-pub-0000000000000000/0000000000";

    void Awake()
    {
        // mSelf is assigned before KillIfPurchased runs, so that call can destroy this object when
        // ad-free is already owned.
        mSelf = this;
        AddIns.Load();

        if (!KillIfPurchased())
        {
            DontDestroyOnLoad(this);            
            // Starting in Completed keeps Update idle until Show switches the state to Requested.
            m_BannerState = BannerState.Completed;
            AdMobAndroidManager.interstitialReceivedAdEvent += AdMobAndroidManager_interstitialReceivedAdEvent;
            AdMobAndroidManager.interstitialFailedToReceiveAdEvent += AdMobAndroidManager_interstitialFailedToReceiveAdEvent;
            AdMobAndroidManager.interstitialPresentingScreenEvent += AdMobAndroidManager_interstitialPresentingScreenEvent;
            AdMobAndroidManager.interstitialDismissingScreenEvent += AdMobAndroidManager_interstitialDismissingScreenEvent;
        }
    }

    void AdManager_moviePlaybackCompletedEvent()
    {
        EndFullScreenAd();
    }

    void AdManager_interstitialDidUnloadEvent()
    {
        m_AdWaiting = false;
    }

    void AdManager_interstitialAdLoadedEvent()
    {
        m_AdWaiting = true;
    }

    void AdManager_interstitalAdFailedEvent(string obj)
    {
        EndFullScreenAd();
    }

    void AdManager_bannerViewDidChangeEvent(bool obj)
    {
        if (!obj) EndFullScreenAd();
    }

    /// <summary>
    /// The AdMob events are static, so the handlers are removed here to stop them calling into a
    /// destroyed instance.
    /// </summary>
    void OnDestroy()
    {
        mSelf = null;
        AdMobAndroidManager.interstitialReceivedAdEvent -= AdMobAndroidManager_interstitialReceivedAdEvent;
        AdMobAndroidManager.interstitialFailedToReceiveAdEvent -= AdMobAndroidManager_interstitialFailedToReceiveAdEvent;
        AdMobAndroidManager.interstitialPresentingScreenEvent -= AdMobAndroidManager_interstitialPresentingScreenEvent;
        AdMobAndroidManager.interstitialDismissingScreenEvent -= AdMobAndroidManager_interstitialDismissingScreenEvent;
    }

    public bool IntersistialSupported
    {
        get { return m_IntersistialSupported; }
    }

    /// <summary>
    /// Returns true when at least one ad-free add-in is recorded, and destroys the current
    /// instance's GameObject if there is one, so it can also be called after a purchase.
    /// </summary>
    public static bool KillIfPurchased()
    {
        // already purchased?
        if (AddIns.GetPurchasedAddins(AddInsWindow.AddInType.adfree) > 0)
        {
            if (mSelf!=null) Destroy(mSelf.gameObject);
            return true;
        }
        else
        {
            return false;
        }
    }

    public AdBannerManager()
    {
    }

    /// <summary>
    /// The flow ends as soon as the interstitial opens, so OnBannerComplete fires at presentation,
    /// and dismissal below calls EndFullScreenAd again.
    /// </summary>
    void AdMobAndroidManager_interstitialPresentingScreenEvent()
    {
        EndFullScreenAd();
    }

    void AdMobAndroidManager_interstitialFailedToReceiveAdEvent(string obj)
    {
        EndFullScreenAd();
    }

    void AdMobAndroidManager_interstitialDismissingScreenEvent()
    {
        EndFullScreenAd();
    }

    public BannerState CurrentBannerState
    {
        get { return m_BannerState; }
    }

    void AdMobAndroidManager_interstitialReceivedAdEvent()
    {        
        m_AdWaiting = true;
    }

    // Use this for initialization
    void Start()
    {
    }

    public enum BannerState
    {
        None,
        Completed,
        Requested,
        Showing
    }

    public delegate void OnBannerComplete_EventHandler();
    public event OnBannerComplete_EventHandler OnBannerComplete;

    public static AdBannerManager mSelf = null;    

    private bool m_IntersistialSupported = true;
    private bool m_AdWaiting;

    float m_timeAdDisplayStarted;
    float m_AdDuration;
    BannerState m_BannerState;
    float m_AdWaitTimeout;
    public static bool mBannerShowing;

    /// <summary>
    /// Resetting the state and m_AdWaiting before the request means readiness left over from an
    /// earlier ad is not reused; nothing happens if no instance exists.
    /// </summary>
    public static void RequestAd()
    {
        if (mSelf != null)
        {
            mSelf.m_BannerState = BannerState.None;
            mSelf.m_AdWaiting = false;
            AdMobAndroid.requestInterstital(mAndroidAdMob_AdUnit);
        }
    }

    public static void ShowBanner()
    {
    }

    public static void HideBanner()
    {
        mBannerShowing = false;
    }

    /// <summary>
    /// This is the common exit for every ad outcome: it returns the state to Completed so Update
    /// stops acting, then notifies listeners.
    /// </summary>
    public void EndFullScreenAd()
    {
        AdMobAndroid.destroyBanner();
		
        m_timeAdDisplayStarted = 0;
        m_BannerState = BannerState.Completed;
        mBannerShowing = false;

        if (OnBannerComplete != null) OnBannerComplete();
    }

    void Update()
    {
        // Only the Requested state set by Show does anything here, and an ad is shown only when
        // AdMob has reported receiving it and also says it is ready.
        if (mSelf.m_BannerState == BannerState.Requested)
        {
            if (m_AdWaiting && AdMobAndroid.isInterstitalReady())
            {                
				AdMobAndroid.displayInterstital();
                m_AdWaiting = false;
                m_BannerState = BannerState.Showing;                
            }
            else
            {
                // give up on non-existant ad
                if (m_AdWaitTimeout < Time.time)
                {                    
                    EndFullScreenAd();
                }
            }

        }
    }

    public static bool Show(float adDuration)
    {
        // Returns false, with no state change, in the editor, without an instance, or for a
        // duration of zero or less; the duration also becomes the wait timeout.
        if (!Application.isEditor && mSelf != null && adDuration > 0)
        {
            mSelf.m_AdDuration = adDuration;
            mSelf.m_BannerState = BannerState.Requested;
            mSelf.m_AdWaitTimeout = Time.time + adDuration;            
            return true;
        }
        return false;
    }
}
