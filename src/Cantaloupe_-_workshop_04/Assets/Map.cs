/*
 * Central game controller, reached by other scripts through the static instance set in Start.
 * Clicking a lighthouse makes it the single lit one, and each frame updateShip accelerates the
 * ship toward it or lets drag slow it. Bottles, obstacles and the end trigger report collisions
 * here. Bottles become checkpoints and open the message panel. Obstacles kill the ship, which
 * respawns at the last checkpoint once their animation ends. The trigger starts the fix animation
 * that leads to the final screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    public static Map instance;

    public static Camera mainCamera;
    public List<Lighthouse> m_Lighthouses;
    public List<Obstacle> m_Obstacles;
    public List<Bottle> m_Bottles;
    public Ship m_Ship;
    public Transform m_StartPoint;
    public AudioSource m_AudioSwitchOn;
    public AudioSource m_AudioSwitchOff;
    public Animation m_AnimationFix;
    public Animation m_AnimationDeath;
    public ParticleSystem m_ParticlesDeath;
    public AudioSource m_AudioFixed;
    public AnimationEventListener m_FixAnimListener;

    public float m_MaxSpeed = 10.0f;
    public float m_Acceleration = 10.0f;
    public float m_Drag = 10;

    private Lighthouse m_CurrentLighthouse;
    private Transform m_Checkpoint;
    private bool m_Fixed;
    private Obstacle m_HitObstacle;
    /// <summary>
    /// Indices into m_Bottles of collected bottles, in pickup order; GameUI reads it to build the
    /// final text.
    /// </summary>
    public List<int> bottleTexts { get; set; }

    // Use this for initialization
    void Start()
    {
        instance = this;

        bottleTexts = new List<int>();

        mainCamera = Camera.main;
        // The start point is the respawn position until a bottle is collected.
        m_Checkpoint = m_StartPoint;
        m_FixAnimListener.onEvent = OnFixEvent;

        // No lighthouse is current yet, so this turns every light off.
        UpdateLights();

        SwapObstacles();
    }

    public void OnLighthouseClicked(Lighthouse lighthouse)
    {
        // Clicking the lit lighthouse switches it off; clicking another moves the light there, so
        // at most one is ever lit.
        if (m_CurrentLighthouse == lighthouse)
        {
            m_CurrentLighthouse = null;

            m_AudioSwitchOff.Play();
        }
        else
        {
            m_AudioSwitchOn.Play();

            m_CurrentLighthouse = lighthouse;
        }

        UpdateLights();
    }

    void SwapObstacles()
    {
        // Shuffles obstacles by handing out their starting positions at random without
        // replacement, so each position is used exactly once; obstacles at A, B, C might end up at
        // C, A, B.
        List<Vector3> obstaclePos = new List<Vector3>();

        for (int i = 0; i < m_Obstacles.Count; i++)
        {
            obstaclePos.Add(m_Obstacles[i].transform.position);
        }

        for (int i = 0; i < m_Obstacles.Count; i++)
        {
            int randomIndex = Random.Range(0, obstaclePos.Count);

            m_Obstacles[i].transform.position = obstaclePos[randomIndex];

            obstaclePos.RemoveAt(randomIndex);
        }
    }

    void LightsOff()
    {
        // Used on death and bottle pickup so the ship halts with no light pulling it.
        m_Ship.Stop();

        m_CurrentLighthouse = null;

        UpdateLights();
    }

    void UpdateLights()
    {
        for (int i = 0; i < m_Lighthouses.Count; i++)
        {
            m_Lighthouses[i].setLightOn(m_Lighthouses[i] == m_CurrentLighthouse);
        }
    }

    void OnFixEvent(string e)
    {
        switch (e)
        {
            case "hideMonsters":
                for (int i = 0; i < m_Obstacles.Count; i++)
                {
                    m_Obstacles[i].gameObject.SetActive(false);
                }
                break;
            case "fixed":
                m_AudioFixed.Play();
                break;
            case "done":
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Input and movement run only while no panel is open, the end has not been reached and no
        // death is pending; otherwise the ship is held still.
        if (GameUI.instance.isShowingUI() == false && m_Fixed == false && m_HitObstacle == null)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The click is converted to world space with z zeroed, then tested only against
                // colliders on the Lighthouse layer.
                Vector3 mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                mousePosition.z = 0.0f;

                //Raycast for Hit Light
                Collider2D collider = Physics2D.OverlapPoint(mousePosition, (1 << LayerMask.NameToLayer("Lighthouse")));

                //Check Hit Light
                if (collider != null && collider.GetComponent<Lighthouse>() != null)
                {
                    OnLighthouseClicked(collider.GetComponent<Lighthouse>());
                }
            }

            //update movement
            updateShip();
        }
        else
        {
            m_Ship.Stop();
        }

        // Once the fix animation finishes, the final screen opens; the activeSelf check stops it
        // from being rebuilt every frame.
        if (m_Fixed && !m_AnimationFix.isPlaying && !GameUI.instance.m_FinalScreen.gameObject.activeSelf)
        {
            GameUI.instance.ShowFinalScreen();
        }

        //if I hit something, wait till the obstacle animation is done
        if (m_HitObstacle != null && m_HitObstacle.HasFinishedPlaying())
        {
            // Clearing the obstacle re-enables input; the ship returns to the checkpoint's x and y
            // but keeps its own z.
            m_HitObstacle = null;

            Vector3 shipPos = m_Ship.transform.position;

            shipPos.x = m_Checkpoint.position.x;
            shipPos.y = m_Checkpoint.position.y;

            m_Ship.transform.position = shipPos;

            m_Ship.Respawned();
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            m_Ship.m_RigidBody.position = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    public void OnObstacleHit(Obstacle obstacle)
    {
        // Further hits are ignored until Update has handled the current death.
        if (m_HitObstacle == null)
        {
            Debug.Log("HIT " + obstacle);

            obstacle.Play();

            m_HitObstacle = obstacle;

            LightsOff();

            m_AnimationDeath.transform.position = m_Ship.transform.position;
            m_AnimationDeath.gameObject.SetActive(true);
            m_AnimationDeath.Play();

            // Stop and Clear restart the burst from scratch even if it is still emitting.
            m_ParticlesDeath.Stop();
            m_ParticlesDeath.Clear();
            m_ParticlesDeath.Play();
        }
    }

    public void OnBottleCollected(Bottle bottle)
    {
        Debug.Log("HIT " + bottle);

        // Records the bottle's slot in m_Bottles so the final screen can show its text in list
        // order.
        bottleTexts.Add(m_Bottles.IndexOf(bottle));

        LightsOff();

        // The collected bottle becomes the respawn point for later obstacle hits.
        m_Checkpoint = bottle.transform;

        bottle.gameObject.SetActive(false);

        //Show Bottle Text
        GameUI.instance.ShowBottle(bottle);
    }

    public void OnTriggerReached(Trigger trigger)
    {
        Debug.Log("the end reached");
        // m_Fixed blocks further input and movement in Update.
        m_Fixed = true;
        m_AnimationFix.Play();
    }

    void updateShip()
    {
        Vector2 direction = Vector2.zero;

        //apply acceleration
        if (m_CurrentLighthouse != null)
        {
            // The pull is a unit vector toward the lighthouse, scaled by m_Acceleration per
            // second, so speed builds up gradually instead of snapping to the target.
            direction = m_CurrentLighthouse.transform.position - m_Ship.transform.position;

            direction.Normalize();

            m_Ship.speed += direction * Time.deltaTime * m_Acceleration;

        }
        else
        {
            // Without a light, speed shrinks linearly by m_Drag per second down to zero; with drag
            // 10, a speed of 5 stops in half a second.
            m_Ship.speed = Vector2.MoveTowards(m_Ship.speed, Vector2.zero, Time.deltaTime * m_Drag);
        }

        //clamp velocity
        m_Ship.speed = Vector2.ClampMagnitude(m_Ship.speed, m_MaxSpeed);

        //apply speed
        m_Ship.m_RigidBody.velocity = m_Ship.speed;
        
        //apply rotation based on speed                
        if (m_Ship.speed.magnitude > 0)
        {
            // Atan2 gives the heading from the x axis; subtracting 90 degrees aligns it with an
            // up-facing sprite, so moving right gives -90.
            float angle = (Mathf.Atan2(m_Ship.speed.y, m_Ship.speed.x) - Mathf.PI * 0.5f) * Mathf.Rad2Deg;

            m_Ship.m_Skin.localEulerAngles = new Vector3(0, 0, angle);

            //ensure sounds playing
            if (!m_Ship.m_Engine.isPlaying)
            {
                m_Ship.m_Engine.Play();
            }

            // Pitch maps speed 0..m_MaxSpeed onto 0.5..1.0; at half the maximum speed it is 0.75.
            m_Ship.m_Engine.pitch = Mathf.InverseLerp(0.0f, m_MaxSpeed, m_Ship.speed.magnitude) * 0.5f + 0.5f;
        }
        else
        {
            if (m_Ship.m_Engine.isPlaying)
            {
                m_Ship.m_Engine.Stop();
            }
        }
    }
}
