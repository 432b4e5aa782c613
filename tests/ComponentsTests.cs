/*
 * Checks the HTTP request helper against the host's game server and against a listener that never
 * answers, then checks the gameplay components that work on their own when added to bare
 * GameObjects. The base constructor runs with start: false. It still restores the game's statics
 * and resets the engine and services, but it does not run the host up to the world scene. The
 * request test starts the host only for its server and resets the engine again. The component test
 * builds every object itself and drives the frames with Engine.Step and Host.Wait.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>URLRequest against the game-server stand-in, and the loose components on plain objects.</summary>
public class ComponentsTests : GameTest
{
    /// <summary>
    /// With start: false the host is not started here, so each test begins on an empty, freshly
    /// reset engine.
    /// </summary>
    public ComponentsTests() : base(start: false)
    {
    }

    [Fact]
    public void UrlRequestPostsGetsAndTimesOut()
    {
        // Host.Start also runs the game up to the world scene (see GameTest), so Engine.Reset
        // follows to clear that scene, and Host.Server is still used afterwards for its BaseUrl.
        if (Host.Server == null)
            Host.Start();
        Engine.Reset();
        URLRequest.Domain = Host.Server.BaseUrl.TrimEnd('/');
        string posted = null, got = null, texture = null;
        URLRequest.Post("api/user/hit", new Dictionary<string, string> { { "userID", "7" } }, reply => posted = reply);
        URLRequest.Get("api/user/hint/used", reply => got = reply);
        URLRequest.GetTexture("api/user/hit", null, new Texture2D(1, 1), reply => texture = reply);
        // The replies travel over real HTTP, which takes wall-clock time, so each frame is
        // followed by a 5 ms sleep. There are at most 300 rounds, and the loop stops once all
        // three callbacks have set their strings.
        for (int i = 0; i < 300 && (posted == null || got == null || texture == null); i++)
        {
            Engine.Step();
            System.Threading.Thread.Sleep(5);
        }
        Assert.Contains("\"userID\":\"7\"", posted);
        Assert.Equal("{\"success\":true}", got);
        Assert.Equal("1", texture);

        // A server that never answers: the request gives up after its time-out.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        // Port 0 lets the OS pick a free port. The started listener completes TCP connections but
        // nothing reads or answers them, so the request can only end by its time-out.
        URLRequest.Domain = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
        string late = null;
        URLRequest.Get("x", reply => late = reply);
        // The two waits bracket the time-out in virtual time: there is still no reply at 4.9 s,
        // and the failure reply has arrived by 5.4 s.
        Host.Wait(4.9f);
        Assert.Null(late);
        Host.Wait(0.5f);
        // On time-out the callback gets this fixed failure body, not null.
        Assert.Equal("{\"success\":\"0\"}", late);
        silent.Stop();
    }

    [Fact]
    public void LooseComponentsRunOnTheirObjects()
    {
        // The MainCamera tag is what Camera.main looks up, so the shake component can find this
        // camera. rest is the spot it must come back to.
        GameObject camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Vector3 rest = new Vector3(3, 2, -10);
        camera.transform.position = rest;

        GameObject actor = new GameObject("Actor");
        Animator animator = actor.AddComponent<Animator>();
        actor.AddComponent<KillSwitch>();
        AnimationControl control = actor.AddComponent<AnimationControl>();
        PeriodicShake shake = actor.AddComponent<PeriodicShake>();
        PanelControll panel = new GameObject("Panel").AddComponent<PanelControll>();
        // The first step lets the new components start. The key press is then queued for the
        // second step, after which the animator's isDead flag must be set.
        Engine.Step();
        Input.PressKey(KeyCode.Alpha1);
        Engine.Step();
        Assert.True(animator.GetBool("isDead"));
        // Setting Jump after Walk must clear Walk, so only the most recent animation flag stays
        // on.
        control.SetAnimation("Walk");
        control.SetAnimation("Jump");
        Assert.False(animator.GetBool("Walk"));
        Assert.True(animator.GetBool("Jump"));
        // With a count of 3, the chosen Death index must lie in 0..2.
        control.SetDeathAnimation(3);
        Assert.InRange(animator.GetInteger("Death"), 0, 2);

        // Setting test must start a shake on the next frame. The camera must move away from rest,
        // but by no more than twice the shake magnitude.
        shake.test = true;
        Engine.Step();
        Assert.NotEqual(rest, camera.transform.position);
        Assert.True(Vector3.Distance(rest, camera.transform.position) <= 2 * shake.magnitude);
        // A shake started over a running one still returns the camera to where it rested.
        shake.PlayShake();
        Engine.Step();
        // One more second of virtual time must be enough for the overlapping shakes to end, and
        // the camera must then sit exactly at rest.
        Host.Wait(1);
        Assert.Equal(rest, camera.transform.position);
        // Toggling an active panel must deactivate it.
        panel.PanelToggle();
        Assert.False(panel.gameObject.activeSelf);

        GameObject wheel = new GameObject("Wheel");
        wheel.AddComponent<Rigidbody>();
        ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 50;
        // A shared material is assigned first. The first read of material then makes this
        // renderer's own copy, and every later read returns that same copy, so both components'
        // floats end up on one object.
        controller.motionVectorRenderer = wheel.AddComponent<MeshRenderer>();
        controller.motionVectorRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
        wheel.AddComponent<Material_ZWrite>();
        // Holding the up arrow for half a second of virtual time must spin the rigidbody with a
        // negative x angular velocity and raise _MotionAmount above zero.
        Input.SetKey(KeyCode.UpArrow, true);
        Host.Wait(0.5f);
        Assert.True(wheel.GetComponent<Rigidbody>().angularVelocity.x < 0);
        Assert.True(controller.motionVectorRenderer.material.GetFloat("_MotionAmount") > 0);
        // Material_ZWrite must have set _ZWrite to 1 on the same per-renderer copy.
        Assert.Equal(1, controller.motionVectorRenderer.material.GetFloat("_ZWrite"));

        // Both objects are created with a RectTransform so the button can be parented as UI. The
        // button becomes the menu's only child before DeathButtonControl runs.
        GameObject menu = new GameObject("Menu", typeof(RectTransform));
        Button button = new GameObject("DeathButton", typeof(RectTransform)).AddComponent<Button>();
        button.transform.SetParent(menu.transform);
        DeathButtonControl deaths = menu.AddComponent<DeathButtonControl>();
        deaths.countOfAnimations = 3;
        deaths.button = button;
        Engine.Step();
        // The template button plus countOfAnimations = 3 gives 4 children, so one button must be
        // added per animation.
        Assert.Equal(4, menu.transform.childCount);
    }
}
