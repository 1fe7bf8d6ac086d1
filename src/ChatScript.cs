/*
 * Keeps the last 64 chat messages in a ring buffer that survives scene loads. ChatMessage
 * broadcasts through a Photon RPC to every client, the sender included. Each client, the sender
 * included, stores the message in _ChatMessage. GetChat joins the stored messages newest first,
 * optionally only the recent ones.
 */
using UnityEngine;

public class ChatScript : Photon.MonoBehaviour {
    /// <summary>
    /// Slot the next message is written to; after 64 messages it wraps and overwrites the oldest.
    /// </summary>
    int lastMessage = 0;
    string[] messages = new string[64];
    float[] messagesTime = new float[64];
    int[] messagesParam1 = new int[64];
    int[] messagesParam2 = new int[64];

    void Start () {
	    DontDestroyOnLoad(gameObject);

        Clear();
	}

    public void Clear()
    {
        lastMessage = 0;
        for (int i = 0; i < 64; ++i)
        {
            messages[i] = string.Empty;
            // A time of -1 marks an empty slot, which both GetChat overloads treat as the end of
            // history.
            messagesTime[i] = -1.0f;
            messagesParam1[i] = 0;
            messagesParam2[i] = 0;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ChatMessage(string str, int param1, int param2)
    {
        // Outside a room the message is neither sent nor stored locally.
        if (PhotonNetwork.room == null) return;

        photonView.RPC("_ChatMessage", PhotonTargets.All, str, param1, param2);
    }

    [RPC]
    void _ChatMessage(string str, int param1, int param2, PhotonMessageInfo info)
    {
        messages[lastMessage] = str;
        messagesTime[lastMessage] = Time.time;
        messagesParam1[lastMessage] = param1;
        messagesParam2[lastMessage] = param2;

        ++lastMessage;
        if (lastMessage >= 64) lastMessage = 0;
    }

    public string GetChat()
    {
        string result = string.Empty;
        for (int i = 0; i < 64; ++i)
        {
            // Walks back from the newest; for example, with lastMessage 2 it reads slots 1, 0, 63,
            // 62 and so on.
            int currPos = lastMessage - 1 - i;
            if (currPos < 0) currPos += 64;

            if (messagesTime[currPos] == -1.0f) break;

            if (i != 0) result += "\n";
            result += messages[currPos];
        }
        return result;
    }

    public string GetChat(float lastSeconds)
    {
        string result = string.Empty;
        float lastTime = Time.time - lastSeconds;

        for (int i = 0; i < 64; ++i)
        {
            int currPos = lastMessage - 1 - i;
            if (currPos < 0) currPos += 64;

            if (messagesTime[currPos] == -1.0f) break;

            // Messages older than lastSeconds are skipped, but the scan goes on toward older
            // slots.
            if (messagesTime[currPos] < lastTime) continue;

            if (i != 0) result += "\n";
            result += messages[currPos];
        }
        return result;
    }
}
