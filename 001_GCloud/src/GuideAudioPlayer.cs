/*
 * Lazily created singleton that plays guide voice clips through AudioPlayer. It keeps one id for
 * pet clips and one for other guide clips, and each Stop method uses its id to halt the current
 * clip. Calls that pass PlayAudioCallBack lower the music first, and the music comes back up only
 * when that callback runs. PlayAudioOutDown and PlayGuideSpineAudio pass no callback, so
 * PlayGuideSpineFinish invokes it directly. Activity clips play at most twice per name, counted in
 * UserPrefs.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using XLua;

public class GuideAudioPlayer {
  static GuideAudioPlayer mInstance;
  /// <summary>
  /// Only the array lengths are used, as the number of clip variants per pet.
  /// </summary>
  Dictionary<int, int[]> petAudioList;
  int currentNewGuideAudioId;
  int currentPetAudioId;

  [LuaHotfix]
  public GuideAudioPlayer() {
    currentNewGuideAudioId = 0;
    petAudioList = new Dictionary<int, int[]> ();
    var petAudio1 = new int[] {
      1,
      2,
      3,
      4
    };
    petAudioList.Add (1, petAudio1);

    var petAudio2 = new int[] {
      1,
      2,
      3,
      4
    };
    petAudioList.Add (2, petAudio2);

    var petAudio3 = new int[] {
      1,
      2,
      3

    };
    petAudioList.Add (3, petAudio3);

    var petAudio4 = new int[] {
      1,
      2,
      3,
      4,
      5
    };
    petAudioList.Add (4, petAudio4);

    var petAudio5 = new int[] {
      1,
      2,
      3
    };
    petAudioList.Add (5, petAudio5);

    var petAudio6 = new int[] {
      1,
      2,
      3,
      4
    };
    petAudioList.Add (6, petAudio6);

    var petAudio7 = new int[] {
      1,
      2,
      3
    };
    petAudioList.Add (7, petAudio7);

  }

  [LuaHotfix]
  public static GuideAudioPlayer Instance {
    get {
      if (mInstance == null) {
        mInstance = new GuideAudioPlayer ();
      }
      return mInstance;
    }
  }

  [LuaHotfix]
  public void PlayPetAudio(int petid) {
    StopPetAudio ();
    // Random.Range excludes its int maximum, so pet 3 (three entries) gets 1..3, for example
    // "pet_3_2.mp3". A pet id missing from the dictionary throws KeyNotFoundException.
    var ranIndex = Random.Range (1, petAudioList [petid].Length + 1);
    AudioPlayer.Instance.DownMusic(1f);
    currentPetAudioId = AudioPlayer.Instance.PlayGuide ("pet_" + petid + "_" + ranIndex + ".mp3", PlayAudioCallBack);

  }
  //活动语音
  [LuaHotfix]
  public void PlayActAudio(string name, float delay = 0) {
    if (IsActPrefsKeys (name)) {
      PlayAudio (name, delay);
    }
  }


  [LuaHotfix]
  public void StopActAudio() {
    StopAudio ();
  }


  [LuaHotfix]
  public bool IsActAudioKeys(string name) {
    var keyCount = UserPrefs.GetInt ("ActivityAudio" + name, 0);
    // This only reads the counter, while IsActPrefsKeys also increments it.
    if (keyCount < 2) {
      return true;
    } else {
      return false;
    }
  }

  [LuaHotfix]
  bool IsActPrefsKeys(string name) {
    var keyCount = UserPrefs.GetInt ("ActivityAudio" + name, 0);
    if (keyCount < 2) {
      // The counter goes 0 to 1 to 2, so the third request for a name returns false.
      UserPrefs.SetInt ("ActivityAudio" + name, keyCount + 1);
      return true;
    } else {
      return false;
    }
  }


  [LuaHotfix]
  public void StopPetAudio() {
    // An id of 0 means no clip is tracked.
    if (currentPetAudioId == 0) {
      return;
    }
    AudioPlayer.Instance.Stop (currentPetAudioId);
    currentPetAudioId = 0;
  }

  [LuaHotfix]
  public void PlayBuildFinishAudio() {
    // This picks a variant from 1 to 4.
    var ranIndex = Random.Range (1, 5);
    AudioPlayer.Instance.DownMusic(1f);
    // The id is stored in the pet slot, so StopPetAudio stops this clip too.
    currentPetAudioId = AudioPlayer.Instance.PlayGuide ("NoviceGuide_34_" + ranIndex + ".mp3", PlayAudioCallBack);
  }

  [LuaHotfix]
  public void PlayGuideSpineAudio(string name) {
    StopAudio ();
    AudioPlayer.Instance.DownMusic(0f);

    currentNewGuideAudioId = AudioPlayer.Instance.PlayGuide (name, null);
  }

  [LuaHotfix]
  public void PlayGuideSpineFinish() {
    PlayAudioCallBack (true);
  }

  [LuaHotfix]
  public void PlayAudio(string name, float delay = 0) {
    if (string.IsNullOrEmpty (name)) {
      return;
    }
    StopAudio ();
    AudioPlayer.Instance.DownMusic(1f);
    currentNewGuideAudioId = AudioPlayer.Instance.PlayGuide (name, PlayAudioCallBack, delay);
  }

  [LuaHotfix]
  public void PlayAudioOutDown(string name) {
    StopAudio ();
    AudioPlayer.Instance.DownMusic(1f);
    currentNewGuideAudioId = AudioPlayer.Instance.PlayGuide (name, null);
  }

  [LuaHotfix]
  static void PlayAudioCallBack(bool isOk) {
    AudioPlayer.Instance.UpMusic ();
  }

  [LuaHotfix]
  public void StopAudio() {
    if (currentNewGuideAudioId == 0) {
      return;
    }
    AudioPlayer.Instance.Stop (currentNewGuideAudioId);
    currentNewGuideAudioId = 0;
  }
}
