using System;
using UnityEngine;

/// <summary>
/// Capture of the replay into a video, as the device's screen recorder does it. The game ships no
/// screen capture for this platform, so recording is not supported and the replay's record button
/// stays off; the state and its events are kept for the replay menu.
/// </summary>
public class GameEngineRecord : GameEngineSingleton<GameEngineRecord>
{
    public static event Action onRecordStarted;
    public static event Action onRecordStopped;

    bool recording;
    bool paused;

    public bool IsRecordingSupported()
    {
        return false;
    }

    public bool IsRecording()
    {
        return recording;
    }

    public bool IsPaused()
    {
        return paused;
    }

    public void StartRecording()
    {
        if (!IsRecordingSupported()) return;

        recording = true;
        paused = false;
        if (onRecordStarted != null) onRecordStarted();
    }

    public void StopRecording()
    {
        if (!recording) return;

        recording = false;
        paused = false;
        if (onRecordStopped != null) onRecordStopped();
    }

    public void PauseRecording()
    {
        paused = recording;
    }

    public void ResumeRecording()
    {
        paused = false;
    }

    // Shows the last video; without a capture there is none.
    public void PlayLastRecording()
    {
    }
}
