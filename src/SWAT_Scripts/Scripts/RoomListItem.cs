/*
 * Shows one room's name in a list entry; clicking it asks the shared Launcher to join the room
 * last passed to SetUp.
 */
using UnityEngine;
using Photon.Realtime;
using UnityEngine.UI;
using TMPro;


public class RoomListItem : MonoBehaviour
{
    [SerializeField] private TMP_Text text;
    public RoomInfo info;

    public void SetUp(RoomInfo _info)
    {
        info = _info;
        text.text = _info.Name;
    }

    public void OnCLick()
    {
        Launcher.Instance.JoinRoom(info);
    }
}
