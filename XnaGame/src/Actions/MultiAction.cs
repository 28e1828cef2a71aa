/*
 * Runs a group of child actions side by side on one game object and pools groups for reuse. Create
 * recycles a dead MultiAction from the shared SystemActions table, keyed by type, and refills it
 * with the given children; if none is dead, it builds and registers a new one. Start starts every
 * child and then the group. Update advances each child that is neither complete nor dead. Stop
 * reaches the children not yet dead. Setting Dead passes the flag to every child, and a dead group
 * is what Create looks for when reusing.
 */
using System;
using System.Collections.Generic;
using XnaGame.Renderables;
using Microsoft.Xna.Framework;

namespace XnaGame.Actions
{
    public class MultiAction : GameAction
    {
        private List<GameAction> _actions = new List<GameAction>();
        /// <summary>
        /// Copies the array's entries into the group's own list, so later changes to the caller's
        /// array do not alter the group.
        /// </summary>
        protected MultiAction(GameAction[] actions)
        {
            for (int i = 0; i < actions.Length; ++i)
            {
                GameAction action = actions[i];
                _actions.Add(action);
            }
        }

        /// <summary>
        /// The pool is searched in order and the first dead group is reused. For example, with the
        /// pool holding an alive group and then a dead one, the second is cleared, refilled, has
        /// its flags reset and is returned.
        /// </summary>
        public static MultiAction Create(params GameAction[] actions)
        {
            if (_multiType == null)
                _multiType = typeof(MultiAction);

            if (!SystemActions.ContainsKey(_multiType))
                SystemActions[_multiType] = new List<GameAction>();

            for (int i = 0; i < SystemActions[_multiType].Count; i++)
            {
                MultiAction action = (MultiAction)SystemActions[_multiType][i];
                if (action.Dead)
                {
                    action._actions.Clear();
                    for (int j = 0; j < actions.Length; j++)
                    {
                        action._actions.Add(actions[j]);
                        // Children handed to a reused group may be dead, because setting Dead on a
                        // group kills its children; clearing the flag matters because Update skips
                        // dead children.
                        actions[j].Dead = false;
                    }
                    action._dead = false;
                    action._completed = false;
                    action._started = false;
                    return action;
                }
            }

            MultiAction newAction = new MultiAction(actions);
            SystemActions[_multiType].Add(newAction);

            return newAction;
        }

        /// <summary>
        /// Reports false until the group has started. After that it is true when every child that
        /// has started is complete; children never started are ignored, so a group with no children
        /// reports complete at once.
        /// </summary>
        public override bool Completed
        {
            get
            {
                if (!Started)
                    return false;

                for (int i = 0; i < _actions.Count; ++i)
                {
                    GameAction action = _actions[i];
                    if (action.Started)
                    {
                        if (!action.Completed)
                            return false;
                    }
                }
                return true;
            }
        }

        public override bool Started
        {
            get
            {
                return base.Started;
            }
            set
            {
                base.Started = value;
            }

        }

        /// <summary>
        /// The same Dead value goes to every child, and _started is cleared so a group revived from
        /// the pool is not seen as already running.
        /// </summary>
        public override bool Dead
        {
            get
            {
                return base.Dead;
            }
            set
            {
                base.Dead = value;
                for (int i = 0; i < _actions.Count; ++i)
                {
                    _actions[i].Dead = value;
                }
                _started = false;
            }
        }

        /// <summary>
        /// Each child starts on the same object before the base call marks the group itself
        /// started.
        /// </summary>
        public override void Start(GameObject obj)
        {
            for (int i = 0; i < _actions.Count; ++i)
            {
                GameAction action = _actions[i];
                action.Start(obj);
            }

            base.Start(obj);
        }

        public override void Stop(GameObject obj)
        {
            for (int i = 0; i < _actions.Count; ++i)
            {
                GameAction action = _actions[i];
                // Children stopped in Update are dead already, so only the others (unfinished ones,
                // and ones complete from Start) are stopped here, to avoid stopping twice.
                if(!action.Dead)
                    action.Stop(obj);
            }

            base.Stop(obj);
        }

        /// <summary>
        /// A child that completes during this tick is stopped straight away, so each child ends on
        /// its own timing rather than waiting for the group. Children already complete or dead are
        /// skipped, and the base update runs after all children have advanced.
        /// </summary>
        public override void Update(TimeSpan dt, GameObject spr)
        {
            for (int i = 0; i < _actions.Count; ++i)
            {
                GameAction action = _actions[i];

                if (!action.Completed && !action.Dead)
                {
                    action.Update(dt, spr);
                    if (action.Completed)
                        action.Stop(spr);
                }
            }


            base.Update(dt, spr);
        }

        /// <summary>
        /// Type key for this class's pool in SystemActions, filled on the first Create.
        /// </summary>
        protected static Type _multiType = null;
    }
}
