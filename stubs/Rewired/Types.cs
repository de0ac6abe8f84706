// Stand-in for Rewired's enums, its action-id attribute and the metadata types of the input manager
// (actions, map categories, layouts), as the game's files use them.
using System;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2 }
    public enum ControllerElementType { Axis = 0, Button = 1 }
    public enum InputActionType { Axis = 0, Button = 1 }
    public enum AxisRange { Full = 0, Positive = 1, Negative = 2 }
    public enum Pole { Positive = 0, Negative = 1 }
    [Flags] public enum ModifierKeyFlags { None = 0 }

    public class InputAction
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
        public string descriptiveName { get; internal set; }
        public string positiveDescriptiveName { get; internal set; }
        public string negativeDescriptiveName { get; internal set; }
        public InputActionType type { get; internal set; }
        public bool userAssignable { get; internal set; }
        internal int categoryId;
    }

    public class InputMapCategory
    {
        public int id { get; internal set; }
        internal string name;
        public bool userAssignable { get; internal set; }
    }

    public class InputLayout
    {
        public int id { get; internal set; }
        internal string name;
    }
}

namespace Rewired.Dev
{
    /// Marks a constant as the id of an action, with the action's category and friendly name.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfo : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }
}
