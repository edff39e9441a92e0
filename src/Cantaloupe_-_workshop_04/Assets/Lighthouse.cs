/*
 * Toggles the lighthouse's light object; Map sets this for each lighthouse.
 */
using UnityEngine;

public class Lighthouse : MonoBehaviour
{
    public GameObject m_Light;

    public void setLightOn(bool on)
    {
        m_Light.SetActive(on);
    }
}
