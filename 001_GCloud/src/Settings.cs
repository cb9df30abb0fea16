/*
 * Persists sound, music and vibration preferences in PlayerPrefs with lazily loaded cached fields.
 * A field holding -1 has not been read yet; the first get loads the stored value or a default.
 * Volume getters return 0 while the matching off flag is set, and changes push the effective
 * volume to AudioPlayer.
 */
using UnityEngine;

public static class Settings
{
	public const float defaultSound = 0.8f;

	public const float defaultMusic = 0.8f;

	private static float mSound = -1f;

	private static int mSoundOff = -1;

	private static float mMusic = -1f;

	private static int mMusicOff = -1;

	private static int mVibrate = -1;

	public static float sound
	{
		get
		{
			if (mSound == -1f)
			{
				mSound = ((!PlayerPrefs.HasKey("sound")) ? 0.8f : PlayerPrefs.GetFloat("sound"));
			}
			// Muting keeps the stored level, so clearing soundOff restores it.
			return (!soundOff) ? mSound : 0f;
		}
		set
		{
			value = Mathf.Clamp01(value);
			// Clamped zero and unchanged values are ignored, so a volume of 0 is never stored; for
			// example -0.2 clamps to 0 and changes nothing, while 1.5 becomes 1.
			if (mSound != value && value != 0f)
			{
				mSound = value;
				PlayerPrefs.SetFloat("sound", mSound);
				PlayerPrefs.Save();
				AudioPlayer.Instance.ChangeSoundVolume(sound);
			}
		}
	}

	public static bool soundOff
	{
		get
		{
			if (mSoundOff == -1)
			{
				mSoundOff = ((!PlayerPrefs.HasKey("soundOff")) ? 0 : PlayerPrefs.GetInt("soundOff"));
			}
			return mSoundOff != 0;
		}
		set
		{
			if (soundOff != value)
			{
				mSoundOff = ((!value) ? 0 : 1);
				PlayerPrefs.SetInt("soundOff", mSoundOff);
				PlayerPrefs.Save();
				// Passes the effective volume, which is 0 right after muting.
				AudioPlayer.Instance.ChangeSoundVolume(sound);
			}
		}
	}

	public static float music
	{
		get
		{
			if (mMusic == -1f)
			{
				mMusic = ((!PlayerPrefs.HasKey("music")) ? 0.8f : PlayerPrefs.GetFloat("music"));
			}
			return (!musicOff) ? mMusic : 0f;
		}
		set
		{
			value = Mathf.Clamp01(value);
			if (mMusic != value && value != 0f)
			{
				mMusic = value;
				PlayerPrefs.SetFloat("music", mMusic);
				PlayerPrefs.Save();
				AudioPlayer.Instance.ChangeMusicVolume(music);
			}
		}
	}

	public static bool musicOff
	{
		get
		{
			if (mMusicOff == -1)
			{
				mMusicOff = ((!PlayerPrefs.HasKey("musicOff")) ? 0 : PlayerPrefs.GetInt("musicOff"));
			}
			return mMusicOff != 0;
		}
		set
		{
			if (musicOff != value)
			{
				mMusicOff = ((!value) ? 0 : 1);
				PlayerPrefs.SetInt("musicOff", mMusicOff);
				PlayerPrefs.Save();
				AudioPlayer.Instance.ChangeMusicVolume(music);
			}
		}
	}

	public static bool vibrate
	{
		get
		{
			if (mVibrate == -1)
			{
				// Vibration defaults to on when never saved.
				mVibrate = ((!PlayerPrefs.HasKey("vibrate")) ? 1 : PlayerPrefs.GetInt("vibrate"));
			}
			return mVibrate != 0;
		}
		set
		{
			if (vibrate != value)
			{
				mVibrate = ((!value) ? 0 : 1);
				PlayerPrefs.SetInt("vibrate", mVibrate);
				PlayerPrefs.Save();
			}
		}
	}
}
