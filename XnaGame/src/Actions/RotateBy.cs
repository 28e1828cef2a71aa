/*
 * Holds two pooled actions. RotateBy turns a game object about an axis at a fixed rate for a set
 * time. KillAction removes its object from its parent when stopped. Each Create reuses a dead
 * instance from the shared SystemActions pool before building a new one, resetting the dead,
 * completed and started flags on reuse.
 */
using System;
using System.Collections.Generic;
using XnaGame.Renderables;
using Microsoft.Xna.Framework;

namespace XnaGame.Actions
{
    public class RotateBy : IntervalAction
    {
        /// <summary>
        /// Used by Create, this constructor always rotates about Vector3.Forward. The public
        /// constructor takes any axis, but instances built with it are not added to the pool.
        /// </summary>
        protected RotateBy(float rotation, TimeSpan tot)
            : 
            base(tot)
        {
            _rot = rotation;
            _axis = Vector3.Forward;
        }

        public RotateBy(Vector3 axis, float rotation, TimeSpan tot)
            :
        base(tot)
        {
            _rot = rotation;
            _axis = axis;
        }

        public static RotateBy Create(float rotation, TimeSpan tot)
        {
            if (_rotateType == null)
                _rotateType = typeof(RotateBy);

            if (!SystemActions.ContainsKey(_rotateType))
                SystemActions[_rotateType] = new List<GameAction>();

            for (int i = 0; i < SystemActions[_rotateType].Count; i++)
            {
                RotateBy rb = (RotateBy)SystemActions[_rotateType][i];
                if (rb.Dead)
                {
                    // Reuse resets rate and duration but keeps _axis; instances built by Create
                    // use Forward.
                    rb._rot = rotation;
                    rb._timeToTake = tot;
                    rb._dead = false;
                    rb._completed = false;
                    rb._started = false;
                    return rb;
                }
            }

            RotateBy nrb = new RotateBy(rotation, tot);
            SystemActions[_rotateType].Add(nrb);

            return nrb;
        }

        public override void Update(TimeSpan dt, GameObject spr)
        {
            // The angle passed is _rot times the frame's seconds, and CreateFromAxisAngle takes
            // radians, so _rot is radians per second. For example, _rot of 2 with dt of 0.5 s
            // turns by 1 radian this frame. Multiplying composes that step with the current
            // rotation.
            spr.Rotation *= Quaternion.CreateFromAxisAngle(_axis, _rot * (float)dt.TotalSeconds);
            base.Update(dt, spr);
        }

        float _rot;
        Vector3 _axis = Vector3.Zero;
        protected static Type _rotateType = null;
    }

    public class KillAction : GameAction
    {
        public override void Stop(GameObject obj)
        {
            // The object leaves its parent before the base stop runs.
            obj.RemoveFromParent();
            base.Stop(obj);
        }

        public static KillAction Create()
        {
            if (_killType == null)
                _killType = typeof(KillAction);

            if (!SystemActions.ContainsKey(_killType))
                SystemActions[_killType] = new List<GameAction>();

            for (int i = 0; i < SystemActions[_killType].Count; i++)
            {
                KillAction action = (KillAction)SystemActions[_killType][i];
                if (action.Dead)
                {
                    action._dead = false;
                    // Reuse sets the completed flag at once; the action has no timed work, and its
                    // removal happens only in Stop.
                    action._completed = true;
                    action._started = false;
                    return action;
                }
            }

            KillAction newAction = new KillAction();
            SystemActions[_killType].Add(newAction);

            return newAction;
        }

        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        KillAction()
            : base()
        {

        }

        protected static Type _killType = null;
    }
}
