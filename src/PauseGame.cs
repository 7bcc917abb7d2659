/*
 * Holds isPaused; instance points to the last copy woken.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
    public static PauseGame instance;

    public bool isPaused;

    private void Awake()
    {
        instance = this;
    }
}
