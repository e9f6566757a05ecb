// Stand-in for Rewired's ReInput (Guavaman Rewired input system): the static entry point with players,
// controllers and controller events. There is no device: the host feeds actions with SetAxis
// (by action name and player), and connects and disconnects joysticks with ConnectJoystick and
// DisconnectJoystick.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
    }

    public static class ReInput
    {
        // The game's input manager defines two players (two on one device, each with a controller).
        public static int playerCount = 2;

        static int joystickCount;

        static readonly List<Player> playerList = new List<Player>();
        static readonly Dictionary<string, int> actionIds = new Dictionary<string, int>();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        static ReInput()
        {
            UnityEngine.EngineHost.Booted += () =>
            {
                playerList.Clear();
                joystickCount = 0;
                ControllerConnectedEvent = null;
                ControllerDisconnectedEvent = null;
            };
        }

        public static bool isReady
        {
            get { return true; }
        }

        public static PlayerHelper players { get; } = new PlayerHelper();

        public static ControllerHelper controllers { get; } = new ControllerHelper();

        // Host hooks ---------------------------------------------------------------------------------

        // Gives an action name its id, so a press by name is also seen by id.
        public static void DefineAction(int actionId, string actionName)
        {
            actionIds[actionName] = actionId;
        }

        // Sets an action's axis value (-1..1) of a player; a negative value holds its negative button.
        public static void SetAxis(string actionName, float value, int playerId = 0)
        {
            players.GetPlayer(playerId)?.GetAction(ActionKey(actionName)).Set(value);
        }

        // A joystick is plugged in; the next player without one gets it.
        public static void ConnectJoystick()
        {
            joystickCount++;
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs());
        }

        // The last joystick plugged in is pulled out.
        public static void DisconnectJoystick()
        {
            if (joystickCount == 0)
                return;
            joystickCount--;
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs());
        }

        internal static string ActionKey(string actionName)
        {
            int id;
            return actionIds.TryGetValue(actionName, out id) ? id.ToString() : actionName;
        }

        // Helpers ------------------------------------------------------------------------------------

        public sealed class PlayerHelper
        {
            public int playerCount
            {
                get { return ReInput.playerCount; }
            }

            public Player GetPlayer(int playerId)
            {
                if (playerId < 0 || playerId >= ReInput.playerCount)
                    return null;
                while (playerList.Count <= playerId)
                    playerList.Add(new Player(playerList.Count));
                return playerList[playerId];
            }
        }

        public sealed class ControllerHelper
        {
            public int joystickCount
            {
                get { return ReInput.joystickCount; }
            }

            public string[] GetJoystickNames()
            {
                return new string[0];
            }
        }
    }
}
