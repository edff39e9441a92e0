/*
 * Holds the ship's physics body, visuals and engine sound; Map sets speed and velocity each frame,
 * while Stop zeroes both and silences the engine.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{
    public Rigidbody2D m_RigidBody;
    public ParticleSystem m_Particles;
    public Transform m_Skin;
    public AudioSource m_Engine;

    public Vector2 speed { get; set; }

    public void Stop()
    {
        m_RigidBody.velocity = Vector2.zero;
        speed = Vector2.zero;
        m_Engine.Stop();
    }

    public void Respawned()
    {
        m_Particles.Stop();
        m_Particles.Clear();
        m_Particles.Play();
    }
}
