// Stand-in for Rewired's controller maps: which controller element drives which action, their
// remapping calls, and their XML form (this stand-in's own format) for saving and loading.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Rewired
{
    public class ActionElementMap
    {
        static int nextId;
        internal ControllerMap map;
        public int id { get; internal set; }
        public int actionId { get; internal set; }
        public Pole axisContribution { get; internal set; }
        public int elementIdentifierId { get; internal set; }
        internal ControllerElementType elementType;
        internal AxisRange axisRange;
        internal bool invert;
        public string elementIdentifierName { get { return ReInput.controllers.Get(map.controllerType).ElementName(elementIdentifierId); } }

        internal ActionElementMap() { id = nextId++; }

        /// What this element adds to its action: a key or button ±1 by its pole; an axis its value.
        internal float Value(Controller c, bool lastFrame)
        {
            float v = c.Value(elementType, elementIdentifierId, lastFrame);
            if (invert) v = -v;
            // An axis bound by one half gives that half's size.
            if (elementType == ControllerElementType.Axis && axisRange == AxisRange.Positive) v = Mathf.Max(v, 0f);
            else if (elementType == ControllerElementType.Axis && axisRange == AxisRange.Negative) v = -Mathf.Min(v, 0f);
            return axisContribution == Pole.Negative ? -v : v;
        }
    }

    /// One element bound to one action; the 9-argument form as ControlsUI builds it. For the keyboard
    /// the element is the key.
    public struct ElementAssignment
    {
        public ControllerType type;
        public ControllerElementType elementType;
        public int elementIdentifierId;
        public AxisRange axisRange;
        public KeyCode keyboardKey;
        public ModifierKeyFlags modifierKeyFlags;
        public int actionId;
        public Pole axisContribution;
        public bool invert;

        public ElementAssignment(ControllerType type, ControllerElementType elementType, int elementIdentifierId, AxisRange axisRange,
            KeyCode keyboardKey, ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution, bool invert)
        {
            this.type = type;
            this.elementType = elementType;
            this.elementIdentifierId = type == ControllerType.Keyboard && keyboardKey != KeyCode.None ? (int)keyboardKey : elementIdentifierId;
            this.axisRange = axisRange;
            this.keyboardKey = keyboardKey;
            this.modifierKeyFlags = modifierKeyFlags;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            this.invert = invert;
        }
    }

    public abstract class ControllerMap
    {
        readonly List<ActionElementMap> elements = new List<ActionElementMap>();
        public bool enabled { get; set; }
        public int categoryId { get; internal set; }
        public int layoutId { get; internal set; }
        internal int controllerId;
        internal abstract ControllerType controllerType { get; }
        internal IEnumerable<ActionElementMap> AllMaps { get { return elements; } }

        internal static ControllerMap Create(ControllerType type)
        {
            switch (type)
            {
                case ControllerType.Keyboard: return new KeyboardMap();
                case ControllerType.Mouse: return new MouseMap();
                default: return new JoystickMap();
            }
        }

        internal ControllerMap Copy(int controllerId)
        {
            ControllerMap copy = Create(controllerType);
            copy.enabled = enabled; copy.categoryId = categoryId; copy.layoutId = layoutId; copy.controllerId = controllerId;
            foreach (ActionElementMap e in elements) copy.Add(e.actionId, e.axisContribution, e.elementType, e.elementIdentifierId, e.axisRange, e.invert);
            return copy;
        }

        internal ActionElementMap Add(int actionId, Pole pole, ControllerElementType type, int elementId, AxisRange range, bool invert)
        {
            var e = new ActionElementMap { map = this };
            Set(e, actionId, pole, type, elementId, range, invert);
            elements.Add(e);
            return e;
        }

        static void Set(ActionElementMap e, int actionId, Pole pole, ControllerElementType type, int elementId, AxisRange range, bool invert)
        {
            e.actionId = actionId; e.axisContribution = pole; e.elementType = type; e.elementIdentifierId = elementId; e.axisRange = range; e.invert = invert;
        }

        public ActionElementMap GetFirstElementMapWithAction(int actionId) { return elements.FirstOrDefault(e => e.actionId == actionId); }
        public ActionElementMap GetFirstButtonMapWithAction(int actionId) { return GetButtonMapsWithAction(actionId).FirstOrDefault(); }
        public ActionElementMap[] GetElementMapsWithAction(int actionId) { return elements.Where(e => e.actionId == actionId).ToArray(); }
        public ActionElementMap[] GetButtonMapsWithAction(int actionId) { return GetButtonMaps().Where(e => e.actionId == actionId).ToArray(); }
        public ActionElementMap[] GetButtonMaps() { return elements.Where(e => e.elementType == ControllerElementType.Button).ToArray(); }

        /// <summary>
        /// This stub always adds a new element map and never replaces one. Rewired's
        /// ReplaceOrCreateElementMap replaces the map named by the assignment's element map id when
        /// that map exists. Here, assigning an action again keeps the old binding alongside the new
        /// one.
        /// </summary>
        public bool ReplaceOrCreateElementMap(ElementAssignment a)
        {
            if (a.type != controllerType) return false;
            Add(a.actionId, a.axisContribution, a.elementType, a.elementIdentifierId, a.axisRange, a.invert);
            return true;
        }

        /// Points an element map at another key (keyboard maps).
        public bool ReplaceElementMap(int elementMapId, int actionId, Pole axisContribution, KeyCode keyboardKey, ModifierKeyFlags modifierKeyFlags)
        {
            // This stub ignores modifierKeyFlags and stores no modifier key, whereas Rewired's
            // keyboard element maps keep modifier keys with each binding.
            ActionElementMap e = elements.Find(m => m.id == elementMapId);
            if (e == null || controllerType != ControllerType.Keyboard) return false;
            Set(e, actionId, axisContribution, ControllerElementType.Button, (int)keyboardKey, e.axisRange, e.invert);
            return true;
        }

        /// Points an element map at another element (mouse and joystick maps).
        public bool ReplaceElementMap(int elementMapId, int actionId, Pole axisContribution, int elementIdentifierId, ControllerElementType elementType, AxisRange axisRange, bool invert)
        {
            ActionElementMap e = elements.Find(m => m.id == elementMapId);
            if (e == null) return false;
            Set(e, actionId, axisContribution, elementType, elementIdentifierId, axisRange, invert);
            return true;
        }

        public bool DeleteElementMap(int elementMapId) { return elements.RemoveAll(e => e.id == elementMapId) > 0; }

        public string ToXmlString()
        {
            var root = new XElement("ControllerMap", new XAttribute("controllerType", controllerType), new XAttribute("categoryId", categoryId),
                new XAttribute("layoutId", layoutId), new XAttribute("enabled", enabled));
            foreach (ActionElementMap e in elements)
                root.Add(new XElement("ActionElementMap", new XAttribute("actionId", e.actionId), new XAttribute("axisContribution", e.axisContribution),
                    new XAttribute("elementType", e.elementType), new XAttribute("elementIdentifierId", e.elementIdentifierId),
                    new XAttribute("axisRange", e.axisRange), new XAttribute("invert", e.invert)));
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// Reads a map written by ToXmlString.
        internal static ControllerMap FromXml(ControllerType type, int controllerId, string xml)
        {
            XElement root = XElement.Parse(xml);
            ControllerMap map = Create(type);
            map.controllerId = controllerId;
            map.categoryId = (int)root.Attribute("categoryId");
            map.layoutId = (int)root.Attribute("layoutId");
            map.enabled = (bool)root.Attribute("enabled");
            foreach (XElement e in root.Elements("ActionElementMap"))
                map.Add((int)e.Attribute("actionId"), Enum.Parse<Pole>((string)e.Attribute("axisContribution")),
                    Enum.Parse<ControllerElementType>((string)e.Attribute("elementType")), (int)e.Attribute("elementIdentifierId"),
                    Enum.Parse<AxisRange>((string)e.Attribute("axisRange")), (bool)e.Attribute("invert"));
            return map;
        }
    }

    public sealed class KeyboardMap : ControllerMap { internal override ControllerType controllerType { get { return ControllerType.Keyboard; } } }
    public sealed class MouseMap : ControllerMap { internal override ControllerType controllerType { get { return ControllerType.Mouse; } } }
    public sealed class JoystickMap : ControllerMap { internal override ControllerType controllerType { get { return ControllerType.Joystick; } } }

    public class PlayerSaveData
    {
        internal readonly List<ControllerMapSaveData> maps = new List<ControllerMapSaveData>();
        public IEnumerable<ControllerMapSaveData> AllControllerMapSaveData { get { return maps; } }
    }

    public class ControllerMapSaveData
    {
        public ControllerMap map { get; internal set; }
        public Type mapType { get { return map.GetType(); } }
        public string mapTypeString { get { return mapType.Name; } }
        public string controllerHardwareIdentifier { get; internal set; }
    }

    public class JoystickMapSaveData : ControllerMapSaveData
    {
        public Guid joystickHardwareTypeGuid { get; internal set; }
    }
}
