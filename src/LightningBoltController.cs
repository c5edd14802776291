using System.Linq;

using UnityEngine;

/// <summary>
/// Cycles all bolts between on and off, restarting the effect sound each time they turn on when
/// sound is enabled in the game options.
/// </summary>
public class LightningBoltController: MonoBehaviour
{

    public LightningBolt[] m_LightningBolts;
    public float m_DurationOn = 1f;
    public float m_DurationOff;
    private float m_NextSwitch;
    private bool m_On;
    private Transform m_Transform;

    void Awake()
    {
        // cache children if they weren't passed in from the inspector
        if (m_LightningBolts == null || m_LightningBolts.Length == 0)
        {
            // find all bolts on children
            m_LightningBolts = GetComponentsInChildren<LightningBolt>();
        }

        // cache transform
        m_Transform = transform;
    }

    void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        ToggleBolts(true);
    }

    private void ToggleBolts(bool enable)
    {
        // loop bolts and toggle them
        for (int i = 0; i < m_LightningBolts.Length; i++)
        {
            m_LightningBolts[i].Toggle(enable);
        }

        // check if we should setup the switching
        if (m_DurationOn > 0f && m_DurationOff > 0f)
        {
            // calculate next switch time
            if (enable)
            {
                // For example, at Time.time 10 with m_DurationOn 1, the bolts switch off once time
                // passes 11.
                m_NextSwitch = Time.time + m_DurationOn;
            }
            else
            {
                m_NextSwitch = Time.time + m_DurationOff;
            }
        }

        m_On = enable;

        //EFFECT SOUND
        if (GetComponent<AudioSource>() != null && SharedCode.GameOptions.mSoundOn)
        {
            // Volume is reapplied on every toggle so changes to the sound option take effect on
            // the next switch.
            GetComponent<AudioSource>().volume = SharedCode.GameOptions.SoundVolume;
            if (m_On)
            {
                GetComponent<AudioSource>().Play();
            }
            else
            {
                GetComponent<AudioSource>().Stop();
            }
        }
    }

    void Update()
    {
        // check if we next switch is valid
        if (m_NextSwitch > 0f && m_NextSwitch < Time.time)
        {
            // Toggling also schedules the following switch, so the cycle keeps itself going.
            ToggleBolts(!m_On);
        }
    }
}
