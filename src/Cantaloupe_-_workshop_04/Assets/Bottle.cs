/*
 * A collectible message bottle that starts its bob animation at a random phase and reports player
 * collisions to Map.
 */
using UnityEngine;

public class Bottle : MonoBehaviour
{
    [TextArea]
    public string m_Text;
    public Animation m_Animation;

    public void Start()
    {
        m_Animation["bottleBob"].time = m_Animation["bottleBob"].length * Random.Range(0.0f, 1.0f);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider && collision.collider.tag == "Player")
        {
            Map.instance.OnBottleCollected(this);
        }
    }
}
