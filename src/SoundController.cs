/*
 * Plays sound effects and music from clips loaded by name out of Resources/Audio, through four
 * AudioSources: effects, random effects, main music and ambient sound. Awake keeps the first
 * controller across scene loads and destroys later copies, and GetInstance returns the kept one.
 * Effect calls check GameData's IsSE flag and music calls check IsBGM before playing. PlayBGM
 * changes tracks by storing the next name and setting a fade flag. Update then lowers the main
 * music volume each frame, and at zero it stops, restores full volume and starts the stored track.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour {
    public AudioSource AttachSESource;                    //オーディオソースの取得
    public AudioSource AttachRandumSESource;              //ランダムSE用オーディオソースの取得
    public AudioSource AttachBGMSource;
    public AudioSource AttachBGMSource2;                  //環境音用オーディオソースの取得
    /// <summary>
    /// Set by the first Awake, so GetInstance returns null until some controller has woken.
    /// </summary>
    private static SoundController instance;                         //SoundControllerのインスタンスを入れる変数
    private bool _isFadeOut;
    /// <summary>
    /// Keyed by clip name; when two clips share a name, the one loaded later overwrites the
    /// earlier.
    /// </summary>
    private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();	//AudioClipのデータベース
    private string _nextSEName = string.Empty;
    private string _nextRandumSEName = string.Empty;
    private string _nextBGMName = string.Empty;
    private string _nextBGMName2 = string.Empty;
    /// <summary>
    /// Volume lost per second during a fade, set by FadeOutBGM; at 0.9 a source at volume 1 reaches
    /// zero after about 1.1 seconds.
    /// </summary>
    private float _bgmFadeSpeedRate = 0.9f;

    //BGMのボリュームの設定
    public float volume = 1f;

    public static SoundController GetInstance() {          //Contorollerスクリプトを取得する関数
        return instance;
    }

    void Awake() {
        DontDestroyOnLoad(this);                            //SoundControllerはシーン遷移時に削除されなくなる
        if (instance == null) { 
            instance = this;
        } else {
            // Destroy takes effect at the end of the frame, so this duplicate still runs the
            // loading below.
            Destroy(this.gameObject);
        }
        //Resources/Audio にあるAudioClipを全て取得する
        audioClips = new Dictionary<string, AudioClip>();
        // The typed foreach casts each loaded asset, so everything under Resources/Audio must be
        // an AudioClip.
        object[] clips = Resources.LoadAll("Audio");
        foreach (AudioClip clip in clips) {
            audioClips[clip.name] = clip;
        }
    }

    //ゲーム開始
    void Start() {
        AttachSESource.volume = volume;       
    }

    //ゲーム開始時にAudioClipが櫛引されたことの検証用
    public void ReadAudioFile() {
        //Resources/Audio にあるAudioClipを全て取得する
        audioClips = new Dictionary<string, AudioClip>();
        object[] clips = Resources.LoadAll("Audio");
        foreach (AudioClip clip in clips) {
            audioClips[clip.name] = clip;
        }
    }

    /// <summary>
    /// SEの再生
    /// </summary>
    /// <param name="seName">SEの名</param>
    /// <param name="delay">ディレイ</param>
    public void PlaySE(string seName, float delay=0f) {
        if (!GameData.GetInstance().IsSE) {
            return;
        }
        AttachSESource.volume = volume;
        if (!audioClips.ContainsKey(seName)) {
            Debug.Log(seName + "という名前のSEがありません");
            return;
        }
        _nextSEName = seName;
        // DelayPlaySE reads _nextSEName only when it fires, so a second PlaySE within the delay
        // makes both pending calls play the later clip.
        Invoke("DelayPlaySE", delay);
    }

    public void PlaySEWithVolume(string seName, float vol=1f) {
        if (!GameData.GetInstance().IsSE) {
            return;
        }
        // The volume is set before the name check, so an unknown name still changes the effect
        // volume.
        AttachSESource.volume = vol;
        if (!audioClips.ContainsKey(seName)) {
            Debug.Log(seName + "という名前のSEがありません");
            return;
        }
        _nextSEName = seName;
        // Clearing loop lets a clip started by PlayLoopSEWithVolume finish its current pass
        // instead of repeating.
        AttachSESource.loop = false;
        AttachSESource.PlayOneShot(audioClips[_nextSEName]);
    }

    public void PlayLoopSEWithVolume(string seName, float vol=1f) {
        if (!GameData.GetInstance().IsSE) {
            return;
        }
        AttachSESource.volume = vol;
        if (!audioClips.ContainsKey(seName)) {
            Debug.Log(seName + "という名前のSEがありません");
            return;
        }
        _nextSEName = seName;
        // Uses clip and Play rather than PlayOneShot because loop only repeats the assigned clip.
        AttachSESource.loop = true;
        AttachSESource.clip = audioClips[_nextSEName];
        AttachSESource.Play();
    }


    void DelayPlaySE() {
        AttachSESource.PlayOneShot(audioClips[_nextSEName]);
    }

    public void stopSE() {
    }

    /// <summary>
    /// BGMの停止
    /// </summary>
    public void StopBGM() {
        AttachBGMSource.Stop();
    }

    /// <summary>
    /// BGMの再生
    /// </summary>
    /// <param name="bgmName">BGMの名</param>
    public void PlayBGMWithVolume(string bgmName, float vol) {
        // An empty name skips the lookup and replays whatever clip the source already holds.
        if (string.Empty != bgmName && !audioClips.ContainsKey(bgmName)) {
            Debug.Log(bgmName + "という名前のBGMがありません");
            return;
        }

        // A volume of 0 means keep the current volume, not mute.
        if (vol != 0f) {
            AttachBGMSource.volume = vol;
        }

        if (!AttachBGMSource.isPlaying) {
            _nextBGMName = string.Empty;
            if (string.Empty != bgmName) {
                AttachBGMSource.clip = audioClips[bgmName];
            }
            if (GameData.GetInstance().IsBGM && AttachBGMSource.isActiveAndEnabled) {
                AttachBGMSource.Play();
            }
        } else {
            //現在再生しているBGMと違うなら
            if (AttachBGMSource.clip.name != bgmName) {
                _nextBGMName = bgmName;
                if (string.Empty != bgmName) {
                    AttachBGMSource.clip = audioClips[bgmName];
                }
                if (GameData.GetInstance().IsBGM) {
                    AttachBGMSource.Play();
                }
            }
        }
    }

    public void PlayBGM(string bgmName, float fadeSpeedRate = 1f) {
        if (!audioClips.ContainsKey(bgmName)) {
            Debug.Log(bgmName + "という名前のBGMがありません");
            return;
        }

        // 徐々に変える処理、_isFadeOutを参照する
        if (!AttachBGMSource.isPlaying) {
            _nextBGMName = string.Empty;
            AttachBGMSource.clip = audioClips[bgmName];
            if (GameData.GetInstance().IsBGM) {
                AttachBGMSource.Play();
            }
        } else {
            //現在再生しているBGMと違うなら
            if (AttachBGMSource.clip.name != bgmName) {
                _nextBGMName = bgmName;
                FadeOutBGM(fadeSpeedRate);
            }
        }
    }
    
    /// <summary>
    /// BGMのフェイドアウト
    /// </summary>
    /// <param name="fadeSpeedRate">フェイドアウト速度</param>
    public void FadeOutBGM(float fadeSpeedRate = 1f) {
        // At rate 2, a source at volume 1 reaches zero after 0.5 seconds of Update frames.
        _bgmFadeSpeedRate = fadeSpeedRate;
        _isFadeOut = true;
    }
	
	// Update is called once per frame
	void Update () {
        if (!_isFadeOut) {
            return;
        }

        AttachBGMSource.volume -= Time.deltaTime * _bgmFadeSpeedRate;
        if (AttachBGMSource.volume <= 0f) {
            AttachBGMSource.Stop();
            // Volume is reset to 1 whatever level it had before the fade, so a level set by
            // PlayBGMWithVolume is not kept.
            AttachBGMSource.volume = 1.0f;
            _isFadeOut = false;

            // The source is stopped now, so PlayBGM takes its not-playing branch and starts the
            // stored clip at once.
            if (!string.IsNullOrEmpty(_nextBGMName)) {
                //推し込んだBGMがあるなら
                PlayBGM(_nextBGMName);
            }
        }
	}

    /// <summary>
    /// 環境用BGMを再生
    /// </summary>
    /// <param name="bgmName">BGMの名前</param>
    public void PlayEnvironmentalBGM(string bgmName, float vol) {
        if (string.Empty != bgmName && !audioClips.ContainsKey(bgmName)) {
            Debug.Log(bgmName + "という名前のBGMがありません");
            return;
        }

        if (vol != 0f) {
            AttachBGMSource2.volume = vol;
        }

        if (!AttachBGMSource2.isPlaying) {
            _nextBGMName2 = string.Empty;
            if (string.Empty != bgmName) {
                AttachBGMSource2.clip = audioClips[bgmName];
            }
            if (GameData.GetInstance().IsBGM) {
                AttachBGMSource2.Play();
            }
        } else {
            //現在再生しているBGMと違うなら
            if (AttachBGMSource2.clip.name != bgmName) {
                if (string.Empty != bgmName) {
                    _nextBGMName2 = bgmName;
                }
                if (string.Empty != bgmName) {
                    AttachBGMSource2.clip = audioClips[bgmName];
                }
                if (GameData.GetInstance().IsBGM) {
                    AttachBGMSource2.Play();
                }
            }
        }
    }

    
    /// <summary>
    /// 環境用BGMの停止
    /// </summary>
    public void StopEnvironmentalBGM() {
        AttachBGMSource2.Stop();
    }

    public void ResetEnvironmentalBGM() {
        // With no clip left, an empty-name call to PlayEnvironmentalBGM has nothing to replay.
        AttachBGMSource2.clip = null;
    }

    /// <summary>
    /// ランダムSEの停止
    /// </summary>
    public void StopSE() {
        // Only the random-effect source stops; sounds on AttachSESource keep playing.
        AttachRandumSESource.Stop();
    }

    public void PlayRandumSEWithVolume(string seName, float vol) {
        if (!GameData.GetInstance().IsSE) {
            return;
        }
        AttachRandumSESource.volume = vol;
        if (!audioClips.ContainsKey(seName)) {
            Debug.Log(seName + "という名前のSEがありません");
            return;
        }
        _nextRandumSEName = seName;
        AttachRandumSESource.PlayOneShot(audioClips[_nextRandumSEName]);
    }

    public void SwitchSEAudioSource(bool flg) {
        // Enables or disables the main music source, which PlayBGMWithVolume checks before
        // starting idle playback.
        AttachBGMSource.enabled = flg;
    }

    public void BGMPlayOnly() {
        // Plays the main source's current clip without checking IsBGM or the clip name.
        AttachBGMSource.Play();
    }
}
