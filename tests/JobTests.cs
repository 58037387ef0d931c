/*
 * Drives the player, game manager and launcher scripts through a Scene: keys are held in
 * Input.held and time advances one PlayerLoop.RunFrame at a time. Press and Release change the
 * held set and then run exactly one frame, so each call is followed by one step before the
 * asserts. Hit and the RPC calls go through PhotonView.RPC, which invokes the first matching
 * PunRPC method on the object's MonoBehaviours at once, so its effects are visible on the next
 * line. Tests that need a clean start mid-test assign a new Scene to s.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using Xunit;

// One test a job of the scripts, on a fresh scene each, then the rules that the jobs rest on.
public class JobTests
{
    /// <summary>
    /// xUnit creates a new JobTests for every Fact, so each test starts with its own scene.
    /// </summary>
    Scene s = new Scene();
    /// <summary>
    /// A property rather than a copy, so after s = new Scene() it refers to the new scene's player.
    /// </summary>
    PlayerMovement me => s.me;

    void Frames(int n)
    {
        // Runs nothing for n of zero or less.
        for (int i = 0; i < n; i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    void Press(params KeyCode[] keys)
    {
        // Union, so pressing a key that is already held only adds a frame.
        Input.held.UnionWith(keys);
        Frames(1);
    }

    void Release(params KeyCode[] keys)
    {
        // Releasing a key that is not held changes nothing but still runs the frame.
        Input.held.ExceptWith(keys);
        Frames(1);
    }

    void Hit(int damage)
    {
        // The attacker is set before the damage, so a lethal hit is credited to s.other, which
        // DamageKillsThenRespawns checks through its kills and coins.
        me.photonView.RPC("setAttacker", RpcTarget.All, s.other.gameObject);
        me.photonView.RPC("TakeDamage", RpcTarget.All, damage);
    }

    [Fact]
    public void SpawnSetsUpTheOwnPlayer()
    {
        PhotonNetwork.NickName = "Nick";
        Cursor.lockState = CursorLockMode.None;
        // NickName and the cursor are set before this Scene is built, so what is asserted comes
        // from spawning.
        s = new Scene();
        Assert.True(me.cam.activeSelf);
        Assert.False(s.other.cam.activeSelf);
        // Only the own player has sent ready at this point.
        Assert.Equal(1, s.gameManager.readyPlayers);
        Assert.Same(s.blueMat, me.renderer.material);
        Assert.Same(me.pistol, me.currentWeapon);
        Assert.Equal("Nick", me.nametag.text);
        Assert.False(me.canvas.gameObject.activeSelf);
        Assert.True(me.HUD.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 1, 0), me.transform.position);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // With a saved "name", the new scene's nametag shows it instead of NickName.
        PlayerPrefs.SetString("name", "Ana");
        Assert.Equal("Ana", new Scene().me.nametag.text);
        // The ready RPC sets the receiving player's nametag to the name it carries.
        s.other.photonView.RPC("ready", RpcTarget.All, "Bob");
        Assert.Equal("Bob", s.other.nametag.text);
    }

    [Fact]
    public void MovesLooksFallsAndJumpsFromTheGround()
    {
        Press(KeyCode.W);
        Frames(4);
        // W is held for five frames (one from Press, four here), and 1.2 over five frames is 0.24
        // a frame.
        Assert.Equal(1.2f, me.transform.position.z, 3);
        Assert.True(me.anim.GetBool("walking"));
        Release(KeyCode.W);
        Assert.False(me.anim.GetBool("walking"));
        Input.mouseX = 22.5f;
        // A pitch far beyond straight down, which the camera assert shows ends at straight down.
        Input.mouseY = -1000;
        Frames(2);
        Input.mouseX = Input.mouseY = 0;
        // Two frames of yaw input turn the body a quarter turn, from +z to +x.
        Assert.Equal(1, me.transform.forward.x, 3);
        Assert.Equal(-1, me.cam.transform.forward.y, 3);
        Assert.True(me.isGrounded);
        Press(KeyCode.Space);
        Frames(10);
        Assert.True(me.transform.position.y > 2);
        Release(KeyCode.Space);
        // This press comes while still airborne; 70 frames later the player rests on the ground at
        // y 1 again.
        Press(KeyCode.Space);
        Frames(70);
        Assert.Equal(1, me.transform.position.y, 3);
    }

    [Fact]
    public void CrouchHalvesSpeedAndASlideDecays()
    {
        Press(KeyCode.LeftControl);
        Assert.Equal(6, me.speed);
        // In every pose the controller's bottom stays at -1: height 2 centre 0, height 1 centre
        // -0.5, height 0.5 centre -0.75.
        Assert.Equal(new[] { 1, -0.5f }, new[] { me.controller.height, me.controller.center.y });
        Release(KeyCode.LeftControl);
        Assert.Equal(2, me.controller.height);
        Frames(50);
        Press(KeyCode.W);
        Press(KeyCode.C);
        // A slide needs W and C together and starts at 36, three times the walking 12.
        Assert.Equal(36, me.speed);
        Assert.Equal(new[] { 0.5f, -0.75f }, new[] { me.controller.height, me.controller.center.y });
        // After 125 frames the slide has ended and speed is back to 12.
        Frames(125);
        Assert.False(me.sliding);
        Assert.Equal(12, me.speed);
        Assert.Equal(2, me.controller.height);
    }

    [Fact]
    public void GoldIsPickedUpPlacedAndDroppedOnDeath()
    {
        Press(KeyCode.E);
        Release(KeyCode.E);
        Assert.True(me.pickedUp);
        Assert.False(s.gold1.activeSelf);
        Assert.Same(me.transform, s.gold1.transform.parent);
        Assert.False(s.gold1.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(RigidbodyConstraints.FreezeAll, s.gold1.GetComponent<Rigidbody>().constraints);
        Assert.True(me.pickUpIndicator.activeSelf);
        Assert.Same(s.goldMat, me.renderer.material);
        Press(KeyCode.G);
        Assert.False(me.pickedUp);
        Assert.True(s.gold1.activeSelf);
        Assert.Null(s.gold1.transform.parent);
        // A drop releases the gold at itemLocation, unfrozen with gravity and thrown at (0, 3, 3).
        Assert.Equal(me.itemLocation.position, s.gold1.transform.position);
        Assert.Equal(RigidbodyConstraints.None, s.gold1.GetComponent<Rigidbody>().constraints);
        Assert.True(s.gold1.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(new Vector3(0, 3, 3), s.gold1.GetComponent<Rigidbody>().velocity);
        Assert.Same(s.blueMat, me.renderer.material);
        // A fresh scene, so the death case starts from gold lying where it spawned.
        s = new Scene();
        Press(KeyCode.E);
        Hit(100);
        // The extra frame lets the death take effect before the gold is checked.
        Frames(1);
        Assert.False(me.pickedUp);
        Assert.True(s.gold1.activeSelf);
    }

    [Fact]
    public void ShopOpensInItsZoneAndSells()
    {
        Press(KeyCode.W);
        // About 34 frames of walking forward carry the player into the shop zone.
        Frames(33);
        Release(KeyCode.W);
        Assert.True(me.inShop);
        Press(KeyCode.B);
        Assert.True(me.shop.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        me.coins = 1000;
        me.buyImmo(100);
        me.buyStim(10);
        me.buyLights(50);
        me.buyNade(20);
        me.buySmg(100);
        Assert.True(me.smg.activeSelf && !me.pistol.activeSelf);
        me.buyAr(100);
        Assert.True(me.ar.activeSelf && !me.smg.activeSelf);
        me.buySniper(100);
        Assert.True(me.sniper.activeSelf && !me.ar.activeSelf);
        Assert.Same(me.sniper, me.currentWeapon);
        Assert.True(me.ownsImmo && me.immoBar.gameObject.activeSelf && me.ownsLightsOut);
        // 1000 minus 100, 10, 50, 20, 100, 100 and 100 leaves 520; each weapon bought hides the
        // previous one.
        Assert.Equal(new[] { 1, 1, 520 }, new[] { me.stimCount, me.amountOfNadesOwned, me.coins });
        Release(KeyCode.B);
        Assert.False(me.shop.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Walking back out of the zone closes the shop and relocks the cursor even while B stays
        // held.
        Press(KeyCode.B, KeyCode.S);
        Frames(5);
        Assert.False(me.inShop);
        Assert.False(me.shop.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void GrenadeIsHeldThenThrown()
    {
        // A free grenade, so the throw is tested without coins.
        me.buyNade(0);
        Press(KeyCode.F);
        GameObject nade = GameObject.Find("nade");
        Assert.Same(me.nadePos, nade.transform.parent);
        Assert.False(nade.GetComponent<Rigidbody>().useGravity);
        Assert.False(me.pistol.activeSelf);
        Release(KeyCode.F);
        // The throw lands one frame after the release: unparented, with gravity and a velocity of
        // (0, 0, 10).
        Frames(1);
        Assert.Null(nade.transform.parent);
        Assert.True(nade.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(new Vector3(0, 0, 10), nade.GetComponent<Rigidbody>().velocity);
        Assert.True(me.pistol.activeSelf);
        Assert.Equal("0/3", me.nadeCounter.text);
    }

    [Fact]
    public void FlashlightTogglesTheOwnOrTheOthersLight()
    {
        Frames(5);
        // The own toggle lights flashLight and lightNoVol, not the volumetric light, which the
        // other player's RPC turns on for that player.
        Press(KeyCode.T);
        Assert.True(me.flashLight.activeSelf && me.lightNoVol.activeSelf && !me.lightWithVol.activeSelf);
        Release(KeyCode.T);
        Frames(5);
        Press(KeyCode.T);
        Assert.False(me.flashEnabled || me.flashLight.activeSelf || me.lightNoVol.activeSelf);
        s.other.photonView.RPC("enableFlashLight", RpcTarget.All);
        Assert.True(s.other.lightWithVol.activeSelf && !s.other.lightNoVol.activeSelf);
    }

    [Fact]
    public void LightsOutHidesNametagsUntilTheLightsComeBack()
    {
        me.buyLights(0);
        Frames(1);
        Assert.True(me.abilityIndicator.activeSelf);
        Press(KeyCode.Alpha1);
        Release(KeyCode.Alpha1);
        Assert.False(s.gameManager.lights.activeSelf || s.gameManager.lightsOn);
        Assert.False(me.nametagObject.activeSelf || me.abilityIndicator.activeSelf || me.ownsLightsOut);
        // At 90 frames the lights are still out and nametags stay hidden; by 100 both are back.
        Frames(90);
        Assert.False(me.nametagObject.activeSelf);
        Frames(10);
        Assert.True(s.gameManager.lights.activeSelf && s.gameManager.lightsOn);
        Assert.True(me.nametagObject.activeSelf);
        // The other player's GMlights RPC turns the game manager's lights off as well.
        s.other.photonView.RPC("GMlights", RpcTarget.All);
        Assert.False(s.gameManager.lightsOn);
    }

    [Fact]
    public void StimHealsForItsTime()
    {
        me.buyStim(0);
        me.buyStim(0);
        Press(KeyCode.Q);
        // The stim's effect starts in the same frame as the press, and HP may climb past 100.
        Assert.Equal(101, me.HP);
        Release(KeyCode.Q);
        Frames(60);
        // Sixty frames bring HP to about 150; the second stim reaches about 200.
        Assert.InRange(me.HP, 150, 151);
        Assert.False(me.stimming);
        Assert.Equal("1/3", me.stimCountTxt.text);
        Press(KeyCode.Q);
        Frames(60);
        Assert.InRange(me.HP, 200, 202);
    }

    [Fact]
    public void ImmortalityLastsItsTime()
    {
        me.buyImmo(0);
        Press(KeyCode.X);
        Assert.True(me.immortal && !me.ownsImmo);
        Assert.Same(s.immoMatB, me.renderer.material);
        Frames(100);
        // Partway through, the bar shows about 3 left; after 260 frames in all the effect is over.
        Assert.InRange(me.immoBar.value, 2.9f, 3.1f);
        Frames(160);
        Assert.False(me.immortal);
        Assert.Same(s.blueMat, me.renderer.material);
        Assert.False(me.immoBar.gameObject.activeSelf);
        s = new Scene();
        Press(KeyCode.E);
        me.buyImmo(0);
        // While gold is carried, immortality keeps the gold material.
        Press(KeyCode.X);
        Assert.Same(s.goldMat, me.renderer.material);
    }

    [Fact]
    public void DamageKillsThenRespawns()
    {
        Hit(30);
        Press(KeyCode.P);
        Release(KeyCode.P);
        // After the 30 hit and the P press HP reads 69, so the Hit(69) below brings it to exactly
        // zero, which counts as a kill.
        Assert.Equal(69, me.HP);
        Assert.Equal(69, me.hpBar.value);
        Hit(69);
        Assert.Equal(new[] { 1, 10 }, new[] { s.other.kills, s.other.coins });
        Frames(2);
        Assert.True(me.dead);
        Assert.False(me.playerModel.activeSelf || me.HUD.enabled || me.mouseLook.enabled || me.controller.enabled || me.disableOnDeath.enabled);
        Assert.NotEqual(me.cameraDefaultPos.position, me.cam.transform.position);
        // After 250 frames the player has respawned at (0, 1, 0) with full HP and the camera back
        // at cameraDefaultPos.
        Frames(250);
        Assert.False(me.dead || !me.disableOnDeath.enabled);
        Assert.Equal(100, me.HP);
        Assert.Equal(new Vector3(0, 1, 0), me.transform.position);
        Assert.Equal(me.cameraDefaultPos.position, me.cam.transform.position);
    }

    [Fact]
    public void CoinsGrowWithTheTeamScore()
    {
        s.gameManager.blueScore = 2;
        // With blueScore 2, 52 frames bring the coin count to 20.
        Frames(52);
        Assert.Equal("20", me.coinCount.text);
        me.kills = 3;
        // Holding these five keys together sets coins to 9999999 and shows the kill count.
        Press(KeyCode.G, KeyCode.O, KeyCode.D, KeyCode.M, KeyCode.E);
        Assert.Equal(9999999, me.coins);
        Assert.Equal("3", GameObject.Find("killCount").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void SpawnProtectionEndsAfterItsTime()
    {
        Assert.True(me.spawnProtActive);
        Frames(150);
        Assert.False(me.spawnProtActive);
        // A respawn restarts spawn protection after it has run out.
        me.photonView.RPC("respawn", RpcTarget.All);
        Frames(1);
        Assert.True(me.spawnProtActive);
    }

    [Fact]
    public void FootstepsOnlyOnTheGround()
    {
        StringWriter output = new StringWriter();
        // Footsteps are written to the console, so the output shows which calls played one.
        System.Console.SetOut(output);
        me.PlayFootstep();
        Press(KeyCode.Space);
        Frames(5);
        me.PlayFootstep();
        // Only the first call, made on the ground, printed; the one mid-jump printed nothing.
        Assert.Equal("Player plays footstep\n", output.ToString());
    }

    [Fact]
    public void RoomListShowsRoomsAndJoinsOne()
    {
        List<RoomInfo> rooms = new List<RoomInfo> { new RoomInfo("Alpha"), new RoomInfo("Beta", true), new RoomInfo("Gamma") };
        s.launcher.OnRoomListUpdate(rooms);
        // Beta came with RemovedFromList and never entered the cache; this update removes Alpha
        // and adds Delta, while Gamma stays cached though absent from this list.
        s.launcher.OnRoomListUpdate(new List<RoomInfo> { new RoomInfo("Alpha", true), new RoomInfo("Delta") });
        List<RoomListItem> items = s.launcher.roomListContent.Cast<Transform>().Select(t => t.GetComponent<RoomListItem>()).ToList();
        // Sorted, since the dictionary's order is not something to assert on.
        Assert.Equal(new[] { "Delta", "Gamma" }, items.Select(i => i.GetComponent<TMP_Text>().text).Order());
        // Clicking the entry joins its room through Launcher.JoinRoom.
        items.Single(i => i.info.Name == "Gamma").OnCLick();
        Assert.Equal("Gamma", PhotonNetwork.CurrentRoom.Name);
    }

    [Fact]
    public void PurchasesAreRefusedWithoutCoinsOrAtTheirLimit()
    {
        me.coins = 5;
        me.buyImmo(10);
        me.buyStim(10);
        me.buyLights(10);
        me.buyNade(10);
        me.buySmg(10);
        me.buyAr(10);
        me.buySniper(10);
        // With 5 coins every 10-coin purchase is refused and nothing changes.
        Assert.Equal(new[] { 5, 0, 0 }, new[] { me.coins, me.stimCount, me.amountOfNadesOwned });
        Assert.False(me.ownsImmo || me.ownsLightsOut);
        Assert.Same(me.pistol, me.currentWeapon);
        me.coins = 100;
        for (int i = 0; i < 4; i++)
        {
            me.buyStim(1);
            me.buyNade(1);
            me.buyLights(1);
        }
        // Stims and grenades stop at 3 each and the lights ability is bought once: 100 minus 7 is
        // 93.
        Assert.Equal(new[] { 93, 3, 3 }, new[] { me.coins, me.stimCount, me.amountOfNadesOwned });
    }

    [Fact]
    public void NoGrenadeWithoutOne()
    {
        Press(KeyCode.F);
        Release(KeyCode.F);
        // Without a grenade nothing is spawned and the pistol stays out.
        Assert.Null(GameObject.Find("nade"));
        Assert.True(me.pistol.activeSelf);
    }

    [Fact]
    public void NoPickUpWithoutGoldWithinReach()
    {
        Press(KeyCode.S);
        Frames(4);
        Release(KeyCode.S);
        // After backing away, the gold is out of reach; looking straight down below does not reach
        // it either.
        Press(KeyCode.E);
        Assert.False(me.pickedUp);
        Release(KeyCode.E);
        Input.mouseY = -1000;
        Frames(1);
        Input.mouseY = 0;
        Press(KeyCode.E);
        Assert.False(me.pickedUp);
    }

    [Fact]
    public void SlideEndsOnReleaseAndWaitsForItsDelay()
    {
        Press(KeyCode.W);
        Frames(50);
        Press(KeyCode.C);
        Assert.True(me.sliding);
        Release(KeyCode.C);
        // Releasing C ends the slide at once and restores the full height.
        Assert.False(me.sliding);
        Assert.Equal(2, me.controller.height);
        Press(KeyCode.C);
        // A new press right after the release starts no slide.
        Assert.False(me.sliding);
    }
}
