// Stand-in for FlashMovieClip, the component that plays Flash animations on scene objects, and
// its TubeEvent. The animations are blank placeholders named by label: each lasts the frames that
// host/ gives it (SetLength), or DefaultLength. Every animation that starts is printed, and so is a
// jump to a label the clip does not show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TubeEvent
{
	public string label;
	public FlashMovieClip target;
}

public class FlashMovieClip : MonoBehaviour
{
	public delegate void AnimationFinishCallback(TubeEvent e);
	public const int DefaultLength = 20;

	// The timeline: each label with its first frame and length, in order.
	[SerializeField]
	List<string> labels = new List<string>();
	[SerializeField]
	List<int> lengths = new List<int>();

	readonly List<KeyValuePair<string, bool>> queue = new List<KeyValuePair<string, bool>>();
	readonly Dictionary<string, AnimationFinishCallback> finishCallbacks = new Dictionary<string, AnimationFinishCallback>();
	int frame;
	int endFrame;
	bool looping;
	string playingLabel;

	public bool visible = true;
	public bool isPlaying { get; private set; }
	public int curFrame { get { return frame; } }
	public int numFrames { get { return lengths.Sum(); } }
	public string currentFrameLabel
	{
		get
		{
			int start = 0;
			for (int i = 0; i < labels.Count; i++)
			{
				if (frame < start + lengths[i]) return labels[i];
				start += lengths[i];
			}
			return labels.LastOrDefault();
		}
	}

	/// <summary>host/: gives a label its number of frames, as the animation's art would.</summary>
	public void SetLength(string label, int frames)
	{
		int i = labels.IndexOf(label);
		if (i < 0) { labels.Add(label); lengths.Add(frames); }
		else lengths[i] = frames;
	}

	int StartOf(string label)
	{
		if (!labels.Contains(label)) SetLength(label, DefaultLength);
		int i = labels.IndexOf(label);
		return lengths.Take(i).Sum();
	}

	public void play(string label) { play(label, false); }

	public void play(string label, bool loop)
	{
		frame = StartOf(label);
		endFrame = frame + lengths[labels.IndexOf(label)] - 1;
		Begin(label, loop);
	}

	public void play(int startFrame)
	{
		frame = startFrame;
		endFrame = numFrames - 1;
		Begin(null, false);
	}

	void Begin(string label, bool loop)
	{
		playingLabel = label;
		looping = loop;
		isPlaying = true;
		PlayerLoop.Log("anim " + name + ": " + (label ?? "from frame " + frame) + (loop ? " (loop)" : ""));
	}

	public void playQueued(string label) { playQueued(label, false); }
	public void playQueued(string label, bool loop) { queue.Add(new KeyValuePair<string, bool>(label, loop)); }

	public void gotoAndStop(string label)
	{
		if (label != currentFrameLabel) PlayerLoop.Log("anim " + name + ": " + label);
		gotoAndStop(StartOf(label));
	}
	public void gotoAndStop(int frameNumber)
	{
		frame = frameNumber;
		isPlaying = false;
	}

	public void addAnimationFinishCallback(string label, AnimationFinishCallback callback)
	{
		AnimationFinishCallback existing;
		finishCallbacks.TryGetValue(label, out existing);
		finishCallbacks[label] = existing + callback;
	}

	void Update()
	{
		if (isPlaying)
		{
			if (frame < endFrame) frame++;
			else if (looping) frame = StartOf(playingLabel);
			else
			{
				isPlaying = false;
				AnimationFinishCallback callback;
				if (playingLabel != null && finishCallbacks.TryGetValue(playingLabel, out callback))
					callback(new TubeEvent { label = playingLabel, target = this });
			}
		}
		if (!isPlaying && queue.Count > 0)
		{
			KeyValuePair<string, bool> next = queue[0];
			queue.RemoveAt(0);
			play(next.Key, next.Value);
		}
	}
}
