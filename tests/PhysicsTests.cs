/*
 * Checks that bodies in examples 1 to 4 and in the menu scene settle or stay as expected over many
 * frames. Also tests contact generation, the contact callback, agreement of the two collision
 * systems and composite mass properties directly. The example checks run through Harness and read
 * the current screen's physics on each frame. The direct tests place shapes in fresh groups with
 * Place and step a bare PhysicsComponent at 1/60 s. Collide keeps whatever
 * CollisionFunctions.Collide last reports, or null if it reports nothing.
 */
using Microsoft.Xna.Framework;
using Oops.Xna.Framework.Physics;
using Oops.Xna.Framework.Physics.CollisionSystems;
using Xunit;

public class PhysicsTests
{
    /// <summary>
    /// Lowest world Y of a shape. For a box, M12, M22 and M32 are the Y parts of its local axes, so
    /// the half-extents projected on Y add up to its half-height. A box of extents 1 turned 45°
    /// about Z reaches 0.707 + 0.707 ≈ 1.414 below its centre.
    /// </summary>
    private static float Bottom(CollisionShape shape)
    {
        if (shape is CollisionSphere sphere) return sphere.Position.Y - sphere.Radius;
        CollisionBox box = (CollisionBox)shape;
        Matrix o = box.Orientation;
        return box.Position.Y - (box.Extents.X * Math.Abs(o.M12) + box.Extents.Y * Math.Abs(o.M22) + box.Extents.Z * Math.Abs(o.M32));
    }

    /// <summary>
    /// Flags must equal IsAffectedByGravity exactly, so bodies with any other flag set, or with
    /// none, are left out.
    /// </summary>
    private static List<RigidBody> Falling(PhysicsComponent physics) =>
        physics.RigidBodies.Where(body => body.Flags == RigidBodyFlags.IsAffectedByGravity).ToList();

    private static void AssertAtRestOnThePlane(PhysicsComponent physics)
    {
        List<RigidBody> bodies = Falling(physics);
        Assert.All(bodies.SelectMany(body => body.CollisionGroup.CollisionShapes), shape => Assert.True(Bottom(shape) > -0.5f, "sunk to " + Bottom(shape)));
        Assert.All(bodies, body => Assert.True(body.Velocity.Length() < 6.0f, "still moving at " + body.Velocity));
        Assert.True(bodies.Average(body => body.Velocity.Length()) < 0.5f);
    }

    [Fact]
    public void TheMenuSceneRelaunchesWhatTouchesTheFloorAndNothingFalls()
    {
        RigidBody body = null;
        int still = 0, count = 0;
        // With no keys the game stays on the menu, whose physics is read on each frame.
        Harness.Run("", game =>
        {
            PhysicsComponent physics = game.Physics("MainMenu");
            if (game.Frame == 60)
            {
                still = physics.RigidBodies.Count(other => other.Velocity == Vector3.Zero);
                count = physics.RigidBodies.Count;
                body = physics.RigidBodies[0];
                // At frame 60 the first body is placed at y = 0.5, touching the floor. One more
                // update must find it between 10 and 11 high and moving up faster than 40.
                Vector3 floor = new Vector3(0.0f, 0.5f, 0.0f);
                body.UpdateTransform(ref floor);
            }
            return game.Frame < 61;
        });
        Assert.True(still > count / 3, "bodies out of contact keep still, with no gravity");
        Assert.InRange(body.Position.Y, 10.0f, 11.0f);
        Assert.True(body.Velocity.Y > 40.0f, "launched upward at " + body.Velocity);
    }

    [Fact]
    public void Example1BodiesComeToRestOnThePlane()
    {
        Harness.RunExample(1, (_, physics, frame) =>
        {
            if (frame == 2400) AssertAtRestOnThePlane(physics);
            return frame < 2400;
        });
    }

    [Fact]
    public void Example2SpheresSlideIntoTheBoxAndStayThere()
    {
        // Inside the box means within 105 of the centre across X and Z and between −256 and −40
        // high.
        Func<RigidBody, bool> isInside = body => Math.Abs(body.Position.X) < 105 && Math.Abs(body.Position.Z) < 105 && body.Position.Y > -256 && body.Position.Y < -40;
        HashSet<RigidBody> inside = null;
        Harness.RunExample(2, (_, physics, frame) =>
        {
            // Taken as a snapshot at frame 600; by frame 900 at least 190 must be inside and none
            // of them may have left.
            if (frame == 600) inside = physics.RigidBodies.Where(isInside).ToHashSet();
            if (frame == 900)
            {
                Assert.True(inside.Count >= 190, inside.Count + " of 200 slid in");
                Assert.All(inside, body => Assert.True(isInside(body), "left the box at " + body.Position));
            }
            return frame < 900;
        });
    }

    [Fact]
    public void Example3StackStands()
    {
        float top = 0;
        Harness.RunExample(3, (_, physics, frame) =>
        {
            List<RigidBody> boxes = Falling(physics);
            if (frame == 1)
            {
                // The player spheres float at random places; they are moved aside so that only the
                // stack is tried.
                foreach (RigidBody player in physics.RigidBodies.Except(boxes))
                {
                    Vector3 aside = player.Position + Vector3.Up * 500.0f;
                    player.UpdateTransform(ref aside);
                }
            }
            // The top of the stack at frame 300 must not drop by a unit or more by frame 900.
            if (frame == 300) top = boxes.Max(box => box.Position.Y);
            if (frame == 900) Assert.True(boxes.Max(box => box.Position.Y) > top - 1.0f, "the top box fell from " + top);
            return frame < 900;
        });
    }

    [Fact]
    public void Example4CompositeBodiesComeToRestOnThePlane()
    {
        Harness.RunExample(4, (_, physics, frame) =>
        {
            if (frame == 1) Assert.Equal(20, Falling(physics).Count(body => body.CollisionGroup.CollisionShapes.Count == 3));
            if (frame == 1500) AssertAtRestOnThePlane(physics);
            return frame < 1500;
        });
    }

    [Fact]
    public void KeysTurnTheFirstSphereAndRRebuildsTheScene()
    {
        RigidBody first = null;
        float turn = 0;
        // Up is held for 30 frames, then 10 idle frames, R, and 5 idle frames before the checks at
        // frame 50.
        string keys = Harness.Repeat("Up", 30) + Harness.Script(10, "R", 5);
        Harness.RunExample(1, (_, physics, frame) =>
        {
            RigidBody sphere = physics.RigidBodies.First(body => body.CollisionGroup.CollisionShapes[0] is CollisionSphere);
            if (frame == 1)
            {
                first = physics.RigidBodies[0];
                // turn starts as the sphere's X rotation and at frame 35 becomes the drop since
                // frame 1. The final assert needs a drop above 0.3 and prints the change as −turn.
                turn = sphere.Rotation.X;
            }
            if (frame == 35) turn -= sphere.Rotation.X;
            if (frame == 50)
            {
                // After R the list holds new bodies, the first of them at y = 50 or higher.
                Assert.NotSame(first, physics.RigidBodies[0]);
                Assert.True(physics.RigidBodies[0].Position.Y >= 50.0f, "rebuilt at " + physics.RigidBodies[0].Position);
            }
            return frame < 50;
        }, keys);
        Assert.True(turn > 0.3f, "Up turned the sphere about X by " + -turn);
    }

    private static CollisionShape Place(CollisionShape shape, Vector3 position, Matrix orientation)
    {
        // The new group takes the shape, so shape.CollisionGroup then refers to that group.
        new CollisionGroup().CollisionShapes.Add(shape);
        shape.CollisionGroup.UpdateTransform(ref position, ref orientation);
        return shape;
    }

    private static (CollisionShape, Vector3, List<CollisionPoint>)? Collide(CollisionShape shape0, CollisionShape shape1)
    {
        (CollisionShape, Vector3, List<CollisionPoint>)? contact = null;
        CollisionFunctions.Collide(shape0, shape1, (first, second, normal, points) => contact = (first, normal, points));
        return contact;
    }

    [Fact]
    public void EachPairOfShapesGivesItsNormalAndDepth()
    {
        Matrix identity = Matrix.Identity;
        CollisionShape box = Place(new CollisionBox(), Vector3.Zero, identity);
        CollisionShape plane = Place(new CollisionPlane(), Vector3.Zero, identity);
        CollisionShape sphere = Place(new CollisionSphere(), Vector3.Zero, identity);
        // Each case gives the upper shape, the shape at the origin, the expected depth and the
        // point count. The unit box's top is at y = 1 and the plane is at y = 0. So a sphere at
        // 1.8 over the box sinks 0.2, and a box at 1.9 sinks 0.1 at its four bottom corners.
        var cases = new (CollisionShape, CollisionShape, float, int)[]
        {
            (Place(new CollisionSphere(), new Vector3(0, 1.5f, 0), identity), sphere, 0.5f, 1),
            (Place(new CollisionSphere(), new Vector3(0, 1.8f, 0), identity), box, 0.2f, 1),
            (Place(new CollisionSphere { Radius = 2 }, new Vector3(0, 1.5f, 0), identity), plane, 0.5f, 1),
            (Place(new CollisionBox(), new Vector3(0.5f, 1.9f, 0), identity), box, 0.1f, 4),
            (Place(new CollisionBox(), new Vector3(0, 0.9f, 0), Matrix.CreateRotationY(0.3f)), plane, 0.1f, 4),
        };
        foreach (var (shape0, shape1, depth, count) in cases)
        {
            // The normal points from the second shape handed on to the first.
            var (first, normal, points) = Collide(shape1, shape0).Value;
            // The shapes may come back in either order, so the expected normal is Up when the
            // upper shape comes first and Down otherwise.
            Assert.True(Vector3.Distance(first == shape0 ? Vector3.Up : Vector3.Down, normal) < 1e-4f, shape0 + " against " + shape1 + ": " + normal);
            Assert.Equal(count, points.Count);
            Assert.All(points, point => Assert.Equal(depth, point.Depth, 3));
        }

        // Two boxes turned so that only an edge of each crosses the other: one point between them.
        float root2 = (float)Math.Sqrt(2.0);
        // Turned 45° about Z, the upper box's lowest edge runs along Z at 2√2 − 0.1 − √2 = √2 −
        // 0.1. The lower box, turned about X, has its top edge along X at √2. The edges cross 0.1
        // deep, so the single point sits halfway, at y = √2 − 0.05.
        CollisionShape upper = Place(new CollisionBox(), new Vector3(0, 2 * root2 - 0.1f, 0), Matrix.CreateRotationZ(MathHelper.PiOver4));
        CollisionShape lower = Place(new CollisionBox(), Vector3.Zero, Matrix.CreateRotationX(MathHelper.PiOver4));
        var (edgeFirst, edgeNormal, edgePoints) = Collide(upper, lower).Value;
        Assert.True(Vector3.Distance(edgeFirst == upper ? Vector3.Up : Vector3.Down, edgeNormal) < 1e-4f);
        Assert.Equal(0.1f, Assert.Single(edgePoints).Depth, 3);
        Assert.True(Vector3.Distance(new Vector3(0, root2 - 0.05f, 0), edgePoints[0].Position) < 1e-3f);

        // Against a plane the sphere comes back first, although it is passed second.
        Assert.Same(cases[2].Item1, Collide(plane, cases[2].Item1).Value.Item1);
        // A sphere at 2.1 clears the unit box by 0.1, so no contact is reported.
        Assert.Null(Collide(Place(new CollisionSphere(), new Vector3(0, 2.1f, 0), identity), box));
    }

    private class Refusal : ICollisionCallback
    {
        public bool OnCollided(CollisionShape shape0, CollisionShape shape1, ref Vector3 normal, IList<CollisionPoint> points) => false;
    }

    [Fact]
    public void AContactThatTheCallbackRefusesIsNotResolved()
    {
        foreach (ICollisionCallback callback in new ICollisionCallback[] { null, new Refusal() })
        {
            PhysicsComponent physics = new PhysicsComponent(null, new SimpleCollisionSystem(), callback);
            physics.CollisionSystem.CollisionGroups.Add(Place(new CollisionPlane(), Vector3.Zero, Matrix.Identity).CollisionGroup);
            RigidBody body = new RigidBody();
            body.CollisionGroup.CollisionShapes.Add(new CollisionSphere());
            body.CalculateMassProperties(1.0f);
            // The sphere starts touching the plane. After a second it must stay above 0.9 with the
            // default callback and sink lower with the refusing one.
            Vector3 position = Vector3.Up;
            body.UpdateTransform(ref position);
            physics.RigidBodies.Add(body);
            for (int i = 0; i < 60; i++) physics.Step(1.0f / 60.0f);
            Assert.Equal(callback == null, body.Position.Y > 0.9f);
        }
    }

    [Fact]
    public void BothCollisionSystemsFindTheSamePairs()
    {
        // Seed 7 fixes the layout, so each run gives the same groups.
        Random random = new Random(7);
        CollisionSystem[] systems = { new SimpleCollisionSystem(), new SweepAndPruneCollisionSystem() };
        CollisionGroup plane = Place(new CollisionPlane(), Vector3.Zero, Matrix.Identity).CollisionGroup;
        List<CollisionGroup> groups = new List<CollisionGroup> { plane };
        for (int i = 0; i < 40; i++)
        {
            RigidBody body = new RigidBody();
            // Spheres of radius 3 alternate with boxes of extents (3, 1, 2). Each is turned i
            // radians about Y and placed between −20 and 19 across and between −2 and 9 high,
            // around the plane.
            body.CollisionGroup.CollisionShapes.Add(i % 2 == 0 ? new CollisionSphere { Radius = 3 } : new CollisionBox { Extents = new Vector3(3, 1, 2) });
            Vector3 position = new Vector3(random.Next(-20, 20), random.Next(-2, 10), random.Next(-20, 20));
            Matrix orientation = Matrix.CreateRotationY(i);
            body.UpdateTransform(ref position, ref orientation);
            groups.Add(body.CollisionGroup);
        }

        var found = systems.Select(system =>
        {
            groups.ForEach(system.CollisionGroups.Add);
            HashSet<(CollisionShape, CollisionShape)> pairs = new HashSet<(CollisionShape, CollisionShape)>();
            // Each pair is ordered by hash code, so (a, b) and (b, a) make one entry.
            system.DetectCollisions((shape0, shape1, normal, points) => pairs.Add(shape0.GetHashCode() < shape1.GetHashCode() ? (shape0, shape1) : (shape1, shape0)));
            return pairs;
        }).ToArray();
        // More than 10 pairs, so equal sets are a real match.
        Assert.True(found[0].Count > 10);
        Assert.True(found[0].SetEquals(found[1]));
    }

    [Fact]
    public void ACompositeBodyHasTheMassAndCentreOfItsShapes()
    {
        RigidBody body = new RigidBody { Flags = RigidBodyFlags.None };
        body.CollisionGroup.CollisionShapes.Add(new CollisionBox());
        body.CollisionGroup.CollisionShapes.Add(new CollisionSphere { OffsetPosition = new Vector3(3, 0, 0) });
        body.CalculateMassProperties(2.0f);

        // With 2 passed to CalculateMassProperties and unit shapes, the expected masses are 2 × 8
        // = 16 for the box and 2 × 4/3π ≈ 8.38 for the sphere. The centre is then 3 × 8.38 / 24.38
        // ≈ 1.03 along X.
        float boxMass = 16.0f, sphereMass = 2.0f * 4.0f / 3.0f * MathHelper.Pi;
        float centre = 3.0f * sphereMass / (boxMass + sphereMass);
        Assert.Equal(1.0f / (boxMass + sphereMass), body.InverseMass, 5);
        Assert.True(Vector3.Distance(new Vector3(centre, 0, 0), body.CenterOfMass) < 1e-4f);
        // About Y, the box gives 16 × 2/3 ≈ 10.67 and the sphere gives 0.4 × 8.38 ≈ 3.35. Each is
        // shifted by the parallel axis term m d², for a total of about 63.5.
        float inertiaY = boxMass * 2.0f / 3.0f + boxMass * centre * centre + 0.4f * sphereMass + sphereMass * (3.0f - centre) * (3.0f - centre);
        Assert.Equal(inertiaY, Matrix.Invert(body.InverseInertia).M22, 2);

        // Spun on its own, it turns about that centre.
        PhysicsComponent physics = new PhysicsComponent(null, new SimpleCollisionSystem());
        physics.RigidBodies.Add(body);
        // Spinning at 1 about Y for one second, the world centre of mass stays at (1.03, 0, 0),
        // while the body's origin swings about 0.99 along its circle around that centre.
        body.Rotation = Vector3.Up;
        for (int i = 0; i < 60; i++) physics.Step(1.0f / 60.0f);
        Assert.True(Vector3.Distance(new Vector3(centre, 0, 0), body.WorldCenterOfMass) < 1e-3f);
        Assert.True(body.Position.Length() > 0.1f);
    }
}
