/*
 * Tests two components on their own after Engine.Reset: the angle and dot toward a target, and a
 * group that parents and destroys objects.
 */
using UnityEngine;
using Xunit;

public class HelperTests {
	[Fact]
	public void AngleAndDotCheckMeasureTheirTarget () {
		Engine.Reset ();
		GameObject g = new GameObject ("probe");
		angleCheck angle = g.AddComponent<angleCheck> ();
		dotCheck dot = g.AddComponent<dotCheck> ();
		angle.target = dot.target = new GameObject ("target").transform;
		angle.target.position = new Vector3 (1, 0, 1);
		Engine.Frame ();
		// The probe stays at the origin facing +z, so the target at (1,0,1) is 45 degrees off and
		// the dot is cos 45, about 0.7071.
		Assert.Equal (45, angle.angle, 2);
		Assert.Equal (0.7071f, dot.dot, 3);
	}

	[Fact]
	public void AGroupGathersObjectsAndCleansUpWithThem () {
		Engine.Reset ();
		qb_Group group = new GameObject ("group").AddComponent<qb_Group> ();
		GameObject member = new GameObject ("member");
		group.AddObject (member);
		Assert.Same (group.transform, member.transform.parent);
		group.CleanUp ();
		Assert.False (group);
		Assert.False (member);
	}
}
