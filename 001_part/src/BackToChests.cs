/*
 * Turns a mouse click or single-finger tap on a collider named "Back" into a load of the "Chests"
 * scene. Update pairs each press with its release through inputBusy, and on a press ControlBegin
 * raycasts from the press point. A "Back" hit calls GetLTB to find or create the LoadToBlack
 * object before starting its LoadScene coroutine.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackToChests : MonoBehaviour {
    /// <summary>
    /// True between a press and its release, so a new press is ignored until the current one ends.
    /// </summary>
    private bool inputBusy;
    private Vector3 firstPos;
    private Vector3 secondPos;
 
    public Transform menu;
    public LoadToBlack ltb;
    public GameObject LTBPrefab;
    public Transform loadToBlack;
    public Camera cam;
	
    static private Dictionary<string, int> bj;

    void GetLTB()
    {
        // The local ltb hides the field of the same name, which is why the last line writes
        // this.ltb.
        GameObject ltb = GameObject.Find("LoadToBlack");
        if (ltb == null)
        {
            // Spawned at the world origin only when no scene object named "LoadToBlack" exists, so
            // one instance gets reused.
            loadToBlack = (Instantiate(LTBPrefab, Vector3.zero, Quaternion.identity) as GameObject).transform;
        }
        else
        {
            loadToBlack = ltb.transform;
        }
        
        this.ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
    }

    void Update()
    {
        Time.timeScale = 1f;
        if (!inputBusy)//inputBusy=false
        {
            //鼠标
            if (Input.GetMouseButtonDown(0))
            {
                inputBusy = true;
                firstPos = Input.mousePosition;
                ControlBegin();
            }

            //手机多点触控
            int fingerNum = Input.touchCount;
            // The !inputBusy test keeps a touch from starting a second press in a frame where the
            // mouse already began one.
            if (!inputBusy && fingerNum == 1)
            {
                Touch touch = Input.touches[0];

                if (touch.phase == TouchPhase.Began)
                {
                    inputBusy = true;
                    firstPos = touch.position;
                    ControlBegin();
                }
            }
        }
        else
        {
            //鼠标
            if (Input.GetMouseButtonUp(0))
            {
                inputBusy = false;
                secondPos = Input.mousePosition;
                ControlEnded();
            }

            //手机
            int fingerNum = Input.touchCount;
            // A release is read only while exactly one finger is down.
            if (fingerNum == 1)
            {
                Touch touch = Input.touches[0];

                if (touch.phase == TouchPhase.Ended)
                {
                    inputBusy = false;
                    secondPos = touch.position;
                    ControlEnded();
                }
            }
        }
    }
    void ControlBegin()
    {
        Ray ray = cam.ScreenPointToRay(new Vector3(firstPos.x, firstPos.y, 0));
        RaycastHit m_Hit;
        // Casts at most 100 units from the camera through the press point.
        if (Physics.Raycast(ray, out m_Hit, 100))
        {
            Debug.Log(m_Hit.collider.name);
            switch (m_Hit.collider.name)
            {
                case "Back":
                    GetLTB();
                    Debug.Log("Clicked BackToChests button");
                    // GetLTB must run first, since it sets ltb for this call.
                    StartCoroutine(ltb.LoadScene("Chests"));
                    break;
                default:
                    break;
            }//End switch
        }
    }
    void ControlEnded()
    {
    }
}
