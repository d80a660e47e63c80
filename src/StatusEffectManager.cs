/*
 * Plays queued effect codes one at a time through the Animator's Effect parameter, releasing the
 * next only when layer 0 returns to BlankAnimation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatusEffectManager : MonoBehaviour {

	private Animator anim;
	/// <summary>
	/// Blocks a second dequeue while the animator still sits in BlankAnimation before
	/// transitioning.
	/// </summary>
	private bool newEffect = false;
	public bool isDice = false;
	private Queue<int> targetQueue = new Queue<int>();
	// Use this for initialization
	void Awake () {
		anim = GetComponent<Animator>();
	}
	void Start () {

	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(!isDice){
			if(anim.GetCurrentAnimatorStateInfo(0).IsName("BlankAnimation")){
				if(targetQueue.Count>0 && newEffect==false){
					int target = targetQueue.Dequeue();
					anim.SetInteger("Effect", target);
					newEffect = true;
				}
			}else{
				// Resetting to -1 and re-arming newEffect lets the next code through on return to
				// BlankAnimation.
				anim.SetInteger("Effect", -1);
				newEffect = false;
			}
		}
	}
	
	public void AddEffect(int num){
		targetQueue.Enqueue(num);
	}
	
	public void ChangeState(int num){
		anim.SetInteger("Effect", num);
	}
}
