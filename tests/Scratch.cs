using System.Collections;
using UnityEngine;
using Xunit;
public class ScratchBehaviour : MonoBehaviour { public int awakes, starts, updates, fixedUpdates, co; public string[] arr; IEnumerator Start(){ starts++; yield return new WaitForSeconds(0.5f); co++; } void Awake(){awakes++;} void Update(){updates++;} void FixedUpdate(){fixedUpdates++;} }
public class ScratchTest : GameTest {
  [Fact] public void Loop() {
    ScratchBehaviour s = null; GameObject floor=null, ball=null;
    Engine.Build(() => { s = new GameObject("A").AddComponent<ScratchBehaviour>();
      floor = new GameObject("Floor"); var bc = floor.AddComponent<BoxCollider>(); bc.size = new Vector3(10,1,10);
      ball = new GameObject("Ball"); ball.transform.position = new Vector3(0,3,0); ball.AddComponent<SphereCollider>(); ball.AddComponent<Rigidbody>(); });
    Assert.Equal(1, s.awakes); Assert.NotNull(s.arr);
    Step(60);
    Assert.Equal(1, s.starts); Assert.Equal(60, s.updates); Assert.Equal(1, s.co); Assert.InRange(s.fixedUpdates, 49, 51);
    Assert.InRange(ball.transform.position.y, 0.9f, 1.1f);
    var copy = (ScratchBehaviour)Object.Instantiate(s); Step(2); Assert.Equal(2, copy.awakes); Assert.Equal(62, copy.updates);
    Object.Destroy(s.gameObject); Assert.True(s); Step(); Assert.False(s); Assert.True(s == null);
  }
}
