/*
 * Switches between two looping music tracks, the normal one and the dungeon one, depending on
 * whether a dungeon battle is showing. Update rechecks the state every 11th frame and sets each
 * MusicProxy's playing flag. MusicProxy turns that flag into play, pause and resume calls on one
 * audio id, restarting the track when resuming or pausing fails.
 */
using UnityEngine;
using System.Collections;

public class BackgroundMusic : MonoBehaviour
{

    MusicProxy normal;

    MusicProxy dungeon;

    /// <summary>
    /// The proxies stay null for the first 4 seconds, so Update changes nothing until then.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(4f);
        normal = new MusicProxy("BackgroundMusic.mp3");
        dungeon = new MusicProxy("DungeonBackgroundMusic.mp3");
    }

    void Update()
    {
        if (Time.frameCount % 11 == 0)
        {
            // False only while playing, with the camera in UiScene and the dungeon battle panel in
            // battle; every other state plays the normal track.
            bool normalPlaying = Global.gameStatus != GameStatus.Playing
                                 || !(Global.camera.status == CameraStatus.UiScene
                                      && UIDungeonBattle.mInstance != null
                                      && UIDungeonBattle.mInstance.inBattle);
            if (normal != null)
            {
                normal.playing = normalPlaying;
            }

            if (dungeon != null)
            {
                if (normalPlaying)
                {
                    // The dungeon track is stopped, not just paused, so the next battle starts it
                    // again from the top.
                    dungeon.StopPlay();
                }
                dungeon.playing = !normalPlaying;
            }


        }
    }
}

public class MusicProxy
{
    string audioName;
    bool mPlaying;
    int audioId;

    public MusicProxy(string audioName)
    {
        this.audioName = audioName;
    }

    /// <summary>
    /// Repeated assignments of the same value return early. An audioId of 0 or less means no track
    /// has been started yet, or the last one was dropped after a failure.
    /// </summary>
    public bool playing
    {
        get { return mPlaying; }
        set
        {
            if (mPlaying == value) return;
            mPlaying = value;
            if (mPlaying)
            {

                if (audioId <= 0)
                {
                    audioId = AudioPlayer.Instance.Play(new AudioParms(audioName).Type(AudioType.Music).Loop(), null);
                }
                else
                {
                    // If pausing fails, the id is dropped and the setter runs again; mPlaying
                    // already equals value, so that second call returns at once. If resuming
                    // fails, the id is dropped and the track is started again here.
                    if (!AudioPlayer.Instance.UnPause(audioId))
                    {
                        AudioPlayer.Instance.Stop(audioId);
                        audioId = -1;
                        audioId = AudioPlayer.Instance.Play(new AudioParms(audioName).Type(AudioType.Music).Loop(), null);
                    }
                }
            }
            else
            {
                if (!AudioPlayer.Instance.Pause(audioId))
                {
                    AudioPlayer.Instance.Stop(audioId);
                    audioId = -1;
                    playing = value;
                }
            }
        }
    }

    /// <summary>
    /// Stops the track by id but leaves audioId and mPlaying unchanged.
    /// </summary>
    public void StopPlay()
    {
        AudioPlayer.Instance.Stop(audioId);
    }
}
