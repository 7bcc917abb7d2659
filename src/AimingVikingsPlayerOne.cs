/*
 * Player one's aiming side; Instance holds the last copy woken.
 */
using UnityEngine;

public class AimingVikingsPlayerOne : AimingVikingsPlayer
{
    public static AimingVikingsPlayerOne Instance;

    private void Awake()
    {
        Instance = this;
    }
}
