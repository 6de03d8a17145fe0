using UnityEngine;
using System.Collections.Generic;

public enum AnimState{
	Complete,
	Cancel
}

public interface IAnimationDelegate{
	void AnimCallback(string animId, AnimState animState, object data = null);
}

/// <summary>
/// A move of one object to a target at a speed in world units a second, played plays times.
/// </summary>
public class MoveTo{
	public GameObject target;
	public Vector3 position;
	public float speed;
	public int plays;

	internal IAnimationDelegate animDelegate;
	internal string animId;
	internal float delay;
	internal int playsLeft;
	internal Vector3 startPos;
	internal bool started;
}

public static class AnimationManager{

	static List<MoveTo> playing = new List<MoveTo>();

	public static MoveTo MoveTo(GameObject target, Vector3 position, float speed, int plays){
		MoveTo move = new MoveTo();
		move.target = target;
		move.position = position;
		move.speed = speed;
		move.plays = plays;
		return move;
	}

	/// <summary>
	/// Starts after delay seconds from wherever the object is then; playing a move again restarts it.
	/// </summary>
	public static void Play(MoveTo move, IAnimationDelegate animDelegate, float delay, string animId){
		playing.Remove(move);
		move.animDelegate = animDelegate;
		move.animId = animId;
		move.delay = delay;
		move.playsLeft = move.plays;
		move.started = false;
		playing.Add(move);
	}

	/// <summary>
	/// Advances every playing move by one frame and tells its delegate when it arrives.
	/// </summary>
	public static void Update(){
		foreach(MoveTo move in playing.ToArray()){
			if(move.delay > 0f){
				move.delay -= Time.deltaTime;
				continue;
			}
			Transform t = move.target.transform;
			if(!move.started){
				move.started = true;
				move.startPos = t.position;
			}
			t.position = Vector3.MoveTowards(t.position, move.position, move.speed * Time.deltaTime);
			if(Vector3.Distance(t.position, move.position) > 0f){
				continue;
			}
			move.playsLeft--;
			if(move.playsLeft > 0){
				t.position = move.startPos;
				continue;
			}
			playing.Remove(move);
			move.animDelegate.AnimCallback(move.animId, AnimState.Complete);
		}
	}

	public static void RemoveAllAnims(GameObject target){
		foreach(MoveTo move in playing.ToArray()){
			if(move.target == target){
				playing.Remove(move);
				move.animDelegate.AnimCallback(move.animId, AnimState.Cancel);
			}
		}
	}
}
