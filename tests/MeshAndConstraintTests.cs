/*
 * Tests mouse picking in example 5, point-to-point and hinge constraints both in example 6 and on
 * their own, bodies landing on the meshes of examples 7 and 9, ray casts against each kind of
 * shape, and sphere and box contacts with a mesh triangle. The example tests run through
 * Harness.RunExample, whose check gets the example's physics and a frame number counted from one.
 * The other tests build groups and bodies directly with the helpers below. Gap measures the world
 * distance between a constraint's two anchors, which the constraint tests bound.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using Oops.Xna.Framework;
using Oops.Xna.Framework.Physics;
using Oops.Xna.Framework.Physics.CollisionSystems;
using Oops.Xna.Framework.Testing.App;
using Xunit;

public class MeshAndConstraintTests
{
    /// <summary>
    /// Feeds heights to the heightmap collision proxy from a Heightmap's vertices, row by row:
    /// sample (x, y) is vertex x + y × Width.
    /// </summary>
    private class Samples : IHeightmapCollisionMeshCallback
    {
        public Heightmap Heightmap = new Heightmap(5, 4);
        public Point Size => new Point(Heightmap.Width, Heightmap.Depth);
        public float GetSample(int x, int y) => Heightmap.Vertices[x + y * Heightmap.Width].Position.Y;
    }

    private class Triangle : ICollisionMeshProxy
    {
        /// <summary>
        /// One triangle in the y = 0 plane with legs of 10 along X and Z; the tests expect its
        /// normal to be Up.
        /// </summary>
        public Vector3[] GetTriangles() => new[] { Vector3.Zero, new Vector3(10, 0, 0), new Vector3(0, 0, 10) };
    }

    /// <summary>
    /// Puts the shape in a fresh group and moves the group, so collision calls find the shape at
    /// that position.
    /// </summary>
    private static CollisionGroup Group(CollisionShape shape, Vector3 position)
    {
        CollisionGroup group = new CollisionGroup();
        group.CollisionShapes.Add(shape);
        group.UpdateTransform(ref position);
        return group;
    }

    private static RigidBody Body(Vector3 position, Matrix orientation)
    {
        // With no flags set, IsAffectedByGravity is off and only the constraint moves the body.
        RigidBody body = new RigidBody { Flags = RigidBodyFlags.None };
        body.CollisionGroup.CollisionShapes.Add(new CollisionBox());
        body.CalculateMassProperties(1.0f);
        body.UpdateTransform(ref position, ref orientation);
        return body;
    }

    /// <summary>
    /// Each anchor is its body's position plus the relative offset turned by the body's
    /// orientation. TransformNormal leaves out translation, which the body's position supplies.
    /// </summary>
    private static float Gap(PointToPointConstraint constraint) => Vector3.Distance(
        constraint.RigidBody0.Position + Vector3.TransformNormal(constraint.RelativePosition0, constraint.RigidBody0.CollisionGroup.Orientation),
        constraint.RigidBody1.Position + Vector3.TransformNormal(constraint.RelativePosition1, constraint.RigidBody1.CollisionGroup.Orientation));

    [Fact]
    public void Example5PicksWhatTheCursorIsMovedOverWithTheKeys()
    {
        // The first player sphere is put 30 ahead of the free look camera and 10 to the right, on
        // the screen's middle row, and every other body far aside. The cursor starts at the middle,
        // over the floor; D moves it 400 pixels a second to the sphere, then W up over the floor.
        Vector3 clip = Vector3.Transform(new Vector3(10, 0, -30), Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1280.0f / 720.0f, 1, 1000));
        // The number of D frames needed to reach the sphere. clip.X / 30 is its NDC x, since w is
        // 30; × 640 gives pixels right of centre, and ÷ 400/60 gives frames. With a 45° field of
        // view at 16:9, clip.X ≈ 13.58, so 0.453 × 640 ≈ 290 pixels, which is about 43 frames.
        int right = (int)Math.Round(clip.X / 30 * 640 / (400.0f / 60.0f));
        FieldInfo selected = typeof(Example5Screen).GetField("selectedCollisionGroup", BindingFlags.NonPublic | BindingFlags.Instance);
        CollisionGroup sphere = null, atStart = null, overSphere = null, atEnd = null, floor = null;
        Harness.RunExample(5, (game, physics, frame) =>
        {
            CollisionGroup current = (CollisionGroup)selected.GetValue(game.GameState.CurrentScreen);
            if (frame == 1)
            {
                sphere = physics.RigidBodies.First(body => body.Flags == RigidBodyFlags.None).CollisionGroup;
                foreach (RigidBody body in physics.RigidBodies)
                {
                    // The camera is taken to sit at (0, 120, 120), pitched 45° down. The sphere
                    // goes 30 along that view and 10 to the right, and every other body goes 10000
                    // to the right.
                    Vector3 position = body == sphere.RigidBody ? new Vector3(0, 120, 120) + Matrix.CreateRotationX(-MathHelper.PiOver4).Forward * 30 + Vector3.Right * 10 : body.Position + Vector3.Right * 10000;
                    body.UpdateTransform(ref position);
                }
                floor = physics.CollisionSystem.CollisionGroups.Single(group => group.CollisionShapes[0] is CollisionPlane);
            }
            if (frame == 3) atStart = current;
            if (current == sphere) overSphere = current;
            atEnd = current;
            // D for right frames, 5 idle frames and W for 60 frames take right + 65 frames; 90
            // leaves room.
            return frame < right + 90;
        }, Harness.Repeat("D", right) + Harness.Script(5) + Harness.Repeat("W", 60));
        Assert.Same(floor, atStart);
        Assert.Same(sphere, overSphere);
        Assert.Same(floor, atEnd);
    }

    [Fact]
    public void Example6KeepsEachPairsAnchorsTogetherAndHingedBoxesTurnOnlyAboutTheirAxis()
    {
        // Anchors are checked with 0.5 of slack beyond the constraint's tolerance at frame 120,
        // and with 0.2 at frame 600 once settled.
        Harness.RunExample(6, (game, physics, frame) =>
        {
            if (frame == 120 || frame == 600)
            {
                foreach (PointToPointConstraint constraint in physics.Constraints)
                {
                    Assert.True(Gap(constraint) < constraint.Tolerance + (frame == 120 ? 0.5f : 0.2f), "anchors apart by " + Gap(constraint) + " at frame " + frame);
                    if (constraint is HingeConstraint)
                        Assert.True(Vector3.Dot(constraint.RigidBody0.CollisionGroup.Orientation.Backward, constraint.RigidBody1.CollisionGroup.Orientation.Backward) > 0.99f);
                }
            }
            return frame < 600;
        });
    }

    /// <summary>
    /// far and near bound the region counted as over the mesh in its local X and Z, each pulled 15
    /// in from the edge: example 9 counts −105 to 75, and example 7 counts −185 to 185.
    /// </summary>
    [Theory]
    [InlineData(7, 200.0f, 200.0f)]
    [InlineData(9, 90.0f, 120.0f)]
    public void BodiesLandOnTheMeshAndRestThere(int example, float far, float near)
    {
        // No body passes below the mesh's lowest point within its width, away from its edges;
        // Example 9's heightmap spans -120 to 90 across, so bodies dropped beside it fall past.
        HashSet<RigidBody> fallen = new HashSet<RigidBody>();
        Harness.RunExample(example, (game, physics, frame) =>
        {
            // The mesh is the only group with no rigid body.
            CollisionGroup mesh = physics.CollisionSystem.CollisionGroups.Single(group => group.RigidBody == null);
            Matrix inverse = Matrix.Invert(mesh.Orientation * Matrix.CreateTranslation(mesh.Position));
            List<RigidBody> over = physics.RigidBodies.Where(body =>
            {
                Vector3 local = Vector3.Transform(body.Position, inverse);
                return body.Flags == RigidBodyFlags.IsAffectedByGravity && local.X > 15 - near && local.X < far - 15 && local.Z > 15 - near && local.Z < far - 15;
            }).ToList();
            // fallen.Add is true only the first time, so each body that drops a unit below the
            // mesh's bounding box is checked once, against the bodies over the mesh on that frame.
            foreach (RigidBody body in physics.RigidBodies.Where(body => body.Position.Y < mesh.BoundingBox.Min.Y - 1.0f && fallen.Add(body)))
                Assert.False(over.Contains(body), body.CollisionGroup.CollisionShapes[0] + " through the mesh at " + body.Position + " at frame " + frame);
            if (frame == 1500)
            {
                // Boxes come to rest; spheres, which only their spin's damping slows, roll on slowly.
                List<RigidBody> landed = over.Except(fallen).ToList();
                Assert.True(landed.Count > 30);
                Assert.True(landed.Where(body => body.CollisionGroup.CollisionShapes[0] is CollisionBox).Average(body => body.Velocity.Length()) < 0.5f);
                Assert.True(landed.Average(body => body.Velocity.Length()) < 3.0f);
            }
            return frame < 1500;
        });
    }

    [Fact]
    public void ARayFindsTheNearestShapeOfEachKind()
    {
        CollisionSystem system = new SimpleCollisionSystem();
        CollisionGroup sphere = Group(new CollisionSphere(), new Vector3(0, 0, -10));
        CollisionGroup box = Group(new CollisionBox(), new Vector3(5, 0, -10));
        CollisionGroup plane = Group(new CollisionPlane { Distance = -5 }, Vector3.Zero);
        // Moved to (20, 0, −20), the triangle covers x 20 to 30 and z −20 to −10 at y = 0.
        CollisionGroup mesh = Group(new CollisionMesh(new Triangle()), new Vector3(20, 0, -20));
        foreach (CollisionGroup group in new[] { sphere, box, plane, mesh }) system.CollisionGroups.Add(group);

        // Each case gives the ray's start and end, the group it should hit first, and the hit
        // point and normal. The sphere case stops at z = −9, one radius short of the centre at
        // −10.
        var cases = new (Vector3, Vector3, CollisionGroup, Vector3, Vector3)[]
        {
            (Vector3.Zero, new Vector3(0, 0, -20), sphere, new Vector3(0, 0, -9), Vector3.Backward),
            (new Vector3(5, 0, 0), new Vector3(5, 0, -20), box, new Vector3(5, 0, -9), Vector3.Backward),
            (new Vector3(-20, 10, 0), new Vector3(-20, -10, 0), plane, new Vector3(-20, -5, 0), Vector3.Up),
            (new Vector3(22, 10, -18), new Vector3(22, -10, -18), mesh, new Vector3(22, 0, -18), Vector3.Up),
        };
        foreach (var (from, to, expected, position, normal) in cases)
        {
            CollisionRay ray = new CollisionRay(from, to);
            Assert.True(system.IntersectsWith(ref ray, null, out CollisionGroup group, out Vector3 hit, out Vector3 hitNormal, out float distance));
            Assert.Same(expected, group);
            Assert.True(Vector3.Distance(position, hit) < 1e-3f && Vector3.Distance(normal, hitNormal) < 1e-3f, hit + " " + hitNormal);
            // The distance is in world units from the start, e.g. 9 for the first ray.
            Assert.Equal(Vector3.Distance(from, position), distance, 3);
        }

        CollisionRay up = new CollisionRay(Vector3.Zero, new Vector3(0, 20, 0));
        Assert.False(system.IntersectsWith(ref up, null, out _, out _, out _, out _));
        CollisionRay skipping = new CollisionRay(Vector3.Zero, new Vector3(0, 0, -20));
        // With sphere passed as the group to skip, nothing lies on that path: the box is off at x
        // = 5 and the plane is below.
        Assert.False(system.IntersectsWith(ref skipping, sphere, out _, out _, out _, out _));
    }

    [Fact]
    public void TheHeightmapProxyGivesTheTrianglesThatHeightmapDraws()
    {
        Samples samples = new Samples();
        Vector3 scale = new Vector3(2, 3, 4);
        // Scaled by (2, 3, 4) per axis, the proxy's triangle list must equal Heightmap's index
        // list expanded to scaled positions, in the same order.
        Vector3[] triangles = new HeightmapCollsionMeshProxy(samples, scale).GetTriangles();
        Assert.Equal(samples.Heightmap.Indices.Select(index => samples.Heightmap.Vertices[index].Position * scale), triangles);
    }

    [Fact]
    public void SpheresAndBoxesTouchATriangleOfAMesh()
    {
        CollisionMesh mesh = new CollisionMesh(new Triangle());
        Group(mesh, Vector3.Zero);
        // For the sphere at (−0.5, 0.5, 2), the nearest triangle point is (0, 0, 2) on the x = 0
        // edge, √0.5 ≈ 0.707 away, so the depth is 1 − 0.707 ≈ 0.293 along normalised (−1, 1, 0).
        float edge = 1.0f - (float)Math.Sqrt(0.5);
        // The sphere at y = −0.3 is below the triangle yet is still pushed Up, by 1.3. The box at
        // x = 0.5 spans x −0.5 to 1.5, so only its two corners at x = 1.5 lie over the triangle.
        var cases = new (CollisionShape, Vector3, Vector3, float, int)[]
        {
            (new CollisionSphere(), new Vector3(2, 0.8f, 2), Vector3.Up, 0.2f, 1),
            (new CollisionSphere(), new Vector3(2, -0.3f, 2), Vector3.Up, 1.3f, 1),
            (new CollisionSphere(), new Vector3(-0.5f, 0.5f, 2), Vector3.Normalize(new Vector3(-1, 1, 0)), edge, 1),
            (new CollisionBox(), new Vector3(3, 0.9f, 3), Vector3.Up, 0.1f, 4),
            (new CollisionBox(), new Vector3(0.5f, 0.9f, 3), Vector3.Up, 0.1f, 2),
        };
        foreach (var (shape, position, normal, depth, count) in cases)
        {
            Group(shape, position);
            List<CollisionPoint> points = null;
            Vector3 found = Vector3.Zero;
            // The callback keeps the last normal and point list it is handed.
            CollisionFunctions.Collide(mesh, shape, (shape0, shape1, contactNormal, contactPoints) => (found, points) = (contactNormal, contactPoints));
            Assert.True(Vector3.Distance(normal, found) < 1e-3f, position + ": " + found);
            Assert.Equal(count, points.Count(point => point.Depth > 0.0f));
            Assert.All(points.Where(point => point.Depth > 0.0f), point => Assert.Equal(depth, point.Depth, 3));
        }
    }

    [Fact]
    public void EachConstraintPullsItsAnchorsTogether()
    {
        foreach (PointToPointConstraint constraint in new[] { new PointToPointConstraint(), new HingeConstraint() })
        {
            PhysicsComponent physics = new PhysicsComponent(null, new SimpleCollisionSystem());
            constraint.RigidBody0 = Body(Vector3.Zero, Matrix.Identity);
            // The anchors start at (2, 0, 0) and (8, 0, 0), 6 apart. Turning body 1 about X leaves
            // its −X offset along X.
            constraint.RigidBody1 = Body(new Vector3(10, 0, 0), Matrix.CreateRotationX(0.5f));
            constraint.RelativePosition0 = Vector3.Right * 2;
            constraint.RelativePosition1 = Vector3.Left * 2;
            physics.RigidBodies.Add(constraint.RigidBody0);
            physics.RigidBodies.Add(constraint.RigidBody1);
            physics.Constraints.Add(constraint);
            for (int i = 0; i < 120; i++) physics.Step(1.0f / 60.0f);
            Assert.True(Gap(constraint) < 0.05f, constraint + " leaves its anchors " + Gap(constraint) + " apart");

            if (constraint is HingeConstraint)
            {
                // Spun about the shared axis and across it, only the spin about the axis stays.
                constraint.RigidBody1.Rotation = new Vector3(2, 0, 2);
                for (int i = 0; i < 60; i++) physics.Step(1.0f / 60.0f);
                Vector3 axis = constraint.RigidBody0.CollisionGroup.Orientation.Backward;
                Vector3 relative = constraint.RigidBody1.Rotation - constraint.RigidBody0.Rotation;
                Assert.True(Vector3.Dot(axis, constraint.RigidBody1.CollisionGroup.Orientation.Backward) > 0.999f);
                Assert.True(Math.Abs(Vector3.Dot(relative, axis)) > 0.5f);
                // After the along-axis part is removed, the remaining spin must be under 0.05.
                Assert.True((relative - axis * Vector3.Dot(relative, axis)).Length() < 0.05f);
            }
        }
    }
}
