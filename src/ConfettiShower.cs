using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;

/// <summary>
/// Confetti pieces falling in mc: init() starts the shower, stop() ends it and the pieces already
/// falling land.
/// </summary>
public class ConfettiShower : MonoBehaviour
{
	public MovieClip mc = new MovieClip();

	private List<MovieClip> pieces = new List<MovieClip>();
	private bool showering;
	private float nextPieceTime;

	private const float PIECES_PER_SECOND = 20f;
	private const float FALL_SPEED = 150f;
	private const float FLOOR_Y = 620f;

	public void init()
	{
		showering = true;
		nextPieceTime = Time.time;
	}

	public void stop()
	{
		showering = false;
	}

	void Update()
	{
		while (showering && Time.time >= nextPieceTime)
		{
			MovieClip piece = new MovieClip("flas/stuff.swf:confetti");
			piece.x = Random.Range(0f, 1065f);
			piece.y = -20f;
			piece.gotoAndPlay(Random.Range(1, 10));
			mc.addChild(piece);
			pieces.Add(piece);
			nextPieceTime += 1f / PIECES_PER_SECOND;
		}

		for (int i = pieces.Count - 1; i >= 0; i--)
		{
			pieces[i].y += FALL_SPEED * Time.deltaTime;
			if (pieces[i].y > FLOOR_Y)
			{
				mc.removeChild(pieces[i]);
				pieces.RemoveAt(i);
			}
		}
	}
}
