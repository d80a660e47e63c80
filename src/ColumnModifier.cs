/*
 * Turns a lane into a repeating skill zone. SetColumn copies BulletStats[num], applies bonus level
 * 2 and takes a faint cloud color from that entry. After hatchDelay, ActuallySetColumn starts the
 * cloud particles, a matching sub-effect for skills 1, 2, 5 and 10, and a timer that fires the
 * copy through SkillMove.UseBullet. With sprayDelay 10, the first shot comes at 7.5 seconds and
 * then every 10.
 */
using UnityEngine;

public class ColumnModifier : MonoBehaviour
{
    public ParticleSystem particle;
    public SkillMove skiller;
    public float hatchDelay;
    public GameObject[] subparticles;
    public float sprayDelay = 10f;
    public Color cloudColor = Color.white;

    private int skillNum = -1;
    public BulletBonus tempBul = new BulletBonus();
    // Use this for initialization
    void Start()
    {

    }

    public void SetColumn(int num)
    {
        tempBul.Clone(GodController.BulletStats[num]);
        tempBul.ApplyBonuses(2);

        cloudColor = GodController.BulletStats[num].columnColor;
        cloudColor.a = 0.128f;
        
        Invoke("ActuallySetColumn", hatchDelay);
        skillNum = num;

    }

    private void ActuallySetColumn()
    {
        ActivateSubparticle(skillNum);
        particle.gameObject.SetActive(true);
        particle.startColor = cloudColor;
        cloudColor.a = 0.128f;
        if (!particle.isPlaying)
        {
            particle.Play();
        }
        InvokeRepeating("UseSkill", sprayDelay - 2.5f, sprayDelay);
    }

    void ActivateSubparticle(int num)
    {
        // Other skill numbers get no sub-effect, and subparticles needs at least four entries for
        // skill 10.
        switch (num)
        {
            case 1:
                subparticles[0].SetActive(true);
                break;
            case 2:
                subparticles[1].SetActive(true);
                break;
            case 5:
                subparticles[2].SetActive(true);
                break;
            case 10:
                subparticles[3].SetActive(true);
                break;

        }
    }

    void UseSkill()
    {
        skiller.UseBullet(tempBul);
    }

}
