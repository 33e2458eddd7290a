/*
 * Drives the settings screen toggles: each button's type decides which GameManager setting a press
 * changes and which setting its sprite reflects. The steering buttons (wheel, buttons, tilt) and
 * the handedness pair act as radio groups. A press sets its own option, turns the others in its
 * group off, refreshes its own sprite and hides every sprite listed in twinButtonsSprites. Music
 * and sfx flip a mute flag. The sprite is re-read from the settings on enable and after every
 * press.
 */
using UnityEngine;

public class SettingsButtons : MonoBehaviour {
	public SettingsButtonTypes button;
	public UISprite buttonSprite;
	public UISprite[] twinButtonsSprites;

	public enum SettingsButtonTypes
	{
		wheel,
		buttons,
		tilt,
		music,
		sfx,
		rightHanded,
		leftHanded
	}

	void OnEnable()
	{
		// Guards against edit mode and against a scene where GameManager does not exist yet, since
		// UpdateButtonSprite reads its settings.
		if(Application.isPlaying && SingletonBehaviour<GameManager>.instance != null)
		{
			UpdateButtonSprite();
		}
	}

	/// <summary>
	/// A lit sprite means the option is active: for music and sfx that means not muted, and for the
	/// handedness pair right is lit when rightHanded is true and left when it is false.
	/// </summary>
	void UpdateButtonSprite()
	{
		switch(button)
		{
			case SettingsButtonTypes.wheel:
				if(SingletonBehaviour<GameManager>.instance.settings.wheelSteering)
					buttonSprite.enabled = true;
				else
					buttonSprite.enabled = false;
				break;
			case SettingsButtonTypes.buttons:
				if(SingletonBehaviour<GameManager>.instance.settings.buttonSteering)
					buttonSprite.enabled = true;
				else
					buttonSprite.enabled = false;
				break;
			case SettingsButtonTypes.tilt:
				if(SingletonBehaviour<GameManager>.instance.settings.tiltSteering)
					buttonSprite.enabled = true;
				else
					buttonSprite.enabled = false;
				break;
			case SettingsButtonTypes.music:
				if(SingletonBehaviour<GameManager>.instance.settings.muteMusic)
					buttonSprite.enabled = false;
				else
					buttonSprite.enabled = true;
				break;
			case SettingsButtonTypes.sfx:
				if(SingletonBehaviour<GameManager>.instance.settings.muteFX)
					buttonSprite.enabled = false;
				else
					buttonSprite.enabled = true;
				break;
			case SettingsButtonTypes.rightHanded:
				if(!SingletonBehaviour<GameManager>.instance.settings.rightHanded)
					buttonSprite.enabled = false;
				else
					buttonSprite.enabled = true;
				break;
			case SettingsButtonTypes.leftHanded:
				if(SingletonBehaviour<GameManager>.instance.settings.rightHanded)
					buttonSprite.enabled = false;
				else
					buttonSprite.enabled = true;
				break;
		}
	}

	void OnPress(bool pressed)
	{
		if(pressed)
		{
			switch(button)
			{
				case SettingsButtonTypes.wheel:
					WheelSteering();
					break;
				case SettingsButtonTypes.buttons:
					ButtonsSteering();
					break;
				case SettingsButtonTypes.tilt:
					TiltSteering();
					break;
				case SettingsButtonTypes.music:
					Music();
					break;
				case SettingsButtonTypes.sfx:
					Sfx();
					break;
				case SettingsButtonTypes.rightHanded:
					RightHanded();
					break;
				case SettingsButtonTypes.leftHanded:
					LeftHanded();
					break;
			}
		}
	}

	void WheelSteering()
	{
		// Only this button's own sprite is refreshed here; the other steering buttons' sprites are
		// turned off only through twinButtonsSprites.
		SingletonBehaviour<GameManager>.instance.settings.wheelSteering = true;
		SingletonBehaviour<GameManager>.instance.settings.buttonSteering = false;
		SingletonBehaviour<GameManager>.instance.settings.tiltSteering = false;
		UpdateButtonSprite();
		DisableTwinSprites();
	}

	void ButtonsSteering()
	{
		SingletonBehaviour<GameManager>.instance.settings.wheelSteering = false;
		SingletonBehaviour<GameManager>.instance.settings.buttonSteering = true;
		SingletonBehaviour<GameManager>.instance.settings.tiltSteering = false;
		UpdateButtonSprite();
		DisableTwinSprites();
	}

	void TiltSteering()
	{
		SingletonBehaviour<GameManager>.instance.settings.wheelSteering = false;
		SingletonBehaviour<GameManager>.instance.settings.buttonSteering = false;
		SingletonBehaviour<GameManager>.instance.settings.tiltSteering = true;
		UpdateButtonSprite();
		DisableTwinSprites();
	}

	void Music()
	{
		// Flips the stored flag first, so MusicToggle runs after the setting already holds its new
		// value.
		SingletonBehaviour<GameManager>.instance.settings.muteMusic = !SingletonBehaviour<GameManager>.instance.settings.muteMusic;
		UpdateButtonSprite();
		SingletonBehaviour<GameManager>.instance.MusicToggle();
	}

	void Sfx()
	{
		SingletonBehaviour<GameManager>.instance.settings.muteFX = !SingletonBehaviour<GameManager>.instance.settings.muteFX;
		UpdateButtonSprite();
	}

	void RightHanded()
	{
		SingletonBehaviour<GameManager>.instance.settings.rightHanded = true;
		UpdateButtonSprite();
		DisableTwinSprites();
		// Live steering controls change only during a game; outside one, only the setting is
		// stored.
		if(SingletonBehaviour<GameManager>.instance.inGame)
		{
			SingletonBehaviour<TouchSteering>.instance.ChangeToRightHanded();
		}
	}

	void LeftHanded()
	{
		SingletonBehaviour<GameManager>.instance.settings.rightHanded = false;
		UpdateButtonSprite();
		DisableTwinSprites();
		if(SingletonBehaviour<GameManager>.instance.inGame)
		{
			SingletonBehaviour<TouchSteering>.instance.ChangeToLeftHanded();
		}
	}

	void DisableTwinSprites( )
	{
		// Hides the sibling buttons' markers; an empty array hides nothing.
		foreach(UISprite sprite in twinButtonsSprites)
		{
			sprite.enabled = false;
		}
	}

}
