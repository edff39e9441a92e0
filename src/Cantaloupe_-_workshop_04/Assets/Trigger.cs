/*
 * Marks the goal: a player collision tells Map the end was reached.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider && collision.collider.tag == "Player")
        {
            Map.instance.OnTriggerReached(this);
        }
    }
}
