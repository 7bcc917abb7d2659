/*
 * Registers itself as the static Instance when started and syncs no state: OnSerialize reports
 * that nothing was written and OnDeserialize reads nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Multiplayer_Spawner : NetworkBehaviour
{
    public static Multiplayer_Spawner Instance;
  
    void Start()
    {
        Instance = this;
    }

    void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
