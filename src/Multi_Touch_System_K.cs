/*
 * Turns each frame's touches into aiming and throwing for two players sharing one screen. Up to
 * two fingers are tracked by finger id, taken from touch indices 0 and 1 while their capture flags
 * are set. A touch that begins left of world x = 0 starts player one aiming, and one that begins
 * right of it starts player two. The drag direction relative to the start point picks which player
 * is rotated. Release launches that player's spear if the player is alive and still aiming. While
 * the game is paused nothing is read, so touch phases that happen during a pause are never seen.
 */
using UnityEngine;

public partial class Multi_Touch_System_K : MonoBehaviour
{
    /// <summary>
    /// Finger ids of the first and second tracked touches, -1 until a touch is captured.
    /// </summary>
    int fid1,fid2;
    /// <summary>
    /// pos1 and pos2 are the start and latest world points of the first tracked finger; pos3 and
    /// pos4 are the same for the second.
    /// </summary>
    Vector2 pos1, pos2, pos3, pos4;
    bool firsttap, secondtap, secondtapUp;
    void Start()
    {
        fid1 = fid2 = -1;
        firsttap = secondtap = true;
        secondtapUp = false;
    }

    void Update()
    {
        if (PauseGame.instance.isPaused)
        {
            return;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            // Any new touch re-arms both capture flags, so the ids are re-read from whatever
            // touches sit at indices 0 and 1, not kept for the fingers that went down first.
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                firsttap = secondtap = true;
            }

            Touch touch = Input.GetTouch(i);
            // Index 0 is checked before index 1 in the loop, so a flag re-armed by a touch
            // beginning at index 1 is only used for index 0 on the next frame.
            if (i == 0 && firsttap)
            {
                firsttap = false;
                fid1 = touch.fingerId;
            }
            if (i == 1 && secondtap)
            {
                secondtap = false;
                fid2 = touch.fingerId;
            }

            if (touch.fingerId == fid1)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    // Zeroing pos2.x matters because pos1 is overwritten next anyway: if no Moved
                    // phase follows, Ended compares the start point against x = 0.
                    pos1.x = 0;
                    pos2.x = 0;
                    // ScreenToWorldPoint returns a Vector3 and the z is dropped; only x is used to
                    // split the screen, and a touch at exactly x = 0 starts neither player.
                    pos1 = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    if (pos1.x < 0)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            // A continue skips only this touch; later touches in this frame are
                            // still processed.
                            continue;
                        }
                        // A player already aiming keeps aiming; either way the spear object is
                        // shown.
                        if (AimingVikingsPlayerOne.Instance.isAiming == false)
                        {
                            AimingVikingsPlayerOne.Instance.isAiming = true;
                        }
                        AimingVikingsPlayerOne.Instance.spear.SetActive(true);
                    }
                    else if (pos1.x > 0)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerTwo.Instance.isAiming == false)
                        {
                            AimingVikingsPlayerTwo.Instance.isAiming = true;
                        }
                        AimingVikingsPlayerTwo.Instance.spear.SetActive(true);
                    }
                }
                if (Input.GetTouch(i).phase == TouchPhase.Moved)
                {
                    pos2 = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    // Here the player is picked by drag direction, not by start side: dragging
                    // left drives player one, right drives player two, and no horizontal change
                    // does nothing. Example: start x -4, current x -7 rotates player one.
                    if (pos1.x > pos2.x)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerOne.Instance.isAiming == false)
                        {
                            continue;
                        }
                        // Receives both the start point and the current point, so the aim follows
                        // the whole drag vector.
                        AimingVikingsPlayerOne.Instance.RotateAimingBlog(pos1, pos2);
                    }
                    else if (pos1.x < pos2.x)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerTwo.Instance.isAiming == false)
                        {
                            continue;
                        }
                        AimingVikingsPlayerTwo.Instance.RotateAimingBlog(pos1, pos2);
                    }
                }
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    // Uses the last Moved point, or the zeroed x if the finger never moved.
                    if (pos1.x > pos2.x)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerOne.Instance.isAiming == false)
                        {
                            continue;
                        }
                        // Clearing isAiming before the launch makes the later release checks skip
                        // this player until a new touch begins.
                        AimingVikingsPlayerOne.Instance.isAiming = false;
                        AimingVikingsPlayerOne.Instance.LaunchSpear();
                    }
                    else if (pos1.x < pos2.x)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerTwo.Instance.isAiming == false)
                        {
                            continue;
                        }
                        AimingVikingsPlayerTwo.Instance.isAiming = false;
                        AimingVikingsPlayerTwo.Instance.LaunchSpear();
                    }
                    // Releasing the first finger re-arms both capture flags, while releasing the
                    // second re-arms only its own.
                    firsttap = secondtap = true;
                }
            }

            // Same handling as the first finger, using pos3 and pos4.
            if (touch.fingerId == fid2)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    pos3.x = 0;
                    pos4.x = 0;
                    pos3 = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    if (pos3.x < 0)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerOne.Instance.isAiming == false)
                        {
                            AimingVikingsPlayerOne.Instance.isAiming = true;
                        }
                        AimingVikingsPlayerOne.Instance.spear.SetActive(true);
                    }
                    else if (pos3.x > 0)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerTwo.Instance.isAiming == false)
                        {
                            AimingVikingsPlayerTwo.Instance.isAiming = true;
                        }
                        AimingVikingsPlayerTwo.Instance.spear.SetActive(true);
                    }
                }
                if (Input.GetTouch(i).phase == TouchPhase.Moved)
                {
                    pos4 = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    if (pos3.x > pos4.x)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerOne.Instance.isAiming == false)
                        {
                            continue;
                        }
                        AimingVikingsPlayerOne.Instance.RotateAimingBlog(pos3, pos4);
                    }
                    else if (pos3.x < pos4.x)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerTwo.Instance.isAiming == false)
                        {
                            continue;
                        }
                        AimingVikingsPlayerTwo.Instance.RotateAimingBlog(pos3, pos4);
                    }
                }
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    if (pos3.x > pos4.x)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerOne.Instance.isAiming == false)
                        {
                            continue;
                        }
                        AimingVikingsPlayerOne.Instance.isAiming = false;
                        AimingVikingsPlayerOne.Instance.LaunchSpear();
                    }
                    else if (pos3.x < pos4.x)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (AimingVikingsPlayerTwo.Instance.isAiming == false)
                        {
                            continue;
                        }
                        AimingVikingsPlayerTwo.Instance.isAiming = false;
                        AimingVikingsPlayerTwo.Instance.LaunchSpear();
                    }
                    // Only the second capture flag is re-armed, so the first finger's id stays in
                    // place.
                    secondtap = true;
                }
            }
        }
    }
}
