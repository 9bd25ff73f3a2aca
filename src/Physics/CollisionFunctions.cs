/*
 * Collide puts the two shapes in order, picks the routine for their pair of kinds, and each
 * routine calls the handler with a normal and world contact points whose depth is positive when
 * the shapes overlap. Pairs without a routine, such as plane with plane or mesh with mesh, produce
 * nothing. Mesh routines call the handler once for each touching triangle. Box routines also keep
 * points up to Margin short of touching, with a negative depth.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Contacts between pairs of shapes. Each pair is handed on with the simpler shape first
    /// (sphere, box, plane, mesh) and the normal pointing from the second shape to the first.
    /// </summary>
    internal static class CollisionFunctions
    {
        /// <summary>
        /// Lengths and direction components below this count as zero, so that nothing is divided by
        /// them.
        /// </summary>
        internal const float Epsilon = 1e-6f;

        // Points this close to touching are kept, so that a resting contact does not flicker.
        private const float Margin = 0.05f;

        internal static void Collide(CollisionShape shape0, CollisionShape shape1, CollisionHandler handler)
        {
            // Two shapes of a kind always come in the same order, so that a contact holds its
            // reference face and its last impulses from one step to the next.
            int rank0 = Rank(shape0), rank1 = Rank(shape1);
            // Shapes of one kind are ordered by identity hash, which stays fixed for an object's
            // life, so two given boxes always meet in one order.
            if (rank0 > rank1 || (rank0 == rank1 && RuntimeHelpers.GetHashCode(shape0) > RuntimeHelpers.GetHashCode(shape1)))
            {
                CollisionShape swap = shape0;
                shape0 = shape1;
                shape1 = swap;
            }

            switch (shape0)
            {
                case CollisionSphere sphere when shape1 is CollisionSphere other: SphereSphere(sphere, other, handler); break;
                case CollisionSphere sphere when shape1 is CollisionBox box: SphereBox(sphere, box, handler); break;
                case CollisionSphere sphere when shape1 is CollisionPlane plane: SpherePlane(sphere, plane, handler); break;
                case CollisionSphere sphere when shape1 is CollisionMesh mesh: SphereMesh(sphere, mesh, handler); break;
                case CollisionBox box when shape1 is CollisionBox other: BoxBox(box, other, handler); break;
                case CollisionBox box when shape1 is CollisionPlane plane: BoxPlane(box, plane, handler); break;
                case CollisionBox box when shape1 is CollisionMesh mesh: BoxMesh(box, mesh, handler); break;
            }
        }

        private static int Rank(CollisionShape shape)
        {
            return shape is CollisionSphere ? 0 : shape is CollisionBox ? 1 : shape is CollisionPlane ? 2 : 3;
        }

        private static List<CollisionPoint> Points(Vector3 position, float depth)
        {
            return new List<CollisionPoint> { new CollisionPoint(position, depth) };
        }

        private static void SphereSphere(CollisionSphere sphere0, CollisionSphere sphere1, CollisionHandler handler)
        {
            Vector3 delta = sphere0.Position - sphere1.Position;
            // Depth is how far the surfaces overlap: radii 1 and 1 with centres 1.5 apart give
            // 0.5.
            float distance = delta.Length(), depth = sphere0.Radius + sphere1.Radius - distance;
            if (depth <= 0.0f) return;
            Vector3 normal = distance > Epsilon ? delta / distance : Vector3.Up;
            // The point lies on the first sphere's surface, on the side facing the second sphere.
            handler(sphere0, sphere1, normal, Points(sphere0.Position - normal * sphere0.Radius, depth));
        }

        private static void SpherePlane(CollisionSphere sphere, CollisionPlane plane, CollisionHandler handler)
        {
            // A sphere of radius 1 whose centre is 0.3 above the plane gets depth 0.7; a centre
            // below the plane gives a depth larger than the radius.
            float depth = sphere.Radius - (Vector3.Dot(plane.Normal, sphere.Position) - plane.Distance);
            if (depth > 0.0f) handler(sphere, plane, plane.Normal, Points(sphere.Position - plane.Normal * sphere.Radius, depth));
        }

        private static void SphereBox(CollisionSphere sphere, CollisionBox box, CollisionHandler handler)
        {
            Vector3 local = Vector3.TransformNormal(sphere.Position - box.Position, Matrix.Transpose(box.Orientation));
            // Clamping each axis to the extents gives the nearest box point, which is the centre
            // itself when the centre is inside.
            Vector3 closest = Vector3.Min(Vector3.Max(local, -box.Extents), box.Extents);
            Vector3 delta = local - closest;
            float distance = delta.Length(), depth;
            Vector3 normal;
            if (distance > Epsilon)
            {
                if (distance >= sphere.Radius) return;
                normal = delta / distance;
                depth = sphere.Radius - distance;
            }
            else
            {
                // The centre is inside: out through the nearest face.
                Vector3 gap = box.Extents - new Vector3(Math.Abs(local.X), Math.Abs(local.Y), Math.Abs(local.Z));
                // The axis with the smallest gap is the nearest face, and ties go to the later
                // axis, so gaps (0.2, 0.5, 0.2) choose Z.
                int axis = gap.X < gap.Y ? (gap.X < gap.Z ? 0 : 2) : (gap.Y < gap.Z ? 1 : 2);
                normal = Unit(axis) * (Get(local, axis) < 0.0f ? -1.0f : 1.0f);
                // To clear the face the centre must travel its gap plus the whole radius, so gap
                // 0.2 and radius 1 give depth 1.2.
                depth = sphere.Radius + Get(gap, axis);
                closest = local + normal * Get(gap, axis);
            }
            // The normal and point go back to world space, with the normal pointing from the box
            // toward the sphere.
            handler(sphere, box, Vector3.TransformNormal(normal, box.Orientation), Points(box.Position + Vector3.TransformNormal(closest, box.Orientation), depth));
        }

        private static void SphereMesh(CollisionSphere sphere, CollisionMesh mesh, CollisionHandler handler)
        {
            // Triangle i uses vertices 3i, 3i+1 and 3i+2 together with normal i.
            for (int i = 0; i < mesh.Normals.Length; i++)
            {
                Vector3 a = mesh.Vertices[i * 3], normal = mesh.Normals[i];
                float height = Vector3.Dot(sphere.Position - a, normal);
                if (height <= -sphere.Radius || height >= sphere.Radius) continue;

                // A centre that has passed the triangle's plane is pushed back out along its normal.
                Vector3 closest = ClosestPointOnTriangle(sphere.Position, a, mesh.Vertices[i * 3 + 1], mesh.Vertices[i * 3 + 2], normal);
                Vector3 delta = sphere.Position - closest;
                float distance = delta.Length();
                if (distance >= sphere.Radius) continue;
                // Above the face, the normal runs from the triangle's nearest point to the centre
                // and depth is the radius less that distance. Otherwise the face normal is used
                // and depth is the radius less the signed height, which exceeds the radius once
                // the centre is behind the face.
                bool isAbove = height > Epsilon && distance > Epsilon;
                handler(sphere, mesh, isAbove ? delta / distance : normal, Points(closest, sphere.Radius - (isAbove ? distance : height)));
            }
        }

        private static void BoxPlane(CollisionBox box, CollisionPlane plane, CollisionHandler handler)
        {
            List<CollisionPoint> points = new List<CollisionPoint>();
            // Each corner within Margin above the plane, or below it, becomes a point with depth
            // equal to its distance below; a corner 0.02 above gives depth -0.02.
            foreach (Vector3 corner in GetCorners(box))
            {
                float height = Vector3.Dot(plane.Normal, corner) - plane.Distance;
                if (height < Margin) points.Add(new CollisionPoint(corner, -height));
            }
            if (points.Count > 0) handler(box, plane, plane.Normal, points);
        }

        private static void BoxMesh(CollisionBox box, CollisionMesh mesh, CollisionHandler handler)
        {
            Vector3[] axes = GetAxes(box.Orientation);
            Vector3[] corners = GetCorners(box);
            Matrix inverse = Matrix.Transpose(box.Orientation);
            for (int i = 0; i < mesh.Normals.Length; i++)
            {
                Vector3 a = mesh.Vertices[i * 3], b = mesh.Vertices[i * 3 + 1], c = mesh.Vertices[i * 3 + 2], normal = mesh.Normals[i];
                // Radius is the box's half thickness along the triangle normal; triangles whose
                // plane lies farther than that from the box centre are skipped.
                float radius = GetRadius(axes, box.Extents, normal), height = Vector3.Dot(box.Position - a, normal);
                if (height <= -radius || height >= radius) continue;

                // The box's corners under the triangle, and the triangle's corners inside the box.
                List<CollisionPoint> points = new List<CollisionPoint>();
                foreach (Vector3 corner in corners)
                {
                    float cornerHeight = Vector3.Dot(corner - a, normal);
                    // A corner counts only where it lies over the triangle, tested in the
                    // triangle's plane.
                    if (cornerHeight < Margin && IsInsideTriangle(corner, a, b, c, normal)) points.Add(new CollisionPoint(corner, -cornerHeight));
                }
                foreach (Vector3 vertex in new[] { a, b, c })
                {
                    Vector3 local = Vector3.TransformNormal(vertex - box.Position, inverse);
                    // A triangle vertex inside the box gets as depth its height above the box's
                    // lowest point along the normal.
                    if (Math.Abs(local.X) <= box.Extents.X && Math.Abs(local.Y) <= box.Extents.Y && Math.Abs(local.Z) <= box.Extents.Z)
                        points.Add(new CollisionPoint(vertex, radius + Vector3.Dot(vertex - box.Position, normal)));
                }
                if (points.Count > 0) handler(box, mesh, normal, points);
            }
        }

        /// <summary>
        /// Separating axes: the three face axes of each box and the nine crossings of their edges.
        /// The axis of least overlap gives the normal; a face axis gives the incident face clipped
        /// to the reference face, an edge axis the closest points of the two edges.
        /// </summary>
        private static void BoxBox(CollisionBox box0, CollisionBox box1, CollisionHandler handler)
        {
            Vector3[] axes0 = GetAxes(box0.Orientation), axes1 = GetAxes(box1.Orientation);
            Vector3 delta = box0.Position - box1.Position;
            float depth = float.MaxValue;
            int best = -1;
            Vector3 normal = Vector3.Zero;
            // Axes 0 to 2 are the first box's faces and 3 to 5 the second's. Axes 6 to 14 cross
            // first-box axis (i-6)/3 with second-box axis (i-6)%3, so i=10 crosses axes0[1] with
            // axes1[1].
            for (int i = 0; i < 15; i++)
            {
                Vector3 axis = i < 3 ? axes0[i] : i < 6 ? axes1[i - 3] : Vector3.Cross(axes0[(i - 6) / 3], axes1[(i - 6) % 3]);
                // Near-parallel edges give a near-zero cross product with no usable direction.
                if (axis.LengthSquared() < 1e-4f) continue;
                axis.Normalize();
                float overlap = GetRadius(axes0, box0.Extents, axis) + GetRadius(axes1, box1.Extents, axis) - Math.Abs(Vector3.Dot(delta, axis));
                if (overlap < 0.0f) return;

                // The first box's faces come before the second's, and faces before edges, unless
                // clearly worse, so that resting boxes keep the same face contacts.
                float weight = i < 3 ? 0.0f : i < 6 ? 1.0f : 2.0f;
                // A candidate wins only if its overlap, raised by 2.5% plus 0.005 for second-box
                // faces or 5% plus 0.01 for edges, is still below the best raw overlap. An edge
                // overlap of 0.1 scores 0.115 and loses to a face at 0.11.
                if (overlap * (1.0f + 0.025f * weight) + 0.005f * weight < depth)
                {
                    depth = overlap;
                    best = i;
                    // Turned to point from the second box toward the first, the same way as delta.
                    normal = Vector3.Dot(delta, axis) < 0.0f ? -axis : axis;
                }
            }

            List<CollisionPoint> points = new List<CollisionPoint>();
            if (best < 6)
            {
                bool isReference0 = best < 3;
                CollisionBox reference = isReference0 ? box0 : box1, incident = isReference0 ? box1 : box0;
                Vector3[] referenceAxes = isReference0 ? axes0 : axes1, incidentAxes = isReference0 ? axes1 : axes0;
                // The reference face's outward normal points at the other box; since normal points
                // toward box0, it is negated when box0 holds the face.
                Vector3 faceNormal = isReference0 ? -normal : normal;
                int k = best % 3;
                Vector3 faceCentre = reference.Position + faceNormal * Get(reference.Extents, k);

                int m = 0;
                // The incident face belongs to the other box's axis most aligned with faceNormal,
                // on the side facing back toward the reference face.
                for (int j = 1; j < 3; j++)
                    if (Math.Abs(Vector3.Dot(incidentAxes[j], faceNormal)) > Math.Abs(Vector3.Dot(incidentAxes[m], faceNormal))) m = j;
                Vector3 incidentCentre = incident.Position - incidentAxes[m] * (Get(incident.Extents, m) * Math.Sign(Vector3.Dot(incidentAxes[m], faceNormal)));
                Vector3 s = incidentAxes[(m + 1) % 3] * Get(incident.Extents, (m + 1) % 3), t = incidentAxes[(m + 2) % 3] * Get(incident.Extents, (m + 2) % 3);
                List<Vector3> polygon = new List<Vector3> { incidentCentre + s + t, incidentCentre - s + t, incidentCentre - s - t, incidentCentre + s - t };

                // Clipping against the reference face's four side planes, two for each remaining
                // axis, leaves the part of the incident face that lies over the reference face.
                for (int j = 1; j < 3; j++)
                {
                    Vector3 side = referenceAxes[(k + j) % 3];
                    float extent = Get(reference.Extents, (k + j) % 3), offset = Vector3.Dot(side, faceCentre);
                    polygon = Clip(polygon, side, offset + extent);
                    polygon = Clip(polygon, -side, extent - offset);
                }
                foreach (Vector3 point in polygon)
                {
                    // Depth is how far a point lies past the reference face plane into the
                    // reference box; points up to Margin in front of the plane are kept with a
                    // negative depth.
                    float pointDepth = Vector3.Dot(faceCentre - point, faceNormal);
                    if (pointDepth > -Margin) points.Add(new CollisionPoint(point, pointDepth));
                }
            }
            else
            {
                int edge0 = (best - 6) / 3, edge1 = (best - 6) % 3;
                Vector3 point0 = box0.Position, point1 = box1.Position;
                // Each box steps from its centre along its two other axes toward the other box,
                // and its edge runs along the remaining axis through that point.
                for (int j = 0; j < 3; j++)
                {
                    if (j != edge0) point0 -= axes0[j] * (Get(box0.Extents, j) * Math.Sign(Vector3.Dot(axes0[j], normal)));
                    if (j != edge1) point1 += axes1[j] * (Get(box1.Extents, j) * Math.Sign(Vector3.Dot(axes1[j], normal)));
                }
                Vector3 direction0 = axes0[edge0], direction1 = axes1[edge1], r = point0 - point1;
                float along = Vector3.Dot(direction0, direction1), f = Vector3.Dot(direction1, r);
                // s and t locate the closest points of the two edge lines, clamped to each edge's
                // half length. The denominator is never below 1e-4 here, because axes from
                // near-parallel edges were skipped.
                float s = MathHelper.Clamp((along * f - Vector3.Dot(direction0, r)) / (1.0f - along * along), -Get(box0.Extents, edge0), Get(box0.Extents, edge0));
                float t = MathHelper.Clamp(f + along * s, -Get(box1.Extents, edge1), Get(box1.Extents, edge1));
                points.Add(new CollisionPoint((point0 + direction0 * s + point1 + direction1 * t) * 0.5f, depth));
            }
            if (points.Count > 0) handler(box0, box1, normal, points);
        }

        /// <summary>
        /// The part of a polygon on the inner side of a plane: where Dot(normal, point) is at most
        /// distance.
        /// </summary>
        private static List<Vector3> Clip(List<Vector3> polygon, Vector3 normal, float distance)
        {
            // Each edge from p to q keeps p when it is inside and adds the crossing point when the
            // two ends lie on opposite sides; dp=-1 and dq=3 add the point a quarter of the way
            // along.
            List<Vector3> result = new List<Vector3>();
            for (int i = 0; i < polygon.Count; i++)
            {
                Vector3 p = polygon[i], q = polygon[(i + 1) % polygon.Count];
                float dp = Vector3.Dot(normal, p) - distance, dq = Vector3.Dot(normal, q) - distance;
                if (dp <= 0.0f) result.Add(p);
                if (dp * dq < 0.0f) result.Add(p + (q - p) * (dp / (dp - dq)));
            }
            return result;
        }

        internal static Vector3 ClosestPointOnTriangle(Vector3 point, Vector3 a, Vector3 b, Vector3 c, Vector3 normal)
        {
            Vector3 projected = point - normal * Vector3.Dot(point - a, normal);
            if (IsInsideTriangle(projected, a, b, c, normal)) return projected;
            // Outside the triangle, the nearest point lies on one of its edges, so the nearest of
            // the three edge points is taken.
            Vector3 closest = ClosestPointOnSegment(point, a, b);
            foreach (Vector3 candidate in new[] { ClosestPointOnSegment(point, b, c), ClosestPointOnSegment(point, c, a) })
                if ((candidate - point).LengthSquared() < (closest - point).LengthSquared()) closest = candidate;
            return closest;
        }

        private static Vector3 ClosestPointOnSegment(Vector3 point, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            return a + ab * MathHelper.Clamp(Vector3.Dot(point - a, ab) / ab.LengthSquared(), 0.0f, 1.0f);
        }

        private static bool IsInsideTriangle(Vector3 point, Vector3 a, Vector3 b, Vector3 c, Vector3 normal)
        {
            // Each value gives the point's side of one edge, seen along normal. All of one sign,
            // or zero on an edge, means inside, whichever way the triangle winds.
            float u = Vector3.Dot(Vector3.Cross(b - a, point - a), normal);
            float v = Vector3.Dot(Vector3.Cross(c - b, point - b), normal);
            float w = Vector3.Dot(Vector3.Cross(a - c, point - c), normal);
            return (u >= 0.0f && v >= 0.0f && w >= 0.0f) || (u <= 0.0f && v <= 0.0f && w <= 0.0f);
        }

        private static float GetRadius(Vector3[] axes, Vector3 extents, Vector3 direction)
        {
            // Half the box's thickness along direction: each extent times how closely its axis
            // lines up with that direction.
            return extents.X * Math.Abs(Vector3.Dot(axes[0], direction)) + extents.Y * Math.Abs(Vector3.Dot(axes[1], direction)) + extents.Z * Math.Abs(Vector3.Dot(axes[2], direction));
        }

        private static Vector3[] GetAxes(Matrix orientation)
        {
            return new[] { orientation.Right, orientation.Up, orientation.Backward };
        }

        private static Vector3[] GetCorners(CollisionBox box)
        {
            Vector3[] axes = GetAxes(box.Orientation);
            Vector3[] corners = new Vector3[8];
            // Bits 0, 1 and 2 of the index choose the minus or plus side on X, Y and Z, so corner
            // 5 is (+X, -Y, +Z).
            for (int i = 0; i < 8; i++)
                corners[i] = box.Position + axes[0] * ((i & 1) == 0 ? -box.Extents.X : box.Extents.X)
                    + axes[1] * ((i & 2) == 0 ? -box.Extents.Y : box.Extents.Y) + axes[2] * ((i & 4) == 0 ? -box.Extents.Z : box.Extents.Z);
            return corners;
        }

        internal static float Get(Vector3 vector, int axis)
        {
            return axis == 0 ? vector.X : axis == 1 ? vector.Y : vector.Z;
        }

        internal static Vector3 Unit(int axis)
        {
            return axis == 0 ? Vector3.UnitX : axis == 1 ? Vector3.UnitY : Vector3.UnitZ;
        }

        internal static Vector3 Perpendicular(Vector3 normal)
        {
            // A unit vector at right angles to normal, crossed with X unless normal lies almost
            // along X, where Y keeps the cross product away from zero.
            return Vector3.Normalize(Vector3.Cross(normal, Math.Abs(normal.X) < 0.9f ? Vector3.UnitX : Vector3.UnitY));
        }
    }
}
