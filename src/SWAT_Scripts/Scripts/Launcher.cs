using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class Launcher : MonoBehaviourPunCallbacks
{
    //the launcher of the scene
    public static Launcher Instance;

    //room list parent
    public Transform roomListContent;

    //room list entry
    public GameObject roomListItemPrefab;

    //the open rooms by name, kept across updates that carry only the rooms that changed
    public Dictionary<string, RoomInfo> cachedRoomList = new Dictionary<string, RoomInfo>();

    public void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// An update lists only the rooms that changed, so the whole list is redrawn from the cache,
    /// which still holds the rooms left out of this update.
    /// </summary>
    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        // Old entries go first so that each cached room is drawn only once.
        foreach (Transform trans in roomListContent)
        {
            Destroy(trans.gameObject);
        }
        foreach (RoomInfo info in roomList)
        {
            if (!info.RemovedFromList)
            {
                cachedRoomList[info.Name] = info;
            }
            else
            {
                cachedRoomList.Remove(info.Name);
            }
        }
        foreach (RoomInfo info in cachedRoomList.Values)
        {
            Instantiate(roomListItemPrefab, roomListContent).GetComponent<RoomListItem>().SetUp(info);
        }
    }
    public void JoinRoom(RoomInfo info)
    {
        PhotonNetwork.JoinRoom(info.Name);
    }
}
