// Stand-in for the Tobii Unity SDK's TobiiAPI, GazePoint and HeadPose: reports the gaze and head pose given through
// SetGaze/SetHeadPose (the example's `gaze X Y` command, or a test); no eye tracker is read.
using UnityEngine;

namespace Tobii.Gaming
{
    public static class TobiiAPI
    {
        /// <summary>How long, in unscaled seconds, a given point counts as recent (100 ms, as ShowNoGazeDetection says).</summary>
        public const float RecentSeconds = 0.1f;

        private static GazePoint _gazePoint;
        private static HeadPose _headPose;

        static TobiiAPI() => Engine.Resetting += () => { _gazePoint = default; _headPose = default; };

        public static GazePoint GetGazePoint() => _gazePoint;
        public static HeadPose GetHeadPose() => _headPose;

        /// <summary>A fresh gaze point at that screen position (pixels, origin bottom left).</summary>
        public static void SetGaze(Vector2 screenPoint) =>
            _gazePoint = new GazePoint { Screen = screenPoint, Timestamp = Time.unscaledTime, IsValid = true };

        /// <summary>A fresh head pose.</summary>
        public static void SetHeadPose(Vector3 position, Quaternion rotation) =>
            _headPose = new HeadPose { Position = position, Rotation = rotation, Timestamp = Time.unscaledTime, IsValid = true };

        internal static bool IsRecent(float timestamp) => Time.unscaledTime - timestamp <= RecentSeconds + 1e-4f;
    }

    public struct GazePoint
    {
        public Vector2 Screen { get; internal set; }
        /// <summary>When the point was given (unscaled seconds).</summary>
        public float Timestamp { get; internal set; }
        public bool IsValid { get; internal set; }
        public bool IsRecent() => IsValid && TobiiAPI.IsRecent(Timestamp);
    }

    public struct HeadPose
    {
        public Vector3 Position { get; internal set; }
        public Quaternion Rotation { get; internal set; }
        /// <summary>When the pose was given (unscaled seconds).</summary>
        public float Timestamp { get; internal set; }
        public bool IsValid { get; internal set; }
        public bool IsRecent() => IsValid && TobiiAPI.IsRecent(Timestamp);
    }
}
