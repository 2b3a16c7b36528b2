/*
 * Plays background music and sound effects through two serialized AudioSources. Clips are looked
 * up by enum in dictionaries that Start builds from the inspector arrays. A music change uses
 * iTween to fade the current track to silence over 0.2 seconds, then Play swaps the clip and fades
 * it back up to a per-type volume. Sound effects play as one-shots on the second source, and
 * switch tables give each type its volume, pitch and loop setting. A stored mute flag blocks all
 * playback, while OnMute queues a temporary mute that Update applies to both sources on the next
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solleren {
	public class SoundManager : BaseManagerBehaviour<SoundManager> {

		/// <summary>
		/// NONE has no clip; passing it to OnPlay fades the music out instead of choosing a track.
		/// </summary>
		public enum MusicType{
			NONE,
			TITLE,
			HOME,
			TALK,
			FEVER,
			STORE,
			BOOKS,
			SETTING,
			MINIGAME_WIN,
			MINIGAME_PREPARE,
			MINIGAME_BATTLE,
			ENEMY_BATTLE,
			EVOLUTION,
			NEW_CHARACTER,
			LOSE_RESULT,
			PURCHASE,
		}

		public enum SEType{
			TITLE_TAP,
			ENEMY_TAP,
			LEVEL_EFFECT,
			CHARACTER_TAP,
			BUTTON,
			MINIGAME_KEYWORD_TAP,
			MINIGAME_CORRECT,
			MINIGAME_INCORRECT,
			LOSE_SE,
			ADD_COIN,
			STORE_BOUGHT,
			UNCLICK,
			FEVER_CAT_IN,
			FEVER_CHARACTER_IN,
			EVOLUTION_WAVE,
			EVOLUTION_KIRAKIRA,
			EVOLUTION_BOMB,
			ENEMY_RESPAWN,
			NEW_CHARACTER,
			DROW_MESSAGE,
			TALK_TAP,
			MINIGAME_COUNT_UP,
			ENEMY_BATTLE_TAP,
			MINIGAME_BIG_ATTACK_HAPPEN,
			MINIGAME_BIG_ATTACK,
			LEVEL_UP,
		}

		/// <summary>
		/// Serializable so the inspector can edit the Music array as type/clip pairs, which Start
		/// copies into m_MusicDic.
		/// </summary>
		[System.Serializable]
		public class MusicKeyValue{
			public MusicType Type;
			public AudioClip Source;
		}

		[System.Serializable]
		public class SEKeyValue{
			public SEType Type;
			public AudioClip Source;
		}

		/// <summary>
		/// MusicAS carries the faded background tracks, and SEAS carries the overlapping one-shot
		/// effects.
		/// </summary>
		[SerializeField]AudioSource MusicAS;
		[SerializeField]AudioSource SEAS;

		public MusicKeyValue[] Music;
		public SEKeyValue[] SE;

		//Music用
		Dictionary<MusicType,AudioClip> m_MusicDic;

		//SE用
		Dictionary<SEType,AudioClip> m_SEDic;

		/// <summary>
		/// m_IsChangeMute marks a pending mute change, and m_ChangeMuteFlag holds the value Update
		/// will apply to both sources.
		/// </summary>
		bool m_IsChangeMute = false;
		bool m_ChangeMuteFlag = false;

		// Use this for initialization
		void Start () {
			Instance.m_MusicDic = new Dictionary<MusicType,AudioClip>();
			Instance.m_SEDic = new Dictionary<SEType,AudioClip>();

			// Only the first entry for each type is kept, because a later duplicate would make
			// Dictionary.Add throw.
			foreach(MusicKeyValue item in Music){
				if(!Instance.m_MusicDic.ContainsKey(item.Type)){
					Instance.m_MusicDic.Add(item.Type,item.Source);
				}
			}

			foreach(SEKeyValue item in SE){
				if(!Instance.m_SEDic.ContainsKey(item.Type)){
					Instance.m_SEDic.Add(item.Type,item.Source);
				}
			}
		}

		/// <summary>
		/// Applies a queued OnMute request once and then clears the pending flag, so the change
		/// lands on a frame boundary.
		/// </summary>
		void Update() {
			if(Instance.m_IsChangeMute){
				Instance.MusicAS.mute = Instance.m_ChangeMuteFlag;
				Instance.SEAS.mute = Instance.m_ChangeMuteFlag;

				Instance.m_IsChangeMute = false;
			}
		}

		//Music用
		public void OnPlay(MusicType type){
			// While the stored mute is on, the call returns before doing anything, so the current
			// track is left as it is.
			if(Instance.IsMute) return;

			if(Instance.MusicAS.mute) Instance.MusicAS.mute = false;

			// NONE or a type with no clip fades the volume to zero over 0.2 seconds; the clip
			// itself is not stopped.
			if(type == MusicType.NONE || !Instance.m_MusicDic.ContainsKey(type)){
				iTween.AudioTo(Instance.gameObject,iTween.Hash("audiosource",Instance.MusicAS,"volume",0f,"easetype","linear","time",0.2f));
			}else{
				AudioClip beforClip = Instance.m_MusicDic[type];
				// If music is audible, a different clip, pitch or volume fades it out, and
				// iTween's oncomplete then calls Play with the type. If all three already match,
				// nothing happens, so repeating the call doesn't restart the track. Stopped or
				// silent music skips the fade and starts at once.
				if(Instance.MusicAS.isPlaying && Instance.MusicAS.volume > 0f){
					if(beforClip != Instance.MusicAS.clip || Instance.MusicAS.pitch != Instance.Pitch(type) || Instance.MusicAS.volume != Instance.Volume(type)){
						iTween.AudioTo(Instance.gameObject,iTween.Hash("audiosource",Instance.MusicAS,"volume",0f,"easetype","linear","time",0.2f,"oncomplete","Play","oncompleteparams",type));
					}
				}else{
					Instance.Play(type);
				}
			}
		}

		/// <summary>
		/// Starts the clip at volume zero and fades it up to Volume(type) over 0.2 seconds; TITLE,
		/// for example, ends at volume 0.8 with pitch 0.9. The type must exist in m_MusicDic, or
		/// the indexer throws.
		/// </summary>
		void Play(MusicType type){
			Instance.MusicAS.clip = Instance.m_MusicDic[type];
			Instance.MusicAS.pitch = Instance.Pitch(type);
			Instance.MusicAS.volume = 0f;
			Instance.MusicAS.loop = Instance.Loop(type);
			Instance.MusicAS.Play();
			iTween.AudioTo(Instance.gameObject,iTween.Hash("audiosource",Instance.MusicAS,"volume",Instance.Volume(type),"easetype","linear","time",0.2f));
		}

		//SE用
		public void OnPlay(SEType type){
			if(Instance.IsMute) return;

			if(Instance.SEAS.mute) Instance.SEAS.mute = false;

			// Loop is set on the shared effect source before the one-shot is played.
			Instance.SEAS.loop = Instance.Loop(type);
			// Types without a clip are ignored. PlayOneShot mixes the clip over any effect already
			// playing, scaled by Volume(type), for example 0.2 for ENEMY_RESPAWN.
			if(Instance.m_SEDic.ContainsKey(type)){
				Instance.SEAS.PlayOneShot(Instance.m_SEDic[type],Instance.Volume(type));
			}
		}

		/// <summary>
		/// Stops SEAS, which ends every effect currently playing on it.
		/// </summary>
		public void OnSEStop(){
			Instance.SEAS.Stop();
		}

		public bool IsSEPlaying{
			get{
				return Instance.SEAS.isPlaying;
			}
		}

		//Music関連データ
		float Volume(MusicType type){
			// Types not listed get full volume; LOSE_RESULT plays at half volume.
			float val = 1f;
			switch (type) {
			case MusicType.HOME:
				val = 1f;
				break;
			case MusicType.TITLE:
				val = 0.8f;
				break;
			case MusicType.MINIGAME_BATTLE:
				val = 0.8f;
				break;
			case MusicType.LOSE_RESULT:
				val = 0.5f;
				break;
			default:
				val = 1f;
				break;
			}
			return val;
		}

		float Pitch(MusicType type){
			// Unlisted types use pitch 1; FEVER at 1.3 plays faster and higher, and EVOLUTION at
			// 0.75 plays slower and lower.
			float val = 1f;
			switch (type) {
			case MusicType.HOME:
				val = 1.1f;
				break;
			case MusicType.LOSE_RESULT:
				val = 1f;
				break;
			case MusicType.TITLE:
				val = 0.9f;
				break;
			case MusicType.MINIGAME_PREPARE:
				val = 1f;
				break;
			case MusicType.MINIGAME_BATTLE:
				val = 1f;
				break;
			case MusicType.EVOLUTION:
				val = 0.75f;
				break;
			case MusicType.ENEMY_BATTLE:
				val = 1f;
				break;
			case MusicType.FEVER:
				val = 1.3f;
				break;
			default:
				val = 1f;
				break;
			}
			return val;
		}

		bool Loop(MusicType type){
			// Only EVOLUTION, NEW_CHARACTER and MINIGAME_WIN play once; every other type loops.
			bool val = true;
			switch (type) {
			case MusicType.EVOLUTION:
				val = false;
				break;
			case MusicType.NEW_CHARACTER:
				val = false;
				break;
			case MusicType.MINIGAME_WIN:
				val = false;
				break;
			default:
				val = true;
				break;
			}
			return val;
		}

		//SE関連データ
		float Volume(SEType type){
			float val = 1f;
			switch (type) {
			case SEType.ENEMY_TAP:
				val = 1f;
				break;
			case SEType.LEVEL_EFFECT:
				val = 0.35f;
				break;
			case SEType.ENEMY_RESPAWN:
				val = 0.2f;
				break;
			case SEType.TITLE_TAP:
				val = 1f;
				break;
			case SEType.DROW_MESSAGE:
				val = 0.2f;
				break;
			case SEType.TALK_TAP:
				val = 0.5f;
				break;
			default:
				val = 1f;
				break;
			}
			return val;
		}

		float Pitch(SEType type){
			float val = 1f;
			switch (type) {
			case SEType.ENEMY_TAP:
				val = 1.5f;
				break;
			default:
				val = 1f;
				break;
			}
			return val;
		}

		bool Loop(SEType type){
			// Only EVOLUTION_KIRAKIRA sets the effect source to loop.
			bool val = false;
			switch (type) {
			case SEType.EVOLUTION_KIRAKIRA:
				val = true;
				break;
			default:
				val = false;
				break;
			}
			return val;
		}

		//サウンド関連
		public bool IsMute{
			// Stored under "sksm", defaulting to false when nothing has been saved.
			get{
				return PlayerPrefs.GetBool("sksm",false);
			}
			// Mutes or unmutes both sources at once and writes the value through immediately.
			set{
				Instance.MusicAS.mute = value;
				Instance.SEAS.mute = value;
				PlayerPrefs.SetBool("sksm",value);
				PlayerPrefs.Flush();
			}
		}

		/// <summary>
		/// Ignored while the stored mute is on, so a temporary change cannot unmute a muted player.
		/// The change is deferred to Update and is not saved, and a later OnPlay unmutes whichever
		/// source it uses.
		/// </summary>
		public void OnMute(bool isMute){
			if(!Instance.IsMute){
				Instance.m_ChangeMuteFlag = isMute;
				Instance.m_IsChangeMute = true;
			}
		}
	}
}
