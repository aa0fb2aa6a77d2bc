/*
 * Plays looping background music and pooled sound effects through AudioSources that Awake builds
 * once from the serialized pools. BGM alternates between two BgmData slots: PlayBgm starts fading
 * out the current slot, moves to the other slot and starts the new track there. Update then drives
 * both fades every frame through UpdateBgm and the shared _BgmCurve. Effect ids are pool indices,
 * and each pool can hold several sources, so PlaySe can overlap copies of one sound.
 * SetSoundSetting sets a 0 or 1 multiplier used in every BGM volume write, and can block effect
 * playback and stopping.
 */
using UnityEngine;
using System.Collections.Generic;
using LansaNo.Ext;

namespace LansaNo.Core
{
    /// <summary>
    /// ゲーム用サウンドシステム
    /// </summary>
    public abstract class SoundSystem : Singleton<SoundSystem>
    {
        /// <summary>
        /// Means "no BGM" or "no effect"; any type or bgm argument equal to it is ignored.
        /// </summary>
        private const int InvalidId = -1;

        /// BGMのフェードイン/アウト時間
        public const float FadeSec = 0.5f;

        /// <summary>にゅるっとした補間表現用</summary>
        [SerializeField] private AnimationCurve _BgmCurve;

        #region BoundVariable

        /// <summary>
        /// One entry per BGM id: Awake turns entry n into _Bgm[n], a list of Num looping sources,
        /// of which PlayBgm only ever uses the first.
        /// </summary>
        [SerializeField] private SoundPool[] _PoolBgm;
        private List<List<AudioSource>> _Bgm = new List<List<AudioSource>>();
        /// <summary>
        /// Two slots so one track can fade out while the next fades in; each slot holds the source
        /// it drives and that source's fade state.
        /// </summary>
        private BgmData[] _BgmData = new BgmData[2];
        /// <summary>
        /// Slot that holds the newest track; PlayBgm moves it 0, 1, 0, 1 and so on.
        /// </summary>
        private int _CurrentBgmIndex = 0;
        /// <summary>現在再生中のBGM</summary>
        public int PlayingBgm { get { return _PlayingBgmId; } }
        /// <summary>
        /// Id last passed to PlayBgm; only StopBgm with no index resets it to InvalidId. It is used
        /// to skip replaying the same track and to guard PauseBgm and ResumeBgm.
        /// </summary>
        private int _PlayingBgmId = InvalidId;

        /// <summary>
        /// One entry per effect type; entry n becomes _Se[n], holding Num sources that share the
        /// entry's loop flag.
        /// </summary>
        [SerializeField] private SoundPool[] _PoolSe;
        private List<List<AudioSource>> _Se = new List<List<AudioSource>>();

        /// <summary>初期音量値</summary>
        private float _DefaultBgmVolume = 1.0f;
        private bool _IsDisableSe = false;
        private bool _IsDisableBgm = false;
        /// <summary>
        /// Multiplier applied to every volume UpdateBgm writes; it starts at 0, so BGM is silent
        /// until SetSoundSetting enables it.
        /// </summary>
        private float _BgmConfigVolume = 0.0f;

        #endregion

        #region Public

        /// <summary>
        /// Only the object that Instance refers to survives; a duplicate destroys its GameObject
        /// and stops here. Each source gets its own Instantiate copy of the clip, so Num 3 gives
        /// three sources and three clip copies under one child object.
        /// </summary>
        protected virtual void Awake()
        {
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            // DontDestroyOnLoad applies to root objects, so it is called only when there is no
            // parent.
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }


            // The slots must exist before PlayBgm or UpdateBgm read them.
            for (int i = 0; i < _BgmData.Length; i++)
            {
                _BgmData[i] = new BgmData();
            }

            var bgmRoot = new GameObject("Bgm");
            bgmRoot.transform.SetParent(transform);
            foreach (var data in _PoolBgm)
            {
                var list = new List<AudioSource>();
                for (int i = 0; i < data.Num; i++)
                {
                    var source = bgmRoot.AddComponent<AudioSource>();
                    source.clip = Instantiate(data.Clip);
                    source.playOnAwake = false;
                    // BGM sources always loop, whatever the pool's IsLoop says.
                    source.loop = true;
                    list.Add(source);
                }
                _Bgm.Add(list);
            }

            var seRoot = new GameObject("Se");
            seRoot.transform.SetParent(transform);
            foreach (var data in _PoolSe)
            {
                var list = new List<AudioSource>();
                for (int i = 0; i < data.Num; i++)
                {
                    var source = seRoot.AddComponent<AudioSource>();
                    source.clip = Instantiate(data.Clip);
                    source.playOnAwake = false;
                    source.loop = data.IsLoop;
                    list.Add(source);
                }
                _Se.Add(list);
            }
        }

        /// <summary>
        /// Fades advance by Time.deltaTime, so they stall while timeScale is 0.
        /// </summary>
        private void Update()
        {
            UpdateBgm();
            UpdateSe();
        }

        /// <summary>
        /// Disabling BGM only zeroes the multiplier, so tracks keep playing silently and become
        /// audible when re-enabled. Disabling effects blocks PlaySe and StopSe.
        /// </summary>
        public void SetSoundSetting(bool enableSe, bool enableBgm)
        {
            _IsDisableSe = enableSe == false;
            _IsDisableBgm = enableBgm == false;
            _BgmConfigVolume = _IsDisableBgm ? 0.0f : 1.0f;
        }

        #endregion

        #region Unit Update

        /// <summary>
        /// Ignores InvalidId and the id already playing; time is the fade-in length in seconds, and
        /// 0 or less starts at full volume. Example: slot 0 plays id 3 and PlayBgm(5, 1) is called;
        /// slot 0 starts a 1 s fade-out, the index becomes Repeat(1, 2) = 1, and slot 1 plays
        /// _Bgm[5][0] from volume 0.
        /// </summary>
        protected void PlayBgm(int bgm, float time = 1.0f)
        {
            if (bgm == InvalidId)
                return;

            if (_PlayingBgmId == bgm)
                return;

            //	Push.
            if (_BgmData[_CurrentBgmIndex].Source != null)
            {
                if (_BgmData[_CurrentBgmIndex].Source.isPlaying)
                {
                    // Passing the explicit index keeps _PlayingBgmId, which is overwritten below
                    // anyway.
                    StopBgm(_CurrentBgmIndex, time);
                }
            }

            // With two slots, Mathf.Repeat maps 1 to 1 and 2 to 0.
            _CurrentBgmIndex = (int)Mathf.Repeat(_CurrentBgmIndex + 1, _BgmData.Length);
            // If this slot is still fading out from an earlier switch, it is cut off at once so it
            // can take the new track.
            if (_BgmData[_CurrentBgmIndex].Source != null)
            {
                if (_BgmData[_CurrentBgmIndex].Source.isPlaying)
                {
                    _BgmData[_CurrentBgmIndex].Source.Stop();
                }
            }

            _PlayingBgmId = bgm;
            var data = _BgmData[_CurrentBgmIndex];
            // bgm must index an entry of _Bgm that has at least one source.
            data.Source = _Bgm[bgm][0];
            data.Source.Play();

            //	Fade In
            if (time > 0.0f)
            {
                // Starts silent; UpdateBgm raises the volume along the curve from the next Update
                // on.
                data.Source.volume = 0.0f;
                data.CurveTimer = 0.0f;
                data.VolFade = VolumeFade.In;
                data.FadeTimer = 0.0f;
                data.FadeTimerMax = time;
            }
            else
            {
                data.VolFade = VolumeFade.None;
                // UpdateBgm rewrites this every frame in its default branch.
                data.Source.volume = _DefaultBgmVolume * _BgmConfigVolume;
            }
        }

        /// <summary>
        /// With no index it stops the current track and forgets the playing id, so that id can be
        /// played again; with an index it affects only that slot. A time of 0 or less stops at
        /// once.
        /// </summary>
        protected void StopBgm(int index = -1, float time = 1.0f)
        {
            if (index < 0)
            {
                _PlayingBgmId = InvalidId;
                index = _CurrentBgmIndex;
            }

            var data = _BgmData[index];

            //	Fade Out
            if (time > 0.0f)
            {
                data.CurveTimer = 0.0f;
                data.VolFade = VolumeFade.Out;
                data.FadeTimer = 0.0f;
                data.FadeTimerMax = time;
            }
            else
            {
                data.VolFade = VolumeFade.None;
                data.Source.Stop();
            }
        }

        /// <summary>
        /// Pauses only the current slot; a slot that is still fading out keeps playing and fading.
        /// </summary>
        public void PauseBgm()
        {
            if (_PlayingBgmId == InvalidId)
                return;

            _BgmData[_CurrentBgmIndex].Source.Pause();
        }

        public void ResumeBgm()
        {
            if (_PlayingBgmId == InvalidId)
                return;
            _BgmData[_CurrentBgmIndex].Source.UnPause();
        }

        #endregion

        #region SE

        /// <summary>
        /// Starts the first idle source in the pool for type and returns its position. It returns
        /// InvalidId when effects are disabled, every source is busy, or type has no pool, because
        /// the index exception is swallowed. Example: in a pool of 3 where sources 0 and 1 are
        /// playing, it returns 2; keep that value for StopSe and IsPlayingSe.
        /// </summary>
        public int PlaySe(int type)
        {
            if (_IsDisableSe)
                return InvalidId;

            if (type == InvalidId)
                return InvalidId;

            try
            {
                var list = _Se[type];
                int i = 0;
                foreach (var source in list)
                {
                    if (source.isPlaying)
                    {
                        i++;
                        continue;
                    }

                    source.Play();
                    return i;
                }
            }
            catch
            {

            }

            return InvalidId;
        }

        /// <summary>
        /// index is the value PlaySe returned; out-of-range pairs end in the empty catch and do
        /// nothing.
        /// </summary>
        protected void StopSe(int type, int index)
        {
            if (_IsDisableSe)
                return;

            if (type == InvalidId)
                return;

            if (index < 0)
                return;

            try
            {
                _Se[type][index].Stop();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Unlike StopSe, it still answers while effects are disabled; a bad type or index gives
        /// false.
        /// </summary>
        protected bool IsPlayingSe(int type, int index)
        {
            if (index < 0)
                return false;

            try
            {
                return _Se[type][index].isPlaying;
            }
            catch
            {

            }

            return false;
        }

        #endregion

        #region Update

        /// <summary>
        /// Each slot's volume is rewritten every frame as curve value × _DefaultBgmVolume ×
        /// _BgmConfigVolume. Example: 0.25 s into a 1 s fade-in, the curve is evaluated at 0.25; at
        /// the same point in a fade-out it is evaluated at 0.75, so one curve serves both
        /// directions.
        /// </summary>
        protected virtual void UpdateBgm()
        {
            foreach (var data in _BgmData)
            {
                if (data.Source == null)
                    continue;

                float vol = 0.0f;
                switch (data.VolFade)
                {
                    //	Fade In.
                    case VolumeFade.In:
                        data.FadeTimer += Time.deltaTime;
                        // Clamping makes the last sample land exactly at curve position 1 (0 when
                        // fading out) before the fade state clears.
                        if (data.FadeTimer >= data.FadeTimerMax)
                        {
                            data.FadeTimer = data.FadeTimerMax;
                            data.VolFade = VolumeFade.None;
                        }
                        vol = _BgmCurve.Evaluate(data.FadeTimer / data.FadeTimerMax) * _DefaultBgmVolume;
                        break;

                    //	Fade Out.
                    case VolumeFade.Out:
                        data.FadeTimer += Time.deltaTime;
                        if (data.FadeTimer >= data.FadeTimerMax)
                        {
                            data.FadeTimer = data.FadeTimerMax;
                            data.VolFade = VolumeFade.None;
                            // Once stopped, the source gets volume 0 from the default branch on
                            // later frames.
                            data.Source.Stop();
                        }
                        vol = _BgmCurve.Evaluate(1.0f - (data.FadeTimer / data.FadeTimerMax)) * _DefaultBgmVolume;
                        break;

                    //	Just.
                    default:
                        // A stopped or paused source gets volume 0.
                        if (data.Source.isPlaying)
                            vol = _DefaultBgmVolume;
                        break;
                }
                data.Source.volume = vol * _BgmConfigVolume;
            }
        }

        /// <summary>
        /// Empty here; subclasses may override it.
        /// </summary>
        protected virtual void UpdateSe()
        {

        }

        #endregion

        #region Subclass

        private enum VolumeFade
        {
            None,
            In,
            Out,
        }

        [System.Serializable]
        private class SoundPool
        {
            public AudioClip Clip;
            public bool IsLoop;
            /// <summary>
            /// Number of sources created for this clip, which bounds how many copies of the sound
            /// can overlap.
            /// </summary>
            public int Num = 1;
        }

        private class BgmData
        {
            /// <summary>
            /// Seconds elapsed in the current fade, clamped to FadeTimerMax.
            /// </summary>
            public float FadeTimer { get; set; }
            public float FadeTimerMax { get; set; }
            public VolumeFade VolFade { get; set; }
            public float CurveTimer { get; set; }//カーブ用のタイマー
            public AudioSource Source { get; set; }
        }

        #endregion
    }
}
