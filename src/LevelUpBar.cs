using UnityEngine;

/// <summary>
/// Shows one sprite per upgrade level from spriteList.
/// </summary>
public class LevelUpBar : MonoBehaviour {

	public Sprite[] spriteList;

	public SpriteRenderer render;

	// Use this for initialization
	void Awake () {
		render = gameObject.GetComponent<SpriteRenderer>();
	}
	
	public void SetSprite(int num)
	{
		//set image on current gameobject

		if (num >= spriteList.Length)
		{ num = spriteList.Length-1; }

		render.sprite = spriteList[num];
	}
}
