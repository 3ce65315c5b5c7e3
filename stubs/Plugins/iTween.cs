// Stand-in for iTween, the tweening library: MoveTo ("position") and MoveBy ("x", "y", "z") over
// "time", in a straight line; "oncomplete" is sent to the moved object when it arrives.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float time, elapsed;
	string tweenName, oncomplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable h)
	{
		Launch(target, h, (Vector3)h["position"]);
	}

	public static void MoveBy(GameObject target, Hashtable h)
	{
		Vector3 by = new Vector3(Get(h, "x"), Get(h, "y"), Get(h, "z"));
		Launch(target, h, target.transform.position + by);
	}

	static float Get(Hashtable h, string key) { return h.ContainsKey(key) ? System.Convert.ToSingle(h[key]) : 0f; }

	static void Launch(GameObject target, Hashtable h, Vector3 destination)
	{
		iTween t = target.AddComponent<iTween>();
		t.from = target.transform.position;
		t.to = destination;
		t.time = Get(h, "time");
		t.tweenName = h["name"] as string;
		t.oncomplete = h["oncomplete"] as string;
	}

	/// <summary>Stops the tweens given this "name".</summary>
	public static void StopByName(string name)
	{
		foreach (iTween t in FindObjectsOfType<iTween>())
			if (t.tweenName == name) Destroy(t);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float k = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
		transform.position = from + (to - from) * k;
		if (k < 1) return;
		Destroy(this);
		if (oncomplete != null) gameObject.SendMessage(oncomplete);
	}
}
