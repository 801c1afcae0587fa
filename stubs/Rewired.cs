// Stand-in for the Rewired input plug-in: players by id with their action axes and button-press delegates. The
// members marked "pad side" stand in for the devices, for the example and the tests; the rest is what the game's
// scripts call.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum UpdateLoopType
    {
        Update
    }

    public enum InputActionEventType
    {
        ButtonJustPressed
    }

    public struct InputActionEventData
    {
    }

    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        public class PlayerHelper
        {
            readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            /// <summary>
            /// The same Player for an id every time.
            /// </summary>
            public Player GetPlayer(int playerId)
            {
                if (!byId.ContainsKey(playerId))
                {
                    byId[playerId] = new Player();
                }
                return byId[playerId];
            }

            /// <summary>
            /// Pad side: new devices, so every player starts again with no values and no delegates.
            /// </summary>
            public void Reset()
            {
                byId.Clear();
            }
        }
    }

    public class Player
    {
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        readonly List<(string actionName, Action<InputActionEventData> callback)> onPress = new List<(string, Action<InputActionEventData>)>();
        public readonly ControllerHelper controllers = new ControllerHelper();

        public class ControllerHelper
        {
            public bool hasKeyboard;
        }

        public float GetAxis(string actionName) => axes.GetValueOrDefault(actionName);

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            onPress.Add((actionName, callback));
        }

        /// <summary>
        /// Takes the callback off every action.
        /// </summary>
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            onPress.RemoveAll(entry => entry.callback == callback);
        }

        /// <summary>
        /// Pad side: holds an axis action at a value.
        /// </summary>
        public void SetAxis(string actionName, float value)
        {
            axes[actionName] = value;
        }

        /// <summary>
        /// Pad side: presses a button action; its callbacks are called from a copy, so one may remove another.
        /// </summary>
        public void Press(string actionName)
        {
            foreach ((string action, Action<InputActionEventData> callback) in onPress.ToArray())
            {
                if (action == actionName)
                {
                    callback(new InputActionEventData());
                }
            }
        }
    }
}
