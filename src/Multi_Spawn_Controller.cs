/*
 * Spawns each of the two local players' characters after a delay, then either tweens the new
 * character up to a random height or, with a one-in-two chance once enough spawns have happened,
 * flags it as a block level and places a random block prefab. Start requests both spawns with no
 * delay; SpawnOne and SpawnTwo run the respawn coroutines. Both coroutines share one spawn counter
 * and one block slot. Every new block or reposition destroys the current block first, so at most
 * one spawned block is tracked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Multi_Spawn_Controller : MonoBehaviour
{
    public static Multi_Spawn_Controller Instance;

    public GameObject Player_One;
    public GameObject Player_Two;

    public GameObject[] blocks;
    GameObject block;
    /// <summary>
    /// Shared by both players and incremented before the delay, so Start's two spawns count as 1
    /// and 2.
    /// </summary>
    int countSpawn = 0;

    public static event Spawn SpawnBlocked;

    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        SpawnOne(0f);
        SpawnTwo(0f);
    }

    public void SpawnOne(float timeDelay = 1f)
    {
        StartCoroutine(RespawnOnePlayer(timeDelay));
    }
    public void SpawnTwo(float timeDelay = 1f)
    {
        StartCoroutine(RespawnTwoPlayer(timeDelay));

    }

    public IEnumerator RespawnOnePlayer(float timeDelay)
    {
        // Counted even if the game ends during the wait, which still moves the counter toward the
        // block threshold.
        countSpawn++;

        yield return new WaitForSeconds(timeDelay);

        if (!Multi_Score_Conroller.Instance.over_Game)
        {
            // The int overload excludes the maximum, so x is a whole number from -21 to -12; y is
            // always -21.
            GameObject player = Instantiate(Player_One, new Vector2(Random.Range(-21, -11), -21), Quaternion.identity);
         
            // Blocks only become possible from the seventh spawn request onward, counting both
            // players; before that every spawn is repositioned.
            if (Random.value <= 0.5f && countSpawn >= 7)
            {
                player.GetComponent<AimingVikingsPlayerOne>().IsBlockLevel = true;
                SpawnBlock();
            }
            else
            {
                SetNewPosition(player, 1);
            }
        }
    }

    public IEnumerator RespawnTwoPlayer(float timeDelay)
    {
        countSpawn++;

        yield return new WaitForSeconds(timeDelay);

        if(!Multi_Score_Conroller.Instance.over_Game) { 

        GameObject player = Instantiate(Player_Two, new Vector2(Random.Range(21, 11), -21), Quaternion.identity);
            
            if (Random.value <= 0.5f && countSpawn >= 7)
            {
                player.GetComponent<AimingVikingsPlayerTwo>().IsBlockLevel = true;
                SpawnBlock();
            }
            else
            {
                SetNewPosition(player, 2);
            }
        }
    }

    public void SpawnBlock()
    {
        if (block != null)
        {
            Destroy(block);
        }

        // Raised after the old block is marked for destruction and before the new one exists, so
        // listeners never see the replacement.
        SpawnBlocked?.Invoke();

        block = Instantiate(blocks[Random.Range(0, blocks.Length)], new Vector2(0f, -17.35f), Quaternion.identity);
    }

    public void SetNewPosition(GameObject gm, int player)
    {
        if (block != null)
        {
            Destroy(block);
        }

        // The int range gives a whole-number target y from -13 to 5, reached over half a second.
        gm.transform.DOMoveY(Random.Range(-13, 6), 0.5f);
    }

    public delegate void Spawn();
}
