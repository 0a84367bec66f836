/*
 * Positions and times a single effect instance according to playType, updated every frame from
 * Update. SetMove with a Transform sets up Track mode, which flies toward a moving target. SetMove
 * with a Vector3 sets up Motion mode, which flies to a fixed point. SetBindPosition sets up
 * BindPosition mode, which follows a bone at a rotated offset. In Track and Motion the position
 * moves from the start transform, or trackStartPos, to one unit above the target along curveSpeed,
 * bent by the optional curves from SetMoveOffset. Other modes only advance curTime toward
 * lifeTime.
 */
using System;
using TorroNia;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// Empty type that serves only as the type of the config field.
    /// </summary>
    public class EffectUnitPOD
    {
    }
    /// <summary>
    /// 特效播放，销毁
    /// </summary>
    public class EffectUnitMB : MonoBehaviour
    {
        /// <summary>
        /// 跟随移动目标
        /// </summary>
        protected Transform start;
        /// <summary>
        /// Track target. While it is null, Track mode does nothing, and OnEnable clears it.
        /// </summary>
        protected Transform end;
        protected Vector3 endPos;

        protected Transform bindBone;           //绑定节点

        /// <summary>
        /// Flight time in seconds for Track and Motion. It is divided with a 0.001 floor, so zero
        /// causes no division by zero.
        /// </summary>
        protected float duration;               //速度配置

        protected Action action;
        protected bool isMove;

        /// <summary>
        /// 特效生命周期
        /// </summary>
        public float lifeTime = float.Epsilon;            //特效生命周期
        /// <summary>
        /// 已经过生命周期
        /// </summary>
        protected float curTime = float.Epsilon;
        /// <summary>
        /// 特效配置
        /// </summary>
        public EffectUnitPOD config;
        /// <summary>
        /// Read only in BindPosition mode, rotated by casterRotation. SetMove stores it, but the
        /// flight code does not read it.
        /// </summary>
        protected Vector3 offset = Vector3.zero;    //绑定位置偏移
        protected Quaternion rotation = Quaternion.identity;

        /// <summary>
        /// Rotates the offset vectors so that sideways and upward bends follow the caster's facing.
        /// </summary>
        protected Quaternion casterRotation = Quaternion.identity;

        public EEffectPlayType playType;

        private Vector3 trackStartPos;          //起始坐标
        /// <summary>
        /// Maps normalized time to the interpolation factor between start and target. It must be
        /// set before a Track or Motion update runs.
        /// </summary>
        private AnimationCurve curveSpeed;      //StartPos->EndPos 坐标曲线修正系数

        private float motionOffsetX;            //目标点偏移系数
        private float motionOffsetY;            //目标点偏移系数
        private AnimationCurve curveMotionOffsetX;      //目标点偏移曲线修正,Y轴偏移,XZ平面原点偏移
        private AnimationCurve curveMotionOffsetY;      //目标点偏移曲线修正,Y轴偏移

        private EffectPlayMB controller;
        /// <summary>
        /// Position from the previous update, used to turn the effect along its direction of
        /// travel.
        /// </summary>
        Vector3 lastPosition;

        public void Init(string name)
        {
            // The name argument is ignored; only the timer is reset.
            curTime = float.Epsilon;
        }

        public void SetPosition(Vector3 pos)
        {
            transform.position = pos;
            // trackStartPos is also set here, but SetMove overwrites it from transform.position,
            // so calling this before SetMove gives the same start point.
            trackStartPos = pos;
        }

        /// <summary>
        /// 特效绑定位置
        /// </summary>
        /// <param name="t"></param>
        /// <param name="offer"></param>
        public void BindBone(Transform t, float offer = 0)
        {
            transform.SetParent(t);
            // Places the effect at the bone's origin, raised by offer along the bone's local Y
            // axis, in the parent's local space.
            transform.localPosition = Vector3.zero + new Vector3(0, offer, 0);
        }

        /// <summary>
        /// 设置偏移
        /// </summary>
        /// <param name="offer"></param>
        public void SetOffer(Vector3 offer)
        {
            // The offset is local to whatever the current parent is.
            transform.localPosition = offer;
        }

        /// <summary>
        /// 解绑位置
        /// </summary>
        public void LeaveBone()
        {
            transform.SetParent(null);
        }

        /// <summary>
        /// 设置绑定生命周期
        /// </summary>
        /// <param name="life"></param>
        public void SetLifeTime(float life)
        {
            this.lifeTime = life;
        }

        public void SetBindPosition(Transform bone, Vector3 offer, Quaternion rotation, Quaternion casterRotation)
        {
            bindBone = bone;
            this.offset = offer;
            this.rotation = rotation;
            this.casterRotation = casterRotation;
            // Rotation is applied once here; later BindPosition updates move only the position.
            transform.localRotation = casterRotation * rotation;

            playType = EEffectPlayType.BindPosition;
        }

        public void SetMove(Transform target, Vector3 offer, float duration, Quaternion rotation, AnimationCurve curve, Action action, Transform start = null)
        {
            this.duration = duration;
            end = target;
            this.start = start;
            this.action = action;
            this.offset = offer;
            casterRotation = rotation;
            this.curveSpeed = curve;

            // The start point is captured from the current position, so any SetPosition or
            // BindBone call must come before SetMove.
            trackStartPos = transform.position;              //跟随目标

            // Seeding lastPosition with the start point keeps the first frame from turning toward
            // an old point.
            lastPosition = trackStartPos;
            playType = EEffectPlayType.Track;
        }

        public void SetMove(Vector3 target, Vector3 offer, float duration, Quaternion rotation, AnimationCurve curve, Action action, Transform start = null)
        {
            this.duration = duration;
            endPos = target;
            this.start = start;
            this.action = action;
            this.offset = offer;
            casterRotation = rotation;
            this.curveSpeed = curve;

            trackStartPos = transform.position;

            lastPosition = trackStartPos;
            playType = EEffectPlayType.Motion;
        }

        public void SetMoveOffset(float x, float y, AnimationCurve xCurve, AnimationCurve yCurve)
        {
            motionOffsetX = x;
            motionOffsetY = y;
            curveMotionOffsetX = xCurve;
            curveMotionOffsetY = yCurve;
        }

        public virtual void UpdateEffectSus()
        {
            switch (playType)
            {
                case EEffectPlayType.Track:
                    // Without a target, Track returns before curTime advances, so the flight
                    // pauses rather than ends.
                    if (end == null)
                    {
                        return;
                    }
                    {
                        // Example: curTime 0.25 with duration 0.5 gives t 0.5. On the last frame,
                        // t can slightly exceed 1, because curTime overshoots duration by up to
                        // one frame's delta.
                        float t = curTime / Mathf.Max(0.001f, duration);
                        // In Track the offset curves are sampled at this eased value; Motion
                        // samples them at the raw t.
                        float per = curveSpeed.Evaluate(t);
                        // The start transform takes precedence over trackStartPos. The aim point
                        // is one unit above the target's pivot.
                        Vector3 result = Vector3.Lerp(start != null ? start.position : trackStartPos, end.position + Vector3.up, curveSpeed.Evaluate(t));
                        //修正目标
                        Vector3 toTarget = Vector3.zero;
                        // Each offset curve is read only when its coefficient is non-zero, so the
                        // curves may stay unset otherwise.
                        if (motionOffsetX != 0)
                        {//横向偏移
                            toTarget += Vector3.right * curveMotionOffsetX.Evaluate(per) * motionOffsetX;
                        }

                        if (motionOffsetY != 0)
                        {//纵向偏移
                            toTarget += Vector3.up * curveMotionOffsetY.Evaluate(per) * motionOffsetY;
                        }

                        // The bend is built along the world axes and then rotated by
                        // casterRotation.
                        transform.position = result + casterRotation * toTarget;

                        // Skipping frames with no movement avoids normalizing a zero vector.
                        if (!lastPosition.Equals(transform.position))
                        {
                            transform.forward = (transform.position - lastPosition).normalized;
                            lastPosition = transform.position;
                        }

                        // Once curTime reaches duration it stops advancing, so action is invoked
                        // again on every later update.
                        if (curTime >= duration)
                        {
                            action?.Invoke();
                            break;
                        }
                        else
                        {
                            curTime += Time.deltaTime;
                        }
                        break;
                    }
                case EEffectPlayType.Motion:
                    {
                        float t = curTime / Mathf.Max(0.001f, duration);
                        // Same interpolation as Track, but the aim point is fixed one unit above
                        // endPos.
                        Vector3 result = Vector3.Lerp(start != null ? start.position : trackStartPos, endPos + Vector3.up, curveSpeed.Evaluate(t));
                        //修正目标
                        Vector3 toTarget = Vector3.zero;
                        if (motionOffsetX != 0)
                        {//横向偏移
                            toTarget += Vector3.right * curveMotionOffsetX.Evaluate(t) * motionOffsetX;
                        }

                        if (motionOffsetY != 0)
                        {//纵向偏移
                            toTarget += Vector3.up * curveMotionOffsetY.Evaluate(t) * motionOffsetY;
                        }

                        transform.position = result + casterRotation * toTarget;

                        if (!lastPosition.Equals(transform.position))
                        {
                            transform.forward = (transform.position - lastPosition).normalized;
                            lastPosition = transform.position;
                        }


                        if (curTime >= duration)
                        {
                            action?.Invoke();
                            break;
                        }
                        else
                        {
                            curTime += Time.deltaTime;
                        }
                        break;
                    }
                default:
                    // default handles BindPosition and every other playType; only BindPosition
                    // with a bone set follows that bone.
                    if (playType == EEffectPlayType.BindPosition && bindBone != null)
                    {
                        transform.position = bindBone.position + casterRotation * offset;
                    }


                    // With lifeTime at or below float.Epsilon, the default, curTime is left
                    // untouched.
                    if (lifeTime <= float.Epsilon)
                    {
                        break;
                    }
                    if (curTime >= lifeTime)
                    {
                        break;
                    }
                    else
                    {
                        curTime += Time.deltaTime;
                    }
                    break;
            }
        }

        private void OnEnable()
        {
            // Timing restarts from zero whenever the instance is enabled. The Track target is
            // dropped, so Track needs SetMove again after re-enabling.
            curTime = 0;
            end = null;
        }

        private void Update()
        {
            UpdateEffectSus();
        }

        public void BindPosition(MeshControl meshControl)
        {
            var tran = meshControl.GetBoneByName();
            if (tran != null)
            {
                // Detaches the effect to world space and copies the bone's position and rotation
                // once; afterwards it does not follow the bone.
                transform.SetParent(null, false);
                transform.position = tran.position;
                transform.localScale = Vector3.one;
                transform.rotation = tran.rotation;
            }
        }
    }
}
