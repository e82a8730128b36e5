// Stand-in for the anti-cheat library src/ uses (namespaces CodeStage.AntiCheat.*): obscured
// int/float/bool/string values kept XOR-ed with a random key next to a plain honeypot copy, the
// detector that fires when the two disagree, and a speed-hack detector comparing the system's
// wall clock with the process's monotonic clock.
using System;
using System.Diagnostics;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    static class Crypto
    {
        internal static int NewKey() { return System.Random.Shared.Next(1, int.MaxValue); }
    }

    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        int key, hidden, fake;
        ObscuredInt(int value) { key = Crypto.NewKey(); hidden = value ^ key; fake = value; }
        int Value
        {
            get
            {
                int v = hidden ^ key;
                if (v != fake) Detectors.ObscuredCheatingDetector.Detected();
                return v;
            }
        }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Value; }
        public static ObscuredInt operator ++(ObscuredInt a) { return new ObscuredInt(a.Value + 1); }
        public static ObscuredInt operator --(ObscuredInt a) { return new ObscuredInt(a.Value - 1); }
        public bool Equals(ObscuredInt other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
    }

    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        int key, hidden;
        float fake;
        ObscuredFloat(float value) { key = Crypto.NewKey(); hidden = BitConverter.SingleToInt32Bits(value) ^ key; fake = value; }
        float Value
        {
            get
            {
                float v = BitConverter.Int32BitsToSingle(hidden ^ key);
                if (!v.Equals(fake)) Detectors.ObscuredCheatingDetector.Detected();
                return v;
            }
        }
        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.Value; }
        public static ObscuredFloat operator ++(ObscuredFloat a) { return new ObscuredFloat(a.Value + 1f); }
        public static ObscuredFloat operator --(ObscuredFloat a) { return new ObscuredFloat(a.Value - 1f); }
        public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
    }

    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        int key, hidden;
        bool fake;
        ObscuredBool(bool value) { key = Crypto.NewKey(); hidden = (value ? 1 : 0) ^ key; fake = value; }
        bool Value
        {
            get
            {
                bool v = (hidden ^ key) != 0;
                if (v != fake) Detectors.ObscuredCheatingDetector.Detected();
                return v;
            }
        }
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.Value; }
        public bool Equals(ObscuredBool other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }

    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        readonly int key;
        readonly char[] hidden;
        readonly string fake;
        ObscuredString(string value)
        {
            key = Crypto.NewKey();
            hidden = new char[value.Length];
            for (int i = 0; i < value.Length; i++) hidden[i] = (char)(value[i] ^ (key >> (i % 16)));
            fake = value;
        }
        string Value
        {
            get
            {
                char[] c = new char[hidden.Length];
                for (int i = 0; i < c.Length; i++) c[i] = (char)(hidden[i] ^ (key >> (i % 16)));
                string v = new string(c);
                if (v != fake) Detectors.ObscuredCheatingDetector.Detected();
                return v;
            }
        }
        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value?.Value; }
        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }
        public bool Equals(ObscuredString other) { return other is not null && Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredString o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value; }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    // Runs while its hidden object lives; an obscured value whose honeypot copy no longer matches
    // its decrypted value calls the callback once and stops the detector.
    public sealed class ObscuredCheatingDetector : MonoBehaviour
    {
        static ObscuredCheatingDetector instance;
        Action onDetected;

        /// <summary>Starts the detector; while one runs, a second start leaves it and its callback as they are.</summary>
        public static void StartDetection(Action callback)
        {
            if (instance != null) return;
            GameObject go = new GameObject("Obscured Cheating Detector");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<ObscuredCheatingDetector>();
            instance.onDetected = callback;
        }

        internal static void Detected()
        {
            if (instance == null || !instance.enabled) return;
            Action cb = instance.onDetected;
            Destroy(instance.gameObject);
            instance = null;
            cb?.Invoke();
        }
    }

    // Every interval it compares how far the system's wall clock went with how far the process's
    // monotonic Stopwatch went; the two running apart by more than the threshold counts as a
    // detection, a clean check clears the count, and maxFalsePositives detections in a row call
    // the callback once and stop the detector.
    public sealed class SpeedHackDetector : MonoBehaviour
    {
        const double Threshold = 0.2; // seconds, plus 20% of the interval
        static SpeedHackDetector instance;
        Action onDetected;
        float interval = 1f;
        int maxFalsePositives = 3, detections;
        readonly Stopwatch clock = Stopwatch.StartNew();
        double lastWall;
        double lastSystem = SystemSeconds();

        // A speed hack makes the process's monotonic clock run apart from the system's wall clock.
        static double SystemSeconds() { return DateTime.UtcNow.Ticks / (double)TimeSpan.TicksPerSecond; }

        /// <summary>Starts the detector; while one runs, a second start leaves it and its settings as they are.</summary>
        public static void StartDetection(Action callback, float checkInterval, int maxFalsePositives)
        {
            if (instance != null) return;
            GameObject go = new GameObject("Speed Hack Detector");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<SpeedHackDetector>();
            instance.onDetected = callback;
            instance.interval = checkInterval;
            instance.maxFalsePositives = maxFalsePositives;
        }

        void Update()
        {
            double wall = clock.Elapsed.TotalSeconds, wallDelta = wall - lastWall;
            if (wallDelta < interval) return;
            double system = SystemSeconds(), systemDelta = system - lastSystem;
            lastWall = wall;
            lastSystem = system;
            if (Math.Abs(systemDelta - wallDelta) <= Threshold + 0.2 * wallDelta) { detections = 0; return; }
            if (++detections < maxFalsePositives) return;
            Action cb = onDetected;
            Destroy(gameObject);
            instance = null;
            cb?.Invoke();
        }
    }
}
