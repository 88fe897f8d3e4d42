/*
 * Moves an object among the children of the scene object named "Points": after a pause it picks a
 * random child and lerps from its current local position, while a coroutine rerolls the speed
 * every 2 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WalksFriends : MonoBehaviour
{
    public int left, rigth, top, down, midleHeigth, midleWidth;
    private float curSpeed;

    private Vector3 toPos;
    private Vector3 startPos;

    private float range;
    /// <summary>
    /// Starts past 1 with pause at 4.3, so the first move begins after about 0.7 seconds.
    /// </summary>
    private float progress = 2.0f;
    private float pause = 4.3f;

    public Transform[] Points;

    void Start()
    {
      
        GameObject go = GameObject.Find("Points");
        Points = new Transform[go.transform.childCount];
        for(int i=0;i< Points.Length;i++)
        {
            Points[i] = go.transform.GetChild(i);
        }
        StartCoroutine(ChangeSpeed());
    }

    void Update()
    {

        if(progress>1.0f)
        {
            
            // After each arrival the object waits until pause reaches 5 seconds.
            if(pause<5.0f)
            {

                pause += Time.deltaTime;
            }
            else
            {
                pause = 0;
                progress = 0;
                toPos = Points[UnityEngine.Random.Range(0, Points.Length)].localPosition;
                startPos = this.transform.localPosition;
                range = (toPos - startPos).magnitude;
            }

        }
        else
        {

            // Dividing by range makes curSpeed units per second: range 10 at speed 2 adds 0.2 per
            // second, so the trip takes 5 seconds.
            progress += Time.deltaTime *(1.0f/ range) * curSpeed;
            this.transform.localPosition = Vector3.Lerp(startPos, toPos, progress);
        }
    }

    IEnumerator ChangeSpeed()
    {
        while(true)
        {
            curSpeed = UnityEngine.Random.Range(1.0f, 2.2f);
            yield return new WaitForSeconds(2.0f);
        }
    }



   

    private bool InAvialeblePoint(float x,float y)
    {
       return ((y < midleHeigth && y > down && x < rigth && x > left)||(y < top && y > midleHeigth && x < left && x > midleWidth));
    }


}
