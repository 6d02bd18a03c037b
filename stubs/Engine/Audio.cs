// Stand-in for Unity's sound and animation players: AudioSource (the speaker: each play or stop prints one
// [audio] line naming the clip and its volume; a clip sounds for its length in simulated time), AudioClip,
// Animator (a played state whose outline names a message sends it a short fixed time later, as the clip's
// animation events would, with a parameter each: Message(arg); Message2; Entry=State plays when it becomes
// active; a state given as localPosition(x,y,z) moves the object to the pose its clip ends in)
// and RuntimeAnimatorController.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }

        /// <summary>Seconds; a blank placeholder lasts one second.</summary>
        public float length { get; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        float m_Volume = 1f;
        bool m_Playing;
        float m_StartTime;
        AudioClip m_OneShot;
        float m_OneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        /// <summary>Kept in [0, 1].</summary>
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

        /// <summary>True from Play until Stop, or until the clip's length has passed for a source that does
        /// not loop. A disabled or inactive source does not play.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (!isActiveAndEnabled || clip == null || (!loop && Time.time >= m_StartTime + clip.length))
                    m_Playing = false;
                return m_Playing;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled || clip == null) return;
            m_Playing = true;
            m_StartTime = Time.time;
            Player.Print("audio", "play " + clip.name + " vol " + Vol(volume) + (loop ? " loop" : ""));
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>Plays the clip once over whatever the source plays, at the source's volume times volumeScale.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!isActiveAndEnabled || clip == null) return;
            m_OneShot = clip;
            m_OneShotEnd = Time.time + clip.length;
            Player.Print("audio", "oneshot " + clip.name + " vol " + Vol(volume * volumeScale));
        }

        /// <summary>Stops what the source plays, its one-shots too; prints only when something was sounding.</summary>
        public void Stop()
        {
            bool playing = isPlaying;
            bool oneShot = m_OneShot != null && isActiveAndEnabled && Time.time < m_OneShotEnd;
            string name = playing ? clip.name : oneShot ? m_OneShot.name : null;
            m_Playing = false;
            m_OneShot = null;
            m_OneShotEnd = float.NegativeInfinity;
            if (name != null) Player.Print("audio", "stop " + name);
        }

        static string Vol(float v)
        {
            return Math.Round(v, 2).ToString(CultureInfo.InvariantCulture);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController() { }
    }

    public class Animator : Behaviour
    {
        /// <summary>The seconds between playing a state and its message (the clip's animation event).</summary>
        internal const float MessageDelay = 0.5f;

        /// <summary>State name to the message its clip sends; filled from the outline.</summary>
        internal Dictionary<string, string> StateMessages = new Dictionary<string, string>();
        int m_Plays;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Plays the state. Where it has a message, an active, enabled animator sends it to its
        /// object MessageDelay seconds later, unless by then another state was played or the animator was
        /// destroyed, disabled or made inactive.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            int play = ++m_Plays;
            if (!isActiveAndEnabled || stateName == null) return;
            if (!StateMessages.TryGetValue(stateName, out string message)) return;
            if (message.StartsWith("localPosition("))
            {
                // The clip animates the position; the object keeps the clip's last pose.
                float[] n = Array.ConvertAll(message.Substring(14).TrimEnd(')').Split(','), s => float.Parse(s.Trim(), CultureInfo.InvariantCulture));
                transform.localPosition = new Vector3(n[0], n[1], n[2]);
                return;
            }
            Player.Schedule(MessageDelay, () =>
            {
                if (this == null || gameObject == null || play != m_Plays || !isActiveAndEnabled) return;
                // "A(arg); B": the clip's events in order, each with its one parameter.
                foreach (string ev in message.Split(';'))
                {
                    string name = ev.Trim();
                    int open = name.IndexOf('(');
                    string arg = open < 0 ? null : name.Substring(open + 1).TrimEnd(')').Trim();
                    if (open >= 0) name = name.Substring(0, open).Trim();
                    gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
                }
            });
        }

        /// <summary>An animator that becomes active and enabled plays its controller's default state, which the
        /// outline names as Entry=State.</summary>
        internal void Enter()
        {
            if (StateMessages.TryGetValue("Entry", out string state)) Play(state);
        }
    }
}
