using UnityEngine;

public class _GameManager : MonoBehaviour
{
    //players that have sent ready
    public int readyPlayers;

    //team scores, read for coin gain
    public int blueScore;
    public int redScore;

    //lights state, read by the players for nametags
    public bool lightsOn = true;
    public bool lightOff;

    //the scene's lights object
    public GameObject lights;

    //seconds the lights stay off
    public float lightsOffTime;

    //time tracking of lights out
    float _lightsOffTime;

    public void turnOffLights()
    {
        lights.SetActive(false);
        lightsOn = false;
        lightOff = true;
        _lightsOffTime = 0;
    }
    public void Update()
    {
        if (lightOff)
        {
            _lightsOffTime += Time.deltaTime;
            if (_lightsOffTime >= lightsOffTime)
            {
                lights.SetActive(true);
                lightsOn = true;
                lightOff = false;
            }
        }
    }
}
