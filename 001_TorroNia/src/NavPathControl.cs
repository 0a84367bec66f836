/*
 * Wraps NavMesh queries for walkable points and routes. The static helpers snap or clip positions
 * to the mesh. FindPath tries a path limited to _areMask, then a straight all-area path, then a
 * route stitched from an off-mask head, a masked middle and an off-mask tail. The static lists are
 * shared buffers that FindPath clears and copies out with ToArray, so returned arrays do not
 * change on later calls. Each instance holds one NavMeshPath, which CheckPath and FindPathPosition
 * overwrite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace TorroNia
{
    public class NavPathControl
    {
        /// <summary>
        /// Reused by CheckPath and FindPathPosition; each call overwrites its corners.
        /// </summary>
        NavMeshPath mPath = new NavMeshPath();
        public Vector3 mEndPos = Vector3.zero;

        public void ResetInfo()
        {
            mPath.ClearCorners();
        }

        static List<Vector3> findPathPointList = new List<Vector3>();
        static List<Vector3> findPathToEnd = new List<Vector3>();
        static List<Vector3> findPathOnPath = new List<Vector3>();
        static List<Vector3> findPathFromStart = new List<Vector3>();

        // 获取导航网格的点
        public static Vector3 GetSamplePosition(Vector3 pos, float dis = 2)
        {

            NavMeshHit hit;
            // Returns the nearest mesh point within dis of pos, or pos unchanged when no mesh is
            // that close.
            if (NavMesh.SamplePosition(pos, out hit, dis, NavMesh.AllAreas))
            {
                return hit.position;
            }
            return pos;
        }

        public static bool IsOnNavMesh(Vector3 pos, float dist = 3f)
        {
            NavMeshHit hit;
            return NavMesh.SamplePosition(pos, out hit, dist, NavMesh.AllAreas);
        }

        //尽量沿着导航网格寻找路线
        public static Vector3 Raycast(Vector3 startPos, Vector3 endPos)
        {
            NavMeshHit hit;
            // Raycast is true when the straight walk from startPos meets a mesh edge, and that
            // stopping point is returned. Otherwise endPos is reachable in a straight line and is
            // kept.
            if (NavMesh.Raycast(startPos, endPos, out hit, NavMesh.AllAreas))
            {
                return hit.position;
            }
            return endPos;

        }

        //贴着Mesh导航表面的终点
        public static Vector3 FindClosestEdge(Vector3 pos)
        {
            NavMeshHit hit;
            // Gives the nearest mesh edge point to pos, or pos when no edge is found.
            if (NavMesh.FindClosestEdge(pos, out hit, NavMesh.AllAreas))
            {
                return hit.position;
            }
            return pos;
        }



        //力求寻找到一个合法点
        public static Vector3 ThreeCheck(Vector3 startPos, Vector3 endPos)
        {
            // Clips to the reachable straight line, moves to the nearest edge, then snaps within 4
            // units. Each step passes its input on unchanged when it finds nothing.
            endPos = Raycast(startPos, endPos);
            endPos = FindClosestEdge(endPos);
            endPos = GetSamplePosition(endPos, 4);
            return endPos;
        }

        public static Vector3[] FindPath(Vector3 startPos, Vector3 endPos, float radius = 1)
        {
            // The shared buffers may still hold the previous call's points.
            findPathPointList.Clear();
            findPathOnPath.Clear();
            findPathToEnd.Clear();
            findPathFromStart.Clear();

            int _areMask = 22;

            NavMeshPath _calPath = new NavMeshPath();
            // First choice: a masked path. Any result with two or more corners is returned at
            // once.
            if (NavMesh.CalculatePath(startPos, endPos, _areMask, _calPath))
            {
                if (_calPath.corners.Length > 1) return _calPath.corners;
            }
            // Second choice: a path over all areas, accepted only as one straight segment of
            // exactly two corners.
            if (NavMesh.CalculatePath(startPos, endPos, NavMesh.AllAreas, _calPath))
            {
                if (_calPath.corners != null && _calPath.corners.Length == 2)
                    return _calPath.corners;
            }


            NavMeshHit targetHit;
            NavMeshHit startHit;

            // When set, the stitching is skipped and the else branch below builds a plain all-area
            // path.
            bool isJumpTo4 = false;
            //使用导航模块直连
            if (NavMesh.SamplePosition(startPos, out startHit, 100, _areMask) &&
                NavMesh.SamplePosition(endPos, out targetHit, 100, _areMask))
            {
                // startDir points from startPos to its snapped point, and endDir points from the
                // snapped end to endPos. Both are flattened to the ground plane.
                Vector3 startDir = startHit.position - startPos;
                Vector3 endDir = endPos - targetHit.position;
                startDir.y = 0f;
                endDir.y = 0f;
                if (!startDir.Equals(Vector3.zero) && !endDir.Equals(Vector3.zero))
                {
                    startDir.Normalize();
                    endDir.Normalize();

                    // An angle over 120 degrees means the two offsets point roughly opposite ways.
                    // Together with an unblocked straight masked raycast from start to end, that
                    // selects the all-area path.
                    if (Vector3.Angle(startDir, endDir) > 120 && (!NavMesh.Raycast(startPos, endPos, out NavMeshHit raycastHit, _areMask)))
                    {
                        isJumpTo4 = true;
                        Debug.Log("Jumpto4");
                    }
                }

            }
            //最后使用 自定义的 起点终点寻路 线段
            if (!isJumpTo4 && NavMesh.SamplePosition(startPos, out startHit, 100, _areMask) &&
                 NavMesh.SamplePosition(endPos, out targetHit, 100, _areMask))
            {



                int lastTargetIndex = 0;
                // Tail: the all-area path from the snapped end point out to endPos.
                if (NavMesh.CalculatePath(targetHit.position, endPos, NavMesh.AllAreas, _calPath))
                {
                    // corners hands out a new copy on each read, so the pushed corners are kept in one.
                    Vector3[] corners = _calPath.corners;


                    if (corners.Length > 1)
                    {
                        // Walks forward while each corner stays within 0.5 of the masked mesh.
                        // lastTargetIndex ends on the last corner of that unbroken run, and the
                        // first off-mask corner stops the walk.
                        for (int i = 1; i < corners.Length; i++)
                        {
                            if (NavMesh.SamplePosition(corners[i], out NavMeshHit sampleHit, 0.5f, _areMask))
                            {
                                lastTargetIndex = i;
                            }
                            else
                            {
                                break;
                            }
                        }
                        // Moves each inner corner that lies closer than radius to an edge out
                        // along the edge normal, to exactly radius away; the first corner and the
                        // last two are never moved. Example: radius 1 and an edge 0.4 away put the
                        // corner 1 unit from that edge. This runs after the scan above, so the
                        // scan saw the unmoved corners.
                        for (int i = 1; i < corners.Length - 2; i++)
                        {
                            if (NavMesh.FindClosestEdge(corners[i], out NavMeshHit sampleHit, NavMesh.AllAreas) && sampleHit.distance < radius)
                            {
                                corners[i] = sampleHit.position + (sampleHit.normal * radius);
                            }
                        }
                    }



                    // Only the corners after the on-mask run are kept as the tail.
                    for (int i = lastTargetIndex + 1; i < corners.Length; i++)
                    {
                        findPathToEnd.Add(corners[i]);
                    }
                }

                // Head: the all-area path from startPos in to its snapped point.
                if (NavMesh.CalculatePath(startPos, startHit.position, NavMesh.AllAreas, _calPath))
                {
                    // corners hands out a new copy on each read, so the pushed corners are kept in one.
                    Vector3[] corners = _calPath.corners;
                    int lastIndex = corners.Length - 1;



                    if (corners.Length > 1)
                    {

                        // Walks backward from the last corner while corners stay within 0.5 of the
                        // masked mesh, so lastIndex ends on the first corner of that trailing
                        // on-mask run.
                        for (int i = corners.Length - 1; i >= 1; i--)
                        {
                            if (NavMesh.SamplePosition(corners[i], out NavMeshHit sampleHit, 0.5f, _areMask))
                            {
                                lastIndex = i;
                            }
                            else
                            {
                                break;
                            }
                        }

                        for (int i = 1; i < corners.Length - 2; i++)
                        {
                            if (NavMesh.FindClosestEdge(corners[i], out NavMeshHit sampleHit, NavMesh.AllAreas) && sampleHit.distance < radius)
                            {
                                corners[i] = sampleHit.position + (sampleHit.normal * radius);
                            }
                        }
                    }

                    // Keeps the corners before that run as the head. With a single corner,
                    // lastIndex is 0 and the head stays empty.
                    for (int i = 0; i < lastIndex; i++)
                    {
                        findPathFromStart.Add(corners[i]);
                    }
                }


                // Middle: the masked path between the two snapped points.
                if (NavMesh.CalculatePath(startHit.position, targetHit.position, _areMask, _calPath))
                {
                    foreach (var item in _calPath.corners)
                    {
                        findPathOnPath.Add(item);
                    }
                }

                if (findPathToEnd.Count != 0)
                {

                    // Cuts the middle after the point nearest the tail's first corner, so the
                    // middle hands over to the tail there.
                    int index = FindNearestIndex(findPathOnPath, findPathToEnd[0]);

                    for (int i = findPathOnPath.Count - 1; i >= index + 1; i--)
                    {
                        findPathOnPath.RemoveAt(i);
                    }
                }

                if (findPathFromStart.Count != 0)
                {
                    // Cuts the middle before the point nearest the head's last corner. This index
                    // is found in the list as already trimmed for the tail.
                    int index = FindNearestIndex(findPathOnPath, findPathFromStart[findPathFromStart.Count - 1]);


                    for (int i = index - 1; i >= 0; i--)
                    {
                        findPathOnPath.RemoveAt(i);
                    }
                }


                foreach (Vector3 item in findPathFromStart)
                {
                    findPathPointList.Add(item);
                }

                foreach (Vector3 item in findPathOnPath)
                {
                    findPathPointList.Add(item);
                }

                foreach (var item in findPathToEnd)
                {
                    findPathPointList.Add(item);
                }


                // Head, middle and tail are joined in that order and copied out of the shared
                // buffer.
                return findPathPointList.ToArray();
            }
            else
            {

                // Reached when the angle check chose this path, or when either end has no masked
                // mesh within 100 units.
                if (NavMesh.CalculatePath(startPos, endPos, NavMesh.AllAreas, _calPath))
                {
                    // corners hands out a new copy on each read, so the pushed corners are kept in one.
                    Vector3[] corners = _calPath.corners;
                    if (corners.Length > 1)
                    {
                        for (int i = 1; i < corners.Length - 2; i++)
                        {
                            if (NavMesh.FindClosestEdge(corners[i], out NavMeshHit sampleHit, NavMesh.AllAreas) && sampleHit.distance < radius)
                            {
                                corners[i] = sampleHit.position + (sampleHit.normal * radius);
                            }
                        }
                    }
                    return corners;
                }


                // The calculation failed here, so the corners left in the reused _calPath are
                // returned as they stand.
                return _calPath.corners;
            }
        }

        static int FindNearestIndex(List<Vector3> list, Vector3 targetPos)
        {
            // A null or empty list gives 0. On equal distances the earliest index wins, since only
            // a strictly smaller distance replaces it.
            if (list == null || list.Count == 0) return 0;
            int nearestIndex = 0;
            float minDist = Vector3.Distance(list[0], targetPos);
            for (int i = 1; i < list.Count; i++)
            {
                float dist = Vector3.Distance(list[i], targetPos);
                if (dist < minDist)
                {
                    nearestIndex = i;
                    minDist = dist;
                }
            }
            return nearestIndex;
        }



        public void UnInit()
        {
            mPath.ClearCorners();
        }

        /// <summary>
        /// True when each consecutive pair, from position along the path to its last point, links
        /// with a complete path. path must not be empty.
        /// </summary>
        public bool CheckPath(List<Vector3> path, Vector3 position)
        {
            int length = path.Count;
            Vector3 current = position;
            Vector3 next = path[0];
            // Each pass checks one leg over mask 255: position to path[0], then path[0] to
            // path[1], and so on. A 3-point path makes three legs, and the first leg that is not
            // complete gives false.
            for (int i = 0; i < length; i++)
            {
                if (NavMesh.CalculatePath(current, next, 255, mPath) && mPath.status == NavMeshPathStatus.PathComplete)
                {
                    current = next;
                    if (i + 1 < length) next = path[i + 1];
                    continue;
                }
                else
                {
                    return false;
                }

            }
            return true;
        }

        public List<Vector3> FindPathPosition(Vector3 target, Vector3 position)
        {
            // position is the start and target the end. The corners are copied into a new list,
            // and null means there is no complete path.
            if (NavMesh.CalculatePath(position, target, 255, mPath) && mPath.status == NavMeshPathStatus.PathComplete)
            {
                return new List<Vector3>(mPath.corners);
            }
            return null;
        }
    }
}
