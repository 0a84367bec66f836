/*
 * Exercises physics casts, collision forwarding, layer-mask constants, nav-mesh path queries, and
 * mouse rotation and picking in the host's test scene. Box places a BoxCollider on a named layer,
 * and Private reads a private field by reflection so tests can check internal cast results. Nav
 * tests build walkable rectangles with NavMesh.AddWalkableArea and call UnityHost.Reset between
 * cases so each path sees only its own areas. Mouse tests set Input's key sets, axes and position
 * directly and advance frames with UnityHost.Step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TorroNia;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Xunit;

namespace TorroNia.Tests
{
    /// <summary>
    /// Records each collision or trigger argument in arrival order; it implements only
    /// collision-enter and trigger-exit, so P2 can show that other events are not forwarded.
    /// </summary>
    public class CollisionHandler : MonoBehaviour, IPhysicsCollisionEnter, IPhysicsTriggerExit
    {
        public List<object> got = new List<object>();
        public void OnCollisionEnter(Collision other) => got.Add(other);
        public void OnTriggerExit(Collider other) => got.Add(other);
    }

    public class PhysicsNavTests : WorldTest
    {
        static GameObject Box(string name, Vector3 position, string layer)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            go.layer = LayerMask.NameToLayer(layer);
            return go;
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field ends in a
        /// NullReferenceException rather than a default value.
        /// </summary>
        static T Private<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        [Fact]
        public void P1_Casts_HitTheMaskedColliderOrReportFullDistance()
        {
            var wall = Box("wall", new Vector3(0, 0, 5), "Obstacle");
            // The player box lies nearer along the cast, at z = 3, but its layer is outside the
            // mask, so the wall must be the hit.
            Box("player", new Vector3(0, 0, 3), "Player");
            var draw = PhysicsDraw.I;
            draw.isSphereCast = true;
            draw.sphereRadius = 0.5f;
            draw.maxDistance = 10;
            draw.layerMask = 1 << DefineLayerMask.IntObstacle;
            UnityHost.Step();
            Assert.Same(wall, Private<GameObject>(draw, "currentHitObject"));
            // A default box collider is 1 unit wide, so the wall's near face is at z = 4.5; with
            // the caster at the origin facing +z, a 0.5 sphere touches it after 4.5 - 0.5 = 4
            // units.
            Assert.Equal(4f, Private<float>(draw, "currentHitDistance"), 3);

            draw.isSphereCast = false;
            draw.isBoxCast = true;
            draw.halfExtens = new Vector3(1, 1, 1);
            draw.boxQuater = Quaternion.identity;
            // Turning the caster 90 degrees about Y points it along +x, away from both boxes, so
            // the box cast misses and the distance falls back to maxDistance, 10.
            draw.transform.rotation = Quaternion.Euler(0, 90, 0);
            UnityHost.Step();
            Assert.Null(Private<GameObject>(draw, "currentHitObject"));
            Assert.Equal(10f, Private<float>(draw, "currentHitDistance"));
        }

        [Fact]
        public void P2_CollisionsReachTheParentsHandler()
        {
            var parent = new GameObject("body").AddComponent<CollisionHandler>();
            var child = new GameObject("hitbox");
            child.transform.SetParent(parent.transform);
            var delivery = child.AddComponent<PhysicsParentDelivery>();
            var collision = new Collision();
            var other = Box("other", Vector3.zero, "Default").GetComponent<Collider>();
            delivery.OnCollisionEnter(collision);
            delivery.OnTriggerExit(other);
            // OnCollisionExit reaches nothing because the handler lacks that interface, which is
            // why got holds only two entries.
            delivery.OnCollisionExit(collision);
            Assert.Equal(new object[] { collision, other }, parent.got);
            // The handler found on the parent is expected to be kept in colEnter.
            Assert.Same(parent, delivery.colEnter);
        }

        [Fact]
        public void P3_LayerMasksFromTheLayerSettings()
        {
            Assert.Equal(0xF20, DefineLayerMask.PlayerTerrainConstructionUIEntity);
            Assert.Equal(4352, DefineLayerMask.EffectPlayer);
            // Combined masks are expected to equal the OR of single-layer bits built from the Int*
            // layer indices.
            Assert.Equal(1 << DefineLayerMask.IntPlayer | 1 << DefineLayerMask.IntTerrain | 1 << DefineLayerMask.IntConstruction, DefineLayerMask.PlayerTerrainConstruction);
            Assert.Equal(1 << DefineLayerMask.IntConstruction | 1 << DefineLayerMask.IntObstacle, DefineLayerMask.ConstructionObstacle);
            Assert.Equal(new[] { 13, 14 }, new[] { DefineLayerMask.IntObstacle, DefineLayerMask.IntMouseNoClick });
            Assert.Equal(new[] { 1802458793, 1265471811, 2085421913 }, new[] { DefineSortLayer.IntTerrain, DefineSortLayer.IntEntity, DefineSortLayer.IntEffect });
            // EffectSortingId is expected to grow by one on every read, so two reads in a row
            // differ by one.
            int first = DefineSortLayer.EffectSortingId;
            Assert.Equal(first + 1, DefineSortLayer.EffectSortingId);
        }

        [Fact]
        public void P4_FindPath_FourRoutes()
        {
            // A single area built with extra arguments; an unobstructed path comes back as just
            // its two end points.
            NavMesh.AddWalkableArea(0, 0, 10, 10, 0, 1);
            var onMask = NavPathControl.FindPath(new Vector3(2, 0, 2), new Vector3(8, 0, 8));
            Assert.Equal(new[] { new Vector3(2, 0, 2), new Vector3(8, 0, 8) }, onMask);

            UnityHost.Reset();
            NavMesh.AddWalkableArea(0, 0, 10, 10);
            NavMesh.AddWalkableArea(10, 0, 20, 10);
            // The third area differs by its last argument; start and goal lie in the first two
            // plain areas, which share the edge x = 10, so the path is direct.
            NavMesh.AddWalkableArea(0, 10, 20, 20, 0, 2);
            var direct = NavPathControl.FindPath(new Vector3(2, 0, 2), new Vector3(18, 0, 2));
            Assert.Equal(new[] { new Vector3(2, 0, 2), new Vector3(18, 0, 2) }, direct);

            // Two fields beside a road, reached round its corner: onto the road, along it, off it.
            UnityHost.Reset();
            NavMesh.AddWalkableArea(0, 0, 10, 10);
            NavMesh.AddWalkableArea(10, 0, 20, 30, 0, 2);
            NavMesh.AddWalkableArea(0, 20, 10, 30);
            var stitched = NavPathControl.FindPath(new Vector3(2, 0, 5), new Vector3(2, 0, 25));
            Assert.Equal(new[] { new Vector3(2, 0, 5), new Vector3(10, 0, 5), new Vector3(10, 0, 25), new Vector3(2, 0, 25) }, stitched);

            // A U of plain areas: the first bend, on the inward wall corner (10, 10), is pushed off it by the radius.
            UnityHost.Reset();
            NavMesh.AddWalkableArea(0, 0, 10, 10);
            NavMesh.AddWalkableArea(0, 10, 30, 20);
            NavMesh.AddWalkableArea(20, 0, 30, 10);
            var fallback = NavPathControl.FindPath(new Vector3(5, 0, 5), new Vector3(25, 0, 5));
            Assert.Equal(new[] { new Vector3(5, 0, 5), new Vector3(9, 0, 10), new Vector3(20, 0, 10), new Vector3(25, 0, 5) }, fallback);
            // A radius of 5 pushes the same bend 5 units off the corner: 10 - 5 gives x = 5 rather
            // than 9.
            Assert.Equal(new Vector3(5, 0, 10), NavPathControl.FindPath(new Vector3(5, 0, 5), new Vector3(25, 0, 5), 5)[1]);
            // A start outside every area yields an empty array, not null.
            Assert.Empty(NavPathControl.FindPath(new Vector3(50, 0, 50), new Vector3(5, 0, 15)));
        }

        [Fact]
        public void P4_NavQueries_SampleEdgeRaycastAndChecks()
        {
            NavMesh.AddWalkableArea(0, 0, 10, 10);
            // The goal at x = 15 lies off the 0..10 square, so the result is pulled back to its
            // edge at x = 10 with z unchanged.
            var pulled = NavPathControl.ThreeCheck(new Vector3(5, 0, 5), new Vector3(15, 0, 5));
            Assert.Equal(10f, pulled.x, 1);
            Assert.Equal(5f, pulled.z, 3);
            // Sampling drops a point 1.5 above the mesh onto it; a point far off the mesh comes
            // back as given.
            Assert.Equal(new Vector3(5, 0, 5), NavPathControl.GetSamplePosition(new Vector3(5, 1.5f, 5)));
            Assert.Equal(new Vector3(5, 0, 30), NavPathControl.GetSamplePosition(new Vector3(5, 0, 30)));
            // (5, 0, 15) lies 5 units past the edge at z = 10, so it counts as on the mesh within
            // range 6 but not within range 1.
            Assert.True(NavPathControl.IsOnNavMesh(new Vector3(5, 0, 15), 6));
            Assert.False(NavPathControl.IsOnNavMesh(new Vector3(5, 0, 15), 1));
            Assert.Equal(new Vector3(8, 0, 8), NavPathControl.Raycast(new Vector3(2, 0, 2), new Vector3(8, 0, 8)));
            // From (5, 0, 8) the nearest edge is z = 10 at 2 units, against 5 to either side and 8
            // to z = 0.
            Assert.Equal(new Vector3(5, 0, 10), NavPathControl.FindClosestEdge(new Vector3(5, 0, 8)));

            var control = new NavPathControl();
            var start = new Vector3(1, 0, 1);
            // CheckPath fails once a listed point, here (50, 0, 5), is off the mesh.
            Assert.True(control.CheckPath(new List<Vector3> { new Vector3(5, 0, 5), new Vector3(9, 0, 9) }, start));
            Assert.False(control.CheckPath(new List<Vector3> { new Vector3(5, 0, 5), new Vector3(50, 0, 5) }, start));
            // Both points are on one area, so the path holds start and goal; an off-mesh goal
            // gives null.
            Assert.Equal(2, control.FindPathPosition(new Vector3(9, 0, 9), start).Count);
            Assert.Null(control.FindPathPosition(new Vector3(50, 0, 9), start));
            // The second square leaves a gap from x = 10 to 20, so no path joins it to the start.
            NavMesh.AddWalkableArea(20, 0, 30, 10);
            Assert.Null(control.FindPathPosition(start, new Vector3(25, 0, 5)));

            // The rectangle runs x 0..10 and height 0..5, taken from the two height points.
            var graph = new NavGraph { id = 1, startPoint = new Vector3(0, 0, 0), endPoint = new Vector3(10, 0, 0), startHeightPoint = new Vector3(0, 0, 0), endHeightPoint = new Vector3(0, 5, 0) };
            var other = new NavGraph { id = 2 };
            var jump = new JumpPointGraph { id = 3, startPosition = new Vector3(10, 1, 0), target = other };
            graph.BorderUponPointList.Add(jump);
            Assert.True(graph.IsInRect(new Vector3(5, 2, 0)));
            // The test expects x = 10, equal to the end point, to fall outside.
            Assert.False(graph.IsInRect(new Vector3(10, 2, 0)));
            // The jump point at (10, 1, 0) is 1 unit from the query, inside the 1.5 range; with
            // the last argument 0 the same query finds nothing.
            Assert.Same(jump, graph.IsInJumpPoint(new Vector3(9, 1, 0), 1.5f, 3));
            Assert.Null(graph.IsInJumpPoint(new Vector3(9, 1, 0), 1.5f, 0));
            // IsJumpTo finds a border point by its target graph; a graph has no jump to itself.
            Assert.Same(jump, graph.IsJumpTo(other));
            Assert.Null(graph.IsJumpTo(graph));
        }

        [Fact]
        public void P5_Mouse_RotateZoomAndSelect()
        {
            var model = new GameObject("model").transform;
            var mouse = new MouseOperationRotation { isRoll = true, lookScale = 0.9f };
            // Binds the model transform that rotation and zoom act on.
            mouse.SetRotationMouse360Arg(model);
            // One frame with Mouse0 pressed starts the drag; the next frame has it held with the
            // cursor at x = 10.
            Input.keysDown.Add(KeyCode.Mouse0);
            mouse.RotationMouse360();
            Input.keysDown.Clear();
            Input.keysHeld.Add(KeyCode.Mouse0);
            Input.mousePosition = new Vector3(10, 0, 0);
            mouse.RotationMouse360();
            // The drag of 10 along x is expected to turn the model -10 degrees about Y.
            Assert.True(Quaternion.AngleAxis(-10, Vector3.up) == model.rotation);
            Input.keysHeld.Clear();

            // One scroll-up step takes the scale to 2; four scroll-down steps bring it to 0.9, the
            // lookScale value.
            Input.axes["Mouse ScrollWheel"] = 0.1f;
            mouse.RotationMouse360();
            Assert.Equal(2f, model.localScale.x, 3);
            Input.axes["Mouse ScrollWheel"] = -0.1f;
            for (int i = 0; i < 4; i++) mouse.RotationMouse360();
            Assert.Equal(0.9f, model.localScale.x, 3);
            // isStop blocks zoom, so scrolling up leaves the scale at 0.9.
            mouse.isStop = true;
            Input.axes["Mouse ScrollWheel"] = 0.1f;
            mouse.RotationMouse360();
            Assert.Equal(0.9f, model.localScale.x, 3);

            new GameObject("camera").AddComponent<Camera>();
            Box("enemy", new Vector3(0, 0, 10), "Player");
            Box("tree", new Vector3(0, 0, 5), "Obstacle");
            var select = new GameObject("select");
            // The object stays inactive while the picker is added and configured, so its fields
            // are set before it activates.
            select.SetActive(false);
            var picker = select.AddComponent<PureMouseSelectGameObject>();
            picker.drawMat = new Material(Shader.Find("UI/Default"));
            picker.isDebug = true;
            select.SetActive(true);
            // The ray from screen centre runs along +z from the camera at the origin; the tree at
            // z = 5 is nearer, yet the test expects the Player-layer enemy to be logged by name.
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Input.keysUp.Add(KeyCode.Mouse0);
            UnityHost.Step();
            Assert.Equal("enemy", logs.Last().text);
            Assert.False(picker.mouseDown);

            // With the pointer over a UI object the picker is expected to log nothing, even though
            // the test never clears Mouse0 from keysUp.
            var eventSystem = new GameObject("events").AddComponent<EventSystem>();
            eventSystem.pointerOverGameObject = eventSystem.gameObject;
            int count = logs.Count;
            UnityHost.Step();
            Assert.Equal(count, logs.Count);
        }
    }
}
