/*
 * Holds over_Game; Instance points to the last copy woken.
 */
using UnityEngine;

public class Multi_Score_Conroller : MonoBehaviour
{
    public static Multi_Score_Conroller Instance;

    public bool over_Game;

    private void Awake()
    {
        Instance = this;
    }
}
