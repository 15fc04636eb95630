using Microsoft.Xna.Framework;
using TelneRia.Engine.LevelGeometry;
using Xunit;

namespace AngryBarry.Tests
{
    public class PhysicsTests
    {
        /// <summary>
        /// Level responds only to a result of 1, as it does for boxes: a graze is 0, a miss -1.
        /// </summary>
        [Fact]
        public void CirclesReportOverlapGrazeAndMissAsBoxesDo()
        {
            Circle mCircle = new Circle(new Vector2(0, 0), 10, 1);
            Vector2 mNormal;
            float mDepth;

            Assert.Equal(1, mCircle.Collide(new Circle(new Vector2(15, 0), 10, 1), out mNormal, out mDepth));
            Assert.Equal(5, mDepth, 3);
            Assert.Equal(-1, mNormal.X, 3);
            Assert.Equal(0, mCircle.Collide(new Circle(new Vector2(19.9999f, 0), 10, 1), out mNormal, out mDepth));
            Assert.Equal(-1, mCircle.Collide(new Circle(new Vector2(25, 0), 10, 1), out mNormal, out mDepth));
        }
    }
}
