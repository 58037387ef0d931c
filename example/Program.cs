// The host's part: in Unity the engine runs the frames and takes the player's input, and Photon carries the other
// player's calls. Here they come as commands on standard input, one a line (see the README).
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

// Set before the Scene is built, because its constructor already runs the first frame of the
// scripts.
PhotonNetwork.NickName = "Player1";
Scene scene = new Scene();
PlayerMovement me = scene.me;
// Counts frames including the one run by the Scene constructor, so after "frames 49" it is 50 and
// t prints 50 × 0.02 = 1.00 s.
int frame = 1;
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (w.FirstOrDefault())
        {
            case "press":
                // Key names must be KeyCode members; an unknown name throws ArgumentException,
                // reported as a bad command, but keys before it on the line stay pressed.
                w.Skip(1).ToList().ForEach(k => Input.held.Add(Enum.Parse<KeyCode>(k)));
                break;
            case "release":
                w.Skip(1).ToList().ForEach(k => Input.held.Remove(Enum.Parse<KeyCode>(k)));
                break;
            case "mouse":
                Input.mouseX = float.Parse(w[1]);
                Input.mouseY = float.Parse(w[2]);
                break;
            case "frames":
                // A count of zero or less runs no frame but still prints the state line.
                for (int i = int.Parse(w[1]); i > 0; i--)
                {
                    PlayerLoop.RunFrame();
                    // the walk animation's event
                    if (++frame % 20 == 0 && me.anim.GetBool("walking"))
                    {
                        me.PlayFootstep();
                    }
                }
                Console.WriteLine($"t={frame * Time.deltaTime:0.00} pos={me.transform.position} hp={me.HP} dead={me.dead} coins={me.coins} " +
                    $"kills={me.kills} weapon={me.currentWeapon.name} nades={me.amountOfNadesOwned}/{me.maxNades} stims={me.stimCount}/{me.maxStims} " +
                    $"immortal={me.immortal} protected={me.spawnProtActive} flashlight={me.flashEnabled} shop={me.shop.activeSelf} " +
                    $"cursor={Cursor.lockState} gold={me.pickedUp} lights={scene.gameManager.lightsOn} nametag={me.nametagObject.activeSelf} " +
                    $"material={me.renderer.material.name} name={me.nametag.text} ready={scene.gameManager.readyPlayers}");
                break;
            // The method is called with one int parsed from the third word; a missing word ends in
            // the IndexOutOfRangeException handler.
            case "click" when w[1].StartsWith("buy") && typeof(PlayerMovement).GetMethod(w[1]) != null:
                // a shop button takes clicks only while the shop panel is shown
                if (me.shop.activeInHierarchy)
                {
                    typeof(PlayerMovement).GetMethod(w[1]).Invoke(me, new object[] { int.Parse(w[2]) });
                }
                else
                {
                    Console.WriteLine("the shop is closed");
                }
                break;
            case "hit":
                // hit makes the other player attack this one; shoot is the reverse.
                Shoot(scene.other, me, int.Parse(w[1]));
                break;
            case "shoot":
                Shoot(me, scene.other, int.Parse(w[1]));
                break;
            // A colour other than blue or red matches no case and reaches default as an unknown
            // command.
            case "score" when w[1] == "blue":
                scene.gameManager.blueScore = int.Parse(w[2]);
                break;
            case "score" when w[1] == "red":
                scene.gameManager.redScore = int.Parse(w[2]);
                break;
            case "rooms":
                scene.launcher.OnRoomListUpdate(w.Skip(1).Select(n => new RoomInfo(n)).ToList());
                Console.WriteLine("rooms: " + string.Join(", ", Items().Select(i => i.GetComponent<TMP_Text>().text)));
                break;
            case "join":
                // Rooms are matched by the text shown on their list item.
                RoomListItem item = Items().FirstOrDefault(i => i.GetComponent<TMP_Text>().text == w[1]);
                item?.OnCLick();
                Console.WriteLine(item == null ? "no room " + w[1] + " in the list" : "joined " + PhotonNetwork.CurrentRoom.Name);
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        // Any other exception is not caught here and ends the program.
        Console.WriteLine("bad command: " + line);
    }
}

// Yields the RoomListItem of each child under the room list, or null for a child without one.
IEnumerable<RoomListItem> Items()
{
    foreach (Transform t in scene.launcher.roomListContent)
    {
        yield return t.GetComponent<RoomListItem>();
    }
}

// The attacker is set before TakeDamage runs, so TakeDamage can read it.
void Shoot(PlayerMovement from, PlayerMovement to, int damage)
{
    to.photonView.RPC("setAttacker", RpcTarget.All, from.gameObject);
    to.photonView.RPC("TakeDamage", RpcTarget.All, damage);
}
