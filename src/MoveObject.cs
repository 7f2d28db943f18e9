/*
 * Spins the object about its Y axis at a constant idle speed, and lets a horizontal mouse drag
 * take over the spin. Each frame, Update handles the button state, then computes the speed, then
 * applies it. While dragging, the speed follows the mouse's per-frame movement. After release, the
 * speed eases back toward the idle speed, whose direction is flipped to match the last drag
 * direction.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour
{

    bool dragging;
    Vector2 posButton = Vector2.zero;
    Vector3 dragVelocity = Vector3.zero;

    public float rotateVelocity = 200.0f;

    Vector3 initDragVelocity;
    float lastDirection;

    void Awake()
    {
        useGUILayout = false;
    }

    void Start()
    {
        // With the default rotateVelocity of 200, the idle speed is 0.2 degrees per frame.
        dragVelocity = new Vector3(0, 0.001f * rotateVelocity, 0);
        initDragVelocity = dragVelocity;
        lastDirection = Mathf.Sign(initDragVelocity.y);
    }

    void Update()
    {
        detectClick();

        calculateVelocity();

        rotateObject();
    }

    void rotateObject()
    {
        // The velocity is subtracted and applied once per frame, so a positive y value turns the
        // object the other way.
        transform.eulerAngles += (dragVelocity * -1);
    }


    void calculateVelocity()
    {
     

        if (dragging)
        {
            float dX = Input.mousePosition.x - posButton.x;

            // Moves under one pixel leave lastDirection unchanged, so pausing before release keeps
            // the last real direction.
            if (Mathf.Abs(dX) >= 1.0f)
            {
                lastDirection = Mathf.Sign(dX);
            }

            // Example: a move of 96 px on a 1920 px wide screen gives 0.05 × 200 = 10 degrees for
            // that frame.
            dragVelocity = new Vector3(0f, (dX / Screen.width) * rotateVelocity, 0f);
            posButton = Input.mousePosition;
        }
        else
        {
            // Each frame moves the speed part of the way toward the idle value, scaled by the
            // frame time.
            dragVelocity = Vector3.Slerp(dragVelocity, initDragVelocity, Time.deltaTime);
        }

        dragVelocity.x = 0f;
        dragVelocity.z = 0f;
    }

    void detectClick()
    {
     

        if (Input.GetMouseButtonDown(0) && dragging == false)
        {
            dragging = true;
            posButton = Input.mousePosition;
        }
        else
            if (Input.GetMouseButtonUp(0) && dragging == true)
            {
                // Keeps the idle magnitude but takes its sign from the last drag.
                initDragVelocity.y = Mathf.Abs(initDragVelocity.y) * lastDirection;
                dragging = false;
            }
    }

}
