/*
 * Each frame pins four UI objects to the four screen corners in pixel coordinates, keeping this
 * object's z.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISprites : MonoBehaviour
{

    public GameObject leftUI;
    public GameObject rightUI;
    public GameObject reloadUI;
    public GameObject healthUI;
    public GameObject pauseUI;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // All four positions start as copies of this transform's position, so only x and y are
        // changed.
        Vector3 uiPos0 = transform.position;
        Vector3 uiPos1 = transform.position;
        Vector3 uiPos2 = transform.position;
        Vector3 uiPos3 = transform.position;

        // In either orientation, corner 0 is bottom-left, 1 is bottom-right, 2 is top-right and 3
        // is top-left; on a 1080x1920 screen, corner 2 is (1080, 1920).
        if (Screen.height > Screen.width)
        {

            uiPos0.x = 0.0f;
            uiPos0.y = 0.0f;

            uiPos1.x = Screen.width;
            uiPos1.y = 0.0f;
            
            uiPos2.x = Screen.width;
            uiPos2.y = Screen.height;

            uiPos3.x = 0.0f;
            uiPos3.y = Screen.height;
        }

        else
        {

            uiPos0.x = 0.0f;
            uiPos0.y = 0.0f;

            uiPos1.x = Screen.width;
            uiPos1.y = 0.0f;
            
            uiPos2.x = Screen.width;
            uiPos2.y = Screen.height;

            uiPos3.x = 0.0f;
            uiPos3.y = Screen.height;

        }

        // The left, right, health and pause objects take corners 0 to 3, in that order.
        leftUI.transform.position = uiPos0;
        rightUI.transform.position = uiPos1;
        healthUI.transform.position = uiPos2;
        pauseUI.transform.position = uiPos3;


    }
}
