/*
 * Enums for audio channel, attack emoji, build target and fill mode. FillCenterType skips 2 and
 * places Color and Texture at 100 and 200.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public enum AudioType {
	Sound, Music
}


public enum EmojiStatus { AttackDefend, AttackDamage, AttackDestroy, Steal }





public enum GameTargetPlatform {
    None, TencentWg, TencentQA, TencentRelease,  OasisDev
}



public enum FillCenterType {
	Panel1 = 0,
	Panel2 = 1,
	Panel3 = 3,

	Color = 100,
	Texture = 200,
}
