using System;
using Xunit;

namespace Scatto.Tests
{
	public class StartTests
	{
		[Fact]
		public void DemoPieceBouncesOffTheEdgeAtItsOwnSpeed()
		{
			Form form = new Form();
			double[] left = form.Get<double[]>("BallsLeft");
			double[] speed = form.Get<double[]>("BallsSpeed");
			double[] direction = form.Get<double[]>("BallsDirection");
			left[0] = 0;
			direction[0] = Math.PI;
			speed[0] = 5;
			form.Call("DoStepBouncing");
			Assert.Equal(5, left[0], 6);
			Assert.Equal(5, speed[0]);
		}
	}
}
