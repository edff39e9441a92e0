/*
 * A hazard that reports player collisions to Map, then plays its animation and one random child
 * AudioSource; Map polls HasFinishedPlaying to know when to respawn the ship.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Obstacle : MonoBehaviour
{
    public Animation m_Animation;

    List<AudioSource> m_AudioSources;

    // Use this for initialization
    void Start()
    {
        m_AudioSources = new List<AudioSource>(GetComponentsInChildren<AudioSource>());
    }

    public void Play()
    {
        m_Animation.Play();

        // The integer Random.Range excludes its maximum, so index falls in 0..Count-1; the count
        // check covers an obstacle with no sounds.
        int index = UnityEngine.Random.Range(0, m_AudioSources.Count);

        if (m_AudioSources.Count > 0 && index >= 0)
        {
            m_AudioSources[index].Play();
        }
    }

    public bool HasFinishedPlaying()
    {
        return m_Animation.isPlaying == false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider && collision.collider.tag == "Player")
        {
            Map.instance.OnObstacleHit(this);
        }
    }
}
