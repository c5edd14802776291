using UnityEngine;

/// <summary>
/// Shows a fading caption while the profile saves, then waits briefly, uploads any pending
/// leaderboard stats, and fades out.
/// </summary>
public class SavingMessage : MonoBehaviour
{
    public static SavingMessage mSelf;
    private MeshFadeRecursive m_MeshFadeRecursive;
    public TextMesh m_Caption;
    private bool m_MissionComplete;

    /// <summary>
    /// Zero means no wait is pending; Update only acts while this is positive.
    /// </summary>
    private float m_WaitStarted;
    /// <summary>
    /// Seconds between the save finishing and the upload check.
    /// </summary>
    private float m_WaitDuration = 0.25f;

    void Awake()
    {
        mSelf = this;
        m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
        m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete);
    }

    void m_MeshFadeRecursive_OnFadeComplete(MeshFadeRecursive.FadeState fadeState)
    {
        switch (fadeState)
        {
            case MeshFadeRecursive.FadeState.FadeIn:
                // Time.time is the start of the wait, so a value of 0 at the very start of play
                // would not trigger the check in Update.
                m_WaitStarted = Time.time;
                //Save now and start the short wait after which scores may be uploaded (see method: Update)

                LevelManager.mPlayerInfo.Save(m_MissionComplete);

                break;

            case MeshFadeRecursive.FadeState.FadeOut:

                // Deactivating the object also stops Update and any pending Invoke on this
                // component.
                Hide();

                break;
        }
    }

    void Start ()
    {
        Hide();
    }

    void Update()
    {
        //If the wait duration has passed.
        if (m_WaitStarted > 0 && m_WaitStarted + m_WaitDuration < Time.time)
        {
            // Cleared first so the upload or fade-out starts only once per save.
            m_WaitStarted = 0;

            if (SharedCode.LeaderBoardStats.WaitingToUpload)
            {
                m_Caption.text = "Uploading Stats...";

                //Start uploading the leaderboard scores.
                WebInterface.mSelf.StartUploadLeaderboardScores();

                //We don't need to do any fancy checking to see if the web upload errors. If it can't connect then we're just going to fade out after the timeout expires.
                Invoke("BeginFadeOut", 5);
                
            }
            else BeginFadeOut();
        }
    }

    public void BeginFadeOut()
    {
        // Cancels the pending 5 second Invoke so a second fade-out is not requested.
        CancelInvoke();

        if (m_MeshFadeRecursive.CurrentState != MeshFadeRecursive.FadeState.FadeOut)
        {
            m_MeshFadeRecursive.StartFadeOut(2.0f);
        }
    }

    public void Show(bool missionComplete)
    {
        //Don't save while in training mode.
        if (LevelManager.mSelf != null && LevelManager.mSelf.m_IsTutorialLevel)
        {
            return;
        }

        m_Caption.text = "Saving Profile...";
        // Reset so an older wait cannot fire before the new fade-in completes.
        m_WaitStarted = 0;
        m_MissionComplete = missionComplete;
        // Must be activated before the fade starts, since Hide deactivates the whole object.
        gameObject.SetActive(true);

        m_MeshFadeRecursive.StartFadeIn(2.0f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
