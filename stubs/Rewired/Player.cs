// Stand-in for Rewired's Player: action values from its enabled controller maps, its maps and
// controllers, polling for the next pressed element, and its save data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        internal readonly List<ControllerMap> maps = new List<ControllerMap>();
        internal readonly int id;
        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper(this);
        }

        /// The action's value: its keys and buttons give -1, 0 or +1 by pole (opposite poles cancel),
        /// plus the value of any axis bound to it. No smoothing, so GetAxis equals GetAxisRaw.
        float Value(int actionId, bool lastFrame)
        {
            float buttons = 0f, axes = 0f;
            foreach (ControllerMap map in maps)
            {
                Controller c = map.enabled ? controllers.Find(map.controllerType, map.controllerId) : null;
                if (c == null) continue;
                foreach (ActionElementMap e in map.AllMaps)
                {
                    if (e.actionId != actionId) continue;
                    if (e.elementType == ControllerElementType.Button) buttons += e.Value(c, lastFrame);
                    else axes += e.Value(c, lastFrame);
                }
            }
            return Mathf.Clamp(buttons, -1f, 1f) + axes;
        }

        public float GetAxis(int actionId) { return Value(actionId, false); }
        public float GetAxisRaw(int actionId) { return Value(actionId, false); }
        public bool GetButton(int actionId) { return Value(actionId, false) != 0f; }
        /// True on the first frame that the action is on.
        public bool GetButtonDown(int actionId) { return Value(actionId, false) != 0f && Value(actionId, true) == 0f; }

        public PlayerSaveData GetSaveData(bool userAssignableMapsOnly)
        {
            var data = new PlayerSaveData();
            foreach (ControllerMap map in maps)
            {
                if (userAssignableMapsOnly && !InputManagerData.UserAssignable(map.categoryId)) continue;
                Controller c = controllers.Find(map.controllerType, map.controllerId);
                ControllerMapSaveData save = c is Joystick j ? new JoystickMapSaveData { joystickHardwareTypeGuid = j.hardwareTypeGuid } : new ControllerMapSaveData();
                save.map = map;
                save.controllerHardwareIdentifier = c.hardwareIdentifier;
                data.maps.Add(save);
            }
            return data;
        }

        public sealed class ControllerHelper
        {
            readonly List<Controller> assigned = new List<Controller>();
            Controller lastActive;
            public MapHelper maps { get; }
            public PollingHelper polling { get; }

            internal ControllerHelper(Player player)
            {
                // This stub only ever adds the keyboard and the mouse, so Joysticks is always
                // empty and joystickCount is 0. Rewired can assign connected joysticks to players.
                assigned.Add(ReInput.controllers.Keyboard);
                assigned.Add(ReInput.controllers.Mouse);
                maps = new MapHelper(player);
                polling = new PollingHelper(this);
            }

            internal Controller Find(ControllerType type, int controllerId) { return assigned.Find(c => c.type == type && c.id == controllerId); }
            internal IEnumerable<Controller> OfType(ControllerType type) { return assigned.Where(c => c.type == type); }

            public IList<Joystick> Joysticks { get { return assigned.OfType<Joystick>().ToList(); } }
            public int joystickCount { get { return Joysticks.Count; } }

            /// The controller last used (a key or button held, or the mouse moved); null before any.
            public Controller GetLastActiveController()
            {
                foreach (Controller c in assigned) if (c.Active()) { lastActive = c; break; }
                return lastActive;
            }
        }

        public sealed class MapHelper
        {
            readonly Player player;
            internal MapHelper(Player player) { this.player = player; }

            public ControllerMap GetFirstMapInCategory(ControllerType controllerType, int controllerId, int categoryId)
            {
                return player.maps.Find(m => m.controllerType == controllerType && m.controllerId == controllerId && m.categoryId == categoryId);
            }

            public IEnumerable<ControllerMap> GetAllMapsInCategory(string categoryName)
            {
                InputMapCategory cat = InputManagerData.categories.Find(c => c.name == categoryName);
                return cat == null ? new ControllerMap[0] : player.maps.Where(m => m.categoryId == cat.id).ToArray();
            }

            public void ClearMaps(ControllerType controllerType, bool userAssignableOnly)
            {
                player.maps.RemoveAll(m => m.controllerType == controllerType && (!userAssignableOnly || InputManagerData.UserAssignable(m.categoryId)));
            }

            public void AddMapsFromXml(ControllerType controllerType, int controllerId, List<string> xmlData)
            {
                foreach (string xml in xmlData) player.maps.Add(ControllerMap.FromXml(controllerType, controllerId, xml));
            }

            /// Replaces the maps of that controller type with the defaults, for each such controller the player has.
            public void LoadDefaultMaps(ControllerType controllerType)
            {
                player.maps.RemoveAll(m => m.controllerType == controllerType);
                foreach (Controller c in player.controllers.OfType(controllerType))
                    foreach (ControllerMap map in InputManagerData.defaultMaps)
                        if (map.controllerType == controllerType) player.maps.Add(map.Copy(c.id));
            }
        }

        public sealed class PollingHelper
        {
            readonly ControllerHelper controllers;
            internal PollingHelper(ControllerHelper controllers) { this.controllers = controllers; }

            /// The first button pressed this frame on that controller of the player.
            public ControllerPollingInfo PollControllerForFirstButtonDown(ControllerType controllerType, int controllerId)
            {
                Controller c = controllers.Find(controllerType, controllerId);
                int element = c == null ? -1 : c.FirstButtonDown();
                if (element < 0) return new ControllerPollingInfo();
                return new ControllerPollingInfo
                {
                    success = true, controllerType = controllerType, elementType = ControllerElementType.Button,
                    elementIdentifierId = element,
                    keyboardKey = controllerType == ControllerType.Keyboard ? (KeyCode)element : KeyCode.None,
                };
            }

            /// As above: the only element with an axis here is the mouse movement, which is not polled.
            public ControllerPollingInfo PollControllerForFirstElementDown(ControllerType controllerType, int controllerId)
            {
                return PollControllerForFirstButtonDown(controllerType, controllerId);
            }
        }
    }

    public struct ControllerPollingInfo
    {
        public bool success { get; internal set; }
        public ControllerType controllerType { get; internal set; }
        public ControllerElementType elementType { get; internal set; }
        public int elementIdentifierId { get; internal set; }
        public KeyCode keyboardKey { get; internal set; }
    }
}
