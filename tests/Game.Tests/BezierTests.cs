/*
 * The expected midpoint (4,4,1) is 0.25·start + 0.5·middle + 0.25·end, and a weight of 2 gives the
 * end node.
 */
using UnityEngine;
using Xunit;

// Bezier: the path curve's points.
public class BezierTests
{
	[Fact]
	public void Bezier_PointMixesTheThreeNodes_AndClampsTheWeight()
	{
		Bezier curve = new Bezier { startNode = new Vector3(0, 0, 0), middleNode = new Vector3(4, 8, 0), endNode = new Vector3(8, 0, 4) };

		Assert.Equal(new Vector3(4, 4, 1), curve.PointOnBezier(0.5f));
		Assert.Equal(curve.endNode, curve.PointOnBezier(2f));
	}
}
