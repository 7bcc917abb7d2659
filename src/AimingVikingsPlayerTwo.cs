/*
 * Player two's aiming side; Instance holds the last copy woken.
 */
using UnityEngine;

public class AimingVikingsPlayerTwo : AimingVikingsPlayer
{
    public static AimingVikingsPlayerTwo Instance;

    private void Awake()
    {
        Instance = this;
    }
}
