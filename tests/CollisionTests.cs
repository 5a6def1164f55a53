/*
 * Checks the collision components by building bodies with a Rigidbody and a CapsuleCollider,
 * delivering collision events by hand through SendMessage or a direct OnCollisionEnter call with a
 * Collision built from a collider, then advancing time with Host.Frame or Host.Run and reading
 * positions, rotations, velocities, children and logs. Body adds the components while the object
 * is inactive, so the component under test first runs with its siblings already in place. Touch
 * sends the event to both sides of a contact, and Handler adds a mass and an enableMap for the
 * InertiaCollisionHandler tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CollisionTests : WorldTest
{
    static T Body<T>(string name, Vector3 position, string tag = "Untagged") where T : Component
    {
        var go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        var c = go.AddComponent<T>();
        go.SetActive(true);
        return c;
    }

    static void Touch(Component a, Component b, string message = "OnCollisionEnter")
    {
        // Both sides get the message, a first and b second, each naming the other's collider.
        a.SendMessage(message, new Collision(b.GetComponent<CapsuleCollider>()));
        b.SendMessage(message, new Collision(a.GetComponent<CapsuleCollider>()));
    }

    [Fact]
    public void TheLighterSideSlidesAndTheOtherTurnsTowardsIt()
    {
        var light = Body<CollisionBehavior>("light", Vector3.zero);
        var heavy = Body<CollisionBehavior>("heavy", new Vector3(2, 0, 0));
        light.duration = heavy.duration = 1f;
        heavy.inertia = 2f;
        // A collider on light's own child: hitting it must not start a slide, as the unchanged
        // position after two frames shows.
        var ownPart = new GameObject("own part");
        ownPart.transform.SetParent(light.transform);
        ownPart.AddComponent<CapsuleCollider>();
        Host.Frame();
        light.SendMessage("OnCollisionEnter", new Collision(ownPart.GetComponent<CapsuleCollider>()));
        Host.Frame();
        Assert.Equal(Vector3.zero, light.transform.position);

        // Trace with duration 1 s: light, whose inertia is left unset while heavy's is 2, is about
        // halfway (x near 1) at 0.5 s and at heavy's x = 2 by 0.98 s, as heavy turns to face -x
        // and stays put; 1.1 s later light is back near 0 and heavy near its first rotation.
        Touch(light, heavy);
        Host.Run(0.5f);
        Assert.InRange(light.transform.position.x, 0.9f, 1.1f);
        Host.Run(0.48f);
        Assert.InRange(light.transform.position.x, 1.9f, 2f);
        Assert.True(heavy.transform.forward.x < -0.99f);
        Assert.Equal(new Vector3(2, 0, 0), heavy.transform.position);
        Host.Run(1.1f);
        Assert.InRange(light.transform.position.x, 0f, 0.05f);
        Assert.True(Quaternion.Angle(Quaternion.identity, heavy.transform.rotation) < 5f);

        // A body without CollisionBehavior only yields the warning.
        light.SendMessage("OnCollisionEnter", new Collision(Body<CapsuleCollider>("plain", Vector3.one)));
        Assert.Contains("Warning: Collision with object that doesn't have CollisionBehavior script.", logs);
    }

    [Fact]
    public void ABounceKeepsItsRotationOnlyWhileTouchingATaggedCollider()
    {
        var part = Body<BounceEffect>("part", Vector3.zero);
        var arm = Body<CapsuleCollider>("arm", Vector3.one, "Arm");
        var other = Body<CapsuleCollider>("other", Vector3.one);
        Host.Frame();
        // The 30 degree turn is written after each contact to see whether the next frame keeps or
        // resets it.
        var turned = Quaternion.Euler(0, 30, 0);

        // An untagged collider: the next frame restores identity.
        part.SendMessage("OnCollisionEnter", new Collision(other));
        part.transform.localRotation = turned;
        Host.Frame();
        Assert.Equal(Quaternion.identity, part.transform.localRotation);

        // While an "Arm"-tagged collider is touching, rotation is kept over frames but
        // localPosition is still pulled back to zero.
        part.SendMessage("OnCollisionEnter", new Collision(arm));
        part.transform.localRotation = turned;
        part.transform.localPosition = new Vector3(5, 0, 0);
        Host.Frame(3);
        Assert.Equal(turned, part.transform.localRotation);
        Assert.Equal(Vector3.zero, part.transform.localPosition);
        // The untagged collider's exit leaves the arm contact in place, so the turn stays; the
        // arm's exit resets rotation at once, with no frame between.
        part.SendMessage("OnCollisionExit", new Collision(other));
        Host.Frame();
        Assert.Equal(turned, part.transform.localRotation);
        part.SendMessage("OnCollisionExit", new Collision(arm));
        Assert.Equal(Quaternion.identity, part.transform.localRotation);
    }

    [Fact]
    public void AHitTurnsTheEffectTowardsTheBodyPartThenSnapsBack()
    {
        var effect = Body<CollisionEffectController>("effect", Vector3.zero);
        var hand = Body<CapsuleCollider>("hand", new Vector3(1, 0, 0), "BodyPart");
        var stone = Body<CapsuleCollider>("stone", new Vector3(1, 0, 0));
        Host.Frame();
        // The stone lacks the BodyPart tag, so no collision begins.
        effect.SendMessage("OnCollisionEnter", new Collision(stone));
        Host.Frame();
        Assert.False(effect.isInCollision);

        // The hand at x = 1 lies to the right: at 0.5 s the effect is turned about 50 degrees with
        // forward leaning to +x, and by 1.1 s the collision has ended and rotation is exactly
        // identity.
        effect.SendMessage("OnCollisionEnter", new Collision(hand));
        Host.Run(0.5f);
        Assert.InRange(Quaternion.Angle(Quaternion.identity, effect.transform.rotation), 48f, 51f);
        Assert.True(effect.transform.forward.x > 0.7f);
        Host.Run(0.6f);
        Assert.False(effect.isInCollision);
        Assert.Equal(Quaternion.identity, effect.transform.rotation);

        // With rev set, the turn goes the other way, forward leaning to -x.
        effect.rev = true;
        effect.SendMessage("OnCollisionEnter", new Collision(hand));
        Host.Run(0.5f);
        Assert.True(effect.transform.forward.x < -0.7f);
    }

    static InertiaCollisionHandler Handler(string name, float mass, Vector3 position, params string[] enabled)
    {
        var h = Body<InertiaCollisionHandler>(name, position);
        h.name = name;
        h.GetComponent<Rigidbody>().mass = mass;
        // enableMap holds the names of objects whose collisions this handler accepts, and mass
        // decides which side is heavier.
        h.enableMap = new List<string>(enabled);
        return h;
    }

    [Fact]
    public void TheHeavierHandlerPushesAndPosesGoBack()
    {
        var big = Handler("big", 4, Vector3.zero);
        var small = Handler("small", 2, new Vector3(1, 1, 0), "big");
        Host.Frame();
        // Five frames of velocity along +x move big off its spawn point before the hit.
        big.rb.velocity = new Vector3(1, 0, 0);
        Host.Frame(5);
        Assert.True(big.transform.position.x > 0.05f);

        // big (mass 4) outweighs small (mass 2), and small's map lists "big": small gets velocity
        // (1, 0, 0) along big's motion and a turn of exactly maxRotation degrees, and the next
        // frame puts big back at its spawn pose.
        big.OnCollisionEnter(new Collision(small.GetComponent<CapsuleCollider>()));
        Assert.Equal(new Vector3(1, 0, 0), small.rb.velocity);
        Assert.Equal(big.maxRotation, Quaternion.Angle(Quaternion.identity, small.transform.rotation), 3);
        Host.Frame();
        Assert.Equal(Vector3.zero, big.transform.localPosition);

        // Back from the spawn point's right, the push goes the way it moved in its last step.
        Host.Frame(5);
        big.rb.velocity = new Vector3(-1, 0, 0);
        Host.Frame();
        big.OnCollisionEnter(new Collision(small.GetComponent<CapsuleCollider>()));
        Assert.Equal(Vector3.zero, small.rb.velocity);
        Assert.True(Quaternion.Angle(Quaternion.identity, small.transform.rotation) < 1f);

        // A trigger handler does not move under its velocity: after 10 frames it is still at x =
        // 5.
        var trigger = Handler("trigger", 1, new Vector3(5, 0, 0));
        trigger.isTrigger = true;
        Host.Frame();
        trigger.rb.velocity = Vector3.one;
        Host.Frame(10);
        Assert.Equal(new Vector3(5, 0, 0), trigger.transform.position);
    }

    [Fact]
    public void AHandlerResetsItsPosePeriodically()
    {
        var drifting = Handler("drift", 1, Vector3.zero);
        Host.Frame();
        drifting.rb.velocity = new Vector3(1, 0, 0);
        // The reset falls between 14.8 s and 15.1 s: just before it, drift has passed x = 14 at 1
        // unit per second; just after, it is back near 0.
        Host.Run(14.8f);
        Assert.True(drifting.transform.position.x > 14f);
        Host.Run(0.3f);
        Assert.True(drifting.transform.position.x < 0.5f);
    }

    [Fact]
    public void HandlerBranches()
    {
        var small = Handler("small", 2, new Vector3(1, 1, 0));
        var listed = Handler("listed", 4, Vector3.zero);
        var unlisted = Handler("unlisted", 1, Vector3.zero, "someone");
        var heavyPicky = Handler("picky", 8, new Vector3(0, 2, 0), "small");
        Host.Frame();
        // small and listed both move along +x, so small's (1, 0, 0) at the first assert is its own
        // velocity, left unchanged by the contact.
        foreach (var h in new[] { small, listed }) h.rb.velocity = new Vector3(1, 0, 0);
        Host.Frame(5);

        // An empty enableMap accepts everyone without an impulse, and starts the window.
        listed.OnCollisionEnter(new Collision(small.GetComponent<CapsuleCollider>()));
        Assert.Equal(new Vector3(1, 0, 0), small.rb.velocity);
        Host.Frame();
        Assert.Equal(Vector3.zero, listed.transform.localPosition);

        // A name not in the other's map: nothing happens.
        small.OnCollisionEnter(new Collision(unlisted.GetComponent<CapsuleCollider>()));
        Assert.Equal(Vector3.zero, unlisted.rb.velocity);

        // Listed but lighter: no impulse.
        small.OnCollisionEnter(new Collision(heavyPicky.GetComponent<CapsuleCollider>()));
        Assert.Equal(Vector3.zero, heavyPicky.rb.velocity);
        Assert.Equal(Quaternion.identity, heavyPicky.transform.rotation);
    }

    [Fact]
    public void ParticlesStickToWhatTheyHitOnce()
    {
        var handler = AddInactive<ParticleCollisionHandler>();
        var system = handler.gameObject.AddComponent<ParticleSystem>();
        // probability 1 makes every collision count, and the gravity pair gives the two values the
        // modifier switches between.
        handler.probability = 1f;
        handler.texture = false;
        (handler.normalGravity, handler.stopGravity) = (0.03f, 0.001f);
        handler.gameObject.SetActive(true);
        var main = system.main;
        main.gravityModifier = 1f;
        system.SetParticles(new[]
        {
            new ParticleSystem.Particle { position = new Vector3(1, 0, 0) },
            new ParticleSystem.Particle { position = new Vector3(2, 0, 0) },
            new ParticleSystem.Particle { position = new Vector3(3, 0, 0) },
        }, 3);
        var ground = new GameObject("ground") { tag = "ground" };
        var stick = new GameObject("stick") { tag = "stick" };
        Host.Frame();

        // Hitting "ground" sets gravityModifier to stopGravity, 0.001.
        handler.SendMessage("OnParticleCollision", ground);
        Assert.Equal(0.001f, system.main.gravityModifier);
        // Two hits on "stick" still leave three children, one per particle, so the second hit adds
        // nothing; child 1 sits at the second particle's position.
        handler.SendMessage("OnParticleCollision", stick);
        handler.SendMessage("OnParticleCollision", stick);
        Assert.Equal(3, stick.transform.childCount);
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal("StickedParticle", stick.transform.GetChild(i).name));
        Assert.Equal(new Vector3(2, 0, 0), stick.transform.GetChild(1).position);
    }

    [Fact]
    public void SpaceTearsTheClothAtItsPivot()
    {
        // Vertices at x = 0.2 and x = 0.8 let the test see which one moves.
        var shared = new Mesh { vertices = new[] { new Vector3(0.2f, 0, 0), new Vector3(0.8f, 0, 0) } };
        var cloth = AddInactive<TearCloth>();
        cloth.skinnedMeshRenderer = cloth.gameObject.AddComponent<SkinnedMeshRenderer>();
        cloth.skinnedMeshRenderer.sharedMesh = shared;
        cloth.gameObject.AddComponent<TearController>().tearCloth = cloth;
        cloth.gameObject.SetActive(true);
        Host.Frame();
        // Space is pressed between frames so TearController sees it on the next one.
        Input.PressKey(KeyCode.Space);
        Host.Frame();

        // Only the vertex at 0.2 moves, by 0.03 to 0.23, while 0.8 stays; the mesh first assigned
        // keeps both vertices, so the tear goes to a mesh other than that one.
        Vector3[] torn = cloth.skinnedMeshRenderer.sharedMesh.vertices;
        Assert.Equal(0.23f, torn[0].x, 5);
        Assert.Equal(0.8f, torn[1].x, 5);
        Assert.Equal(new[] { new Vector3(0.2f, 0, 0), new Vector3(0.8f, 0, 0) }, shared.vertices);
    }
}
