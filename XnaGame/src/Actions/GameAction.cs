/*
 * Base for actions queued on a GameObject, which calls Start, then Update on later ticks until
 * Completed is true, then Stop. Stop marks the action dead, which lets the type's Create method
 * hand the same instance out again from SystemActions, a static pool keyed by concrete type and
 * shared by every action class.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public abstract class GameAction
    {
        protected bool _started;
        protected bool _completed = true;

        protected static Dictionary<Type, List<GameAction>> SystemActions = new Dictionary<Type, List<GameAction>>();

        protected bool _dead;
        public virtual bool Dead
        {
            get { return this._dead; }
            set { this._dead = value; }
        }

        public virtual bool Started
        {
            get { return this._started; }
            set { this._started = true; }
        }

        public virtual bool Completed
        {
            get { return this._completed; }
            set { this._completed = value; }
        }

        public virtual void Start(GameObject spr)
        {
            _started = true;
        }

        public virtual void Stop(GameObject obj)
        {
            this._dead = true;
        }

        public virtual void Update(TimeSpan dt, GameObject obj)
        {

        }
    }
}
