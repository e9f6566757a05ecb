// Stand-in for Rewired's Player (Guavaman Rewired input system): per-player action queries. Action values
// come from the host feed in ReInput; a change becomes visible in the frame after it was made (Rewired samples
// input at the start of a frame), and ButtonDown/ButtonUp are true for that one frame only.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        readonly Dictionary<string, ActionState> actions = new Dictionary<string, ActionState>();

        public int id { get; private set; }

        public ControllerHelper controllers { get; private set; }

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper(this);
        }

        internal ActionState GetAction(string key)
        {
            ActionState action;
            if (!actions.TryGetValue(key, out action))
            {
                action = new ActionState();
                actions[key] = action;
            }
            return action;
        }

        ActionState Find(string actionName)
        {
            ActionState action;
            actions.TryGetValue(ReInput.ActionKey(actionName), out action);
            return action ?? ActionState.Idle;
        }

        public float GetAxis(string actionName) { return Find(actionName).Value; }

        public bool GetButton(string actionName) { return Find(actionName).Value > 0f; }
        public bool GetButtonDown(string actionName) { return Find(actionName).Down(1f); }
        public bool GetButtonDown(int actionId) { return Find(actionId.ToString()).Down(1f); }
        public bool GetButtonUp(string actionName) { return Find(actionName).Up(1f); }

        public bool GetNegativeButton(string actionName) { return Find(actionName).Value < 0f; }
        public bool GetNegativeButtonDown(string actionName) { return Find(actionName).Down(-1f); }
        public bool GetNegativeButtonUp(string actionName) { return Find(actionName).Up(-1f); }

        public bool GetAnyButtonDown()
        {
            foreach (ActionState action in actions.Values)
            {
                if (action.Down(1f) || action.Down(-1f))
                    return true;
            }
            return false;
        }

        internal class ActionState
        {
            public static readonly ActionState Idle = new ActionState();

            float value;
            float previousValue;
            int changeFrame = -1;

            public float Value
            {
                get { return Time.frameCount > changeFrame ? value : previousValue; }
            }

            public void Set(float newValue)
            {
                if (Time.frameCount != changeFrame)
                    previousValue = Value;
                changeFrame = Time.frameCount;
                value = Mathf.Clamp(newValue, -1f, 1f);
            }

            // sign 1: the positive button, -1: the negative one.
            bool Held(float v, float sign) { return v * sign > 0f; }

            public bool Down(float sign)
            {
                return Time.frameCount == changeFrame + 1 && !Held(previousValue, sign) && Held(value, sign);
            }

            public bool Up(float sign)
            {
                return Time.frameCount == changeFrame + 1 && Held(previousValue, sign) && !Held(value, sign);
            }
        }

        public sealed class ControllerHelper
        {
            readonly Player player;

            public MapHelper maps { get; } = new MapHelper();

            internal ControllerHelper(Player player)
            {
                this.player = player;
            }

            // Joysticks are given out one a player in connection order, as Rewired's auto-assign does.
            public int joystickCount
            {
                get { return ReInput.controllers.joystickCount > player.id ? 1 : 0; }
            }

            // The host feed is not bound to a controller map, so enabling or disabling maps changes nothing here.
            public sealed class MapHelper
            {
                public void SetAllMapsEnabled(bool state, ControllerType controllerType) { }
                public void SetMapsEnabled(bool state, string categoryName) { }
                public void SetMapsEnabled(bool state, ControllerType controllerType, int categoryId, int layoutId) { }
            }
        }
    }
}
