// Stand-in for Rewired's ReInput (players, the input manager's data, the controllers) and for the
// input manager's data itself, which the host fills at start through InputManagerData.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        public sealed class PlayerHelper
        {
            internal PlayerHelper() { }
            public Player GetPlayer(int playerId) { return InputManagerData.players.Find(p => p.id == playerId); }
        }

        public sealed class MappingHelper
        {
            internal MappingHelper() { }
            public IEnumerable<InputAction> ActionsInCategory(int categoryId) { return InputManagerData.actions.Where(a => a.categoryId == categoryId).ToArray(); }
            public IList<InputMapCategory> MapCategories { get { return InputManagerData.categories.AsReadOnly(); } }
            public IList<InputLayout> MapLayouts(ControllerType controllerType) { return InputManagerData.layouts.AsReadOnly(); }
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper() { }
            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            internal Controller Get(ControllerType type)
            {
                return type == ControllerType.Keyboard ? Keyboard : type == ControllerType.Mouse ? (Controller)Mouse : null;
            }
        }
    }

    /// The input manager's data: actions, map categories, layouts, default maps and players. The host
    /// fills it at start (and each test through the host); Reset forgets it all.
    public static class InputManagerData
    {
        internal static readonly List<InputAction> actions = new List<InputAction>();
        internal static readonly List<InputMapCategory> categories = new List<InputMapCategory>();
        internal static readonly List<InputLayout> layouts = new List<InputLayout> { new InputLayout { id = 0, name = "Default" } };
        internal static readonly List<ControllerMap> defaultMaps = new List<ControllerMap>();
        internal static readonly List<Player> players = new List<Player>();

        public static void Reset() { actions.Clear(); categories.Clear(); defaultMaps.Clear(); players.Clear(); }

        public static void AddAction(int id, string name, string descriptiveName, InputActionType type, bool userAssignable,
            int categoryId = 0, string positiveDescriptiveName = "", string negativeDescriptiveName = "")
        {
            actions.Add(new InputAction { id = id, name = name, descriptiveName = descriptiveName, type = type, userAssignable = userAssignable,
                categoryId = categoryId, positiveDescriptiveName = positiveDescriptiveName, negativeDescriptiveName = negativeDescriptiveName });
        }

        public static void AddMapCategory(int id, string name, bool userAssignable)
        {
            categories.Add(new InputMapCategory { id = id, name = name, userAssignable = userAssignable });
        }

        /// A default map of a controller type in a category (layout 0); a player's controllers get copies.
        public static void AddDefaultMap(ControllerType type, int categoryId, bool enabled, params ElementAssignment[] elements)
        {
            ControllerMap map = ControllerMap.Create(type);
            map.categoryId = categoryId;
            map.enabled = enabled;
            foreach (ElementAssignment e in elements) map.ReplaceOrCreateElementMap(e);
            defaultMaps.Add(map);
        }

        /// A player with the keyboard and the mouse assigned and their default maps loaded.
        public static void AddPlayer(int id, string name)
        {
            var player = new Player(id, name);
            players.Add(player);
            player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
            player.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
        }

        internal static bool UserAssignable(int categoryId) { return categories.Exists(c => c.id == categoryId && c.userAssignable); }
    }
}
