/*
 * Fades a full-screen GUITexture overlay in and out, and loads the next scene once the screen is
 * covered. Awake makes the overlay opaque and Start begins a fade-in. StartFadeOut records the
 * scene, picks an optional tip and switches the state, and Update then steps the alpha each frame
 * until it reaches 0 or 1. A finished fade-in raises OnFadeComplete; a finished fade-out goes
 * through FadeOutComplete, which raises the same event and then loads the recorded scene. OnGUI
 * draws a loading caption and the current tip only while the overlay is mostly opaque.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class ScreenFade : MonoBehaviour
{
    public const float mMinAdDelay_Restart = 2f;
    public const float mMinAdDelay_MissionLoad = 10f;

    public static ScreenFade mSelf;

    public enum FadeState
    {
        None,
        FadeIn,
        FadeOut
    }
    /// <summary>
    /// None means idle; Update does nothing in this state and leaves the alpha where the last fade
    /// ended.
    /// </summary>
    FadeState m_FadeState = FadeState.None;

    /// <summary>
    /// Time.time when the current fade began; together with m_AdBannerDuration it bounds how long a
    /// finished fade-out waits for a banner.
    /// </summary>
    float m_FadeStateStarted = 0;
    float m_AdBannerDuration = 0f;

    GUITexture m_GUITexture;

    public event OnFadeComplete_EventHandler OnFadeComplete;

    string m_GUIText = string.Empty;

    public GUIStyle m_GUITextStyle;
    public GUIStyle m_GUITextTipsStyle;

    /// <summary>
    /// Alpha change per second; e.g. 5 gives a full fade in about 0.2 s, and 0.5 in about 2 s.
    /// </summary>
    float m_FadeSpeed = 5.0f;

    public bool m_ShowTips = false;

    string[] m_Tips;

    string m_SceneToLoad = string.Empty;

    bool m_ShowText = false;

    /// <summary>
    /// The caption appears above alpha 0.5 while fading in and above 0.75 while fading out.
    /// </summary>
    bool m_ShowText_OnFadeIn = true;
    bool m_ShowText_OnFadeOut = true;

    /// <summary>
    /// One-shot request: the next StartFadeIn asks for an ad and clears this flag.
    /// </summary>
    public static bool mRequestAdOnFadeIn;


    void Awake()
    {
        mSelf = this;

        m_GUITexture = GetComponent<GUITexture>();
        m_GUIText = "Loading...";

        SetAlpha(1f);

        // Tips are built here if m_ShowTips is set in the inspector before Awake, otherwise when a
        // forced tip turns them on; GetTip relies on m_Tips.
        if (m_ShowTips)
            CreateTips();
    }

    void CreateTips()
    {
        m_Tips = new string[]
        {
            "Enter the Ship Configuration menu to upgrade your weapons and attributes.",
            "The speed of your ship can be adjusted in the controls\nsection of the pause menu.",
            "Gold, weapons, attributes, purchases and sales are saved permanently\nwhen you see the \"Saving Profile..\" message.",
            "Purchased Add-Ins can be applied to any Saved Game and\nProfile on the device.",
            "Use Shields to help get you through tough missions.",
            "Unlocked missions can be played repeatedly to build up your gold,\nexperience and weapons.",
            "Invincibilty Shields protect against everything except\ncollision with Boss Ships and large debris.",
            "The duration of Shields and Turrets can be increased by improving\nyour Shield and Turret attributes.",
            "Stack Homing Enhancers to increase a weapons' ability to seek enemies.",
            "Stack Speed Enhancers to increase the rate of fire and velocity of a weapon.",
            "Stack Damage Enhancers to increase a weapons' damage.",
            "Stack Cannon Upgrades to increase the number of\nsimultaneous shots fired.",
            "Stack Missile Upgrades to increase the number of\nsimultaneous missiles fired.",
            "Boss Ships sometimes drop item crates when defeated,which could\ncontain any non-binder enhancer or single use item in the shop\ndepending on the mission level.",
            "If a mission is too hard try replaying easier missions\nto build up your character.",
            "If the damage requirement is too hard to achieve\ntry increasing your Armor attribute or using Shields.",
            "Enemies that circle you will eventually leave\nso be sure to kill them quickly.",
            "Score is increased each time you unlock new stars,\nearn experience, damage enemies and collect pickups.",
            "The leaderboard is free to join.\nClick the \"Leaderboard\" button from mission map screen to view it.",
            "Joining the leaderboard qualifies you to win free Add-ins. Sign in to\nwww.studio-games.example and click \"my promo codes\" for a list of\navailable rewards.",
            "A zig-zagging alien ship carrying a weapon crate may sometimes appear\nrandomly in sequence missions."
        };
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Static, so a tip chosen before a scene load is still drawn by the next scene's instance
    /// while it fades in.
    /// </summary>
    static string mCurrentTip = string.Empty;

    string GetTip()
    {
        // Random.Range with ints excludes the upper bound, so every tip can be chosen; m_Tips must
        // already be built.
        return m_Tips[UnityEngine.Random.Range(0, m_Tips.Length)];
    }

    public FadeState CurrentState
    {
        get
        {
            return m_FadeState;
        }
    }

    void Start()
    {
        // Set the texture so that it is the the size of the screen and covers it.
        GetComponent<GUITexture>().pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        // Every scene starts covered from Awake and is uncovered over about two seconds.
        StartFadeIn(0.5f);
    }

    void SetAlpha(float a)
    {
        // Color is a struct, so it is copied, changed and assigned back; changing the returned
        // copy alone would not reach the texture.
        Color temp = m_GUITexture.color;
        temp.a = a;
        m_GUITexture.color = temp;
    }

    public void StartFadeIn(float speed)
    {
        // Restarts from fully opaque, so a fade-in called during a fade-out jumps straight to
        // covered.
        SetAlpha(1.0f);
        m_FadeSpeed = speed;
        m_FadeState = FadeState.FadeIn;
        m_AdBannerDuration = 0f;
        m_FadeStateStarted = Time.time;

        if (mRequestAdOnFadeIn)
        {
            mSelf.RequestAdBanner();
            mRequestAdOnFadeIn = false;
        }
    }

    public void RequestAdBanner()
    {
        // When KillIfPurchased returns true, the request ends with no ad.
        if (AdBannerManager.KillIfPurchased())
            return;

        if (AdBannerManager.mSelf != null && AdBannerManager.mSelf.IntersistialSupported)
        {
            AdBannerManager.RequestAd();
        }
    }

    public void StartFadeOut(string levelToLoad, float speed)
    {
        StartFadeOut(levelToLoad, speed, 0f);
    }

    public void StartFadeOut(string levelToLoad, float speed, float adBannerDuration)
    {
        StartFadeOut(levelToLoad, speed, adBannerDuration, m_ShowTips ? GetTip() : string.Empty);
    }

    public void StartFadeOut(string levelToLoad, float speed, float adBannerDuration, string forceTip)
    {
        // A second call while a fade-out is running is ignored, so the first scene and tip are
        // kept.
        if (m_FadeState == FadeState.FadeOut)
            return;

        // A non-empty tip turns tips on and builds the list if needed, so later fade-outs from
        // this instance also pick random tips.
        if (!string.IsNullOrEmpty(forceTip))
        {
            m_ShowTips = true;
            if (m_Tips == null)
                CreateTips();
            mCurrentTip = forceTip;
        }
        else
        {
            mCurrentTip = string.Empty;
        }

        if (MissionMapMessage.mSelf != null)
            MissionMapMessage.mSelf.Hide();

        if (SavingMessage.mSelf != null)
            SavingMessage.mSelf.Hide();
        
        // Starts from transparent, so the overlay darkens over the current scene.
        SetAlpha(0.0f);
        m_FadeStateStarted = Time.time;
        m_FadeSpeed = speed;
        m_SceneToLoad = levelToLoad;
        m_AdBannerDuration = 0f;

        if (m_AdBannerDuration > 0f)
        {
            if (AdBannerManager.KillIfPurchased())
                m_AdBannerDuration = 0f;
            else if (AdBannerManager.mSelf == null || !AdBannerManager.mSelf.IntersistialSupported)
                AdBannerManager.ShowBanner();
        }

        m_AdBannerDuration = 0f; // even if an intersistial banner fails to show, at least clear it so we don't get stuck.

        m_FadeState = FadeState.FadeOut;
    }


    void Update()
    {
        switch (m_FadeState)
        {
            case FadeState.FadeIn:

                Color tempIn = m_GUITexture.color;

                if (tempIn.a > 0.0f)
                {
                    tempIn.a -= Mathf.Clamp((m_FadeSpeed * Time.deltaTime), 0, 1);
                    m_GUITexture.color = tempIn;

                    m_ShowText = m_ShowText_OnFadeIn && tempIn.a > 0.5f;
                }
                else
                {
                    m_FadeState = FadeState.None;
                    m_FadeStateStarted = 0f;

                    if (OnFadeComplete != null)
                        OnFadeComplete(FadeState.FadeIn);
                }

                break;

            case FadeState.FadeOut:

                Color tempOut = m_GUITexture.color;

                if (tempOut.a < 1.0f)
                {
                    tempOut.a += Mathf.Clamp((m_FadeSpeed * Time.deltaTime), 0, 1);
                    m_GUITexture.color = tempOut;


                    m_ShowText = m_ShowText_OnFadeOut && tempOut.a > 0.75f;
                }
                else
                {
                    // At full cover the fade finishes when no banner is showing, no duration is
                    // pending, or that duration has passed since the fade began. With a duration
                    // and interstitial support, it first shows an interstitial if none has
                    // started, and finishes only once the banner reports Completed.
                    if (!AdBannerManager.mBannerShowing || m_AdBannerDuration <= 0f || m_FadeStateStarted + m_AdBannerDuration <= Time.time)
                    {
                        if (m_AdBannerDuration > 0f && AdBannerManager.mSelf != null && AdBannerManager.mSelf.IntersistialSupported)
                        {
                            if (AdBannerManager.mSelf.CurrentBannerState == AdBannerManager.BannerState.None)
                                AdBannerManager.Show(m_AdBannerDuration);
                            else if (AdBannerManager.mSelf.CurrentBannerState == AdBannerManager.BannerState.Completed)
                                FadeOutComplete();
                        }
                        else
                        {
                            FadeOutComplete();
                        }
                    }
                }

                break;
        }
    }

    void FadeOutComplete()
    {
        // The state is set to None before the event, so handlers see the fade as over; they run
        // before the scene load begins.
        m_FadeState = FadeState.None;

        if (OnFadeComplete != null)
            OnFadeComplete(FadeState.FadeOut);

        m_AdBannerDuration = 0f;
        m_FadeStateStarted = 0f;
        // With no scene recorded, the screen simply stays covered.
        if (m_SceneToLoad != string.Empty)
        {
            WebInterface.StartUploadFPSReading();

            Application.LoadLevel(m_SceneToLoad);
            // Frees assets left without references once the load is requested.
            Resources.UnloadUnusedAssets();
        }
    }

    void OnGUI()
    {
        // Scales GUI drawing to the development screen size, so the rects below use that virtual
        // size; the finally block restores the matrix even if drawing throws.
        AppGlobal.GUIMatrix_AdjustToScreen();

        try
        {
            if (m_ShowText)
            {
                GUI.Box(new Rect(0, 0, AppGlobal.mDevelopmentScreenSize.x, AppGlobal.mDevelopmentScreenSize.y), m_GUIText, m_GUITextStyle);

                // The tip fills the lower half of the virtual screen.
                if (mCurrentTip != string.Empty)
                    GUI.Box(new Rect(0, AppGlobal.mDevelopmentScreenSize.y * 0.5f, AppGlobal.mDevelopmentScreenSize.x, AppGlobal.mDevelopmentScreenSize.y * 0.5f), mCurrentTip, m_GUITextTipsStyle);
            }
        }
        finally
        {
            AppGlobal.GUIMatrix_RestoreDefault();
        }
    }

    public delegate void OnFadeComplete_EventHandler(FadeState fadeState);
}
