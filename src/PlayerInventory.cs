/*
 * One static axe id, shared process-wide; the axe command sets it.
 */
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    public static int current_axe_id;
}
