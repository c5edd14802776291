/*
 * Draws an immediate-mode menu on every OnGUI call: a background box centred on the screen plus
 * m_MenuOffset, and a vertical column with one button per caption, laid out by m_ButtonsAlignment.
 * A click plays the press sound and raises ButtonClicked with the caption, unless m_DisableInput
 * is set. ExecuteInEditMode lets the layout be seen in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameMenu : MonoBehaviour 
{
	public Vector2 m_MenuOffset;
	public GUIContent m_GUIContent_Background;
	public GUIStyle m_GUIStyle_Background;
	public GUIStyle m_GUIStyle_Buttons;
	public string[] m_ButtonCaptions;
	public AudioClip m_AudioClip_Pressed;
	public enum ButtonsAlignment
	{
		TopCenter = 0,
		MiddleCenter,
		BottomCenter,
	}
	public ButtonsAlignment m_ButtonsAlignment = ButtonsAlignment.MiddleCenter;
	public Vector2 m_BackgroundSize = new Vector2(250, 450);
	public float m_ButtonSpacing = 20;
	public Vector2 m_ButtonOffset = new Vector2(0, 0);
	public Vector2 m_ButtonSize = new Vector2(210, 50);
	public bool m_Visible = true;
    public bool m_DisableInput;
	public bool m_ShowButtonImagesOnly;
	public delegate void ButtonClicked_EventHandler(object sender, string caption);
	public event ButtonClicked_EventHandler ButtonClicked;

	void OnGUI()
	{
		if( m_ButtonCaptions != null && m_Visible )
		{
			//gety center of screen
			Vector2 center = new Vector2( (Screen.width * 0.5f) + m_MenuOffset.x, (Screen.height* 0.5f) + m_MenuOffset.y);

			//get total height of buttons
			float totalButtonSpace = (m_ButtonCaptions.Length-1) * (m_ButtonSize.y + m_ButtonSpacing);

			//draw background
			GUI.Box(new Rect(center.x-(m_BackgroundSize.x*.5f), center.y-(m_BackgroundSize.y*.5f), m_BackgroundSize.x, m_BackgroundSize.y), m_GUIContent_Background, m_GUIStyle_Background);

			//build button start pos
			Vector2 buttonInitialPosition = new Vector2(m_ButtonOffset.x + center.x, 0);
			// TopCenter puts the first button's centre at the menu centre. MiddleCenter moves it
			// up by half the span (70 in the example) so the column is centred. BottomCenter puts
			// the last button at the centre.
			switch ( m_ButtonsAlignment )
			{
				case ButtonsAlignment.TopCenter:
					buttonInitialPosition.y = center.y + m_ButtonOffset.y;
					break;
				case ButtonsAlignment.MiddleCenter:
					buttonInitialPosition.y = center.y - (totalButtonSpace*.5f) + m_ButtonOffset.y;
					break;
				case ButtonsAlignment.BottomCenter:
					buttonInitialPosition.y = center.y - totalButtonSpace + m_ButtonOffset.y;
					break;
			}
			
			//draw buttons
			for( int b =0; b< m_ButtonCaptions.Length; b++ )
			{
				// An empty caption draws no button but still takes its slot, which leaves a gap in
				// the column.
				if( m_ButtonCaptions[b] != string.Empty )
				{
					if( GUI.Button(new Rect((buttonInitialPosition.x-(m_ButtonSize.x*.5f)), (buttonInitialPosition.y-(m_ButtonSize.y*.5f)), m_ButtonSize.x, m_ButtonSize.y), 
						           m_ShowButtonImagesOnly ? string.Empty : m_ButtonCaptions[b], m_GUIStyle_Buttons) )
					{
						HandleButtonClick(m_ButtonCaptions[b]);
					}
				}
				// The y step is always button height plus spacing, which matches the span used
				// above.
				buttonInitialPosition.y += (m_ButtonSize.y + m_ButtonSpacing);
			}
		}
	}

    private void HandleButtonClick(string caption)
    {
        if (!m_DisableInput)
        {
            AudioPlayPress();

            if (ButtonClicked != null)
                ButtonClicked(this, caption);
        }
    }

	public void AudioPlayPress()
	{
		if (m_AudioClip_Pressed != null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_AudioClip_Pressed, transform.position, SharedCode.GameOptions.SoundVolume);
	}
}
