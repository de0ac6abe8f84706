using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PhysicsTests : GameTest
{
    class Recorder : MonoBehaviour
    {
        public List<string> heard = new List<string>();
        void OnTriggerEnter(Collider other) { heard.Add("enter " + other.name); }
        void OnTriggerExit(Collider other) { heard.Add("exit " + other.name); }
        void OnCollisionEnter(Collision c) { heard.Add("hit " + c.collider.name + " " + c.contacts[0].normal); }
    }

    static T Make<T>(string name, Vector3 position, int layer = 0) where T : Collider
    {
        var g = new GameObject(name) { layer = layer };
        g.transform.position = position;
        return g.AddComponent<T>();
    }

    [Fact]
    public void ABodyFallsUnderGravityAndComesToRestOnABox()
    {
        Make<BoxCollider>("Ground", Vector3.zero).size = new Vector3(10f, 1f, 10f);
        var ball = Make<SphereCollider>("Ball", new Vector3(0f, 5f, 0f));
        var body = ball.gameObject.AddComponent<Rigidbody>();
        var recorder = ball.gameObject.AddComponent<Recorder>();
        EngineHost.Run(0.5f);
        Assert.InRange(ball.transform.position.y, 3.7f, 3.85f); // 5 - g t^2 / 2
        EngineHost.Run(2f);
        Assert.Equal(1f, ball.transform.position.y, 2);
        Assert.Equal(0f, body.velocity.magnitude, 2);
        Assert.Equal(new[] { "hit Ground " + Vector3.up }, recorder.heard);
    }

    [Fact]
    public void RaycastTakesTheNearestHitInTheMaskAndCastsStopAtTheGround()
    {
        Make<BoxCollider>("Near", new Vector3(0f, 0f, 5f), 8);
        var far = Make<BoxCollider>("Far", new Vector3(0f, 0f, 10f), 9);
        far.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        Assert.True(Physics.Raycast(Vector3.zero, Vector3.forward, out RaycastHit hit, 100f, -1));
        Assert.Equal("Near", hit.collider.name);
        Assert.Equal(4.5f, hit.distance, 3);
        Assert.Equal(Vector3.back, hit.normal);
        Assert.True(Physics.Raycast(Vector3.zero, Vector3.forward, out hit, 100f, 1 << 9));
        Assert.Equal(10f - Mathf.Sqrt(0.5f), hit.distance, 3);
        Assert.False(Physics.Raycast(Vector3.zero, Vector3.forward, out hit, 4f, -1));

        var ground = Make<BoxCollider>("Ground", new Vector3(0f, -0.5f, 0f), 10);
        ground.size = new Vector3(10f, 1f, 10f);
        Vector3 top = new Vector3(-3f, 1.5f, 0f), bottom = new Vector3(-3f, 0.6f, 0f);
        Assert.True(Physics.CapsuleCast(top, bottom, 0.5f, Vector3.down, out hit, 0.5f, 1 << 10));
        Assert.Equal(0.1f, hit.distance, 3);
        Assert.Equal(0f, hit.point.y, 3);
        Assert.False(Physics.CapsuleCast(top + Vector3.up, bottom + Vector3.up, 0.5f, Vector3.down, out hit, 0.5f, 1 << 10));
    }

    [Fact]
    public void OverlapSphereAndCheckSphereSeeEnabledCollidersInTheMask()
    {
        var sphere = Make<SphereCollider>("Sphere", new Vector3(3f, 0f, 0f), 8);
        var capsule = Make<CapsuleCollider>("Capsule", new Vector3(0f, 3.5f, 0f), 9);
        Assert.False(Physics.CheckSphere(Vector3.zero, 2.4f, -1));
        Assert.True(Physics.CheckSphere(Vector3.zero, 2.6f, 1 << 8));
        Assert.False(Physics.CheckSphere(Vector3.zero, 2.6f, 1 << 10));
        Assert.Equal(new Collider[] { sphere, capsule }, Physics.OverlapSphere(Vector3.zero, 2.6f, -1));
        sphere.enabled = false;
        capsule.gameObject.SetActive(false);
        Assert.Empty(Physics.OverlapSphere(Vector3.zero, 3f, -1));
    }

    [Fact]
    public void TriggerEnterAndExitReachBothSides()
    {
        var zone = Make<BoxCollider>("Zone", Vector3.zero);
        zone.isTrigger = true;
        var zoneRecorder = zone.gameObject.AddComponent<Recorder>();
        var mover = Make<SphereCollider>("Mover", new Vector3(-3f, 0f, 0f));
        mover.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        var moverRecorder = mover.gameObject.AddComponent<Recorder>();
        EngineHost.Run(0.1f);
        mover.transform.position = Vector3.zero;
        EngineHost.Run(0.1f);
        mover.transform.position = new Vector3(3f, 0f, 0f);
        EngineHost.Run(0.1f);
        Assert.Equal(new[] { "enter Mover", "exit Mover" }, zoneRecorder.heard);
        Assert.Equal(new[] { "enter Zone", "exit Zone" }, moverRecorder.heard);
    }
}
