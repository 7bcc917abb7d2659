/*
 * Network-side component holding only a spear_bullet object reference.
 */
using UnityEngine;
using UnityEngine.Networking;

public class AimingVikingsPlayerOne_Net : NetworkBehaviour
{
    public GameObject spear_bullet;
}
