/*
 * Matchmaking network manager built on Unity's matchmaker service. play lists public matches and
 * OnMatchList joins the first one or creates a two-player match if none exist. A successful join
 * starts a client and a successful create listens and starts a host, and OnConnect then logs which
 * role is active. joinOrCreate makes the same join-or-create choice after a five-second wait,
 * using the manager's own match list and settings. Players are spawned in the same alternating
 * one-then-two pattern as NetManager.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using System;
using System.Collections.Generic;
using System.Collections;

public class Play : NetworkManager
{
    public GameObject serverSelectCanvas;
    public GameObject mainMenu;
    int playerNum = 1;

    /// <summary>
    /// Set from this object in Start; play and joinOrCreate go through it, while the callbacks use
    /// NetworkManager.singleton.
    /// </summary>
    public NetworkManager manager;
    void Start()
    {
        manager = GetComponent<NetworkManager>();
    }

    void Update()
    {
    }
    public void play()
    {
        manager.StartMatchMaker();
        // Lists page 0 with up to 20 results, no name filter, private matches filtered out, and 0
        // for both skill value and request domain.
        manager.matchMaker.ListMatches(0, 20, "", true, 0, 0, OnMatchList);
    }

    public void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
    {
        if (success)
        {
            if (matches.Count != 0)
            {
                Debug.Log("Matches Found");
                // Always joins the first listed match. The last-but-one argument is the request
                // domain, 0 as in play(): matchmaking only pairs requests in the same domain.
                NetworkManager.singleton.matchMaker.JoinMatch(matches[0].networkId, "", "", "", 0, 0, OnMatchJoined);
            }
            else
            {
                Debug.Log("No Matches Found");
                Debug.Log("Creating Match");
                // Creates a match of size 2 that is advertised, with no password or addresses, and
                // skill and domain 0.
                NetworkManager.singleton.matchMaker.CreateMatch("Match", 2, true, "", "", "", 0, 0, OnMatchCreate);
            }
        }
        else
        {
            Debug.Log("ERROR: Match Search Failure");
        }
    }

    public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("Match Joined");

            // Starting the client with the match info connects through the matchmaker rather than
            // to an address.
            NetworkManager.singleton.StartClient(matchInfo);
            OnConnect();
        }
        else
        {
            Debug.Log("ERROR: Match Join Failure");
        }
    }

    public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("Match Created");

            NetworkServer.Listen(matchInfo, 9000);
            NetworkManager.singleton.StartHost(matchInfo);
            OnConnect();
        }
        else
        {
            Debug.Log("ERROR: Match Create Failure");
        }
    }

    public IEnumerator joinOrCreate()
    {
        yield return new WaitForSeconds(5f);
        Debug.Log("Done waiting");
        // A null matchInfo means no match has been joined or created yet, so only then does it
        // fall back to choosing.
        if (manager.matchInfo == null)
        {
            Debug.Log("Join or create?");
            if (manager.matches.Count == 0)
            {
                Debug.Log("Create");
                // Uses the manager's configured name and size instead of the fixed "Match" and 2
                // used by OnMatchList.
                manager.matchMaker.CreateMatch(manager.matchName, manager.matchSize, true, "", "", "", 0, 0, OnMatchCreate);
            }
            else
            {
                Debug.Log("Joining");
                manager.matchMaker.JoinMatch(manager.matches[0].networkId, "", "", "", 0, 0, OnMatchJoined);
            }

        }
    }

    void OnConnect()
    {
        // A host is both server and client, so it is checked as server first and logs "You are
        // Server".
        if (NetworkServer.active)
        {
            Debug.Log("You are Server");
        }
        else if (NetworkClient.active)
        {
            Debug.Log("You are Client");
        }
        else
        {
            Debug.Log("ERROR: MatchMaking Failed, Peer type is neither Client nor Server");
        }
    }

    /// <summary>
    /// Parameterless overload that only logs the current role.
    /// </summary>
    public void OnMatchJoined()
    {
        if (NetworkServer.active)
        {
            Debug.Log("OnMatchJoined are Server");
        }
        else if (NetworkClient.active)
        {
            Debug.Log("OnMatchJoined are Client");
        }
        else
        {
            Debug.Log("ERROR: OnMatchJoined Failed, Peer type is neither Client nor Server");
        }
    }

    /// <summary>
    /// Alternates Player_One_Net and Player_Two_Net with one counter shared by all connections;
    /// only player two is given an axe prefab, chosen from the server's current axe id.
    /// </summary>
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
            player2.GetComponent<AimingVikingsPlayerOne_Net>().spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/NET/axe_" + PlayerInventory.current_axe_id);
            NetworkServer.AddPlayerForConnection(conn, player2, playerControllerId);
            playerNum = 1;
        }
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        // Requests one player with controller id 0, which triggers OnServerAddPlayer on the
        // server.
        ClientScene.AddPlayer(conn, 0);
    }
}
