// Stand-in for the Game Center real-time match service, not rebuilt. The host (a test or the
// example) plays the network: it sets the connected peers, reads what the game sends from outbox,
// delivers the peers' messages with deliver, answers the matchmaker request recorded here, and
// raises the match events through GameCenterMultiplayerManager's raise methods.
using System.Collections.Generic;
using UnityEngine;

public class PeerMessage {
    public string[] to;             // null = all peers
    public string objectName, methodName;
    public byte[] data;
    public bool reliable;
}

public static class GameCenterMultiplayerBinding {
    public static readonly List<string> peers = new List<string>();
    public static readonly List<PeerMessage> outbox = new List<PeerMessage>();
    public static bool matchmakerShown;

    // A new launch of the app (Host.Reset): no match, nothing sent yet.
    public static void resetHost() {
        peers.Clear();
        outbox.Clear();
        matchmakerShown = false;
    }

    public static string[] getAllConnectedPlayerIds() {
        return peers.ToArray();
    }

    public static void sendRawMessageToAllPeers(string objectName, string methodName, byte[] data, bool reliable) {
        outbox.Add(new PeerMessage { objectName = objectName, methodName = methodName, data = data, reliable = reliable });
    }

    public static void sendRawMessageToPeers(string[] playerIds, string objectName, string methodName, byte[] data, bool reliable) {
        outbox.Add(new PeerMessage { to = playerIds, objectName = objectName, methodName = methodName, data = data, reliable = reliable });
    }

    public static void showMatchmakerWithMinMaxPlayers(int min, int max) {
        Debug.Log("GameCenterMultiplayerBinding: matchmaker for " + min + " to " + max + " players");
        matchmakerShown = true;
    }

    public static void disconnectFromMatch() {
        Debug.Log("GameCenterMultiplayerBinding: disconnected from the match");
        peers.Clear();
        matchmakerShown = false;
    }

    /// <summary>
    /// Host side: a peer's message arrives, as the service passes it to the named object.
    /// </summary>
    public static void deliver(string objectName, string methodName, byte[] data) {
        GameObject.Find(objectName).SendMessage(methodName, data);
    }
}
