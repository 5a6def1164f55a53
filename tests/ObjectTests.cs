/*
 * Checks scene-object behaviours by building them in code and asserting on transforms, activity
 * and names after frames. TargetProxy chains let components reach a GameObject through other
 * proxies, while VisibleGroup, ClothDisplayElement and ActiveAble toggle object activity.
 * GameObjectManager and DeepClone make named copies under a parent. The timed tests use Host.Run
 * and compare positions, scales and depths against values reached at known times, covering
 * following, syncing, scaling, inflating, look-at turns, projectile arcs, expiring emitter copies
 * and queued floating numbers.
 */
using System.Linq;
using UnityEngine;
using synctools;
using Xunit;

public class ObjectTests : WorldTest
{
    static TargetProxy Proxy(GameObject target)
    {
        var proxy = Add<TargetProxy>();
        proxy.target = target;
        return proxy;
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    [Fact]
    public void VisibilityFollowsProxiesGroupsAndFlags()
    {
        var hat = new GameObject("hat");
        var able = Add<ActiveAble>();
        // Three proxies in a chain lead to hat, and show false hides it.
        able.target = Proxy(Proxy(Proxy(hat).gameObject).gameObject);
        able.show = false;
        var idle = Add<ActiveAble>();
        // idle points at a proxy with no target; the frames must still run for the other
        // assertions.
        idle.target = Add<TargetProxy>();

        var objs = new[] { new GameObject("o1"), new GameObject("o2"), new GameObject("o3") };
        var all = Add<VisibleGroup>();
        all.objs = objs;
        var mine = Add<VisibleGroup>();
        mine.objs = new[] { objs[1] };
        mine.visible = true;
        // The remover on mine takes mine's object out of all, leaving all.datas with two entries
        // for its three objects. o2 follows mine and is shown, while o1 and o3 follow all and are
        // hidden.
        mine.gameObject.AddComponent<RemoveVisibleGroupEmelent>().target = all;
        var cloth = Add<ClothDisplayElement>();
        cloth.objs = new[] { new GameObject("skirt") };
        Host.Frame(2);

        Assert.False(hat.activeSelf);
        Assert.False(objs[0].activeSelf);
        Assert.True(objs[1].activeSelf);
        Assert.False(objs[2].activeSelf);
        Assert.Equal(2, all.datas.Count);
        // The skirt starts hidden and shows once cloth.visible is set.
        Assert.False(cloth.objs[0].activeSelf);
        able.show = true;
        cloth.visible = true;
        Host.Frame();
        Assert.True(hat.activeSelf);
        Assert.True(cloth.objs[0].activeSelf);
    }

    /// <summary>
    /// Counts direct children named Pet_Copy.
    /// </summary>
    static int Copies(GameObjectManager manager) =>
        Enumerable.Range(0, manager.transform.childCount).Count(i => manager.transform.GetChild(i).name == "Pet_Copy");

    [Fact]
    public void AManagerMakesACopyAndHidesIt()
    {
        var manager = Add<GameObjectManager>();
        manager.gameObjectToManage = new GameObject("Pet");
        Host.Frame();
        // No copy exists until isActiveStatus turns true; turning it false later hides the copy
        // without removing it.
        Assert.Equal(0, manager.transform.childCount);
        manager.isActiveStatus = true;
        Host.Frame();
        Assert.True(manager.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Pet_Copy", manager.transform.GetChild(0).name);
        manager.isActiveStatus = false;
        Host.Frame();
        Assert.False(manager.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ANewCopyReplacesTheOlderOne()
    {
        var manager = Add<GameObjectManager>();
        manager.gameObjectToManage = new GameObject("Pet");
        manager.isActiveStatus = true;
        Host.Frame();
        var first = manager.transform.GetChild(0).gameObject;
        manager.isActiveStatus = false;
        Host.Frame();
        manager.isActiveStatus = true;
        Host.Frame();
        // Toggling off and on again destroys the first copy, which a destroyed Unity object
        // reports by comparing as false, and leaves one active copy.
        Assert.Equal(1, Copies(manager));
        Assert.False(first);
        Assert.True(manager.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void DeepCloneClonesEachChildOnceWithoutItsNumbers()
    {
        var target = new GameObject("body");
        var arm = Child(target.transform, "Arm.001");
        Child(arm.transform, "Hand.3");
        Child(target.transform, "Leg.2");
        Add<DeepClone>().target = target;
        Host.Frame();

        var names = Enumerable.Range(0, target.transform.childCount).Select(i => target.transform.GetChild(i).name).ToArray();
        // Each child gets a clone appended after the originals, named with the dot and digits
        // dropped: Arm.001 gives Arm, and Leg.2 gives Leg. The Arm clone holds the copied Hand.3
        // plus its own Hand.
        Assert.Equal(new[] { "Arm.001", "Leg.2", "Arm", "Leg" }, names);
        var armClone = target.transform.GetChild(2);
        Assert.Equal(new[] { "Hand.3", "Hand" }, Enumerable.Range(0, armClone.childCount).Select(i => armClone.GetChild(i).name));
    }

    [Fact]
    public void ObjectsFollowScaleAndInflate()
    {
        var leader = new GameObject("leader");
        leader.transform.position = new Vector3(1, 2, 3);
        leader.transform.rotation = Quaternion.Euler(0, 90, 0);
        var follower = Add<UpdateTransform>();
        follower.target = leader;
        var sync = Add<SyncObjectsState>();
        var copy = new GameObject("copy");
        // The leader is scaled before the SyncTransform is added; the copy must take both its
        // position and its localScale of 2.
        leader.transform.localScale = new Vector3(2, 2, 2);
        sync.syncTransforms.Add(new SyncTransform { source = leader.transform, target = copy.transform });
        var parent = new GameObject("parent");
        parent.transform.localScale = new Vector3(2, 2, 2);
        var scaler = AddInactive<ObjectScaler>();
        // From local scale 1 under a parent of 2 the lossy scale would be 2; the asserted 4 comes
        // from the scaler.
        scaler.transform.SetParent(parent.transform, false);
        scaler.gameObject.SetActive(true);
        var balloon = Add<BalloonInflate>();
        var camera = Add<Camera>();
        camera.gameObject.AddComponent<CameraDepthController>().depthSwitch = true;

        // After 1.52 seconds the balloon's x scale is 1.5 and the switch puts the camera depth at
        // 10. Two more seconds take the balloon to 2 and, with the switch off, the depth to -1.
        Host.Run(1.52f);
        Assert.Equal(leader.transform.position, follower.transform.position);
        Assert.Equal(leader.transform.rotation, follower.transform.rotation);
        Assert.Equal(leader.transform.position, copy.transform.position);
        Assert.Equal(new Vector3(2, 2, 2), copy.transform.localScale);
        Assert.Equal(new Vector3(4, 4, 4), scaler.transform.lossyScale);
        Assert.Equal(1.5f, balloon.transform.localScale.x, 2);
        Assert.Equal(10f, camera.depth);

        // Deactivating the leader makes its synced copy inactive too.
        leader.SetActive(false);
        camera.GetComponent<CameraDepthController>().depthSwitch = false;
        Host.Run(2f);
        Assert.False(copy.activeSelf);
        Assert.Equal(new Vector3(2, 2, 2), balloon.transform.localScale);
        Assert.Equal(-1f, camera.depth);
    }

    [Fact]
    public void ACameraTurnsToATargetOutOfViewAndBack()
    {
        var look = AddInactive<ForceLookAtTarget>();
        var camera = look.gameObject.AddComponent<Camera>();
        var target = new GameObject("target");
        target.transform.position = new Vector3(0, 0, 10);
        look.target = target.transform;
        look.gameObject.SetActive(true);
        Host.Frame();
        // A target straight ahead needs no turn.
        Assert.Equal(Quaternion.identity, camera.transform.rotation);

        target.transform.position = new Vector3(0, 0, -10);
        Host.Frame();
        // Once the target is behind, the camera turns to face -z.
        Assert.Equal(new Vector3(0, 0, -1), camera.transform.forward);

        look.updateLookAt = false;
        look.revert = true;
        Host.Frame();
        // With updating off, revert restores the starting rotation.
        Assert.Equal(Quaternion.identity, camera.transform.rotation);

        // Turning the parent keeps the camera's own turn within it, whatever the parent's turn.
        var rig = new GameObject("rig");
        var child = AddInactive<ForceLookAtTarget>();
        var childCamera = child.gameObject.AddComponent<Camera>();
        child.transform.SetParent(rig.transform);
        child.transform.localRotation = Quaternion.Euler(0, 90, 0);
        child.target = target.transform;
        // child starts turned 90 degrees inside rig, facing +x. After a frame it faces -z towards
        // the target, and once the target moves to +x it faces +x.
        child.updateParent = true;
        child.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal(new Vector3(0, 0, -1), childCamera.transform.forward);
        target.transform.position = new Vector3(10, 0, 0);
        Host.Frame(2);
        Assert.Equal(new Vector3(1, 0, 0), childCamera.transform.forward);
    }

    [Fact]
    public void ProjectilesFlyAlongTheirArcsAndEnd()
    {
        var bullet = Add<BulletTrajectory>();
        var projectile = Add<ParabolicProjectile>();
        projectile.gameObject.AddComponent<MeshRenderer>();
        Host.Run(1f);
        // After 1 second the bullet is near z 10 and has dropped below 0. The projectile sits at z
        // = 0.98 × 0.7071 ≈ 0.693 and y ≈ 0.693 − 0.05 × 0.98² ≈ 0.645.
        Assert.InRange(bullet.transform.position.z, 9.5f, 10.5f);
        Assert.True(bullet.transform.position.y < 0);
        Assert.Equal(0.98f * 0.7071f, projectile.transform.position.z, 3);
        Assert.Equal(0.98f * 0.7071f - 0.05f * 0.98f * 0.98f, projectile.transform.position.y, 3);

        // After the flight the bullet is deactivated and back at the origin, while the projectile
        // with a renderer only disables that renderer and stays active.
        Host.Run(2.2f);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, bullet.transform.position);
        Assert.False(projectile.GetComponent<Renderer>().enabled);
        Assert.True(projectile.gameObject.activeSelf);

        // Replay re-enables the renderer and puts the projectile back at the origin.
        projectile.Replay();
        Assert.True(projectile.GetComponent<Renderer>().enabled);
        Assert.Equal(Vector3.zero, projectile.transform.position);

        // A replay after the flight has ended flies once, at the same speed.
        bullet.ResetAndReplay();
        Host.Run(1f);
        Assert.InRange(bullet.transform.position.z, 9.5f, 10.5f);
    }

    [Fact]
    public void AProjectileWithoutARendererDeactivates()
    {
        // Without a Renderer the projectile deactivates its object once the 0.5 second duration
        // has passed.
        var projectile = Add<ParabolicProjectile>();
        projectile.duration = 0.5f;
        Host.Run(0.6f);
        Assert.False(projectile.gameObject.activeSelf);
    }

    [Fact]
    public void AnEmitterSpawnsCopiesThatAreDestroyedAfterTheirTime()
    {
        var prefab = new GameObject("drop");
        // The prefab is inactive, yet the copies come out active.
        prefab.SetActive(false);
        var emitter = Add<LiquidEmitter>();
        emitter.liquidPrefab = prefab;
        emitter.numberOfInstances = 3;
        emitter.destroyAfterSeconds = 1f;
        Host.Frame();
        emitter.OnPlay();
        Assert.Equal(3, emitter.transform.childCount);
        Assert.True(emitter.transform.GetChild(0).gameObject.activeSelf);
        Host.Run(1.1f);
        // 1.1 seconds passes destroyAfterSeconds, so all three copies are gone.
        Assert.Equal(0, emitter.transform.childCount);

        // A count of 0 spawns nothing and logs an error.
        emitter.numberOfInstances = 0;
        emitter.OnPlay();
        Assert.Equal(0, emitter.transform.childCount);
        Assert.Contains("Error: Number of instances must be greater than 0", logs);
    }

    [Fact]
    public void QueuedNumbersFloatOneAtATime()
    {
        var numbers = Add<FloatingNumberManager>();
        numbers.scale = Vector3.one;
        // Three values are queued in one frame and appear in queue order.
        numbers.ShowNumber(5);
        numbers.ShowNumber(-3);
        numbers.ShowNumber(0);
        // At 0.32 seconds the first shows +5 in green. It is still alone and has risen above 0.2
        // at 0.60 seconds. By 0.64 seconds -3 appears in red as the last TextMesh, and two seconds
        // later none remain.
        Host.Run(0.32f);
        var first = Object.FindObjectsOfType<TextMesh>().Single();
        Assert.Equal("+5", first.text);
        Assert.Equal(Color.green, first.color);
        Host.Run(0.28f);
        Assert.Single(Object.FindObjectsOfType<TextMesh>());
        Assert.True(first.transform.position.y > 0.2f);
        Host.Run(0.04f);
        var second = Object.FindObjectsOfType<TextMesh>().Last();
        Assert.Equal("-3", second.text);
        Assert.Equal(Color.red, second.color);
        Host.Run(2f);
        Assert.Empty(Object.FindObjectsOfType<TextMesh>());
    }
}
