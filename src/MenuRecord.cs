/*
 * Drives the replay menu. On open it normalizes the recorder's playback, sizes the position slider
 * to the playback length, labels the start and end game times, and hides the HUD pause and record
 * buttons until close restores them. While autoplayBack is set and Game.playbackModeActive holds,
 * Update advances a local clock and steps the recorder one frame at a time against each frame's
 * delay. LateUpdate then shows or interpolates the current frame. Play, Record and PlayRewind
 * switch between autoplay and the screen recording held by GameEngineRecord. UpdateButtonState
 * keeps the buttons and sprites in step and is hooked to that engine's start and stop events while
 * the menu is open.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class MenuRecord : Menu
{
    // Buttons
    [Header("Buttons")]
    public Button buttonClose;
    public Button buttonPlayPause;
    public Button buttonPrev;
    public Button buttonNext;
    public Button buttonRewind;
    public Button buttonRecord;

    // Images
    public Sprite imageRecordOn;
    public Sprite imageRecordOff;
    public Sprite imagePause;
    public Sprite imagePlay;

    // Other
    public HUD        hud;
    public Recorder   recorder;
    /// <summary>
    /// Update reads this to decide whether to step frames, and UpdateButtonState reads it to pick
    /// the pause or play sprite; only PlaybackStart and PlaybackStop change it.
    /// </summary>
    public bool       autoplayBack            = false;    // If playback is running
    public Game       game;
    public Slider     sliderPosition;
    /// <summary>
    /// Seconds since the last frame step or seek; Update compares it with the recorder's delay for
    /// the current frame, and every navigation method resets it to 0.
    /// </summary>
    public float      playbackTime            = 0f;

    public Text       labelTimeStart;
    public Text       labelTimeEnd;

    // controls
    public new GameObject       controls;

    // Playback logic

    // First screen on the menu
    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        // Gives the play/pause button the initial input selection, so a joypad starts on it.
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonPlayPause.gameObject;

        // These subscriptions are paired with the removals in OnMenuClose; opening twice without
        // closing would register UpdateButtonState twice.
        GameEngineRecord.onRecordStarted += UpdateButtonState;
        GameEngineRecord.onRecordStopped += UpdateButtonState;
        game                              = Global.global.game;
        hud                               = Global.global.hud;

        UpdateButtonState();

        // Runs before PlaybackSize and PlaybackGameTime are read below, so the slider range and
        // both time labels come from the playback as it stands after normalizing.
        recorder.PlaybackNormalize();

        sliderPosition.maxValue = recorder.PlaybackSize();

        // Start and end time
        float  time  = recorder.PlaybackGameTime(0);
        // Seconds become hours:minutes and leftover seconds are dropped. For example, 3725 s gives
        // secondsOfHour 125, hour 1, minute 2, shown as "1:02".
        int    secondsOfHour = (int)time % 3600;
        int    iHour = (int)time / 3600;
        int    iMin  = secondsOfHour / 60;
        labelTimeStart.text = $"{iHour}:{iMin:00}";

        // The end label reads the game time at index PlaybackSize(), the same value used as the
        // slider's maximum.
        time        = recorder.PlaybackGameTime(recorder.PlaybackSize());
        secondsOfHour = (int)time % 3600;
        iHour       = (int)time / 3600;
        iMin        = secondsOfHour / 60;
        labelTimeEnd.text = $"{iHour}:{iMin:00}";

        if (controls.activeSelf)
        {
            // Reset replay
            PlaybackSeek(0);
        }

        game.joypad.UpdateControls();

        // Disable HUD buttons
        hud.buttonPause.gameObject.SetActive(false);
        hud.buttonRecord.gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes OnMenuOpen: restores the HUD buttons and the main camera, unsubscribes from the
    /// record events and silences playback audio before the base close, then refreshes the joypad
    /// controls for the new menu state.
    /// </summary>
    public override void OnMenuClose()
    {
        hud.buttonPause.gameObject.SetActive(true);
        hud.buttonRecord.gameObject.SetActive(true);
        game.mainCamera.gameObject.SetActive(true);
        GameEngineRecord.onRecordStarted -= UpdateButtonState;
        GameEngineRecord.onRecordStopped -= UpdateButtonState;

        recorder.PlaybackStopAllAudioClips();

        base.OnMenuClose();

        game.joypad.UpdateControls();
    }

    /// <summary>
    /// Entering playback puts the game in playback mode and rewinds the recorder; leaving stops
    /// autoplay and any running screen recording before the game leaves playback mode.
    /// </summary>
    public void OnPlayback(bool playback)
    {
        if (playback)
        {
            game.OnPlayback(true);
            recorder.PlaybackRewind();
        }
        else
        {
            PlaybackStop();
            GameEngineSingleton<GameEngineRecord>.Instance.StopRecording();
            game.OnPlayback(false);
        }
    }

    /// <summary>
    /// Resets the clock so that, if autoplay runs, the new frame waits its full delay.
    /// </summary>
    public void PlaybackPrev()
    {
        playbackTime = 0;

        recorder.PlaybackPrev();
    }

    public void PlaybackNext()
    {
        playbackTime = 0;

        recorder.PlaybackNext(false);
    }

    /// <summary>
    /// Called by OnMenuOpen and with the slider value; audio clips stop first so sounds from the
    /// old position do not carry over.
    /// </summary>
    public void PlaybackSeek(float value)
    {
        playbackTime = 0;

        recorder.PlaybackStopAllAudioClips();

        // The target frame is the given value (the slider's when it is dragged). playbackTime
        // restarts so the next frame delay is measured from zero.
        recorder.PlaybackSeek((int)value);

        UpdatePlaybackTime();
    }

    // Jump to the closest position of the last x seconds
    public void PlaybackLastSeconds(float seconds, bool slowMo)
    {
        playbackTime        = 0;

        // Normalizes first, as OnMenuOpen does, before jumping back by the given number of
        // seconds.
        recorder.PlaybackNormalize();

        // slowMo is stored as 1 or 0; Update halves the clock rate whenever it is nonzero, so each
        // frame takes twice its recorded delay.
        recorder.slowMo     = slowMo ? 1 : 0;

        recorder.PlaybackStopAllAudioClips();

        recorder.PlaybackLastSeconds(seconds);

        UpdatePlaybackTime();
    }

    public void PlaybackStart()
    {
        // Start auto-play
        autoplayBack        = true;
        playbackTime        = 0;

        UpdateButtonState();
    }

    public void PlaybackStop()
    {
        autoplayBack            = false;

        UpdateButtonState();
    }

    /// <summary>
    /// While a screen recording exists, the button pauses or resumes that recording together with
    /// autoplay; otherwise it only toggles autoplay.
    /// </summary>
    public void Play()
    {
        if (GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
        {
            if (GameEngineSingleton<GameEngineRecord>.Instance.IsPaused())
            {
                // Resume
                GameEngineSingleton<GameEngineRecord>.Instance.ResumeRecording();
                PlaybackStart();
            }
            else
            {
                // Pause
                GameEngineSingleton<GameEngineRecord>.Instance.PauseRecording();
                PlaybackStop();
            }
        }
        else
        {
            if (autoplayBack)
            {
                // Stop
                PlaybackStop();
            }
            else
            {
                // Start
                PlaybackStart();
            }
        }
        UpdateButtonState();
    }

    // Start playing again
    public void PlayRewind()
    {
        // Rewinds before starting autoplay, so the first frame is timed from a cleared clock.
        recorder.PlaybackRewind();

        PlaybackStart();

        UpdateButtonState();
    }

    public void UpdatePlaybackTime()
    {
        float time = recorder.PlaybackGameTime();

        int     secondsOfHour = (int)time % 3600;
        int     iHour = (int)time / 3600;
        int     iMin  = secondsOfHour / 60;
    }

    // Every frame
    public override void Update()
    {
        base.Update();

        if (autoplayBack && Game.playbackModeActive)
        {
            // With a deltaTime of 0.016 s, the clock gains 0.016 normally and 0.008 in slow
            // motion.
            playbackTime        += (recorder.slowMo != 0) ? Time.deltaTime * 0.5f : Time.deltaTime;

            float delay;

            // Playback is done
            if (recorder.PlaybackGetDelayOfFrame(out delay))
            {
                // Reaching the end during a screen recording goes through Record(), which in that
                // state stops autoplay, stops the recording and plays the last recording back.
                if (GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
                {
                    // Start recording
                    Record();
                }
                else
                {
                    PlaybackStop();
                }
                return;
            }

            // One 60 Hz tick, about 0.0167 s.
            float   idealTime = 1f / 60f;

            // ticksLeft counts the whole 60 Hz ticks still left before the current frame is due,
            // truncated toward zero. With delay 0.05 and clock 0.02, ticksLeft = 1, so it waits. With
            // clock 0.06, ticksLeft = 0, so it advances one frame. The loop advances 1 - ticksLeft
            // frames.
            int     ticksLeft = (int)((delay - playbackTime) / idealTime);

            // When ticksLeft >= 1 the method returns early, so the slider is not refreshed that
            // frame.
            if (ticksLeft < 1)
            {
                // Re-sync playback speed with game time
                for (; ticksLeft <= 0; ticksLeft++)
                {
                    // Go to next frame
                    if (recorder.PlaybackNext(true))
                    {
                        // PlaybackNext(true) reported the end while catching up, so the loop ends
                        // the same way as finished playback above, and the slider is not
                        // refreshed.
                        if (GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
                        {
                            // Start recording
                            Record();
                        }
                        else
                        {
                            PlaybackStop();
                        }
                        return;
                    }
                }
                // After catching up, the clock restarts at 0, and any time beyond the last frame's
                // delay is dropped.
                playbackTime        = 0;

                UpdatePlaybackTime();
            }
            else
            {
                return;
            }
        }

        // No calling OnValueChanged when we update position
        sliderPosition.onValueChanged.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);

        // Update slider position
        sliderPosition.value        = recorder.PlaybackPosition();

        // Only the first persistent listener is switched off and back on; listeners at other
        // indexes, or ones added from code, still fire on the assignment above.
        sliderPosition.onValueChanged.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.RuntimeOnly); // 2 ... use runtime only
    }

    /// <summary>
    /// Runs after every Update, so it shows the frame Update left current. It runs whenever
    /// playback mode is active, even with autoplay stopped, so a seeked frame is still displayed.
    /// </summary>
    public void LateUpdate()
    {
        if (Game.playbackModeActive)
        {
            if (recorder.lastFrameInterpolated)
            {
                // Interpolate to current position
                recorder.InterpolateCurrentFrame();
            }
            else
            {
                recorder.PlaybackCurrentFrame();
            }
        }
    }

    /// <summary>
    /// During a screen recording, navigation is locked and the record button shows its on sprite
    /// but keeps its previous interactable state; otherwise navigation is free and recording is
    /// offered only where GameEngineRecord reports support.
    /// </summary>
    public void UpdateButtonState()
    {
        if (GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
        {
            buttonPlayPause.interactable    = false;
            buttonPrev.interactable         = false;
            buttonNext.interactable         = false;
            buttonRewind.interactable       = false;
            buttonRecord.image.sprite       = imageRecordOn;
        }
        else
        {
            buttonPlayPause.interactable    = true;
            buttonPrev.interactable         = true;
            buttonNext.interactable         = true;
            buttonRewind.interactable       = true;
            buttonRecord.image.sprite       = imageRecordOff;

            if (!GameEngineSingleton<GameEngineRecord>.Instance.IsRecordingSupported())
            {
                buttonRecord.interactable   = false;
            }
            else
            {
                buttonRecord.interactable   = true;
            }
        }

        if (autoplayBack)
        {
            // Pause
            buttonPlayPause.image.sprite    = imagePause;
        }
        else
        {
            // Play
            buttonPlayPause.image.sprite    = imagePlay;
        }
    }

    /// <summary>
    /// Toggles screen recording. Starting from a finished playback rewinds first; otherwise
    /// autoplay resumes at the current frame. Either way, autoplay is running before StartRecording
    /// is called.
    /// </summary>
    public void Record()
    {
        if (GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
        {
            // Stop recording
            PlaybackStop();
            GameEngineSingleton<GameEngineRecord>.Instance.StopRecording();
            GameEngineSingleton<GameEngineRecord>.Instance.PlayLastRecording();
        }
        else
        {
            float delay;
            if (recorder.PlaybackGetDelayOfFrame(out delay))
            {
                // Playback is done, start from the beginning
                PlayRewind();
            }
            else
            {
                PlaybackStart();
            }

            // Start recording
            GameEngineSingleton<GameEngineRecord>.Instance.StartRecording();
        }

        UpdateButtonState();
    }

    // Change current shown camera
    public void OnCameraSelected(string camera)
    {

    }

    /// <summary>
    /// Clears slow motion before handing control to the HUD's record handler.
    /// </summary>
    public void OnCloseClicked()
    {
        recorder.slowMo = 0;

        hud.OnRecordClicked();
    }
}
