/*
 * Sets the tower Animator's TowerState integer. For death mode 2, half a second later it also
 * moves the tower forward and spawns the death particle effect just behind and below it.
 */
using UnityEngine;

public class TowerAnimControl : MonoBehaviour {

    private Animator anim;

    public ParticleSystem deathFX;
    public GameObject deathNotice;

    // Use this for initialization
    void Start()
    {
        anim = this.gameObject.GetComponent<Animator>();
        SetAnimation(0);
    }

    void Test() {
        Debug.Log("IN TEST");
        SetAnimation(2);
    }

    public void SetAnimation(int mode)
    {
        anim.SetInteger("TowerState", mode);
        // Both delayed calls use the same 0.5 s delay, so the move and the smoke come together
        // once the death animation has had time to start.
        if (mode == 2) {
            Invoke("MoveDown",0.5f);
            Invoke("SpawnSmoke",0.5f);
        }
    }

    void MoveDown() {
        transform.position += ( Vector3.forward * 0.666f);
    }

    
    public void SpawnSmoke()
    {

        Instantiate(deathFX, (this.transform.position + Vector3.back * 0.333f +Vector3.down * 1f), Quaternion.identity);

    }
}
