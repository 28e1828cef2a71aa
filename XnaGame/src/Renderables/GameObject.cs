using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using XnaGame.Utillities;
using XnaGame.Geometry;
using XnaGame.Engine;
using XnaGame.Actions;

namespace XnaGame.Renderables
{
    // Defines the base object for any 2D/3D object 
    // Structured as a Game Object that has a tree structure
    public class GameObject : Tree<GameObject>
    {
        protected Vector3 _pivot = new Vector3(0,0,0);
        protected Vector3 _scale = new Vector3( 1, 1, 1); 
        protected Vector3 _position = new Vector3(0,0,0); 
        protected Quaternion _rotation = Quaternion.Identity; 

        /// <summary>
        /// Cached world matrix; valid only while _worldDirty is false.
        /// </summary>
        private Matrix _localToWorld;

        //Here we can choose to tag an object with a Color to color all its _vertices, defaults to White Texture
        protected Color? _color = null;

        //Will an Object be updated or drawn in the world?
        //Defaulted for debugging/legacy purposes
        private bool _simulate = true;
        private bool _visible = true;

        /// <summary>
        /// Starts dirty so the first LocalToWorld read computes the matrix.
        /// </summary>
        protected bool _worldDirty = true;

        /// <summary>
        /// Null means the box must be recomputed.
        /// </summary>
        private Nullable<BoundingBox> _worldBounds = null;
        private Nullable<BoundingBox> _parentBounds = null;
        private bool _kill = false;

        /// <summary>
        /// Actions run one at a time in RunAction order; only the head of the queue advances.
        /// </summary>
        protected Queue<GameAction> _actions = new Queue<GameAction>();

        public GameObject()
        {
            _worldDirty = true;
        }


        public void RemoveFromParent()
        {
            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }
        }


        // Performs an action on the current game object
        // Example:  myObject.RunAction( MoveTo.Create() );
        public void RunAction(GameAction act)
        {
            this._actions.Enqueue(act);
        }


        //Kills all current running actions on the game object
        public void KillAllActions()
        {
            // Marks actions Dead, returning them to their pool, without calling Stop, so end
            // values such as the final scale or colour are never applied.
            while (_actions.Count > 0)
            {
                GameAction act = _actions.Dequeue();
                act.Dead = true;
            }
        }


        // Cycle through all the current running actions on the game object
        // Start it and call its "Update" method until its "Completed" flag is set 
        public void TickActions( TimeSpan dt )
        {
            // At most one step per tick for the head action: Start on one tick, Update on later
            // ones. An action gets no time on the tick it starts.
            if (_actions.Count > 0)
            {
                GameAction act = _actions.Peek();
                if (!act.Dead)
                {
                    if (act.Started)
                    {
                        act.Update(dt, this);
                        if (act.Completed)
                        {
                            // Stop marks the action Dead, so the next Create of its type may reuse
                            // it.
                            act.Stop(this);

                            //Advance queue if needed.
                            _actions.Dequeue();
                        }
                    }
                    else
                    {
                        act.Start(this);
                    }
                }
            }
        }



        /* 
         * ***************************************************************
         * START Access modifiers START
         * ***************************************************************
         */
        public Vector3 Pivot
        {
            get { return _pivot; }
            set
            {
                // Pivot, Scale, Position and Rotation all dirty this object and every descendant,
                // since each world matrix embeds its parents'.
                _pivot = value;
                DirtyChildren();
            }
        }

        public Vector3 Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
                DirtyChildren();
            }
        }

        public Vector3 Position
        {
            get { return _position; }
            set
            {
                _position = value;
                DirtyChildren();
            }
        }

        public Quaternion Rotation
        {
            get { return _rotation; }
            set
            {
                _rotation = value;
                DirtyChildren();
            }
        }


        /* 
         * ***************************************************************
         * START Matrix modifiers START
         * ***************************************************************
         */

        /// <summary>
        /// Local to parent transform using the current position, scale and rotation of the object
        /// </summary>
        public Matrix LocalToParent
        {
            get
            {
                // XNA uses row vectors, so steps apply left to right: move the pivot to the
                // origin, rotate, scale, then translate. Scale follows rotation, so non-uniform
                // scale stretches along parent axes. Example: pivot (10,0,0), position (10,0,0),
                // scale 2 maps (20,0,0) to (30,0,0) while the pivot stays at the position.
                return
                    Matrix.CreateTranslation(-_pivot) *
                    Matrix.Transform(Matrix.Identity, _rotation) *
                    Matrix.CreateScale(_scale) *
                    Matrix.CreateTranslation(_position);
            }
        }

        /// <summary>
        /// Returns the world to object space transformations
        /// Basically, given coordinates in the world coordinate system, these will return what
        /// coordinates they take in object space as "seen by this object"
        /// </summary>
        public Matrix WorldToLocal
        {
            get
            {
                // Inverted on every read; nothing caches the inverse.
                return Matrix.Invert(LocalToWorld);
            }
        }

        /// <summary>
        /// Local to world transform using the objects current position, scale and rotation, as well as all its parents
        /// Cached until the object or one of its parents changes
        /// </summary>
        public Matrix LocalToWorld
        {
            get
            {
                if (_worldDirty)
                {
                    ComputeLocalToWorld();
                }

                return _localToWorld;
            }
        }

        private void ComputeLocalToWorld()
        {
            if (Parent == null)
            {
                _localToWorld = LocalToParent;
            }
            else
            {
                // Reading the parent's LocalToWorld refreshes its cache first if dirty.
                _localToWorld = LocalToParent * Parent.LocalToWorld;
            }
            _worldDirty = false;
        }

        private void DirtyChildren()
        {
            OnDirty();
            _worldBounds = null;
            _worldDirty = true;
            _parentBounds = null;
            // Each child's world matrix includes this one, so the whole subtree must be flagged.
            for (int i = 0; i < Children.Count; i++)
            {
                GameObject obj = Children[i];
                obj.DirtyChildren();
            }
        }


         /* 
         * ***************************************************************
         * START Bounding box modifiers START
         * ***************************************************************
         */


        public BoundingBox WorldBoundingBox
        {
            get
            {
                // Recomputed on every read, recursing through all visible descendants.
                ComputeWorldBounds();
                return _worldBounds.Value;
            }
        }

        protected override void OnChildrenChanged()
        {
            // Dirties the whole subtree, so an added child drops a world matrix cached under its
            // old parent.
            DirtyChildren();
            base.OnChildrenChanged();
        }

        private void ComputeWorldBounds()
        {
            // Starts from this object's own box, so it counts even when invisible; invisible
            // children are skipped with their entire subtrees.
            BoundingBox worldBounds = GetWorldBoundingBox();

            for (int i = 0; i < Children.Count; i++)
            {
                GameObject child = Children[i];
                if (child.Visible)
                {
                    worldBounds = BoundingBox.CreateMerged(worldBounds, child.WorldBoundingBox);
                }
            }

            _worldBounds = worldBounds;
        }

         /// <summary>
        /// Basically GetBoundingBox, but transformed into worldspace.
        /// Only calculates boundingbox of this object itself, not including its childern.
        /// GetBoundingBoundingBox does this and hence will be bounding both itself and its childern
        /// </summary>
        public virtual BoundingBox GetWorldBoundingBox()
        {
            return GeometryUtils.TransformBoundingBox(GetBoundingBox(), LocalToWorld);
        }

        public Rectangle ScreenBoundingBox
        {
            get
            {
                if (!_worldBounds.HasValue)
                {
                    this.ComputeWorldBounds();
                }

                Vector3 min = WorldBoundingBox.Min;
                Vector3 max = WorldBoundingBox.Max;

                // Coordinates are truncated to int.
                return new Rectangle( (int) min.X, (int) min.Y, ((int)max.X -(int)min.X), ((int)max.Y -(int)min.Y));
            }
        }

        public BoundingBox ParentBoundingBox
        {
            get
            {
                if (!_parentBounds.HasValue)
                {
                    // Cached until a transform setter on this object or an ancestor clears it.
                    _parentBounds = GeometryUtils.TransformBoundingBox(LocalBoundingBox, LocalToParent);
                }
                return _parentBounds.Value;
            }
        }

        protected BoundingBox ChildrenBoundingBox
        {
            get
            {
                BoundingBox childrenBounds = new BoundingBox();
                for (int i = 0; i < Children.Count; i++)
                {
                    GameObject obj = Children[i];
                    if (obj.Visible)
                    {
                        BoundingBox bounds = GeometryUtils.TransformBoundingBox(obj.GetBoundingBox(), obj.LocalToParent);
                        childrenBounds = BoundingBox.CreateMerged(childrenBounds, bounds);
                    }
                }
                return childrenBounds;
            }
        }

        public BoundingBox LocalBoundingBox
        {
            get
            {
                BoundingBox localBounds = GetBoundingBox();
                BoundingBox childrenBounds = ChildrenBoundingBox;
                localBounds = BoundingBox.CreateMerged(localBounds, childrenBounds);
                return localBounds;
            }
        }

        protected virtual BoundingBox GetBoundingBox()
        {
            // An empty BoundingBox has Min and Max at zero, so merging it still pulls the local
            // origin into the result.
            return new BoundingBox();
        }

        protected virtual bool HitTest(Point screenPoint)
        {
            return false;
        }

        public bool IsDead
        {
            get
            {
                return _kill;
            }
            set
            {
                _kill = value;
            }
        }

        public Color Color
        {
            get
            {
                // Unset colour reads as White; once set, this property cannot return it to unset.
                if (_color == null)
                {
                    return Color.White;
                }
                return _color.Value;
            }
            set
            {
                _color = value;
            }
        }

        public bool Simulate
        {
            get
            {
                return _simulate;
            }
            set
            {
                _simulate = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        public bool HasNoActions
        {
            get
            {
                return _actions.Count == 0;
            }
        }


        /* 
        * ***************************************************************
        * START Virtual  Inheritable Callbacks START
        * ***************************************************************
        */

        protected virtual void OnDirty()
        {
        }

        protected virtual void OnDraw(RenderManager render)
        {
            
        }

        protected virtual void OnTick(TimeSpan dt)
        {
        }


        /// <summary>
        /// Simulate false freezes the whole subtree. The order lets children tick after their
        /// parent's own update and action step.
        /// </summary>
        public void Tick( TimeSpan dt)
        {
            if (!this.Simulate)
            {
                return;
            }
            this.OnTick(dt);
            this.TickActions(dt);
            for (int i = 0; i < this.Children.Count; i++)
            {
                GameObject obj = this.Children[i];
                obj.Tick(dt);
            }
        }

        public virtual void Draw( RenderManager renderer )
        {
            // Draws only this object; children are not drawn here.
            if (_visible)
            {
                OnDraw(renderer);
            }
        }
    }
}
