using System;
using System.Collections.Generic;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    /// <summary>
    /// Instant action that calls its delegate in Stop, on the tick after it starts.
    /// </summary>
    public class CallBackAction : GameAction
    {
        private Action _callBack;

        protected static Type _callBackType = null;
        public static CallBackAction Create(Action callBack)
        {
            if (_callBackType == null)
            {
                _callBackType = typeof(CallBackAction);
            }
            if (!GameAction.SystemActions.ContainsKey(_callBackType))
            {
                GameAction.SystemActions[_callBackType] = new List<GameAction>();
            }

            for (int i = 0; i < SystemActions[_callBackType].Count; i++)
            {
                CallBackAction act = (CallBackAction)SystemActions[_callBackType][i];
                if (act.Dead)
                {
                    act._callBack = callBack;
                    act._dead = false;
                    // True as in VisibleAction: nothing else in this class sets it.
                    act._completed = true;
                    act._started = false;
                    return act;
                }
            }

            CallBackAction act_ = new CallBackAction(callBack);
            SystemActions[_callBackType].Add(act_);
            return act_;
        }

        protected CallBackAction(Action callBack)
        {
            this._callBack = callBack;
        }

        public override void Stop(GameObject obj)
        {
            // Called before the action is marked dead, so a Create inside the callback cannot
            // hand out this instance again.
            _callBack();
            base.Stop(obj);
        }
    }
}
