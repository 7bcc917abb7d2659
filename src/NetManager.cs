/*
 * Server-side network manager that alternates the prefab spawned for each new player: first
 * Player_One_Net, then Player_Two_Net fitted with an axe prefab, then back to player one. Each
 * connecting client asks for one player.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetManager : NetworkManager
{
    public int chosenCharacter = 0;
    /// <summary>
    /// One counter for all connections that flips 1→2→1, so a third added player gets the
    /// player-one prefab again.
    /// </summary>
    int playerNum = 1;

    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        Debug.Log(playerNum + " OnServerAddPlayer" + PlayerInventory.current_axe_id);
        if (playerNum == 1)
        {
            playerNum = 2;
            GameObject player1 = Instantiate(Resources.Load("Player/Player_One_Net", typeof(GameObject))) as GameObject;
            NetworkServer.AddPlayerForConnection(conn, player1, playerControllerId);
        }
        else if (playerNum == 2)
        {
            GameObject player2 = Instantiate(Resources.Load("Player/Player_Two_Net", typeof(GameObject))) as GameObject;
            // The path comes from the server's current axe id; id 3, for example, loads
            // "Prefabs/Axe/NET/axe_3".
            player2.GetComponent<AimingVikingsPlayerOne_Net>().spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/NET/axe_" + PlayerInventory.current_axe_id);
            NetworkServer.AddPlayerForConnection(conn, player2, playerControllerId);
            playerNum = 1;
        }
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        // Asks the server for a player with controller id 0, which reaches OnServerAddPlayer
        // there.
        ClientScene.AddPlayer(conn, 0);
    }

}
