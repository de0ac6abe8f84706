using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    [Fact]
    public void FlockGathersScatteredActorsAroundItsCentreKeepsThemApartAndDeletesThem()
    {
        Flock flock = null;
        var actors = new List<Transform>();
        EngineHost.Build(() =>
        {
            flock = new GameObject("swarm").AddComponent<Flock>();
            flock.transform.position = new Vector3(5f, 10f, 5f);
            for (int i = 0; i < 6; i++)
            {
                var wasp = new GameObject("wasp" + i).transform;
                wasp.position = new Vector3(5f + 20f * Mathf.Cos(i), 10f + i, 5f + 20f * Mathf.Sin(i));
                actors.Add(wasp);
            }
        });
        foreach (Transform a in actors) flock.AddActor(a);
        flock.RemoveActor(new GameObject("never joined").transform);

        EngineHost.Run(8f);
        foreach (Transform a in actors)
        {
            Assert.True(Vector3.Distance(a.position, flock.transform.position) < 5f);
            foreach (Transform b in actors)
                if (a != b) Assert.True(Vector3.Distance(a.position, b.position) > 0.05f);
        }

        flock.DeleteAllActors();
        EngineHost.Step(1f / 60f);
        Assert.All(actors, a => Assert.True(a == null));
        Assert.Empty(flock.actors);
    }
}
