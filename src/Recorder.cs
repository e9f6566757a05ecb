using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the match as it is played, the ball's and the players' places and the sounds of each
/// frame, keeping the last thirty seconds, and plays them back for the replay menu (MenuRecord).
/// </summary>
public class Recorder : MonoBehaviour
{
    const int kMaxFrames = 60 * 30;

    class Frame
    {
        public float        delay;
        public float        gameTime;
        public Vector3[]    positions;
        public Quaternion[] rotations;
        public List<AudioClip> clips = new List<AudioClip>();
        public List<float>  volumes = new List<float>();
    }

    public AudioSource audioSource;

    // Nonzero plays back at half speed, with frames in between.
    [HideInInspector] public int  slowMo;
    [HideInInspector] public bool lastFrameInterpolated;

    Frame[] frames = new Frame[kMaxFrames];
    int     first;
    int     count;
    int     position;
    Frame   sounds = new Frame();
    List<Transform> transforms;

    Frame At(int index)
    {
        return frames[(first + index) % kMaxFrames];
    }

    // The ball first, then the players; the same objects for the whole match.
    List<Transform> Recorded()
    {
        if (transforms == null) {
            Game game = Global.global.game;
            transforms = new List<Transform> { game.ball.transform };
            foreach (Stick stick in game.stick) {
                transforms.Add(stick.transform);
            }
        }
        return transforms;
    }

    void LateUpdate()
    {
        Game game = Global.global.game;
        if (Game.playbackModeActive || game.endMatch != 0 || Time.deltaTime <= 0) return;

        List<Transform> recorded = Recorded();
        var frame = new Frame { delay = Time.deltaTime, gameTime = game.time, clips = sounds.clips, volumes = sounds.volumes };
        frame.positions = recorded.ConvertAll(t => t.position).ToArray();
        frame.rotations = recorded.ConvertAll(t => t.rotation).ToArray();
        sounds = new Frame();

        // When full, the oldest frame makes room.
        frames[(first + count) % kMaxFrames] = frame;
        if (count < kMaxFrames) {
            count++;
        } else {
            first = (first + 1) % kMaxFrames;
        }
    }

    public void RecordAudioClip(AudioClip clip, float volume)
    {
        sounds.clips.Add(clip);
        sounds.volumes.Add(volume);
    }

    // Puts the frames in order from the oldest, as playback counts them.
    public void PlaybackNormalize()
    {
        var ordered = new Frame[kMaxFrames];
        for (int i = 0; i < count; i++) {
            ordered[i] = At(i);
        }
        frames = ordered;
        first = 0;
    }

    public int PlaybackSize()
    {
        return count;
    }

    public int PlaybackPosition()
    {
        return position;
    }

    public float PlaybackGameTime(int frame = -1)
    {
        if (count == 0) return Global.global.game.time;

        return At(Mathf.Clamp(frame == -1 ? position : frame, 0, count - 1)).gameTime;
    }

    // The time the next frame took when it was recorded; true when playback is at its end.
    public bool PlaybackGetDelayOfFrame(out float delay)
    {
        if (position >= count - 1) {
            delay = 0;
            return true;
        }
        delay = At(position + 1).delay;
        return false;
    }

    public void PlaybackRewind()
    {
        position = 0;
        lastFrameInterpolated = false;
    }

    public void PlaybackSeek(int frame)
    {
        position = Mathf.Clamp(frame, 0, Mathf.Max(0, count - 1));
        lastFrameInterpolated = false;
    }

    public void PlaybackPrev()
    {
        PlaybackSeek(position - 1);
    }

    // One frame on, playing its sounds; true at the end, where loop starts over. In slow motion a
    // frame between this and the next one comes first.
    public bool PlaybackNext(bool loop)
    {
        if (slowMo != 0 && !lastFrameInterpolated && position < count - 1) {
            lastFrameInterpolated = true;
            return false;
        }
        lastFrameInterpolated = false;
        if (position >= count - 1) {
            if (loop) {
                position = 0;
            }
            return true;
        }
        position++;
        Frame frame = At(position);
        for (int i = 0; i < frame.clips.Count; i++) {
            audioSource.PlayOneShot(frame.clips[i], frame.volumes[i]);
        }
        return false;
    }

    public void PlaybackLastSeconds(float seconds)
    {
        position = Mathf.Max(0, count - 1);
        for (float t = 0; position > 0 && t < seconds; position--) {
            t += At(position).delay;
        }
        lastFrameInterpolated = false;
    }

    public void PlaybackCurrentFrame()
    {
        if (count == 0) return;

        Frame frame = At(position);
        Show(frame, frame, 0);
    }

    public void InterpolateCurrentFrame()
    {
        if (count == 0) return;

        Show(At(position), At(Mathf.Min(position + 1, count - 1)), 0.5f);
    }

    void Show(Frame from, Frame to, float t)
    {
        List<Transform> recorded = Recorded();
        for (int i = 0; i < recorded.Count && i < from.positions.Length; i++) {
            recorded[i].position = Vector3.Lerp(from.positions[i], to.positions[i], t);
            recorded[i].rotation = Quaternion.Lerp(from.rotations[i], to.rotations[i], t);
        }
    }

    public void PlaybackStopAllAudioClips()
    {
        audioSource.Stop();
    }
}
