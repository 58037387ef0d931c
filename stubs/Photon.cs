// Stand-in for Photon PUN 2 (Photon.Pun, Photon.Realtime) and its servers: this process is the only client,
// so an RPC runs at once on its own object, and joining a room makes it the current room.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : Component
    {
        // whether this client owns the object, set by the host
        public bool IsMine;

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>())
            {
                MethodInfo m = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null && m.IsDefined(typeof(PunRPC)))
                {
                    m.Invoke(script, BindingFlags.DoNotWrapExceptions, null, parameters, null);
                    return;
                }
            }
            throw new MissingMethodException("PhotonView on " + gameObject.name + " has no PunRPC method " + methodName);
        }
    }

    public class PunRPC : Attribute
    {
    }

    public enum RpcTarget
    {
        All
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList)
        {
        }
    }

    public static class PhotonNetwork
    {
        public static string NickName = "";
        public static RoomInfo CurrentRoom;

        public static void JoinRoom(string roomName) => CurrentRoom = new RoomInfo(roomName);
    }
}

namespace Photon.Realtime
{
    public class RoomInfo
    {
        public string Name;
        public bool RemovedFromList;

        public RoomInfo(string name, bool removedFromList = false)
        {
            Name = name;
            RemovedFromList = removedFromList;
        }
    }
}
